/*
 * Shows the macrofilters of a program as an owner-drawn, scrollable list or tree, inside a
 * drop-down or panel, and keeps its selection in step with a shared SingleSelectionService.
 * PopulateItems rebuilds the items list from a ProgramModel: a flat list sorted by name, or a
 * depth-first tree starting at the root worker instance of the current selection. Collapse changes
 * are batched by a suspend counter and end in one call to OnItemsExpandedStateChanged, which
 * recomputes ContentSize and lays out the item rectangles used by painting, hit testing and
 * keyboard moves. A selection made here is written back to the service unless the change came from
 * the service. Hovering shows an owner-drawn tooltip with scaled previews of the hovered
 * macrofilter's variants.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo;
using TallaRo.Controls;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Tools;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Rows are kept in the items list in display order, and AlignItems gives each row a rectangle
	/// in unscrolled content coordinates. Painting, hit testing and scrolling add or remove
	/// AutoScrollPosition to convert between those and client coordinates.
	/// </summary>
	internal class FilterContainerListBox : UserControl
	{
		/// <summary>
		/// Kept in depth-first order for the tree view: each item's descendants follow it without a
		/// gap. VisibleItems, AlignItems and OnPaint depend on this order.
		/// </summary>
		private List<NavigationItem> items;
		private NavigationItem hoveredItem;
		private NavigationItem selectedItem;
		/// <summary>
		/// Set when a mouse press toggled an expansion box, so the matching mouse-up does not also
		/// select the row.
		/// </summary>
		private bool usingExpansionBox;
		/// <summary>
		/// Nesting depth of SuspendExpansionEvents calls. While it is above zero, expansion changes
		/// only set hasPendingCollapseEvents.
		/// </summary>
		private int collapseTransactionCounter;
		private bool hasPendingCollapseEvents;
		/// <summary>
		/// Above zero while the service's selection is being applied here, so OnSelectedItemChanged
		/// does not write it back to the service.
		/// </summary>
		private int selectionTransactionCounter;
		/// <summary>
		/// Preview image built in Tooltip_Popup and drawn, scaled by toolTipPercentsOfOriginalSize,
		/// in Tooltip_Draw.
		/// </summary>
		private Bitmap toolTipBitmap;
		private int toolTipPercentsOfOriginalSize;
		private DelayedOperation delayedTooltipShow;
		/// <summary>
		/// Size of the rows without padding. Setting it updates AutoScrollMinSize and, under
		/// AutoSize, the control size.
		/// </summary>
		private Size contentSize;
		private bool followSelection;
		private SingleSelectionService<FilterContainer> selectionService;
		/// <summary>
		/// Root worker instance found for the selection at the last PopulateItems. The tree is
		/// built from it, and a selection under another root makes SelectionService_Changed rebuild
		/// the items.
		/// </summary>
		private MacrofilterInstance rootInstance;

		/// <summary>
		/// Gives accessibility clients a list object whose children are the rows.
		/// </summary>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new FilterContainerCollectionViewAccessibleObject(this);
		}

		#region Events

		/// <summary>
		/// Raised on Return, Escape, double-click, or a click when HideMacrosListAfterSelection is
		/// on, so a hosting drop-down can close.
		/// </summary>
		public event Action ParentDropDownCloseRequested;

		public event Action HoveredItemChanged;

		public event Action SelectedItemChanged;

		public event Action ContentSizeChanged;

		#endregion

		/// <summary>
		/// UpdateStyles applies the paint styles set in InitializeComponent. OnFontChanged is
		/// called once here so RowHeight has a value before any font change.
		/// </summary>
		public FilterContainerListBox()
		{
			items = new List<NavigationItem>();

			InitializeComponent();

			this.UpdateStyles();

			delayedTooltipShow = new DelayedOperation(ShowHoveredItemPreview);
			OnFontChanged(EventArgs.Empty);

			// Register for settings changes
			AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorTreeViewChanged += ProgramEditorSettings_NavigatorTreeViewChanged;
		}

		/// <summary>
		/// The transaction stops the SelectedItem setter from pushing the same value back into the
		/// service. When the new selection belongs to a root worker instance other than the one
		/// shown, the items are rebuilt first so the selected container can be found among them.
		/// </summary>
		private void SelectionService_Changed()
		{
			BeginSelectionTransaction();

			if (MacrofilterHelper.GetRootWorkerInstance(this.SelectionService.Current.MacrofilterInstance, CurrentModel) != rootInstance)
			{
				PopulateItems(CurrentModel);
			}

			try
			{
				SelectedFilterContainer = this.SelectionService.Current;
			}
			finally
			{
				EndSelectionTransaction();
			}
		}

		/// <summary>
		/// Switching between tree and list view in the settings rebuilds the items in the new form
		/// for the same model.
		/// </summary>
		private void ProgramEditorSettings_NavigatorTreeViewChanged(object sender, EventArgs e)
		{
			RePopulateItems();
		}

		#region Public properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SingleSelectionService<FilterContainer> SelectionService
		{
			get => selectionService;
			set
			{
				if (selectionService != value)
				{
					if (selectionService != null)
					{
						selectionService.Changed -= SelectionService_Changed;
					}

					selectionService = value;

					if (selectionService != null)
					{
						selectionService.Changed += SelectionService_Changed;
					}
				}
			}
		}

		/// <summary>
		/// Model of the first non-empty item's macrofilter. It is null when there are no items, and
		/// RePopulateItems then clears the list.
		/// </summary>
		public ProgramModel CurrentModel => items
			.Where(item => !item.FilterContainer.IsEmpty)
			.Select(item => item.FilterContainer.Macrofilter.ParentProgram)
			.FirstOrDefault();

		public NavigationView NavigationView => AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorTreeView ? NavigationView.Tree : NavigationView.List;

		private bool IsInSelectionTransaction => selectionTransactionCounter > 0;

		private bool CanEmitExpansionEvents => collapseTransactionCounter <= 0;

		public NavigationItem HoveredItem
		{
			get => hoveredItem;
			set
			{
				if (hoveredItem != value)
				{
					hoveredItem = value;
					OnHoveredItemChanged();
				}
			}
		}

		public int RowHeight { get; private set; }

		/// <summary>
		/// Returns SelectedIndex + 1, or null when that passes the last item. With 5 items,
		/// selected index 3 gives 4 and index 4 gives null. With no selection, -1 gives 0.
		/// </summary>
		[Browsable(false)]
		public int? GetIncrementedIndexOfMacro1Based()
		{
			var index = SelectedIndex + 1;

			if (index >= ItemCount)
			{
				return null;
			}

			return index;
		}

		public Size ContentSize
		{
			get => contentSize;
			private set
			{
				if (contentSize != value)
				{
					contentSize = value;
					OnContentSizeChanged();
				}
			}
		}

		/// <summary>
		/// Returns SelectedIndex - 1 only when the result is above zero. Selected index 3 gives 2,
		/// and index 1 gives null.
		/// </summary>
		[Browsable(false)]
		public int? GetDecrementedIndexOfMacro1Based()
		{
			var index = SelectedIndex - 1;

			if (index <= 0)
			{
				return null;
			}

			return index;
		}

		[Browsable(false)]
		public int SelectedIndex
		{
			// Returns -1 when nothing is selected. A setter index outside the list clears the
			// selection through ElementAtOrDefault.
			get => items.FindIndex(item => item.FilterContainer == SelectedFilterContainer);
			set => SelectedItem = items.ElementAtOrDefault(value);
		}

		public IEnumerable<NavigationItem> Items => items;

		/// <summary>
		/// Walks the items in order and yields those marked Visible. At a collapsed item with
		/// children, the inner loop moves i to the last item of deeper level, so that item still
		/// passes the Visible test on the next pass before i moves on.
		/// </summary>
		public IEnumerable<NavigationItem> VisibleItems
		{
			get
			{
				var itemCount = items.Count;

				var i = 0;
				while (i < itemCount)
				{
					if (items[i].Visible)
					{
						yield return items[i];
					}

					if (items[i].HasChildren && items[i].IsCollapsed)
					{
						var j = i + 1;
						while (j < itemCount && items[j].Level > items[i].Level)
						{
							j++;
							i++;
						}
					}
					else
					{
						i++;
					}
				}
			}
		}

		public int ItemCount => items.Count;

		/// <summary>
		/// Changing the flag reapplies the collapse rule at once: when it is on, every branch that
		/// does not hold the selection is collapsed.
		/// </summary>
		public bool FollowSelection
		{
			get => followSelection;
			set
			{
				if (followSelection != value)
				{
					followSelection = value;
					UpdateUnselectedBranches();
				}
			}
		}

		/// <summary>
		/// Reads FilterContainer.Empty when nothing is selected. Writing picks the first item with
		/// an equal container, and no match clears the selection.
		/// </summary>
		public FilterContainer SelectedFilterContainer
		{
			get => SelectedItem?.FilterContainer ?? FilterContainer.Empty;
			set
			{
				if (value.IsEmpty)
				{
					SelectedItem = null;
				}
				else
				{
					SelectedItem = items.FirstOrDefault(item => item.FilterContainer == value);
				}
			}
		}

		/// <summary>
		/// Sets or Gets the currently selected Item.
		/// </summary>
		public NavigationItem SelectedItem
		{
			get => selectedItem;
			// Private, so outside code selects through SelectedFilterContainer or SelectedIndex.
			// Every real change runs OnSelectedItemChanged.
			private set
			{
				if (selectedItem != value)
				{
					selectedItem = value;
					OnSelectedItemChanged();
				}
			}
		}

		#endregion

		/// <summary>
		/// The widest row is guessed from level indentation plus estimated text width, and only
		/// that row is measured exactly. Height is RowHeight times the visible rows, counted as at
		/// least one by DefaultIfEmpty, plus padding. For example, 12 visible rows at 17 pixels
		/// with padding 2 give 204 + 4 = 208.
		/// </summary>
		public Size GetContentSize()
		{
			if (items.Any())
			{
				var itemWithMaxLength = VisibleItems
					.OrderByDescending(item => item.Level * NavigationItemRenderer.IndentationStep + NavigationItemRenderer.GetItemText(item.FilterContainer, NavigationView, false).EstimateWidth()).First();

				var maxWidth = NavigationItemRenderer.MeasureItem(itemWithMaxLength.FilterContainer, new NavigationItemState(itemWithMaxLength), NavigationView, true).Width;
				return new Size(maxWidth, RowHeight * VisibleItems.DefaultIfEmpty().Count()) + Padding.Size;
			}

			return Size.Empty;
		}

		/// <summary>
		/// Height is capped by MaximumSize before MinimumSize is applied, so the minimum wins on
		/// conflict. Width applies the minimum first and then the maximum, so the maximum wins. A
		/// MaximumSize of zero means no cap.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (items.Any())
			{
				var contentSize = GetContentSize();

				if (MaximumSize.Height > 0)
				{
					if (contentSize.Height > MaximumSize.Height)
					{
						contentSize.Height = MaximumSize.Height;
					}
				}

				if (contentSize.Height < MinimumSize.Height)
				{
					contentSize.Height = MinimumSize.Height;
				}

				if (contentSize.Width < MinimumSize.Width)
				{
					contentSize.Width = MinimumSize.Width;
				}

				if (MaximumSize.Width > 0)
				{
					if (contentSize.Width > MaximumSize.Width)
					{
						contentSize.Width = MaximumSize.Width;
					}
				}

				return contentSize;
			}

			return base.GetPreferredSize(proposedSize);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (Brush backgroundBrush = new SolidBrush(BackColor))
			{
				e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
			}

			// Rows are stacked top to bottom, so rows above the clip area are skipped and the loop
			// stops at the first row below it.
			foreach (var item in items)
			{
				if (item.Visible)
				{
					var scrolledRect = item.BoundingRectangle;
					scrolledRect.X += AutoScrollPosition.X;
					scrolledRect.Y += AutoScrollPosition.Y;

					if (e.ClipRectangle.Top > scrolledRect.Bottom)
					{
						continue;
					}
					else if (e.ClipRectangle.Bottom < scrolledRect.Top)
					{
						break;
					}

					DrawItem(e.Graphics, item, scrolledRect);
				}
			}
		}

		/// <summary>
		/// Hover takes precedence over selection. Other rows for the same macrofilter and variant
		/// as the selection are marked too: Ambiguous for the same instance and Similar for another
		/// instance of it.
		/// </summary>
		private void DrawItem(Graphics graphics, NavigationItem item, Rectangle scrolledRect)
		{
			ComboBoxState state = ComboBoxState.Normal;

			if (item == HoveredItem)
			{
				state = ComboBoxState.Hot;
			}
			else if (item == SelectedItem)
			{
				state = ComboBoxState.Pressed;
			}
			else if (state == ComboBoxState.Normal)
			{
				if (!SelectedFilterContainer.IsEmpty)
				{
					if (SelectedFilterContainer.Macrofilter == item.FilterContainer.Macrofilter)
					{
						if (SelectedFilterContainer.MacrofilterVariant == item.FilterContainer.MacrofilterVariant)
						{
							if (SelectedFilterContainer.MacrofilterInstance == item.FilterContainer.MacrofilterInstance)
							{
								state = ComboBoxState.Ambiguous;
							}
							else
							{
								state = ComboBoxState.Similar;
							}
						}
					}
				}
			}

			// Draws one vertical guide line per nesting level. With padding 2 and an indentation
			// step of 16, a level-2 row gets lines at x = 34 and x = 50 before scrolling.
			for (int i = 0; i < item.Level; ++i)
			{
				var lineX = Padding.Left + (i + 2) * NavigationItemRenderer.IndentationStep + AutoScrollPosition.X;
				graphics.DrawLine(Pens.LightGray, lineX, scrolledRect.Top, lineX, scrolledRect.Bottom + 1);
			}

			NavigationItemRenderer.DrawItem(graphics, scrolledRect, item.FilterContainer, item.GetItemState(), NavigationView, state, true, false, true);
		}

		#region Methods

		private void BeginSelectionTransaction()
		{
			selectionTransactionCounter++;
		}

		/// <summary>
		/// Clamped at zero, so an extra End cannot leave the counter negative.
		/// </summary>
		private void EndSelectionTransaction()
		{
			selectionTransactionCounter--;
			if (selectionTransactionCounter <= 0)
			{
				selectionTransactionCounter = 0;
			}
		}

		public void SuspendExpansionEvents()
		{
			collapseTransactionCounter++;
		}

		/// <summary>
		/// Pending changes are emitted only when the outermost suspension ends and the caller asks
		/// for them. Nested callers such as ResetItemCollapseStates therefore cause one relayout.
		/// hasPendingCollapseEvents is cleared only when OnItemsExpandedStateChanged runs.
		/// </summary>
		public void ResumeExpansionEvents(bool emitPendingEvents)
		{
			collapseTransactionCounter--;
			if (collapseTransactionCounter <= 0)
			{
				collapseTransactionCounter = 0;
				if (hasPendingCollapseEvents && emitPendingEvents)
				{
					OnItemsExpandedStateChanged();
				}
			}
		}

		public void SimulateOnMouseWheel(MouseEventArgs e)
		{
			OnMouseWheel(e);
		}

		/// <summary>
		/// Lays each row out below the previous one at RowHeight. Rows that are not Visible get
		/// height 0, so they take no space and are hit by no point. Width is the larger of the
		/// client width and the scrollable width, less horizontal padding.
		/// </summary>
		private void AlignItems()
		{
			if (!items.Any())
			{
				return;
			}

			var itemRectangle = new Rectangle(Padding.Left, Padding.Top,
				Math.Max(ClientSize.Width, AutoScrollMinSize.Width) - Padding.Horizontal, RowHeight);
			foreach (var item in items)
			{
				itemRectangle.Height = item.Visible ? RowHeight : 0;

				item.BoundingRectangle = itemRectangle;
				itemRectangle.Y += itemRectangle.Height;
			}
		}

		public Rectangle GetItemRect(int index)
		{
			return GetItemRect(items.ElementAtOrDefault(index));
		}

		public Rectangle GetItemRect(NavigationItem item)
		{
			return item?.BoundingRectangle ?? Rectangle.Empty;
		}

		/// <summary>
		/// The client point is converted to content coordinates because rows keep unscrolled
		/// rectangles.
		/// </summary>
		public NavigationItem GetItemAt(Point location)
		{
			return items.FirstOrDefault(item => item.BoundingRectangle.Contains(PointToContent(location)));
		}

		/// <summary>
		/// Puts the selected row's top at the top of the view and keeps the horizontal scroll. With
		/// no selection it scrolls to the origin.
		/// </summary>
		public void ScrollToSelection()
		{
			if (SelectedItem == null)
			{
				AutoScrollPosition = Point.Empty;
			}
			else
			{
				AutoScrollPosition = new Point(AutoScrollPosition.X, SelectedItem.BoundingRectangle.Top);
			}
		}

		private void OnParentDropDownCloseRequested()
		{
			ParentDropDownCloseRequested?.Invoke();
		}

		/// <summary>
		/// The selection goes to the service unless either side is in a transaction or the
		/// macrofilter is not browsable. A container without a macrofilter counts as browsable.
		/// Ancestors of the new selection are then expanded. Other rows keep their state, or are
		/// all collapsed when FollowSelection is on.
		/// </summary>
		private void OnSelectedItemChanged()
		{
			if (!this.SelectionService.IsInTransaction && !IsInSelectionTransaction && (SelectedFilterContainer.Macrofilter?.IsBrowsable ?? true))
			{
				this.SelectionService.Current = SelectedFilterContainer;
			}

			if (SelectedItem != null)
			{
				UpdateItemCollapseStates(item => !SelectedItem.IsDescendantOf(item) && (FollowSelection || item.IsCollapsed));
			}
			else if (FollowSelection)
			{
				CollapseAll();
			}

			SelectedItemChanged?.Invoke();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			// Row height is the font height scaled by the family's line spacing over its cell
			// ascent, then rounded. A height of 13 with spacing 2000 and ascent 1600 gives 16.25 +
			// 0.5, truncated to 16. Wheel and arrow scrolling then move one row.
			var spacing = Font.FontFamily.GetLineSpacing(FontStyle.Regular);
			var ascent = Font.FontFamily.GetCellAscent(FontStyle.Regular);
			RowHeight = (int)(Font.Height * spacing / ascent + 0.5f);
			VerticalScroll.SmallChange = RowHeight;

			base.OnFontChanged(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			AlignItems();
		}

		protected override void OnAutoSizeChanged(EventArgs e)
		{
			base.OnAutoSizeChanged(e);
			if (AutoSize)
			{
				OnContentSizeChanged();
			}
		}

		/// <summary>
		/// The scrollable area follows the content. Under AutoSize, GrowAndShrink takes the
		/// preferred size as it is, while other modes only let the control grow.
		/// </summary>
		private void OnContentSizeChanged()
		{
			AutoScrollMinSize = ContentSize;

			if (AutoSize)
			{
				if (AutoSizeMode == AutoSizeMode.GrowAndShrink)
				{
					Size = GetPreferredSize(ContentSize);
				}
				else
				{
					var preferredSize = GetPreferredSize(ContentSize);
					Size = new Size(Math.Max(Size.Width, preferredSize.Width), Math.Max(Size.Height, preferredSize.Height));
				}
			}

			ContentSizeChanged?.Invoke();
		}

		/// <summary>
		/// A press on a row's expansion box toggles that row at once and records it, so OnMouseUp
		/// skips selection. Any other press clears the hover and, through OnHoveredItemChanged,
		/// hides the tooltip.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			var itemUnderMouse = GetItemAt(e.Location);
			if (itemUnderMouse?.GetExpansionBoxRect().Contains(PointToContent(e.Location)) ?? false)
			{
				itemUnderMouse.IsCollapsed = !itemUnderMouse.IsCollapsed;
				usingExpansionBox = true;
			}
			else
			{
				usingExpansionBox = false;
				HoveredItem = null;
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			HoveredItem = GetItemAt(e.Location);

			base.OnMouseMove(e);
		}

		private void ItemCollapsedChanged(NavigationItem item)
		{
			OnItemsExpandedStateChanged();
		}

		/// <summary>
		/// Sets IsCollapsed from the predicate on each item that passes the filter. A null filter
		/// means every item, and a null predicate does nothing. Expansion events are suspended so
		/// the whole batch ends in one relayout, and layout is suspended so it runs once.
		/// </summary>
		public void UpdateItemCollapseStates(Func<NavigationItem, bool> predicate, Func<NavigationItem, bool> filter)
		{
			if (predicate == null)
			{
				return;
			}

			if (filter == null)
			{
				filter = item => true;
			}

			SuspendExpansionEvents();
			SuspendLayout();
			try
			{
				foreach (var item in items.Where(filter))
				{
					item.IsCollapsed = predicate(item);
				}

				return;
			}
			finally
			{
				ResumeExpansionEvents(emitPendingEvents: true);
				ResumeLayout(performLayout: false);
				PerformLayout();
			}
		}

		public void UpdateItemCollapseStates(Func<NavigationItem, bool> predicate)
		{
			UpdateItemCollapseStates(predicate, null);
		}

		public void CollapseAll()
		{
			UpdateItemCollapseStates(item => true);
		}

		public void ExpandAll()
		{
			UpdateItemCollapseStates(item => false);
		}

		/// <summary>
		/// Applies the default expansion in four passes, and later passes override earlier ones for
		/// the items they match. The outer suspension turns all passes into one relayout.
		/// </summary>
		public void ResetItemCollapseStates()
		{
			SuspendExpansionEvents();
			try
			{
				// Applies to every item. Non-Step macros deeper than level 6 are collapsed, and so
				// are Task macros deeper than level 2. For example, a Task at level 3 collapses,
				// while a Task at level 2 or a Step at level 8 stays expanded.
				UpdateItemCollapseStates(item => item.FilterContainer.Macrofilter.Structure != MacroStructure.Step && (item.Level > 6 || item.Level > 2 && item.FilterContainer.Macrofilter.Structure == MacroStructure.Task));
				// Collapses multi-variant macrofilter rows at level 2 or deeper when fewer than
				// two of their variants contain a macrofilter instance.
				UpdateItemCollapseStates(item => true, item =>
				{
					if (item.FilterContainer.Kind == FilterContainerKind.Macrofilter)
					{
						if (item.FilterContainer.Macrofilter.IsMultiVariant && item.Level >= 2)
						{
							return 2 > item.FilterContainer.Macrofilter.Variants
								.Where(v => v.Instances.Where(instance => instance.FilterType is Macrofilter).Any()).Count();
						}
					}

					return false;
				});
				// Collapses variant rows whose macrofilter has more than three variants.
				UpdateItemCollapseStates(item => true, item =>
				{
					return item.FilterContainer.Kind == FilterContainerKind.Variant
						&& item.FilterContainer.Macrofilter.Variants.Count > 3;
				});
				// Expands Task macrofilter rows with more than one child, even when a rule above
				// collapsed them.
				UpdateItemCollapseStates(item => false, item =>
				{
					if (item.FilterContainer.Kind == FilterContainerKind.Macrofilter)
					{
						if (item.FilterContainer.Macrofilter.Structure == MacroStructure.Task)
						{
							return item.ChildrenCount > 1;
						}
					}

					return false;
				});
			}
			finally
			{
				ResumeExpansionEvents(emitPendingEvents: true);
			}
		}

		/// <summary>
		/// Skipped only when the macro is both non-browsable and not public. Otherwise its row is
		/// added, then its initialize-section instances and each variant's instances, recursively.
		/// These rows have no parent and no CollapsedChanged subscription.
		/// </summary>
		private void AddInstancesOfMacro(MacrofilterInstance instance)
		{
			if (!instance.MacrofilterClass.IsBrowsable && instance.MacrofilterClass.Access != MacroAccess.Public)
			{
				return;
			}

			items.Add(new NavigationItem(new FilterContainer(instance)));

			foreach (var initializeSectionInstance in instance.InitializeSectionInstances.OfType<MacrofilterInstance>())
			{
				AddInstancesOfMacro(initializeSectionInstance);
			}

			foreach (var instanceInVariant in instance.MacrofilterClass.Variants.SelectMany(v => instance.Variants[v.Label]).OfType<MacrofilterInstance>())
			{
				AddInstancesOfMacro(instanceInVariant);
			}
		}

		/// <summary>
		/// The list is cleared before the null check, so a null model leaves it empty. Macrofilters
		/// reached from the start macrofilter's initialize section and first variant are collected
		/// as their static instances and sorted with a natural, case-insensitive order, so "Step2"
		/// comes before "Step10". The starting instance is then put first.
		/// </summary>
		private void PopulateFlatItems(ProgramModel programModel)
		{
			items.Clear();

			if (programModel == null)
			{
				throw new ArgumentNullException(nameof(programModel));
			}

			var startingInstance = programModel.StartMacrofilter?.StartingInstance;
			if (startingInstance == null)
			{
				return;
			}

			foreach (var instance in programModel.StartMacrofilter.SectionInitialization.Instances)
			{
				if (instance.FilterType is Program.Macrofilter)
				{
					var filterStaticItem = startingInstance.GetFilterStaticItem(instance) as MacrofilterInstance;
					AddInstancesOfMacro(filterStaticItem);
				}
			}

			foreach (var instance in programModel.StartMacrofilter.Variants[0].Instances)
			{
				if (instance.FilterType is Program.Macrofilter)
				{
					var filterStaticItem = startingInstance.GetFilterStaticItem(instance) as MacrofilterInstance;
					AddInstancesOfMacro(filterStaticItem);
				}
			}

			IComparer<string> comparer = new NaturalSortComparer(ignoreCase: true);
			items.Sort((a, b) => comparer.Compare(a.FilterContainer.Name, b.FilterContainer.Name));
			items.Insert(0, new NavigationItem(new FilterContainer(startingInstance)));

			// After each macrofilter row, inserts rows for its error-handler variants, or for all
			// its variants when the macro is a VariantStep. The inserted rows are of variant kind,
			// so the loop passes over them without adding more.
			for (int i = 0; i < items.Count; ++i)
			{
				if (items[i].FilterContainer.Kind == FilterContainerKind.Macrofilter)
				{
					var j = 0;
					var fc = items[i].FilterContainer;
					foreach (var macrofilterVariant in fc.Macrofilter.Variants)
					{
						if (macrofilterVariant.ParentMacro.Structure == MacroStructure.VariantStep || macrofilterVariant.Structure == VariantStructure.ErrorHandler)
						{
							items.Insert(i + 1 + j, new NavigationItem(new FilterContainer(macrofilterVariant, items[i].FilterContainer.MacrofilterInstance)));
							j++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Subscribes to CollapsedChanged so toggling a tree row causes a relayout. The parent link
		/// gives the row its level and the ancestry used by IsDescendantOf.
		/// </summary>
		private NavigationItem AddNewItem(FilterContainer modelItem, NavigationItem parent = null)
		{
			var item = new NavigationItem(modelItem, parent);
			item.CollapsedChanged += ItemCollapsedChanged;
			items.Add(item);
			return item;
		}

		/// <summary>
		/// Creates tree items based on provided model.
		/// </summary>
		/// <param name="model">Model used to read items</param>
		private void PopulateTreeItems(ProgramModel model)
		{
			// When rebuilding the same model, the collapse state of each row with children is
			// remembered by container, so it survives the rebuild.
			var isUpdate = CurrentModel == model;
			var itemsExpandedOld = new List<FilterContainer>();
			var itemsCollapsedOld = new List<FilterContainer>();
			if (isUpdate)
			{
				foreach (var item in items)
				{
					if (item.HasChildren)
					{
						if (item.IsCollapsed)
						{
							itemsCollapsedOld.Add(item.FilterContainer);
						}
						else
						{
							itemsExpandedOld.Add(item.FilterContainer);
						}
					}
				}
			}

			// The tree starts at the root worker instance found by PopulateItems. Without one it
			// starts at the start macrofilter's starting instance.
			var rootMacro = rootInstance ?? model.StartMacrofilter.StartingInstance;
			items.Clear();
			PopulateTreeSubItems(AddNewItem(new FilterContainer(rootMacro), null));

			try
			{
				SuspendExpansionEvents();
				ResetItemCollapseStates();
				if (isUpdate)
				{
					// Restores the shorter of the two remembered lists. With 2 collapsed and 10
					// expanded, only those 2 are collapsed and new rows stay expanded. Otherwise
					// only the remembered expanded rows open and new rows start collapsed.
					var heuristic = itemsCollapsedOld.Count < itemsExpandedOld.Count;
					foreach (var item in items)
					{
						if (item.HasChildren)
						{
							item.IsCollapsed = heuristic ?
								itemsCollapsedOld.Contains(item.FilterContainer) :
								!itemsExpandedOld.Contains(item.FilterContainer);
						}
					}
				}
			}
			finally
			{
				ResumeExpansionEvents(emitPendingEvents: true);
			}
		}

		/// <summary>
		/// Index i walks the variant's instance list and, in step, the parent instance's list for
		/// the same variant label. Each macrofilter instance becomes a child taken from the parent
		/// instance's list at that position. If the two lists differ in length, the error is logged
		/// and the rest of the variant is skipped.
		/// </summary>
		private void PopulateTree(MacrofilterVariant variant, MacrofilterInstance parentMacrofilterInstance, NavigationItem parent)
		{
			int i = 0;
			foreach (var instance in variant.Instances)
			{
				if (instance.FilterType is Program.Macrofilter)
				{
					if (variant.ParentMacro.IsBrowsable)
					{
						if (parentMacrofilterInstance != null)
						{
							var instancesListInParentMacro = parentMacrofilterInstance.Variants[variant.Label];
							if (variant.InstancesCount != instancesListInParentMacro.Count)
							{
								Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "Internal error: macrofilter and its instances not coherent.");
								return;
							}

							PopulateTreeSubItems(AddNewItem(new FilterContainer((MacrofilterInstance)instancesListInParentMacro[i]), parent));
						}
					}
					i++;
				}
				else
				{
					++i;
				}
			}
		}

		/// <summary>
		/// Same walk as the variant overload, matched against the parent instance's
		/// initialize-section instances.
		/// </summary>
		private void PopulateTree(MacrofilterVariantSection section, MacrofilterInstance parentMacrofilterInstance, NavigationItem parent)
		{
			int i = 0;
			foreach (var instance in section.Instances)
			{
				if (instance.FilterType is Program.Macrofilter)
				{
					if (section.ParentMacro.IsBrowsable)
					{
						if (parentMacrofilterInstance != null)
						{
							var instancesListInParentMacro = parentMacrofilterInstance.InitializeSectionInstances;
							if (section.Instances.Count != instancesListInParentMacro.Count)
							{
								Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "Internal error: macrofilter and its instances not coherent.");
								return;
							}

							PopulateTreeSubItems(AddNewItem(new FilterContainer((MacrofilterInstance)instancesListInParentMacro[i]), parent));
						}
					}
					i++;
				}
				else
				{
					++i;
				}
			}
		}

		/// <summary>
		/// Initialize-section instances always go directly under the parent. A non-VariantStep
		/// macro with a regular variant puts the first regular variant's instances under the parent
		/// too, and gives each error-handler variant its own row. VariantStep macros, or macros
		/// with only error-handler variants, get one row per variant. Children are appended before
		/// recursing, which gives the depth-first order.
		/// </summary>
		private void PopulateTreeSubItems(NavigationItem parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException(nameof(parent));
			}

			if (parent.FilterContainer.Kind == FilterContainerKind.Macrofilter && parent.FilterContainer.Macrofilter.Variants.Any())
			{
				var macro = parent.FilterContainer.Macrofilter;
				if (!macro.IsBrowsable)
				{
					return;
				}

				PopulateTree(macro.SectionInitialization, parent.FilterContainer.MacrofilterInstance, parent);
				if (macro.Structure != MacroStructure.VariantStep)
				{
					if (macro.Variants.Any(v => v.Structure != VariantStructure.ErrorHandler))
					{
						PopulateTree(macro.Variants.First(v => v.Structure != VariantStructure.ErrorHandler), parent.FilterContainer.MacrofilterInstance, parent);
						foreach (var variant in macro.Variants.Where(v => v.Structure == VariantStructure.ErrorHandler))
						{
							//selected variant
							PopulateTree(variant, parent.FilterContainer.MacrofilterInstance, AddNewItem(new FilterContainer(variant, parent.FilterContainer.MacrofilterInstance), parent));
						}
						return;
					}
				}

				foreach (var variant in macro.Variants)
				{
					PopulateTree(variant, parent.FilterContainer.MacrofilterInstance, AddNewItem(new FilterContainer(variant, parent.FilterContainer.MacrofilterInstance), parent));
				}
			}
			else if (parent.FilterContainer.Kind == FilterContainerKind.Variant)
			{
				PopulateTree(parent.FilterContainer.MacrofilterVariant, parent.FilterContainer.MacrofilterInstance, parent);
			}
		}

		public void RePopulateItems()
		{
			PopulateItems(CurrentModel);
		}

		/// <summary>
		/// rootInstance is read from the service's current selection before the model check, so a
		/// service must be set. The items are built as a list or a tree according to the settings.
		/// Pending expansion events are dropped, and OnItemsExpandedStateChanged is then called
		/// once directly to size, lay out and repaint.
		/// </summary>
		public void PopulateItems(ProgramModel model)
		{
			SuspendLayout();
			SuspendExpansionEvents();

			rootInstance = MacrofilterHelper.GetRootWorkerInstance(selectionService.Current.MacrofilterInstance, model);

			try
			{
				if (model == null)
				{
					items.Clear();
					return;
				}

				switch (NavigationView)
				{
					case NavigationView.List:
						PopulateFlatItems(model);
						break;
					default:
						PopulateTreeItems(model);
						break;
				}
			}
			finally
			{
				ResumeExpansionEvents(emitPendingEvents: false);
				ResumeLayout(performLayout: true);
				OnItemsExpandedStateChanged();
				AlignItems();
				this.Invalidate();
			}
		}

		/// <summary>
		/// AutoScrollPosition is negative once scrolled. Scrolled down by 40, it is (0, -40), and
		/// client point (5, 10) maps to content point (5, 50).
		/// </summary>
		public Point PointToContent(Point point)
		{
			return new Point(point.X - AutoScrollPosition.X, point.Y - AutoScrollPosition.Y);
		}

		/// <summary>
		/// For a macrofilter with no variants, asks the user whether to add one and returns the new
		/// variant, or null on refusal. Otherwise it returns the default variant's container
		/// variant, whatever TryNavigateToDefaultVariant returns.
		/// </summary>
		private MacrofilterVariant ChooseVariant(Macrofilter macrofilter, MacrofilterInstance macrofilterInstance)
		{
			//check if has variants
			if (!macrofilter.Variants.Any())
			{
				if (CommonDialogs.AskForVariantDialog(this, macrofilter))
				{
					return CommonDialogs.AddMacrofilterVariant(FindForm(), macrofilter);
				}

				return null;
			}

			_ = FilterContainer.TryNavigateToDefaultVariant(macrofilter, macrofilterInstance, out var container);
			return container.MacrofilterVariant;
		}

		#endregion

		#region UI events

		/// <summary>
		/// Selection happens on release, and not when the press toggled an expansion box. A
		/// VariantStep macro row selects the row of the chosen variant under the same parent
		/// instance, keeping the current selection if there is none. Non-browsable macros are not
		/// selected.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (ClientRectangle.Contains(e.Location) && !usingExpansionBox)
			{
				var item = GetItemAt(e.Location);
				if (item != null)
				{
					if (!item.GetExpansionBoxRect().Contains(PointToContent(e.Location)))
					{
						if (item.FilterContainer.Kind == FilterContainerKind.Macrofilter
							&& item.FilterContainer.Macrofilter.Structure == MacroStructure.VariantStep)
						{
							var variant = ChooseVariant(item.FilterContainer.Macrofilter, item.FilterContainer.MacrofilterInstance);
							if (variant != null && !variant.ParentMacro.IsBrowsable)
							{
								return;
							}

							if (variant != null)
							{
								var macroVariantItem = items.FirstOrDefault(i => i.FilterContainer.MacrofilterVariant == variant && i.FilterContainer.MacrofilterInstance.ParentInstance == item.FilterContainer.MacrofilterInstance.ParentInstance);
								SelectedItem = macroVariantItem ?? SelectedItem;
							}
						}
						else
						{
							if (item.FilterContainer.Kind == FilterContainerKind.Macrofilter)
							{
								if (!item.FilterContainer.Macrofilter.IsBrowsable)
								{
									return;
								}
							}

							SelectedItem = item;
						}

						if (AVSSettings.Instance.Options.ProgramEditorSettings.HideMacrosListAfterSelection)
						{
							OnParentDropDownCloseRequested();
						}
					}
				}
			}
		}

		/// <summary>
		/// The content moves under a still cursor, so the hovered row is found again.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			OnMouseMove(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			var itemUnderMouse = GetItemAt(e.Location);
			if (itemUnderMouse != null && !itemUnderMouse.GetExpansionBoxRect().Contains(PointToContent(e.Location)))
			{
				SelectedItem = GetItemAt(e.Location);
				OnParentDropDownCloseRequested();
			}
		}

		/// <summary>
		/// Only the key-down message is handled here, and every other message goes to the base
		/// class. Up and Down move to the neighbouring visible row. With no selection they select
		/// index 0, or -1 when empty, which clears the selection. Return and Escape ask the host to
		/// close. Handled keys return true so they are not passed on.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (msg.Msg == 0x0100)
			{
				switch (keyData)
				{
					case Keys.Down:
						if (SelectedItem != null)
						{
							var nextItem = VisibleItems.SkipWhile(item => item != SelectedItem).Skip(1).FirstOrDefault();
							if (nextItem != null)
							{
								SelectedItem = nextItem;
							}
						}
						else
						{
							SelectedIndex = Math.Min(ItemCount - 1, 0);
						}

						return true;
					case Keys.Up:
						if (SelectedItem != null)
						{
							var prevItem = VisibleItems.Reverse().SkipWhile(item => item != SelectedItem).Skip(1).FirstOrDefault();
							if (prevItem != null)
							{
								SelectedItem = prevItem;
							}
						}
						else
						{
							SelectedIndex = Math.Min(ItemCount - 1, 0);
						}

						return true;
					case Keys.Return:
					case Keys.Escape:
						OnParentDropDownCloseRequested();
						return true;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			HoveredItem = null;
			tooltip.Hide(this);
			Invalidate();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Runs when the hover delay has elapsed. The text is only a trigger, since Tooltip_Popup
		/// and Tooltip_Draw build and paint the content.
		/// </summary>
		private void ShowHoveredItemPreview()
		{
			tooltip.Show(HoveredItem.Name, this, Right, HoveredItem.BoundingRectangle.Top + AutoScrollPosition.Y);
		}

		/// <summary>
		/// Rows whose macrofilter or variant belongs to a locked module get no preview tooltip.
		/// </summary>
		private bool HoveredItemContainsLockedItem
		{
			get
			{
				switch (HoveredItem.FilterContainer.Kind)
				{
					case FilterContainerKind.Macrofilter:
						return HoveredItem.FilterContainer.Macrofilter.ParentModule.IsLocked;
					case FilterContainerKind.Variant:
						return HoveredItem.FilterContainer.MacrofilterVariant.ParentModule.IsLocked;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Each new hovered row restarts the 500 ms delay, so moving across rows shows only one
		/// tooltip. Because of the await, HoveredItemChanged is raised only after the awaited
		/// Restart completes.
		/// </summary>
		private async void OnHoveredItemChanged()
		{
			Invalidate();
			var showTooltip = AVSSettings.Instance.Options.ProgramEditorSettings.NavigatorShowToolTips;
			if (HoveredItem != null && showTooltip && !HoveredItemContainsLockedItem)
			{
				await delayedTooltipShow.Restart(500);
			}
			else
			{
				delayedTooltipShow.Cancel();
				tooltip.Hide(this);
			}

			HoveredItemChanged?.Invoke();
		}

		private void CollapseUnselected()
		{
			SuspendExpansionEvents();
			try
			{
				CollapseAll();
			}
			finally
			{
				ResumeExpansionEvents(emitPendingEvents: true);
			}
		}

		/// <summary>
		/// Does nothing when FollowSelection is off. When it is on, only the ancestors of the
		/// selection stay open, and with no selection everything collapses.
		/// </summary>
		private void UpdateUnselectedBranches()
		{
			if (FollowSelection)
			{
				if (SelectedItem != null)
				{
					UpdateItemCollapseStates(item => !SelectedItem.IsDescendantOf(item));
				}
				else
				{
					CollapseAll();
				}
			}
		}

		/// <summary>
		/// While expansion events are suspended, this only records that a relayout is owed.
		/// Otherwise it recomputes ContentSize without padding, which GetContentSize adds, then
		/// lays out the rows and repaints.
		/// </summary>
		private void OnItemsExpandedStateChanged()
		{
			if (!CanEmitExpansionEvents)
			{
				hasPendingCollapseEvents = true;
			}
			else
			{
				SuspendLayout();
				hasPendingCollapseEvents = false;
				ContentSize = GetContentSize() - Padding.Size;
				AlignItems();
				ResumeLayout(performLayout: true);
				Invalidate();
			}
		}

		/// <summary>
		/// Builds the preview bitmap and sets the tooltip size before it appears. A macrofilter row
		/// previews all its variants, and a variant row previews only that variant. Rows with no
		/// variants, or with a non-browsable macro, get no preview bitmap.
		/// </summary>
		private void Tooltip_Popup(object sender, PopupEventArgs e)
		{
			int spacing = 30.Rescale();

			if (HoveredItem == null)
			{
				return;
			}

			IList<MacrofilterVariant> variants;
			switch (HoveredItem.FilterContainer.Kind)
			{
				case FilterContainerKind.Macrofilter:
					variants = HoveredItem.FilterContainer.Macrofilter.Variants;
					break;
				case FilterContainerKind.Variant:
					variants = new[] { HoveredItem.FilterContainer.MacrofilterVariant };
					break;
				default:
					return;
			}

			if (!variants.Any())
			{
				return;
			}

			if (variants.Any(v => !v.ParentMacro.IsBrowsable))
			{
				return;
			}

			using (var canvas = new ProgramCanvas()
			{
				Settings = AVSSettings.Instance.Options.ProgramEditorSettings,
				Padding = new Padding(5),
				BackColor = SystemColors.AppWorkspace,
				ExecutionMarkerAppearance = ExecutionMarkerAppearance.None,
				Name = "FilterContainerListBoxRenderingEditor",
			})
			{
				// The first measurement uses the macro's first instance. Each variant is then
				// measured on its own, and the largest width and height are kept, so every preview
				// gets the same cell.
				canvas.ViewSource = new ProgramViewSource(variants[0], variants[0].ParentMacro.FirstInstance());
				canvas.Size = new Size(100, 100);

				int maxHeight = canvas.ProgramSize.Height;
				int maxWidth = canvas.ProgramSize.Width;
				foreach (var variant in variants)
				{
					canvas.ViewSource = new ProgramViewSource(variant);
					maxHeight = Math.Max(maxHeight, canvas.ProgramSize.Height);
					maxWidth = Math.Max(maxWidth, canvas.ProgramSize.Width);
				}

				// Several variants get a name band of height spacing above each preview.
				if (variants.Count > 1)
				{
					maxHeight += spacing;
				}

				canvas.Size = new Size(maxWidth, maxHeight);

				const int margin = 3;
				if (canvas.ProgramSize.Width == 0 || canvas.ProgramSize.Height == 0)
				{
					e.Cancel = true;
					return;
				}

				toolTipBitmap?.Dispose();
				// Variant previews sit side by side with a 3-pixel gap. Three variants of width
				// 200 give 3 × 200 + 3 × 2 = 606.
				toolTipBitmap = new Bitmap(
					(canvas.Width * variants.Count) + (margin * (variants.Count - 1)),
					maxHeight);

				toolTipPercentsOfOriginalSize = 75;
				Rectangle displayRelative = Screen.PrimaryScreen.Bounds;
				int toolTipWidth, toolTipHeight;
				// Starts at 70 percent and drops by 5 until the tooltip, including a title band
				// two font lines high, fits the primary screen less 10 pixels wide and 40 high.
				// Reaching 0 cancels the tooltip. A bitmap 2000 wide on a 1920 screen fits at 70
				// percent, which is 1400.
				do
				{
					toolTipPercentsOfOriginalSize -= 5;
					if (toolTipPercentsOfOriginalSize <= 0)
					{
						e.Cancel = true;
						return;
					}

					toolTipWidth = (toolTipBitmap.Width * toolTipPercentsOfOriginalSize) / 100;
					toolTipHeight = (canvas.Height * toolTipPercentsOfOriginalSize) / 100 + (Font.Height * 2);
					e.ToolTipSize = new Size(toolTipWidth, toolTipHeight);
				} while (toolTipWidth > displayRelative.Width - 10 || toolTipHeight > displayRelative.Height - 40);

				int positionX = 0;
				const int underlineHeight = 2 * 2;
				using (var label = new Label()
				{
					BackColor = SystemColors.InactiveCaption,
					ForeColor = SystemColors.InactiveCaptionText,
					Font = new Font(Font, FontStyle.Bold),
					TextAlign = ContentAlignment.MiddleCenter,
					Size = new Size(canvas.Width, spacing - underlineHeight)
				})
				{
					foreach (var variant in variants)
					{
						canvas.ViewSource = new ProgramViewSource(variant);

						if (variants.Count > 1)
						{
							label.Text = variant.Name;
							label.DrawToBitmap(
								toolTipBitmap,
								new Rectangle(positionX, underlineHeight / 2, label.Width, label.Height - underlineHeight));
						}

						canvas.DrawToBitmap(
							toolTipBitmap,
							new Rectangle(positionX, variants.Count > 1 ? spacing : 0, canvas.Width, canvas.Height));

						positionX += canvas.Width;
						positionX += margin;
					}
				}
			}
		}

		/// <summary>
		/// Draws the hovered row's name in a band two font lines high. Below it goes the preview,
		/// scaled by the percent Tooltip_Popup chose, so both handlers must use the same
		/// toolTipPercentsOfOriginalSize.
		/// </summary>
		private void Tooltip_Draw(object sender, DrawToolTipEventArgs e)
		{
			if (toolTipBitmap != null && HoveredItem != null)
			{
				var graphics = e.Graphics;
				e.DrawBackground();
				using (Font font = new Font(Font, FontStyle.Bold))
				using (Brush backBrush = new SolidBrush(SystemColors.InactiveCaption))
				{
					var rect = new Rectangle(0, 0, e.Bounds.Width, (int)font.GetHeight(e.Graphics) * 2);
					graphics.FillRectangle(backBrush, rect);
					TextRenderer.DrawText(graphics, HoveredItem.Name, font, rect,
						SystemColors.InactiveCaptionText,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
					graphics.DrawImage(toolTipBitmap, 0, rect.Height, (toolTipBitmap.Width * toolTipPercentsOfOriginalSize) / 100, (toolTipBitmap.Height * toolTipPercentsOfOriginalSize) / 100);
				}

				e.DrawBorder();
			}
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				toolTipBitmap?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tooltip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			//
			// tooltip
			//
			this.tooltip.InitialDelay = 1000;
			this.tooltip.OwnerDraw = true;
			this.tooltip.ReshowDelay = 1000;
			this.tooltip.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.tooltip.Draw += new DrawToolTipEventHandler(this.Tooltip_Draw);
			this.tooltip.Popup += new PopupEventHandler(this.Tooltip_Popup);
			this.tooltip.SetToolTip(this, string.Empty);
			//
			// FilterContainerListBox
			//
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.ResizeRedraw = true;
			this.DoubleBuffered = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SimpleOwnerDrawnListView";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
		private IContainer components;
		/// <summary>
		/// Owner-drawn tooltip whose Popup and Draw events are handled by Tooltip_Popup and
		/// Tooltip_Draw.
		/// </summary>
		private ToolTip tooltip;

		#region Accessibility

		/// <summary>
		/// Lists one accessible child per row of the control, in list order.
		/// </summary>
		internal class FilterContainerCollectionViewAccessibleObject : ControlAccessibleObject
		{
			private FilterContainerListBox ctrl;

			internal FilterContainerCollectionViewAccessibleObject(FilterContainerListBox ctrl)
				: base(ctrl)
			{
				this.ctrl = ctrl;
			}

			public override int GetChildCount()
			{
				return ctrl.ItemCount;
			}

			public override AccessibleObject GetChild(int index)
			{
				return ChildAccessibleObjects.ElementAtOrDefault(index);
			}

			/// <summary>
			/// New wrappers are created on each access, so GetChild returns a new object each time,
			/// and null for an index out of range.
			/// </summary>
			public IList<AccessibleObject> ChildAccessibleObjects
			{
				get
				{
					return ctrl.Items.Select(item => new ListViewItemAccessibleObject(ctrl, item)).Cast<AccessibleObject>().ToList();
				}
			}

			public override AccessibleRole Role
			{
				get
				{
					return AccessibleRole.List;
				}
			}

			public override AccessibleStates State
			{
				get
				{
					AccessibleStates states = AccessibleStates.None;
					states |= AccessibleStates.Focusable;
					if (ctrl.Focused)
					{
						states |= AccessibleStates.Focused;
					}
					states |= AccessibleStates.Selectable;
					return states;
				}
			}

			public override string ToString()
			{
				return string.Format("FilterContainerCollectionViewAccessibleObject. Bounds={0}; Name={1}; ParentName={2}", Bounds.ToString(), Name, Parent.Name);
			}

			/// <summary>
			/// Reports the type name whatever is assigned, and the setter discards the value.
			/// </summary>
			public override string Name
			{
				get
				{
					return this.GetType().Name;
				}
				set
				{
				}
			}
		}

		/// <summary>
		/// Accessible child of a row that has children. Its state shows whether that row is
		/// expanded or collapsed.
		/// </summary>
		internal class ListViewItemExpansionBoxAccessibleObject : ControlAccessibleObject
		{
			private readonly NavigationItem item;
			private readonly FilterContainerListBox ctrl;
			internal ListViewItemExpansionBoxAccessibleObject(FilterContainerListBox ctrl, NavigationItem item)
				: base(ctrl)
			{
				this.item = item;
				this.ctrl = ctrl;
			}

			public override Rectangle Bounds
			{
				get
				{
					return item.GetExpansionBoxRect();
				}
			}

			public override AccessibleRole Role
			{
				get
				{
					return AccessibleRole.OutlineButton;
				}
			}

			public override AccessibleStates State
			{
				get
				{
					if (!item.IsCollapsed)
					{
						return AccessibleStates.Expanded;
					}
					else
					{
						return AccessibleStates.Collapsed;
					}
				}
			}
		}

		/// <summary>
		/// Accessible row. It has a single child, the expansion box, only when the row has
		/// children.
		/// </summary>
		internal class ListViewItemAccessibleObject : ControlAccessibleObject
		{
			private readonly NavigationItem item;
			private readonly FilterContainerListBox ctrl;
			internal ListViewItemAccessibleObject(FilterContainerListBox ctrl, NavigationItem item)
				: base(ctrl)
			{
				this.ctrl = ctrl;
				this.item = item;
			}

			public override int GetChildCount()
			{
				if (!item.HasChildren)
				{
					return 0;
				}

				return 1;
			}

			public override AccessibleObject GetChild(int index)
			{
				if (index == 0 && item.HasChildren)
				{
					return new ListViewItemExpansionBoxAccessibleObject(ctrl, item);
				}
				else
				{
					return null;
				}
			}

			public override AccessibleRole Role
			{
				get
				{
					if (ctrl.NavigationView != NavigationView.List)
					{
						return AccessibleRole.OutlineItem;
					}
					else
					{
						return AccessibleRole.ListItem;
					}
				}
			}

			public override AccessibleStates State
			{
				get
				{
					AccessibleStates states = AccessibleStates.None;
					states |= AccessibleStates.Selectable;
					if (ctrl.SelectedItem == item)
					{
						states |= AccessibleStates.Selected;
					}

					return states;
				}
			}

			public override string ToString()
			{
				return string.Format("FilterContainerCollectionViewItemAccessibleObject. Bounds={0}; Name={1}; ParentName={2}; ItemText={3}; Value={4}; Description={5}", Bounds.ToString(), Name, Parent.Name, (item != null) ? item.Name : "NULL", Value, Description);
			}

			public override string Name
			{
				get
				{
					return this.GetType().Name;
				}
				set
				{
				}
			}

			public override Rectangle Bounds
			{
				get
				{
					return ctrl.RectangleToScreen(item.BoundingRectangle);
				}
			}

			public override string Value
			{
				get
				{
					return item.Name;
				}
			}

			/// <summary>
			/// For macrofilter rows, builds flags and the level: "!" for main, "S" for start, "P"
			/// when the row is in Items, then a space and the level. A main start row at level 0
			/// reads "!SP 0". Other rows return their name.
			/// </summary>
			public override string Description
			{
				get
				{
					if (item != null)
					{
						if (item.FilterContainer.Kind == FilterContainerKind.Macrofilter)
						{
							System.Text.StringBuilder sb = new System.Text.StringBuilder();
							if (item.FilterContainer.Macrofilter.IsMain)
							{
								sb.Append("!");
							}

							if (item.FilterContainer.Macrofilter.IsStart)
							{
								sb.Append("S");
							}

							if (ctrl.Items.Contains(item))
							{
								sb.Append("P");
							}

							if (sb.Length > 0)
							{
								sb.Append(" ");
							}

							sb.Append(item.Level);

							return sb.ToString();
						}
						else
						{
							return item.Name;
						}
					}
					return null;
				}
			}
		}

		#endregion
	}
}
