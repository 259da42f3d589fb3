/*
 * Two WinForms controls that together form a drop-down navigator for macrofilters: a list plus a
 * toolbar strip docked at its bottom. The toolbar's tree-view, tooltip-preview and auto-hide check
 * boxes are kept in step with flags in the shared settings singleton in both directions: a click
 * writes the setting, and the setting's changed event writes the check box. Its expand, collapse,
 * reset and follow buttons act on whatever FilterContainerListBox is assigned to ListView. The
 * undock toggle raises dock or undock request events, which the outer panel re-exposes through
 * forwarding event accessors, as it does with list events. The outer panel forwards model loading,
 * selection and sizing to the list, and a nested accessible object reports the toolbar and the
 * list as its two children.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo.Controls;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{	
	/// <summary>
	/// Toolbar strip with six buttons in a left flow panel and two in a right flow panel. Every
	/// list action goes through ListView with a null check, so the buttons do nothing until
	/// ListView is assigned.
	/// </summary>
	internal class FilterContainerListBoxController : Panel
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxCloseAfterSelection;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.CheckBox undockToggleButton;
		private System.Windows.Forms.Button expandAllButton;
		private System.Windows.Forms.Button collapseAllButton;
		private System.Windows.Forms.Button resetButton;
		private System.Windows.Forms.CheckBox checkBoxTreeView;
		private System.Windows.Forms.CheckBox checkBoxShowTooltips;
		private System.Windows.Forms.FlowLayoutPanel panelRight;
		private System.Windows.Forms.FlowLayoutPanel panelLeft;
		private System.Windows.Forms.CheckBox followOnlyStack;

		public FilterContainerListBoxController()
		{
			InitializeComponent();

			// Each image is a scaled bitmap that this control disposes itself, in Dispose and when
			// the pin image is swapped.
			checkBoxShowTooltips.Image = WelreVio.Resources.MacrofiltersNavigator.show_tooltips.ScaleImage();
			checkBoxTreeView.Image = WelreVio.Resources.MacrofiltersNavigator.view_tree_expanded.ScaleImage();
			undockToggleButton.Image = WelreVio.Resources.MacrofiltersNavigator.undock.ScaleImage();
			expandAllButton.Image = WelreVio.Resources.MacrofiltersNavigator.expand_all.ScaleImage();
			collapseAllButton.Image = WelreVio.Resources.MacrofiltersNavigator.collapse_all.ScaleImage();
			resetButton.Image = WelreVio.Resources.MacrofiltersNavigator.reset_all.ScaleImage();
			checkBoxCloseAfterSelection.Image = WelreVio.Resources.MacrofiltersNavigator.unpinned_24.ScaleImage();
			followOnlyStack.Image = WelreVio.Resources.MacrofiltersNavigator.follow_stack.ScaleImage();

			// Together these styles give double-buffered painting, done entirely in WM_PAINT;
			// UpdateStyles applies them to the existing window.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			UpdateStyles();

			// The settings object is a singleton that outlives this control, so Dispose removes
			// these same three handlers.
			AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorShowToolTipsChanged += RefreshCheckBoxShowTooltipsState;
			AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorTreeViewChanged += ProgramEditorSettings_NavigatorTreeViewChanged;
			AVSSettings.Instance.Options.ProgramEditorSettings.HideMacrosListAfterSelectionChanged += ProgramEditorSettings_HideMacrosListAfterSelectionChanged;

			// The tooltip preview, tree view and auto-hide flags are all read at startup.
			RefreshCheckBoxShowTooltipsState(this, EventArgs.Empty);
			// These calls copy the stored values onto the check boxes. When a value differs from
			// the designer default of checked, the resulting CheckedChanged writes it back to
			// settings. For auto-hide stored as false, the handler also swaps the unpinned image
			// from the constructor for the pinned one.
			ProgramEditorSettings_NavigatorTreeViewChanged(this, EventArgs.Empty);
			ProgramEditorSettings_HideMacrosListAfterSelectionChanged(this, EventArgs.Empty);
		}

		private void ProgramEditorSettings_HideMacrosListAfterSelectionChanged(object sender, EventArgs e)
		{
			checkBoxCloseAfterSelection.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.HideMacrosListAfterSelection;
		}

		private void ProgramEditorSettings_NavigatorTreeViewChanged(object sender, EventArgs e)
		{
			checkBoxTreeView.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorTreeView;
		}		

		/// <summary>
		/// Rebuilds the tooltips so that every text passes through Tr again.
		/// </summary>
		public void Translate()
		{
			RecreateToolTips();
		}

		private void RefreshCheckBoxShowTooltipsState(object sender, EventArgs e)
		{
			checkBoxShowTooltips.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorShowToolTips;
		}

		public void OnTopLevelControlChanged()
		{
			RecreateToolTips();
		}

		/// <summary>
		/// The toggle's tooltip text depends on its Checked state, so all tooltips are rebuilt.
		/// </summary>
		private void RefreshDockUndockButtonToolTip()
		{
			RecreateToolTips();
		}

		/// <summary>
		/// Builds a new ToolTip with the old one's timing values and sets all eight texts, then
		/// empties and disposes the old instance. It runs on translation, on top-level changes, on
		/// each dock toggle and on every layout pass.
		/// </summary>
		private void RecreateToolTips()
		{
			ToolTip newToolTips = new ToolTip();
			newToolTips.AutoPopDelay = toolTips.AutoPopDelay;
			newToolTips.InitialDelay = toolTips.InitialDelay;
			newToolTips.ReshowDelay = toolTips.ReshowDelay;
			newToolTips.ShowAlways = toolTips.ShowAlways;

			// Checked means undocked, so the tooltip offers the opposite action.
			if (undockToggleButton.Checked)
			{
				newToolTips.SetToolTip(undockToggleButton, Tr("Dock the Macrofilters List in Program Editor"));
			} else
			{
				newToolTips.SetToolTip(undockToggleButton, Tr("Undock the Macrofilters List"));
			}
			
			newToolTips.SetToolTip(checkBoxCloseAfterSelection, Tr("Auto Hide") + "\r\n\r\n" + Tr("If unpinned, macrofilters list will be closed automatically after selection of the macrofilter."));
			newToolTips.SetToolTip(checkBoxTreeView, Tr("Show Macrofilters Containment Dependencies as a Tree View"));
			newToolTips.SetToolTip(checkBoxShowTooltips, Tr("Show Previews of Macrofilters on Tooltips"));
			newToolTips.SetToolTip(expandAllButton, Tr("Expand all items"));
			newToolTips.SetToolTip(collapseAllButton, Tr("Collapse all items"));
			newToolTips.SetToolTip(resetButton, Tr("Restore default collapse state"));
			newToolTips.SetToolTip(followOnlyStack, Tr("Follow only current macrofilter"));

			toolTips.RemoveAll();
			toolTips.Dispose();
			toolTips = newToolTips;
		}

		#region properties
		/// <summary>
		/// Assigned by the panel's InitializeComponent.
		/// </summary>
		public FilterContainerListBox ListView
		{
			get; set;
		}

		public event EventHandler UndockProgramsListRequest;
		public event EventHandler DockProgramsListRequest;

		public bool DropDownListDocked => !undockToggleButton.Checked;

		/// <summary>
		/// Assigning Checked raises CheckedChanged, which stores the value as the NavigatorTreeView
		/// setting.
		/// </summary>
		public bool NavigationModeExpandedTreeView
		{
			get => checkBoxTreeView.Checked;
			set
			{
				if (checkBoxTreeView.Checked != value)
				{
					checkBoxTreeView.Checked = value;
				}
			}
		}

		/// <summary>
		/// While true, undockToggleButton_CheckedChanged skips raising the dock and undock requests
		/// but still updates the pin's visibility and the tooltip.
		/// </summary>
		private bool suspendDockingCheckBoxEvent = false;

		/// <summary>
		/// Returns true only if the toggle actually changed. For example, undocked=true and
		/// suspendCheckBoxEvent=true on an unchecked toggle checks it, hides the pin and raises no
		/// request. The finally block clears the flag even if a handler throws, so later user
		/// clicks still raise requests.
		/// </summary>
		public bool ChangeDockingCheckboxState(bool undocked, bool suspendCheckBoxEvent)
		{
			bool changed = undockToggleButton.Checked != undocked;
			if (changed)
			{
				try
				{
					suspendDockingCheckBoxEvent = suspendCheckBoxEvent;
					undockToggleButton.Checked = undocked;
				}
				finally
				{
					suspendDockingCheckBoxEvent = false;
				}
			}
			return changed;
		}
		#endregion

		#region event handlers
		/// <summary>
		/// Handles both user clicks and programmatic changes from ChangeDockingCheckboxState.
		/// </summary>
		private void undockToggleButton_CheckedChanged(object sender, EventArgs e)
		{
			if (!suspendDockingCheckBoxEvent)
			{
				if (undockToggleButton.Checked)
				{
					UndockProgramsListRequest?.Invoke(sender, e);
				}
				else
				{
					DockProgramsListRequest?.Invoke(sender, e);
				}
			}
			// The auto-hide pin is shown only while the list is docked.
			checkBoxCloseAfterSelection.Visible = !undockToggleButton.Checked;
			RefreshDockUndockButtonToolTip();
		}

		/// <summary>
		/// Attached to Click, not to a CheckedChanged event.
		/// </summary>
		private void expandAllButton_CheckedChanged(object sender, EventArgs e)
		{
			ListView?.ExpandAll();
		}

		private void collapseAllButton_CheckedChanged(object sender, EventArgs e)
		{
			ListView?.CollapseAll();
		}

		private void resetButton_Clicked(object sender, EventArgs e)
		{
			ListView?.ResetItemCollapseStates();
		}

		/// <summary>
		/// Stores the auto-hide flag, then disposes the current image before replacing it. Checked
		/// means auto-hide and shows the unpinned image; unchecked shows the pinned one.
		/// </summary>
		private void checkBoxCloseAfterSelection_CheckedChanged(object sender, EventArgs e)
		{
			AVSSettings.Instance.Options.ProgramEditorSettings.HideMacrosListAfterSelection = checkBoxCloseAfterSelection.Checked;
			checkBoxCloseAfterSelection.Image.Dispose();
			if (checkBoxCloseAfterSelection.Checked)
			{
				checkBoxCloseAfterSelection.Image = WelreVio.Resources.MacrofiltersNavigator.unpinned_24.ScaleImage();
			}
			else
			{
				checkBoxCloseAfterSelection.Image = WelreVio.Resources.MacrofiltersNavigator.pinned_24.ScaleImage();
			}
		}

		private void checkBoxTreeView_CheckedChanged(object sender, EventArgs e)
		{
			AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorTreeView = checkBoxTreeView.Checked;
		}

		private void checkBoxShowTooltips_CheckedChanged(object sender, EventArgs e)
		{
			AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorShowToolTips = checkBoxShowTooltips.Checked;
		}

		/// <summary>
		/// The toggle is pushed to the list only on change, so a ListView assigned later does not
		/// receive the current state.
		/// </summary>
		private void followOnlyStack_CheckedChanged(object sender, EventArgs e)
		{
			if (ListView != null)
			{
				ListView.FollowSelection = followOnlyStack.Checked;
			}
		}

		#endregion

		#region events overridings
		/// <summary>
		/// A click on the strip itself hands focus to the parent control.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			Parent.Focus();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Pins the right panel to the top-right corner. For example, with Left 0, Right 284, no
		/// padding and panelRight 40 wide, it sits at x=244. The minimum width is the sum of both
		/// panels, so they cannot overlap.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			panelRight.Location = new Point(Right - Padding.Right - panelRight.Width, 0);
			MinimumSize = new Size(panelLeft.Width + panelRight.Width, MinimumSize.Height);
			RecreateToolTips();
			base.OnLayout(levent);
		}
		#endregion

		#region Disposal and initialization code
		/// <summary>
		/// Unsubscribes from the settings singleton, then disposes the button images whether or not
		/// disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorShowToolTipsChanged -= RefreshCheckBoxShowTooltipsState;
				AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorTreeViewChanged -= ProgramEditorSettings_NavigatorTreeViewChanged;
				AVSSettings.Instance.Options.ProgramEditorSettings.HideMacrosListAfterSelectionChanged -= ProgramEditorSettings_HideMacrosListAfterSelectionChanged;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			checkBoxShowTooltips?.Image.Dispose();
			checkBoxTreeView?.Image.Dispose();
			undockToggleButton?.Image.Dispose();
			expandAllButton?.Image.Dispose();
			collapseAllButton?.Image.Dispose();
			resetButton?.Image.Dispose();
			checkBoxCloseAfterSelection?.Image.Dispose();
			followOnlyStack?.Image.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initial states are checked for tooltips, tree view and auto-hide, and unchecked for
		/// undock, so the list starts docked.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			toolTips = new ToolTip(components);
			checkBoxShowTooltips = new System.Windows.Forms.CheckBox();
			checkBoxTreeView = new System.Windows.Forms.CheckBox();
			undockToggleButton = new System.Windows.Forms.CheckBox();
			expandAllButton = new System.Windows.Forms.Button();
			collapseAllButton = new System.Windows.Forms.Button();
			resetButton = new System.Windows.Forms.Button();
			checkBoxCloseAfterSelection = new System.Windows.Forms.CheckBox();
			panelRight = new System.Windows.Forms.FlowLayoutPanel();
			panelLeft = new System.Windows.Forms.FlowLayoutPanel();
			followOnlyStack = new System.Windows.Forms.CheckBox();
			panelRight.SuspendLayout();
			panelLeft.SuspendLayout();
			SuspendLayout();
			// 
			// toolTips
			// 
			toolTips.AutoPopDelay = 5000;
			toolTips.InitialDelay = 500;
			toolTips.ReshowDelay = 500;
			toolTips.ShowAlways = true;
			// 
			// checkBoxShowTooltips
			// 
			checkBoxShowTooltips.Appearance = System.Windows.Forms.Appearance.Button;
			checkBoxShowTooltips.BackColor = System.Drawing.Color.Transparent;
			checkBoxShowTooltips.Checked = true;
			checkBoxShowTooltips.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxShowTooltips.Name = "checkBoxShowTooltips";
			checkBoxShowTooltips.Size = new System.Drawing.Size(20, 20);
			checkBoxShowTooltips.TabIndex = 9;
			checkBoxShowTooltips.UseVisualStyleBackColor = false;
			checkBoxShowTooltips.CheckedChanged += checkBoxShowTooltips_CheckedChanged;
			checkBoxShowTooltips.Margin = Padding.Empty;
			// 
			// checkBoxTreeView
			// 
			checkBoxTreeView.Appearance = System.Windows.Forms.Appearance.Button;
			checkBoxTreeView.BackColor = System.Drawing.Color.Transparent;
			checkBoxTreeView.Checked = true;
			checkBoxTreeView.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxTreeView.Name = "checkBoxTreeView";
			checkBoxTreeView.Size = new System.Drawing.Size(20, 20);
			checkBoxTreeView.TabIndex = 8;
			checkBoxTreeView.UseVisualStyleBackColor = false;
			checkBoxTreeView.CheckedChanged += checkBoxTreeView_CheckedChanged;
			checkBoxTreeView.Margin = Padding.Empty;
			// 
			// undockToggleButton
			// 
			undockToggleButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			undockToggleButton.Appearance = System.Windows.Forms.Appearance.Button;
			undockToggleButton.BackColor = System.Drawing.Color.Transparent;
			undockToggleButton.Name = "undockToggleButton";
			undockToggleButton.Size = new System.Drawing.Size(20, 20);
			undockToggleButton.TabIndex = 7;
			undockToggleButton.UseVisualStyleBackColor = false;
			undockToggleButton.CheckedChanged += undockToggleButton_CheckedChanged;
			undockToggleButton.Margin = Padding.Empty;
			// 
			// expandAllButton
			// 
			expandAllButton.BackColor = System.Drawing.Color.Transparent;
			expandAllButton.Name = "expandAllButton";
			expandAllButton.Size = new System.Drawing.Size(20, 20);
			expandAllButton.TabIndex = 7;
			expandAllButton.UseVisualStyleBackColor = false;
			expandAllButton.Click += expandAllButton_CheckedChanged;
			expandAllButton.Margin = Padding.Empty;
			// 
			// collapseAllButton
			// 
			collapseAllButton.BackColor = System.Drawing.Color.Transparent;
			collapseAllButton.Name = "collapseAllButton";
			collapseAllButton.Size = new System.Drawing.Size(20, 20);
			collapseAllButton.TabIndex = 7;
			collapseAllButton.UseVisualStyleBackColor = false;
			collapseAllButton.Click += collapseAllButton_CheckedChanged;
			collapseAllButton.Margin = Padding.Empty;
			// 
			// resetButton
			// 
			resetButton.BackColor = System.Drawing.Color.Transparent;
			resetButton.Name = "resetButton";
			resetButton.Size = new System.Drawing.Size(20, 20);
			resetButton.TabIndex = 7;
			resetButton.UseVisualStyleBackColor = false;
			resetButton.Click += resetButton_Clicked;
			resetButton.Margin = Padding.Empty;
			// 
			// checkBoxCloseAfterSelection
			// 
			checkBoxCloseAfterSelection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			checkBoxCloseAfterSelection.Appearance = System.Windows.Forms.Appearance.Button;
			checkBoxCloseAfterSelection.BackColor = System.Drawing.Color.Transparent;
			checkBoxCloseAfterSelection.Checked = true;
			checkBoxCloseAfterSelection.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBoxCloseAfterSelection.Name = "checkBoxCloseAfterSelection";
			checkBoxCloseAfterSelection.Size = new System.Drawing.Size(20, 20);
			checkBoxCloseAfterSelection.TabIndex = 1;
			checkBoxCloseAfterSelection.UseVisualStyleBackColor = false;
			checkBoxCloseAfterSelection.CheckedChanged += checkBoxCloseAfterSelection_CheckedChanged;
			checkBoxCloseAfterSelection.Margin = Padding.Empty;
			// 
			// panelRight
			// 
			panelRight.Controls.Add(checkBoxCloseAfterSelection);
			panelRight.Controls.Add(undockToggleButton);
			panelRight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			panelRight.Location = new System.Drawing.Point(238, 0);
			panelRight.Name = "panelRight";
			panelRight.AutoSize = true;
			panelRight.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panelRight.TabIndex = 10;
			panelRight.Padding = Padding.Empty;
			panelRight.Margin = Padding.Empty;
			// 
			// panelLeft
			// 
			panelLeft.Controls.Add(checkBoxTreeView);
			panelLeft.Controls.Add(checkBoxShowTooltips);
			panelLeft.Controls.Add(followOnlyStack);
			panelLeft.Controls.Add(collapseAllButton);
			panelLeft.Controls.Add(expandAllButton);
			panelLeft.Controls.Add(resetButton);
			panelLeft.Location = new System.Drawing.Point(0, 0);
			panelLeft.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			panelLeft.Name = "panelLeft";
			panelLeft.TabIndex = 11;
			panelLeft.AutoSize = true;
			panelLeft.Padding = Padding.Empty;
			panelLeft.Margin = Padding.Empty;
			panelLeft.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			// 
			// followOnlyStack
			// 
			followOnlyStack.Appearance = System.Windows.Forms.Appearance.Button;
			followOnlyStack.BackColor = System.Drawing.Color.Transparent;
			followOnlyStack.Location = new System.Drawing.Point(43, 1);
			followOnlyStack.Name = "followOnlyStack";
			followOnlyStack.Size = new System.Drawing.Size(20, 20);
			followOnlyStack.TabIndex = 10;
			followOnlyStack.UseVisualStyleBackColor = false;
			followOnlyStack.CheckedChanged += followOnlyStack_CheckedChanged;
			followOnlyStack.Margin = Padding.Empty;
			// 
			// DragableMacrosComboBoxDropDownControlPanel 
			// 
			BackColor = System.Drawing.SystemColors.Control;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Controls.Add(panelLeft);
			Controls.Add(panelRight);
			Name = "DragableMacrosComboBoxDropDownControlPanel";
			Size = new System.Drawing.Size(284, 22);
			Padding = Padding.Empty;
			panelRight.ResumeLayout(false);
			panelLeft.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Drag&Drop ComboBox-like control for selection of Macrofilters.
	/// </summary>
	internal class DragableMacrosComboBoxDropDownPanel : UserControl
	{
		/// <summary>
		/// Set only through DataSource; LoadModel fills the list without changing this field.
		/// </summary>
		private WelreVio.Program.ProgramModel dataSource;

		/// <summary>
		/// Window class style that makes Windows draw a drop shadow; CreateParams adds it.
		/// </summary>
		private const int CS_DROPSHADOW = 0x00020000;

		private System.ComponentModel.IContainer components;
		private FilterContainerListBox listView;
		private FilterContainerListBoxController controlPanel;

		/// <summary>
		/// Supplies the custom accessible object, which exposes the toolbar and the list as its
		/// children.
		/// </summary>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new DragableMacrosComboBoxDropDownPanelAccessibleObject(this);
		}

		/// <summary>
		/// Returns null while listView is null, and the setter then drops the value.
		/// </summary>
		public SingleSelectionService<FilterContainer> SelectionService
		{
			get
			{
				return listView?.SelectionService;
			}
			set
			{
				if (listView != null)
				{
					listView.SelectionService = value;
				}
			}
		}

		public DragableMacrosComboBoxDropDownPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Retranslates the toolbar's tooltips and the panel's caption.
		/// </summary>
		public void Translate()
		{
			controlPanel.Translate();
			Text = Tr("Macrofilter Navigator");
		}

		[System.ComponentModel.Browsable(false)]
		public IUndockedProgramEditorPanelBuilder ProgramEditorPanelBuilder
		{
			get; set;
		}

		[System.ComponentModel.Browsable(false)]
		public bool Undocked => !controlPanel.DropDownListDocked;

		[System.ComponentModel.Browsable(false)]
		public Point ListViewAutoScrollPosition
		{
			get => listView.AutoScrollPosition;
			set => listView.AutoScrollPosition = value;
		}

		public int? GetIncrementedIndexOfMacro1Based()
		{
			return listView.GetIncrementedIndexOfMacro1Based();
		}

		public int? GetDecrementedIndexOfMacro1Based()
		{
			return listView.GetDecrementedIndexOfMacro1Based();
		}

		/// <summary>
		/// Only the width is passed to the list. A height of 0 leaves its height unbounded; for
		/// example, 400x600 becomes 400x0.
		/// </summary>
		public override Size MaximumSize
		{
			get => base.MaximumSize;
			set
			{
				base.MaximumSize = value;
				listView.MaximumSize = new Size(MaximumSize.Width, 0);
			}
		}

		/// <summary>
		/// As with MaximumSize, only the width reaches the list.
		/// </summary>
		public override Size MinimumSize
		{
			get => base.MinimumSize;
			set
			{
				base.MinimumSize = value;
				listView.MinimumSize = new Size(MinimumSize.Width, 0);
			}
		}

		/// <summary>
		/// Ignores proposedSize and returns the list's preferred size plus the toolbar's height.
		/// For example, a list of 250x300 with a 22-high toolbar gives 250x322.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			Size listSize = listView.GetPreferredSize(Size.Empty);
			return new Size(listSize.Width, listSize.Height + controlPanel.Height);
		}

		/// <summary>
		/// Lazy projection that is evaluated against the list's current items on each enumeration.
		/// </summary>
		public IEnumerable<FilterContainer> ModelItems => listView.Items.Select(item => item.FilterContainer);

		[System.ComponentModel.Browsable(false)]
		public int ItemCount => listView.ItemCount;

		[System.ComponentModel.Browsable(false)]
		public WelreVio.Program.ProgramModel DataSource
		{
			get => dataSource;
			set
			{
				dataSource = value;
				listView.PopulateItems(dataSource);
			}
		}

		/// <summary>
		/// These accessors attach handlers directly to the inner list or toolbar, so those
		/// controls' events reach the subscribers unchanged.
		/// </summary>
		public event Action CollapseRequested
		{
			add { listView.ParentDropDownCloseRequested += value; }
			remove { listView.ParentDropDownCloseRequested -= value; }
		}

		public event EventHandler DockStateChanged;

		public event EventHandler UndockProgramsListRequest
		{
			add { controlPanel.UndockProgramsListRequest += value; }
			remove { controlPanel.UndockProgramsListRequest -= value; }
		}

		public event EventHandler DockProgramsListRequest
		{
			add { controlPanel.DockProgramsListRequest += value; }
			remove { controlPanel.DockProgramsListRequest -= value; }
		}

		public event Action PreferredSizeChanged
		{
			add { listView.ContentSizeChanged += value; }
			remove { listView.ContentSizeChanged -= value; }
		}

		/// <summary>
		/// Repopulates from the model the list already holds, while LoadModel supplies a new one.
		/// </summary>
		public void ReloadModel()
		{
			listView.RePopulateItems();
		}

		public void LoadModel(WelreVio.Program.ProgramModel model)
		{
			listView.PopulateItems(model);
		}

		/// <summary>
		/// Wheel input is forwarded only while the list does not have focus.
		/// </summary>
		public void SimulateOnMouseWheel(MouseEventArgs e)
		{
			if (!listView.Focused)
			{
				listView.SimulateOnMouseWheel(e);
			}
		}

		public void OnTopLevelControlChanged()
		{
			controlPanel.OnTopLevelControlChanged();
		}

		/// <summary>
		/// The change flag returned by ChangeDockingCheckboxState is discarded.
		/// </summary>
		public void SetUndockToggleButtonState(bool undockButtonChecked, bool suspendToggleButtonEvent)
		{
			controlPanel.ChangeDockingCheckboxState(undockButtonChecked, suspendToggleButtonEvent);
		}

		/// <summary>
		/// Only raises DockStateChanged; the argument is not passed on, so handlers must read the
		/// state from elsewhere, such as Undocked.
		/// </summary>
		public void SetDockingState(bool docked)
		{
			DockStateChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Converts the 1-based number to an index and returns if it is past the end. With 5 items,
		/// number 5 selects index 4, while number 6 gives index 5, and 5 &lt;= 5 returns.
		/// </summary>
		public void TryToSelectMacrofilterNumber(int number1Based)
		{
			if (listView.Items.Count() <= number1Based - 1)
			{
				return;
			}
			listView.Items.ElementAt(number1Based - 1);
			listView.SelectedIndex = number1Based - 1;
		}

		/// <summary>
		/// Stops at the last item without wrapping around.
		/// </summary>
		public void TryToSelectNextMacrofilter()
		{
			if (listView.SelectedIndex < listView.ItemCount - 1)
			{
				listView.SelectedIndex++;
			}
		}

		/// <summary>
		/// Stops at the first item without wrapping around.
		/// </summary>
		public void TryToSelectPreviousMacrofilter()
		{
			if (listView.SelectedIndex > 0)
			{
				listView.SelectedIndex--;
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				createParams.ClassStyle |= CS_DROPSHADOW;
				return createParams;
			}
		}

		/// <summary>
		/// Each time the panel is shown, the selected item is scrolled into view.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				listView.ScrollToSelection();
			}
		}

		/// <summary>
		/// Tooltips are rebuilt whenever the panel gets a new parent.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (Parent != null)
			{
				controlPanel.OnTopLevelControlChanged();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The toolbar is docked at the bottom, and its ListView is set to this list so its buttons
		/// act on it. Tree view mode is switched on here, which also writes that setting.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			listView = new FilterContainerListBox();
			controlPanel = new FilterContainerListBoxController();
			SuspendLayout();
			// 
			// controlPanel
			// 
			controlPanel.AutoSize = true;
			controlPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			controlPanel.Dock = DockStyle.Bottom;
			controlPanel.Location = new System.Drawing.Point(0, 0);
			controlPanel.Name = "controlPanel";
			controlPanel.NavigationModeExpandedTreeView = true;
			controlPanel.TabIndex = 0;
			controlPanel.ListView = listView;
			// 
			// listView
			// 
			listView.Dock = DockStyle.Fill;
			listView.AutoScroll = true;
			listView.Location = new System.Drawing.Point(0, 1);
			listView.Name = "listView";
			listView.Size = new System.Drawing.Size(284, 201);
			listView.TabIndex = 0;
			// 
			// DragableMacrosComboBoxDropDownPanel
			// 
			Controls.Add(controlPanel);
			Controls.Add(listView);
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = System.Drawing.SystemColors.Window;
			DoubleBuffered = true;
			Name = "DragableMacrosComboBoxDropDownPanel";
			Size = new System.Drawing.Size(284, 224);
			ResumeLayout(false);
		}

		/// <summary>
		/// The children list is built once in the constructor with the toolbar at index 0 and the
		/// list at index 1; GetChild returns null for any other index. State reports Expanded while
		/// the panel is visible and Collapsed otherwise. Name always returns the type name and
		/// ignores assignments.
		/// </summary>
		internal class DragableMacrosComboBoxDropDownPanelAccessibleObject : Control.ControlAccessibleObject
		{
			List<AccessibleObject> childrenAccessibleObjects;
			DragableMacrosComboBoxDropDownPanel ctrl;

			internal DragableMacrosComboBoxDropDownPanelAccessibleObject(DragableMacrosComboBoxDropDownPanel ctrl) : base(ctrl)
			{
				this.ctrl = ctrl;
				InitChildrenAccessibleObjects();
			}

			private void InitChildrenAccessibleObjects()
			{
				childrenAccessibleObjects = new List<AccessibleObject>();
				childrenAccessibleObjects.Add(ctrl.controlPanel.AccessibilityObject);
				childrenAccessibleObjects.Add(ctrl.listView.AccessibilityObject);
			}

			public override int GetChildCount()
			{
				return childrenAccessibleObjects.Count;
			}

			public override AccessibleObject GetChild(int index)
			{
				if (index >= 0 && index < childrenAccessibleObjects.Count)
				{
					return childrenAccessibleObjects[index];
				}
				return null;
			}

			public override AccessibleRole Role
			{
				get
				{
					return AccessibleRole.DropList;
				}
			}

			public override AccessibleStates State
			{
				get
				{
					AccessibleStates states = AccessibleStates.Focusable;
					if (ctrl.Visible)
					{
						states |= AccessibleStates.Expanded;
					}
					else
					{
						states |= AccessibleStates.Collapsed;
					}

					return states;
				}
			}

			public override string ToString()
			{
				return string.Format("DragableMacrosComboBoxDropDownFormAccessibleObject. Bounds={0}; Name={1}; ParentName={2}; NavigationMode={3}", Bounds.ToString(), Name, Parent.Name, NavigationView.ToString());
			}

			public override string Name
			{
				get { return this.GetType().Name; }
				set { }
			}

			public NavigationView NavigationView
			{
				get
				{
					return ctrl.listView.NavigationView;
				}
			}
		}
	}
}
