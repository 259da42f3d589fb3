/*
 * Lets the user pick one variant of a filter from a list while a side panel shows the chosen
 * variant's description, settings and ports. The constructors fill the list and call Init, which
 * wires the list events: selecting an element stores it in selectedItem and hands it to
 * FilterPortsBox.SetItem, which renders the panel into a cached bitmap. Activating an element,
 * pressing the accept button or dragging one out raises FilterAddRequested with selectedItem. The
 * static openedInstance tracks the dialog shown last, so showing a new one through Show or
 * ShowDialog first closes the previous one. The "Close after insertion" choice is read from and
 * written back to the shared settings, and together with editing mode it decides the accept
 * button's DialogResult and whether a non-modal dialog closes after an insertion.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using WelreVio.Repository;
using WelreVio.Toolbox;
using WelreVio.Source.Tools;
using WelreVio.Resources;
using TallaRo.Controls;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;

namespace WelreVio
{
	/// <summary>
	/// A dialog for choosing variant of filter (overloaded instructions).
	/// </summary>
	public partial class FilterOptionSelectionDialog: Form
	{
		/// <summary>
		/// Both arrays are indexed by the clamped column count minus 3 (0 to 4): widths gives the
		/// form width and sizes the list pane's minimum width, both before DPI rescaling.
		/// </summary>
		private readonly int[] widths = { 650, 750, 850, 950, 950 };
		private readonly int[] sizes = { 308, 410, 505, 585, 680 };

		/// <summary>
		/// Null until a base item is passed or a list element is selected; it is returned by
		/// SelectedFilter and used for help and for FilterAddRequested.
		/// </summary>
		private IRepoItem selectedItem = null;

		/// <summary>
		/// Shared by all dialogs and built once, the first time Init finds it null.
		/// </summary>
		private static Image missingFilterIcon;

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterOptionSelectionDialog"/> class.
		/// </summary>
		/// <param name="itemSet">Set of filters.</param>
		public FilterOptionSelectionDialog(IGrouppedItemSet itemSet) : this(itemSet.Items)
		{
			// Only a FilterListviewItemSet resizes the dialog; any other set keeps the designer
			// size.
			if (itemSet is FilterListviewItemSet filterItemSet)
			{
				// The column count is clamped to 3..7 and shifted to 0..4; for example ColumnCount
				// 5 gives 2 (width 850, pane 505), 1 gives 0 and 10 gives 4.
				int cc = Math.Min(7, Math.Max(3, filterItemSet.ColumnCount)) - 3;
				Width = widths[cc].Rescale();
				splitContainer1.Panel1MinSize = sizes[cc].Rescale();
				// The splitter starts at the pane's minimum, so the list begins at its narrowest
				// allowed width.
				splitContainer1.SplitterDistance = splitContainer1.Panel1MinSize;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterOptionSelectionDialog"/> class.
		/// </summary>
		/// <param name="items">A list of filters with e.g. diffrent numbers of inputs.</param>
		public FilterOptionSelectionDialog(IEnumerable<IRepoItemsSet> items)
		{
			// The controls must exist before Init reads and wires them.
			InitializeComponent();
			Init();

			filterList.ForcedGroupName = null;
			filterList.Init(items);

			filterPorts.OnLinkClicked += LinkClicked;

			Retranslate();
			filterList.Focus();
		}

		/// <summary>
		/// When true the checkbox is hidden, the buttons read OK/Cancel and
		/// ShouldCloseAfterInsertion is always true.
		/// </summary>
		private bool isEditing;

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterOptionSelectionDialog"/> class.
		/// </summary>
		/// <param name="baseItem">Currently selected filter item.</param>
		/// <param name="repository">Filters repository.</param>
		/// <param name="editing"><c>True</c> if filters are more like workspace elements (they form a new group).</param>
		public FilterOptionSelectionDialog(IRepoItem baseItem, IRepository repository, bool editing = false)
			: this(baseItem, repository.Items
				.Where(i => i.Group.Name == baseItem.Group.Name)
				.ToList(), null, editing)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterOptionSelectionDialog"/> class.
		/// </summary>
		/// <param name="itemSet">A set of filter options to be presented.</param>
		/// <param name="editing"><c>True</c> if filters are more like workspace elements (they form a new group).</param>
		public FilterOptionSelectionDialog(IRepoItemsSet itemSet, bool editing = false)
			: this(itemSet.DefaultItem, itemSet.Elements, itemSet.GroupName, editing)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterOptionSelectionDialog"/> class.
		/// </summary>
		/// <param name="baseItem">Currently selected filter item.</param>
		/// <param name="filters">Other filters.</param>
		/// <param name="groupName">Name of filters group.</param>
		/// <param name="editing"><c>True</c> if filters are more like workspace elements (they form a new group).</param>
		public FilterOptionSelectionDialog(IRepoItem baseItem, IEnumerable<IRepoItem> filters, string groupName = null, bool editing = false)
		{
			InitializeComponent();
			// Must be set before Init, because Init calls ShouldCloseAfterInsertion, which reads
			// this flag to set the accept button's DialogResult.
			isEditing = editing;
			// Editing always closes on accept, so the choice is not offered.
			checkBoxCloseAfterInsertion.Visible = !editing;
			Init();

			filterList.ForcedGroupName = groupName;
			// Keeps baseItem as the answer of SelectedFilter and the help target even if the user
			// never selects another element.
			selectedItem = baseItem;
			filterList.Init(filters, baseItem, editing);
			filterPorts.OnLinkClicked += LinkClicked;

			Retranslate();
			filterList.Focus();
		}

		/// <summary>
		/// Variables initializations, propertiesses assigning, event handlers registrations.
		/// </summary>
		private void Init()
		{
			// Changing Checked raises the CheckedChanged handler, which writes the same value back
			// to the settings and sets DialogResult.
			checkBoxCloseAfterInsertion.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.CloseFilterOptionSelectionDialogAfterInsertion;
			// With OK a modal dialog closes when the button is clicked; with None it stays open so
			// further filters can be inserted.
			acceptButton.DialogResult = ShouldCloseAfterInsertion() ? DialogResult.OK : DialogResult.None;

			if (missingFilterIcon == null)
			{
				CreateMissingFilterIcon();
			}

			filterList.MissingFilterIcon = missingFilterIcon;
			// The ports panel gets the plain arrow image, the list gets the framed 48x48 version.
			filterPorts.MissingFilterIcon = ProgramEditor.arrow_filter;

			filterList.ElementActivated += OnFilterListElementActivated;
			filterList.ElementSelected += OnFilterListElementSelected;
			filterList.ItemDragStarted += OnItemDragStarted;

			// Replaces the designer's ActiveCaption colour.
			filterPorts.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Default image to be used for displaying if filter does not have icon.
		/// </summary>
		private static void CreateMissingFilterIcon()
		{
			// Builds a 48x48 tile: translucent white fill, a one-pixel dark border drawn at
			// Width-1/Height-1 so its right and bottom edges land inside the bitmap, then the
			// arrow image stretched over the whole tile.
			missingFilterIcon
				= new Bitmap(48, 48);
			Graphics g = Graphics.FromImage(missingFilterIcon);
			g.Clear(Color.FromArgb(110, 255, 255, 255));
			g.DrawRectangle(new Pen(Color.FromArgb(90, 0, 0, 0), 1), new Rectangle(0, 0, missingFilterIcon.Width - 1, missingFilterIcon.Height - 1));

			Bitmap icon = ProgramEditor.arrow_filter;
			g.DrawImage(icon, new Rectangle(0, 0, missingFilterIcon.Width, missingFilterIcon.Height));
		}

		/// <summary>
		/// Gets the selected filter.
		/// </summary>
		public IRepoItem SelectedFilter => selectedItem;

		/// <summary>
		/// Updates GUI after changing application language.
		/// </summary>
		public void Retranslate()
		{
			// Editing mode shows OK/Cancel; otherwise the dialog is an insertion tool and shows
			// Insert/Close.
			if (isEditing)
			{
				acceptButton.Text = Tr("OK");
				cancelButton.Text = Tr("Cancel");
			}
			else
			{
				acceptButton.Text = Tr("Insert");
				cancelButton.Text = Tr("Close");
			}
			checkBoxCloseAfterInsertion.Text = Tr("Close after insertion");
			Text = Tr("Choose Filter Variant");
		}

		/// <summary>
		/// Opens help page for currently selected filter.
		/// </summary>
		private void OpenFilterHelp()
		{
			// There is nothing to open help for until a filter is chosen.
			if (selectedItem == null)
				return;

			HelpTools.OpenHelpForRepoItem(selectedItem);
		}

		/// <summary>
		/// Returns true if the dialog should be closed after inserting a filter with the <strong>Accept</strong> button.
		/// </summary>
		/// <returns><c>True</c> if the dialog should be closed after inserting a filter.</returns>
		private bool ShouldCloseAfterInsertion() => checkBoxCloseAfterInsertion.Checked || isEditing;

		/// <summary>
		/// Closes only a non-modal dialog; a modal one closes through the accept button's
		/// DialogResult instead.
		/// </summary>
		private void TryClose()
		{
			if (ShouldCloseAfterInsertion() && !Modal)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Shows the filter variants selection dialog
		/// </summary>
		public new void Show() => Show(null);
		
		/// <summary>
		/// Shows the filter variants selection dialog
		/// </summary>
		/// <param name="owner">The form which calls the dialog.</param>
		public new void Show(IWin32Window owner)
		{
			// Closes whichever dialog was shown before, so one shown instance is tracked at a
			// time.
			if (openedInstance != null)
			{
				openedInstance.Close();
			}

			// The owner is taken from the currently active form; the owner argument is not used.
			this.Owner = ActiveForm;
			openedInstance = this;

			base.Show();
		}

		/// <summary>
		/// Shows the filter variants selection dialog with the possibility to return the <see cref="DialogResult"/> value.
		/// </summary>
		public new DialogResult ShowDialog()
		{
			// Same single-instance rule as Show, applied to the modal case.
			if(openedInstance != null)
			{
				openedInstance.Close();
			}
			openedInstance = this;
			return base.ShowDialog();
		}

		private static FilterOptionSelectionDialog openedInstance;

		/// <summary>
		/// Clearing the field here and in OnClosed keeps a later Show from closing a dialog that is
		/// already closing.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			openedInstance = null;
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			openedInstance = null;
			base.OnClosed(e);
		}

		/// <summary>
		/// Selection of a filter on the list.
		/// </summary>
		/// <param name="obj">Sender object.</param>
		/// <param name="item">Chosen item.</param>
		/// <param name="doubleclick">Is it also a double click?</param>
		private void OnFilterListElementSelected(object obj, ListViewElementBase item, bool doubleclick)
		{
			// Elements of other kinds leave the selection unchanged.
			var elem = item as FilterOptionListViewElement;
			if (elem == null)
				return;

			selectedItem = elem.Item;
			// SetItem returns at once when the same item is passed again, so reselecting costs
			// nothing.
			filterPorts.SetItem(selectedItem);
		}

		/// <summary>
		/// Set when a double-click activates an element; filterList_MouseUp then clicks the accept
		/// button once the mouse button is released.
		/// </summary>
		private bool clickAcceptButtonDelayed = false;

        /// <summary>
        /// Accepting the chosen filter from the list by doubleclick or Enter key.
        /// </summary>
        /// <param name="obj">Sender object.</param>
        /// <param name="item">Accepted element.</param>
        /// <param name="doubleClick">Is it also a double click?</param>
        private void OnFilterListElementActivated(object obj, ListViewElementBase item, bool doubleClick)
		{
			var elem = item as FilterOptionListViewElement;
			if (elem == null)
				return;

			selectedItem = elem.Item;

			// In closing mode, Enter goes through the accept button so its click handler and
			// DialogResult close the dialog; a double-click defers that click to mouse-up.
			// Otherwise the filter is inserted directly and the dialog stays open.
			if (ShouldCloseAfterInsertion())
			{
				if (doubleClick)
				{
					clickAcceptButtonDelayed = true;
				}
				else
				{
					acceptButton.PerformClick();
				}
			}
			else
			{
				OnFilterAddRequested(selectedItem);
			}
		}

		/// <summary>
		/// Help open for the hyperlink.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		private void LinkClicked(object sender)
		{
			OpenFilterHelp();
		}

		/// <summary>
		/// Help requested for this dialog.
		/// </summary>
		/// <param name="hevent">Help arguments.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			OpenFilterHelp();

			// Marks the request as handled so it does not propagate further.
			hevent.Handled = true;
		}

		/// <summary>
		/// Set focus on filter list.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnShown(EventArgs e)
		{
			// Gives the list the keyboard focus as soon as the dialog appears.
			filterList.Focus();
			base.OnShown(e);
		}

		private void filterList_MouseUp(object sender, MouseEventArgs e)
		{
			if (clickAcceptButtonDelayed)
			{
				acceptButton.PerformClick();
			}
		}

		private void filterList_MouseEnter(object sender, EventArgs e)
		{
			// Hovering the list gives it focus, so keyboard input reaches it without a click.
			filterList.Focus();
		}

		private void LocalHelpRequested(object sender, string id) => OpenFilterHelp();

		private void checkBoxCloseAfterInsertion_CheckedChanged(object sender, EventArgs e)
		{
			// Persists the choice so the next dialog starts with it, then recomputes whether
			// accepting closes a modal dialog.
			AVSSettings.Instance.Options.ProgramEditorSettings.CloseFilterOptionSelectionDialogAfterInsertion = checkBoxCloseAfterInsertion.Checked;
			acceptButton.DialogResult = ShouldCloseAfterInsertion() ? DialogResult.OK : DialogResult.None;
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Raises the insertion first; a modal dialog is then closed by the button's
			// DialogResult, a non-modal one by TryClose.
			OnFilterAddRequested(selectedItem);
			if (!Modal) TryClose();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			// A modal dialog closes through the button's DialogResult.Cancel, so only the
			// non-modal case closes here.
			if (!Modal)
			{
				Close();
			}
		}

		/// <summary>
		/// Raised for each insertion with the currently selected filter.
		/// </summary>
		public event EventHandler<RepoItemEventArgs> FilterAddRequested;

		private void OnFilterAddRequested(IRepoItem repoItem)
		{
			// The event carries selectedItem, not the repoItem argument; every caller in this
			// class passes selectedItem anyway.
			FilterAddRequested?.Invoke(this, new RepoItemEventArgs(selectedItem));
		}

		private void OnItemDragStarted(DataObject dataObject)
		{
			if (!this.Modal)
			{
				// Drags as a copy; when the drop target accepts anything, the dialog closes under
				// the same rule as the accept button.
				if (filterList.DoDragDrop(dataObject, DragDropEffects.Copy) != DragDropEffects.None)
				{
					TryClose();
				}
			}
		}

		private void FilterOptionSelectionDialog_Load(object sender, EventArgs e)
		{
			this.CenterToParent();
		}

		/// <summary>
		/// An information panel for the selected filter option.
		/// </summary>
		public sealed class FilterPortsBox: UserControl
		{
			/// <summary>
			/// Layout distances scaled once for the screen DPI and shared by every panel.
			/// </summary>
			private static readonly int ChapterPadding = HighDPIHelper.Rescale(18);
			private static readonly int IntendLevel = HighDPIHelper.Rescale(15);
			private static readonly int ChapterIntend = HighDPIHelper.Rescale(5);
			private static readonly int DistanceBetweenElements = HighDPIHelper.Rescale(5);
			private static readonly int VerticalPadding = HighDPIHelper.Rescale(3);

			/// <summary>
			/// Holds the whole rendered panel; OnPaint only copies the visible part of it.
			/// </summary>
			private Bitmap background = null;
			private IRepoItem item = null;
			/// <summary>
			/// Last mouse position in client coordinates, read by the tooltip timer.
			/// </summary>
			private Point mousePos;

			public delegate void OnLinkClickedEventHandler(object obj);

			public event OnLinkClickedEventHandler OnLinkClicked;

			private readonly Font boldFont;
			private readonly Font linkFont;

			private readonly StringFormat titleFormat;
			private readonly StringFormat textFormat;
			private readonly StringFormat  format = new StringFormat();

			/// <summary>
			/// Area of the "Read more" link in content coordinates, i.e. with the vertical scroll
			/// offset added.
			/// </summary>
			private Rectangle linkRect;
			/// <summary>
			/// True when some output name starts with "diag"; such outputs are listed in a separate
			/// section.
			/// </summary>
			private bool hasDiagnosticOutputs = false;

			public FilterPortsBox()
			{
				this.AutoScroll = true;
				SetStyle(ControlStyles.DoubleBuffer, true);
				DoubleBuffered = true;

				format.Trimming = StringTrimming.EllipsisCharacter;

				// The timer stays off until the pointer enters a port row; after 250 ms it shows
				// that row's tip.
				timer.Enabled = false;
				timer.Interval = 250;
				timer.Tick += timer_Tick;

				toolTip.ShowAlways = true;
				toolTip.AutomaticDelay = 0;

				boldFont = new Font(Font, FontStyle.Bold);
				linkFont = new Font(Font, FontStyle.Underline);

				titleFormat = new StringFormat();
				titleFormat.LineAlignment = StringAlignment.Center;
				textFormat = new StringFormat();
			}

			/// <summary>
			/// Index into elements of the highlighted row; -1 means none.
			/// </summary>
			private int selected = -1;

			/// <summary>
			/// One entry per drawn port row: its rectangle in content coordinates and its tip text,
			/// rebuilt by every FillGraphics call.
			/// </summary>
			private readonly List<Tuple<Rectangle, string>> elements = new List<Tuple<Rectangle, string>>();

			public Label LabelInfo { get; set; }
			public Image MissingFilterIcon { get; set; }

			private readonly ToolTip toolTip = new ToolTip();
			private readonly Timer timer = new Timer();

			private int ScrollbarWidth => VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0;

			/// <summary>
			/// Row for which the tooltip timer was last started; -1 and -2 match no row, so the
			/// next row entered restarts the timer.
			/// </summary>
			private int lastId = -1;

			protected override void OnMouseEnter(EventArgs e)
			{
				this.Focus();
				base.OnMouseEnter(e);
			}

			protected override void OnScroll(ScrollEventArgs se)
			{
				// Dragging the thumb repaints immediately so the bitmap window follows the scroll
				// position.
				if (se.Type == ScrollEventType.ThumbPosition)
				{
					this.Refresh();
				}
				base.OnScroll(se);
			}

			protected override void OnResize(EventArgs e)
			{
				// The layout depends on Width (wrapping, right-aligned link), so the bitmap is
				// rebuilt on every resize.
				if (item != null)
				{
					UpdateBackground();
					Invalidate();
				}
				base.OnResize(e);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				if (background == null)
					return;

				// Source window in the bitmap, offset by the scroll position and drawn at the
				// control's origin.
				Rectangle visible = new Rectangle(HorizontalScroll.Value, VerticalScroll.Value, Width, Height);
				e.Graphics.DrawImage(background, 0, 0, visible, GraphicsUnit.Pixel);

				// Shifts drawing into content coordinates so the stored row rectangles line up
				// with the scrolled bitmap.
				e.Graphics.TranslateTransform(-HorizontalScroll.Value, -VerticalScroll.Value);

				if (selected < 0 || selected > elements.Count)
					return;

				Rectangle rect = elements[selected].Item1;
				// The highlight spans the full control width whatever the stored width.
				rect.Width = Width;

				e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(50, SystemColors.Highlight)), rect);
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				timer.Enabled = false;
				timer.Stop();
				toolTip.Hide(this);
				// Resetting to -2 makes re-entering any row, even the last one, start the timer
				// again.
				lastId = -2;
				selected = -1;
				Cursor = Cursors.Arrow;

				Invalidate();
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				mousePos = e.Location;

				// Converts to content coordinates; only vertical scrolling is needed because
				// AutoScrollMinSize has zero width.
				Point location = new Point(e.Location.X, e.Location.Y + VerticalScroll.Value);

				bool wasInGoodPlace = false;
				bool something = false;
				for (int i = 0; i < elements.Count; ++i)
				{
					Tuple<Rectangle, string> elem = elements[i];
					if (elem.Item1.Contains(location))
					{
						something = true;
						if (selected != i)
						{
							// The timer starts only on entering a different row, so moving within
							// a row does not restart it.
							if (i != selected && i != lastId)
							{
								timer.Start();
								lastId = i;
							}
							selected = i;

							if (LabelInfo != null)
							{
								LabelInfo.Text = elem.Item2.Trim();
							}

							Refresh();

							wasInGoodPlace = true;

							break;
						}
					}
				}

				// Outside every row the timer, tooltip and highlight are all cleared.
				if (!something)
				{
					timer.Stop();
					timer.Enabled = false;
					if (toolTip.Active)
					{
						toolTip.Hide(this);
						toolTip.Active = false;
					}
					selected = -1;

					Invalidate();
				}

				if (!wasInGoodPlace)
				{
					lastId = -2;
				}

				// The hand cursor marks the link area that OnMouseDown reacts to.
				if (linkRect.Contains(location))
				{
					Cursor = TallaRo.Studio.Cursors.Hand;
				}
				else
				{
					Cursor = Cursors.Arrow;
				}

				base.OnMouseMove(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				Point location = new Point(e.Location.X, e.Location.Y + VerticalScroll.Value);

				if (linkRect.Contains(location))
				{
					// The dialog handles this event by opening help for the selected filter.
					OnLinkClicked?.Invoke(this);
				}

				base.OnMouseDown(e);
			}

			/// <summary>
			/// One-shot: the timer stops itself, then shows the tip only if the pointer is still
			/// over the selected row and the tip is not empty, offset 10 by 5 pixels from the
			/// pointer.
			/// </summary>
			private void timer_Tick(object sender, EventArgs e)
			{
				timer.Stop();
				timer.Enabled = false;

				if (toolTip.Active)
				{
					toolTip.Hide(this);
					toolTip.Active = false;
				}

				if (selected < 0 || selected >= elements.Count)
					return;

				Point location = new Point(mousePos.X, mousePos.Y + VerticalScroll.Value);
				if (!elements[selected].Item1.Contains(location))
					return;

				string Tip = elements[selected].Item2.Trim();
				if (!string.IsNullOrEmpty(Tip))
				{
					toolTip.Active = true;
					Point pos = mousePos;
					pos.Offset(10, 5);
					toolTip.Show(Tip, this, pos);
				}
			}

			/// <summary>
			/// Draws the whole panel from top to bottom, advancing previousPosition past each
			/// section, and reports the size it used; it also rebuilds elements and linkRect.
			/// UpdateBackground calls it twice: once to measure, once to draw on a bitmap of that
			/// size.
			/// </summary>
			private void FillGraphics(Graphics g, out int width, out int height)
			{
				if (item == null)
				{
					width = height = 0;
					return;
				}

				elements.Clear();

				g.Clear(SystemColors.Control);
				// The widest port name across inputs and outputs sets where every type column
				// starts, so all rows align.
				float maxLength = 0;
				float maxType = 0;

				foreach (var input in item.Inputs)
				{
					maxLength = Math.Max(g.MeasureString(input.Name, Font).Width, maxLength);
					maxType = Math.Max(g.MeasureString(input.Type.GetTypeName(), Font).Width, maxType);
				}

				foreach (var output in item.Outputs)
				{
					maxLength = Math.Max(g.MeasureString(output.Name, Font).Width, maxLength);
					maxType = Math.Max(g.MeasureString(output.Type.GetTypeName(), Font).Width, maxType);
				}

				int previousPosition = 8;

				// Filters without a 48-pixel icon fall back to MissingFilterIcon.
				Image image = item.Icon48 ?? MissingFilterIcon;

				InterpolationMode oldValue = g.InterpolationMode;
				g.InterpolationMode = InterpolationMode.High;
				// The icon is drawn as a 16x16 square scaled by the DPI factor, with high-quality
				// interpolation restored to the previous mode afterwards.
				g.DrawImage(image, 3 * HighDPIHelper.RelativeDPI, previousPosition, 16 * HighDPIHelper.RelativeDPI, 16 * HighDPIHelper.RelativeDPI);
				g.InterpolationMode = oldValue;

				// The title wraps within the panel width minus the scrollbar and margins, with at
				// most 400 pixels of height.
				SizeF titleSize = g.MeasureString(item.Name, Font, new SizeF(Width - ScrollbarWidth - 25 * HighDPIHelper.RelativeDPI, 400), titleFormat);
				g.DrawString(item.Name, boldFont, Brushes.Black, new RectangleF(22 * HighDPIHelper.RelativeDPI, previousPosition, Width - ScrollbarWidth - 25 * HighDPIHelper.RelativeDPI, Math.Max(16 * HighDPIHelper.RelativeDPI, (int)titleSize.Height)), titleFormat);

				// Advances by at least the icon height, so a one-line title still clears the icon.
				previousPosition += (int)Math.Max(16 * HighDPIHelper.RelativeDPI, (int)titleSize.Height);

				if (!string.IsNullOrEmpty(item.Tip))
				{
					previousPosition += 10;
					previousPosition = DrawStringSection(g, previousPosition, Tr("Description") + ":", item.Tip);
				}

				if (!string.IsNullOrEmpty(item.UsageTip))
				{
					previousPosition += 10;
					previousPosition = DrawStringSection(g, previousPosition, Tr("Applications") + ":", item.UsageTip);
				}

				previousPosition += 10;
				previousPosition = DrawStringSectionSingleLine(g, previousPosition, Tr("Complexity Level") + ":", item.UserLevel.ToTranslatedString());

				// The modules line appears only for a NativeFilterRepoItem that lists at least one
				// module.
				var langFilter = item as NativeFilterRepoItem;
				if (langFilter != null && langFilter.LicenseModules.Any())
				{
					previousPosition += 10;
					previousPosition = DrawStringSectionSingleLine(g, previousPosition, Tr("Modules") + ":", string.Join(", ", langFilter.LicenseModules));
				}

				previousPosition += 5;

				string linkname = Tr("Read more") + "...";
				var linkSize = g.MeasureString(linkname, linkFont);
				// Right-aligned 25 pixels from the edge; the rectangle is kept for hit testing in
				// OnMouseMove and OnMouseDown.
				linkRect = new Rectangle(Width - 25 - (int)linkSize.Width, previousPosition, (int)linkSize.Width, (int)linkSize.Height);
				g.DrawString(linkname, linkFont, Brushes.Blue, linkRect.X, linkRect.Y);

				previousPosition += (int)linkSize.Height;

				g.DrawLine(SystemPens.ControlDarkDark, 15, previousPosition + 8, Width - ScrollbarWidth - 30, previousPosition + 8);

				if (item.Inputs.Count > 0)
				{
					previousPosition = DrawPorts(g, item.Inputs, maxLength, previousPosition, Tr("Inputs") + ":");
				}

				if (item.Outputs.Count > 0)
				{
					// Outputs whose names start with "diag" are kept out of this list and drawn in
					// their own section below it.
					previousPosition = DrawPorts(g, item.Outputs.Where(i => !i.Name.StartsWith("diag")), maxLength, previousPosition, Tr("Outputs") + ":");
					if (hasDiagnosticOutputs)
					{
						previousPosition = DrawPorts(g, item.Outputs.Where(i => i.Name.StartsWith("diag")), maxLength, previousPosition, Tr("Diagnostic outputs") + ":");
					}
				}

				width = Width;
				// Adds a 35-pixel bottom margin below the last section.
				height = previousPosition + 35;
			}

			private int DrawPorts(Graphics g, IEnumerable<IRepoPort> ports, float maxWidth, int pos, string title)
			{
				// ChapterPadding is added before and after the section title.
				pos += ChapterPadding;
				g.DrawString(title, boldFont, Brushes.Black, ChapterIntend, pos);
				pos += ChapterPadding;

				foreach (var port in ports)
				{
					int height = DrawFilterPort(g, port.Type.GetTypeName(), maxWidth, port.Name, ref pos);
					// After DrawFilterPort, pos is already past the row; for example pos 100,
					// height 13 and padding 3 leave pos at 116 and give a row rectangle from y 101
					// with height 13.
					elements.Add(new Tuple<Rectangle, string>(new Rectangle(0, pos - height - 2, Width, height), port.Tip));
				}
				return pos;
			}

			private int DrawFilterPort(Graphics g, string type, float maxWidth, string name, ref int pos)
			{
				int height = (int)(g.MeasureString(name, Font).Height);

				g.DrawString(name, Font, Brushes.Black, IntendLevel, pos);

				// The type column starts after the widest name plus a fixed gap.
				float moveRight = IntendLevel + maxWidth + DistanceBetweenElements;

				var rect = new Rectangle(
					(int)(IntendLevel + maxWidth + DistanceBetweenElements),
					pos,
					(int)(Width - moveRight - (VerticalScroll.Visible ? 20 : 10)),
					height + VerticalPadding
				);

				// A type name too long for its rectangle is cut with an ellipsis by format.
				g.DrawString(type, Font, Brushes.Black, rect, format);

				pos = pos + height + VerticalPadding;
				return height;
			}

			private int DrawStringSection(Graphics g, int pos, string title, string text)
			{
				g.DrawString(title, boldFont, Brushes.Black, 3, pos);
				pos += (int)g.MeasureString(title, Font).Height + 5;
				// Text width is the panel width minus 3-pixel margins, the scrollbar and 5 pixels
				// of slack.
				int w = Width - 6 - ScrollbarWidth - 5;
				// Measures the wrapped height so the next section starts right below this text.
				SizeF textSize = g.MeasureString(text, Font, new SizeF(w, 400), textFormat);
				Rectangle rect = new Rectangle(3, pos, w, (int)textSize.Height);
				g.DrawString(text, Font, Brushes.Black, rect);
				pos += (int)textSize.Height;
				return pos;
			}

			private int DrawStringSectionSingleLine(Graphics g, int pos, string title, string text)
			{
				SizeF titleSize = g.MeasureString(title, Font);
				g.DrawString(title, boldFont, Brushes.Black, 3, pos);

				// The value sits on the title's line, starting just after the title's measured
				// width.
				int w = Width - 6 - ScrollbarWidth - 5 - (int)(titleSize.Width);
				SizeF textSize = g.MeasureString(text, Font, new SizeF(w, 400), textFormat);
				Rectangle rect = new Rectangle(8 + (int)titleSize.Width, pos, w, (int)textSize.Height);
				g.DrawString(text, Font, Brushes.Black, rect);
				pos += (int)textSize.Height;
				return pos;
			}

			private void UpdateBackground()
			{
				int height, width;
				// A 1x1 scratch bitmap supplies a Graphics for the measuring pass.
				Bitmap tmpBmp = new Bitmap(1, 1);
				using (Graphics g = Graphics.FromImage(tmpBmp))
				{
					FillGraphics(g, out width, out height);
				}
				tmpBmp.Dispose();

				// The second pass draws onto a bitmap of exactly the measured size.
				background = new Bitmap(width, height);
				using (Graphics g = Graphics.FromImage(background))
				{
					FillGraphics(g, out width, out height);
				}

				// Only the vertical scroll range is set, from the bitmap's height.
				AutoScrollMinSize = new Size(0, background.Height);
			}

			/// <summary>
			/// Sets new item to be displayed.
			/// </summary>
			/// <param name="newItem">New item to be displayed.</param>
			public void SetItem(IRepoItem newItem)
			{
				// Passing the same item again skips the rebuild.
				if (item == newItem)
					return;

				timer.Stop();
				toolTip.Hide(this);

				selected = -1;
				elements.Clear();
				item = newItem;
				// Must be set before UpdateBackground, because FillGraphics reads it to decide on
				// the diagnostic section.
				hasDiagnosticOutputs = newItem.Outputs.Any(i => i.Name.StartsWith("diag"));
				if (LabelInfo != null)
				{
					// Clears any port tip shown for the previous item.
					LabelInfo.Text = "";
				}

				UpdateBackground();

				Invalidate();
			}
		}
	}
}
