/*
 * Provides a list control whose items are checkboxes grouped under category rows, where each
 * category's own checkbox shows and drives the state of its children. Each CheckBoxItem raises a
 * before-change and an after-change event, and the control subscribes to both in OnItemAdded. Bulk
 * operations raise a suspension counter so that per-item changes are recorded in
 * transactionCheckRequests instead of being announced. When the outermost suspension ends, changes
 * that returned to their starting state are dropped and the rest are reported once. A bottom panel
 * of All, None and Invert links calls these bulk operations, and the item layout excludes that
 * panel's height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace WelreVio.Controls
{
	internal class CheckListBox : RadioListBox
	{
		/// <summary>
		/// Holds what a PaintItem subscriber needs to draw one checkbox row itself. It is filled in
		/// OnPaintItem from the item's current geometry and state.
		/// </summary>
		internal class PaintCheckboxItemEventArgs : PaintItemEventArgs
		{
			public VisualStyles.CheckBoxState CheckedState { get; set; }
			public Rectangle CheckBoxRext { get; set; }
			public Rectangle TextRect { get; set; }
			public string Text { get; set; }
		}

		/// <summary>
		/// Carries an item's tag together with its resulting checkbox state.
		/// </summary>
		internal class CheckedStateChangedEventArgs : EventArgs
		{
			public CheckedStateChangedEventArgs(object tag, VisualStyles.CheckBoxState state)
			{
				Tag = tag;
				State = state;
			}
			public object Tag { get; private set;}
			public VisualStyles.CheckBoxState State { get; private set;}
		}

		/// <summary>
		/// Specialized Category Item of the <see cref="CheckListBox"/> control. 
		/// Derived from RadiolistBox.CategoryItem and extended to support a checkbox for the whole category.
		/// </summary>
		protected class CheckableCategoryItem : CategoryItem, IInteractiveItem
		{
			/// <summary>
			/// Any of these four states counts as checked when the category state is aggregated.
			/// </summary>
			private static VisualStyles.CheckBoxState[] CheckedStates { get; } =
			{
				VisualStyles.CheckBoxState.CheckedNormal,
				VisualStyles.CheckBoxState.CheckedHot,
				VisualStyles.CheckBoxState.CheckedPressed,
				VisualStyles.CheckBoxState.CheckedDisabled
			};

			private static VisualStyles.CheckBoxState[] UncheckedStates { get; } =
			{
				VisualStyles.CheckBoxState.UncheckedNormal,
				VisualStyles.CheckBoxState.UncheckedHot,
				VisualStyles.CheckBoxState.UncheckedPressed,
				VisualStyles.CheckBoxState.UncheckedDisabled
			};

			/// <summary>
			/// Only checkbox children take part in the category state; other content is ignored.
			/// </summary>
			private IEnumerable<CheckBoxItem> CheckBoxItems => Contents.OfType<CheckBoxItem>();

			/// <summary>
			/// Derived on every read, never stored: with no checkbox children it is
			/// UncheckedNormal; if every child is in a checked variant it is CheckedNormal, if
			/// every child is unchecked it is UncheckedNormal, otherwise MixedNormal. Hot, pressed
			/// and disabled variants count by their check value, so a disabled checked child counts
			/// as checked. Setting it writes the value to enabled children only.
			/// </summary>
			public VisualStyles.CheckBoxState CheckedState
			{
				get
				{
					if (CheckBoxItems.Any())
					{
						var states = CheckBoxItems.Select(item=>item.CheckedState).Distinct();
						if (states.All(state => CheckedStates.Contains(state)))
						{
							return VisualStyles.CheckBoxState.CheckedNormal;
						}
						if (states.All(state => UncheckedStates.Contains(state)))
						{
							return VisualStyles.CheckBoxState.UncheckedNormal;
						}
						return VisualStyles.CheckBoxState.MixedNormal;
					}
					return VisualStyles.CheckBoxState.UncheckedNormal;

				}
				set
				{
					foreach (CheckBoxItem cit in CheckBoxItems.Where(cit=>cit.Enabled))
					{
						cit.CheckedState = value;
					}
				}
			}

			public CheckableCategoryItem(string name) : base(name)
			{
				// Leaves room on the left of the category text for the category glyph drawn in
				// Draw.
				TextPadding = SystemInformation.VerticalScrollBarWidth;
			}

			public override bool Draw(Graphics g, Font font, Color foreColor, bool isHot)
			{
				// If the base row was not drawn, the glyph is skipped too.
				if (!base.Draw(g, font, foreColor, isHot))
				{
					return false;
				}

				Size glyphSize = CheckBoxRenderer.GetGlyphSize(g, CheckedState);
				// The glyph is centred vertically in the row and moved one pixel up, 3 pixels in
				// from the left edge.
				Point pt = new Point(Bounds.Left + 3, Bounds.Top + Bounds.Height/2 - glyphSize.Height/2 -1);
				CheckBoxRenderer.DrawCheckBox(g, pt, CheckedState);
				return true;
			}

			public void OnMouseDown(MouseEventArgs e)
			{
				VisualStyles.CheckBoxState newState;
				// Checked becomes unchecked and unchecked becomes checked. Mixed becomes checked
				// when any enabled child is unchecked, otherwise unchecked. Example: enabled
				// unchecked, enabled checked and disabled checked children give Mixed; the enabled
				// unchecked child makes the result CheckedNormal; the setter checks the enabled
				// children; all three are now checked, so the category reads CheckedNormal.
				switch (CheckedState)
				{
					case VisualStyles.CheckBoxState.UncheckedDisabled:
					case VisualStyles.CheckBoxState.CheckedDisabled:
					case VisualStyles.CheckBoxState.MixedDisabled:
						return;
					case VisualStyles.CheckBoxState.CheckedNormal:
					case VisualStyles.CheckBoxState.CheckedHot:
					case VisualStyles.CheckBoxState.CheckedPressed:
						{
							newState = VisualStyles.CheckBoxState.UncheckedNormal;
						}
						break;
					case VisualStyles.CheckBoxState.MixedNormal:
					case VisualStyles.CheckBoxState.MixedHot:
					case VisualStyles.CheckBoxState.MixedPressed:
						{
							//Mixed calculated as LV Visual Studio has
							newState = CheckBoxItems.Any(cb=>cb.Enabled && (cb.CheckedState == VisualStyles.CheckBoxState.UncheckedHot ||
								                                   cb.CheckedState == VisualStyles.CheckBoxState.UncheckedNormal ||
								                                   cb.CheckedState == VisualStyles.CheckBoxState.UncheckedPressed)) ?
								VisualStyles.CheckBoxState.CheckedNormal : VisualStyles.CheckBoxState.UncheckedNormal;
							break;
						}
					default:
						{
							newState = VisualStyles.CheckBoxState.CheckedNormal;
						}
						break;
				}

				CheckedState = newState;
			}

			public override AccessibleObject CreateAccessbleObject(Control ownerControl)
			{
				return new CheckListBoxCategoryAccessibleObject(ownerControl as CheckListBox, this);
			}
		}

		/// <summary>
		/// Records an item's state at one moment during a suspended batch. Equality and hash use
		/// only Item, so two requests for the same item are equal whatever their states.
		/// </summary>
		private struct CheckRequest : IEquatable<CheckRequest>
		{
			public CheckBoxItem Item { get; }
			public VisualStyles.CheckBoxState State { get; }

			public CheckRequest(CheckBoxItem item, VisualStyles.CheckBoxState state)
			{
				Item = item;
				State = state;
			}

			public bool Equals(CheckRequest other)
			{
				return Item == other.Item;
			}

			public override bool Equals(object obj)
			{
				return obj is CheckRequest && Equals((CheckRequest) obj);
			}

			public override int GetHashCode()
			{
				return (Item?.GetHashCode() ?? 0);
			}

			public override string ToString()
			{
				return Item?.Name ?? "Empty";
			}
		}

		/// <summary>
		/// A single checkbox row. Its enabled flag is not stored separately but is encoded in the
		/// disabled variants of CheckedState.
		/// </summary>
		private class CheckBoxItem : IContentItem, IInteractiveItem
		{
			private const int Margin = 3;
			/// <summary>
			/// New items start unchecked and enabled.
			/// </summary>
			private VisualStyles.CheckBoxState checkedState = VisualStyles.CheckBoxState.UncheckedNormal;

			/// <summary>
			/// Gets the bounds of the <see cref="CheckBoxItem"/>
			/// </summary>
			public Rectangle Bounds { get; set; }
			/// <summary>
			/// When subscribed, supplies the display text from the Tag; see Name.
			/// </summary>
			public event Func<object, string> FormatNeeded;
			public event Action<CheckBoxItem> CheckedStateChanged;
			/// <summary>
			/// Raised before the stored state changes, so handlers still read the old CheckedState.
			/// </summary>
			public event Action<CheckBoxItem> BeforeCheckedStateChanged;

			/// <summary>
			/// Parent <see cref="CheckListBox">CheckListBox</see> control
			/// </summary>
			public Control Parent { get; private set; }
			/// <summary>
			/// Gets and sets name of the category of the <see cref="CheckBoxItem"/>
			/// </summary>
			public string Category { get; set; }
			/// <summary>
			/// Gets or sets a value indicating whether the <see cref="CheckBoxItem"/> is enabled.
			/// </summary>
			public bool Enabled
			{
				// False only for the three disabled variants.
				get
				{
					switch (CheckedState)
					{
						case VisualStyles.CheckBoxState.UncheckedDisabled:
						case VisualStyles.CheckBoxState.CheckedDisabled:
						case VisualStyles.CheckBoxState.MixedDisabled:
							return false;
					}
					return true;
				}
				// Moves to the disabled or normal variant with the same check value, such as
				// CheckedHot to CheckedDisabled or UncheckedDisabled to UncheckedNormal. Hot and
				// pressed variants become disabled ones; setting true on an enabled item, or false
				// on a disabled one, changes nothing. Each change goes through CheckedState, so
				// the events fire.
				set
				{
					switch (CheckedState)
					{
						case VisualStyles.CheckBoxState.MixedDisabled:
							if (value)
								CheckedState = VisualStyles.CheckBoxState.MixedNormal;
							break;
						case VisualStyles.CheckBoxState.MixedNormal:
						case VisualStyles.CheckBoxState.MixedHot:
						case VisualStyles.CheckBoxState.MixedPressed:
						if (!value)
							CheckedState = VisualStyles.CheckBoxState.MixedDisabled;
						break;
						case VisualStyles.CheckBoxState.CheckedDisabled:
								if (value)
									CheckedState = VisualStyles.CheckBoxState.CheckedNormal;
							break;
						case VisualStyles.CheckBoxState.CheckedNormal:
						case VisualStyles.CheckBoxState.CheckedHot:
						case VisualStyles.CheckBoxState.CheckedPressed:
							if (!value)
								CheckedState = VisualStyles.CheckBoxState.CheckedDisabled;
							break;
						case VisualStyles.CheckBoxState.UncheckedDisabled:
							if (value)
								CheckedState = VisualStyles.CheckBoxState.UncheckedNormal;
							break;
						case VisualStyles.CheckBoxState.UncheckedNormal:
						case VisualStyles.CheckBoxState.UncheckedHot:
						case VisualStyles.CheckBoxState.UncheckedPressed:
							if (!value)
								CheckedState = VisualStyles.CheckBoxState.UncheckedDisabled;
							break;
					}
				}
			}

			/// <summary>
			/// Gets or sets the checked state of the <see cref="CheckBoxItem"/>.
			/// </summary>
			public VisualStyles.CheckBoxState CheckedState
			{
				get { return checkedState; }
				set
				{
					// Assigning the current value raises no event. Otherwise the before-event, the
					// store and the after-event run in that order, which lets the control record
					// the old and the new state.
					if (checkedState != value)
					{
						OnBeforeCheckStateChanged();
						checkedState = value;
						OnCheckedStateChanged();
					}
				}
			}
			/// <summary>
			/// Gets or sets the tag of the <see cref="CheckBoxItem"/>.
			/// </summary>
			public object Tag { get; set; }

			
			public CheckBoxItem(Control parent)
			{
				Parent = parent;
			}

			/// <summary>
			/// Gets the display name of the <see cref="CheckBoxItem"/> 
			/// </summary>
			public string Name
			{
				get
				{
					// Without a formatter the text is Tag.ToString(), or empty for a null Tag.
					// With several subscribed formatters, the delegate call returns the last one's
					// result.
					if (FormatNeeded == null)
					{
						return Tag == null ? string.Empty : Tag.ToString();
					}
					return FormatNeeded(Tag);
				}
				// The name is always computed from the Tag, so values assigned here are ignored.
				set { }
			}

			public Rectangle GetCheckBoxRect(Graphics g)
			{
				Size glyphSize = CheckBoxRenderer.GetGlyphSize(g, CheckedState);
				// A square with the glyph's width as its side, inset by Margin from the left and
				// centred vertically in Bounds.
				return new Rectangle(Bounds.Left + Margin, Bounds.Top + (Bounds.Height - glyphSize.Height) / 2, glyphSize.Width, glyphSize.Width);
			}

			public Rectangle GetTextRect(Graphics g)
			{
				var checkBox = GetCheckBoxRect(g);
				// Runs from Margin past the checkbox to Margin before the right edge, over the
				// full row height.
				return Rectangle.FromLTRB(checkBox.Right + Margin, Bounds.Top, Bounds.Right - Margin, Bounds.Bottom);
			}

			public bool Draw(Graphics g, Font font, Color foreColor, bool isHot)
			{
				// Rows outside the current clip are not drawn, and false tells the caller so.
				if (!g.ClipBounds.IntersectsWith(Bounds))
				{
					return false;
				}
				
				Size glyphSize = CheckBoxRenderer.GetGlyphSize(g, CheckedState);
				Point pt = new Point(Bounds.Left + Margin, Bounds.Top + Bounds.Height / 2 - glyphSize.Height / 2);
				Rectangle rcText = GetTextRect(g);
				CheckBoxRenderer.DrawCheckBox(g, pt, CheckedState);
				
				// Draw Text
				if (isHot)
				{
					using (Font boldFont = new Font(font, FontStyle.Underline))
					{
						TextRenderer.DrawText(g, Name, font, rcText, foreColor, Color.Transparent,
							TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					}
				}
				else
				{
					// Disabled items are drawn in the system gray text colour.
					TextRenderer.DrawText(g, Name, font, rcText, Enabled ? foreColor : SystemColors.GrayText, Color.Transparent,
						TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
				}
				return true;
			}

			private void OnBeforeCheckStateChanged()
			{
				BeforeCheckedStateChanged?.Invoke(this);
			}
			private void OnCheckedStateChanged()
			{
				CheckedStateChanged?.Invoke(this);
			}

			public void OnMouseDown(MouseEventArgs e)
			{
				
				// Checked variants become UncheckedNormal; every other state, including mixed and
				// disabled ones, becomes CheckedNormal. After the setter, the after-event is
				// raised once more directly.
				switch (CheckedState)
				{
					case VisualStyles.CheckBoxState.CheckedNormal:
					case VisualStyles.CheckBoxState.CheckedHot:
					case VisualStyles.CheckBoxState.CheckedPressed:
					{
						CheckedState = VisualStyles.CheckBoxState.UncheckedNormal;
						OnCheckedStateChanged(); //force
					}
						break;
					default:
					{
						CheckedState = VisualStyles.CheckBoxState.CheckedNormal;
						OnCheckedStateChanged(); //force
					}
						break;
				}
			}

			public override string ToString()
			{
				return $"{Category}.{Name}";
			}

			public AccessibleObject CreateAccessbleObject(Control ownerControl)
			{
				return new CheckListBoxItemAccessibleObject(ownerControl as CheckListBox, this);
			}
		}

		/// <summary>
		/// Reports the category row's aggregated check state to accessibility clients.
		/// </summary>
		class CheckListBoxCategoryAccessibleObject : RadioListBoxListItemAccessibleObject
		{
			public override AccessibleStates State { get
				{
					return CheckListBox.GetCheckableItemState(CategoryItem.CheckedState);
				}
			}

			internal CheckListBox CheckListBox => Owner as CheckListBox;
			protected CheckableCategoryItem CategoryItem => Item as CheckableCategoryItem;

			internal CheckListBoxCategoryAccessibleObject(CheckListBox owner, CheckableCategoryItem item) : base(owner,item)
			{
				
			}

		}

		/// <summary>
		/// Reports a checkbox row's state to accessibility clients.
		/// </summary>
		class CheckListBoxItemAccessibleObject : RadioListBoxListItemAccessibleObject
		{
			public override AccessibleStates State
			{
				get
				{
					return CheckListBox.GetCheckableItemState(CheckBoxItem.CheckedState);
				}
			}

			private CheckListBox CheckListBox => Owner as CheckListBox;
			private CheckBoxItem CheckBoxItem => Item as CheckBoxItem;

			public CheckListBoxItemAccessibleObject(CheckListBox owner, CheckBoxItem item)
				: base(owner, item)
			{
			}
		}

		/// <summary>
		/// Raised from OnPaintItem for checkbox rows only, and only while it has a subscriber.
		/// </summary>
		internal event EventHandler<PaintCheckboxItemEventArgs> PaintItem;
		/// <summary>
		/// Raised once per change outside a batch, or once per batch that has unreverted changes.
		/// </summary>
		public event Action CheckStatesChanged;
		public event Action<object, VisualStyles.CheckBoxState> CheckStateChanged;

		/// <summary>
		/// The nesting depth of SuspendCheckEvents calls; events are held while it is above zero.
		/// </summary>
		int checkEventSuspensionCounter;
		Panel linksPanel;
		LinkLabel selectAllLink;
		LinkLabel selectNoneLink;
		LinkLabel selectInvertLink;

		private bool IsCheckEventSuspended => checkEventSuspensionCounter > 0;
		/// <summary>
		/// Within a batch, each item's first request holds its state before the first change. One
		/// more request is added after every change.
		/// </summary>
		private List<CheckRequest> transactionCheckRequests = new List<CheckRequest>();

		/// <summary>
		/// Relies on the CheckBoxState values for the four checked variants being contiguous
		/// between CheckedNormal and CheckedDisabled, so disabled checked items are included.
		/// Category rows are never included.
		/// </summary>
		internal IEnumerable<object> CheckedObjects =>
			from item in Items.OfType<CheckBoxItem>()
			where (int)item.CheckedState >= (int)VisualStyles.CheckBoxState.CheckedNormal
				&& (int)item.CheckedState <= (int)VisualStyles.CheckBoxState.CheckedDisabled
			select item.Tag;

		/// <summary>
		/// Enumerates the items again on every read.
		/// </summary>
		internal int CheckedObjectCount => CheckedObjects.Count();

		public CheckListBox()
		{
			this.linksPanel = new FlowLayoutPanel();
			this.linksPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			// The panel's height of 23 is the amount GetClientRectangle subtracts from the item
			// area.
			this.linksPanel.Size = new System.Drawing.Size(0, 23);
			this.linksPanel.BackColor = SystemColors.Control;
			this.Controls.Add(linksPanel);

			selectAllLink = new LinkLabel();
			selectAllLink.Text = Translator.TrContext("All", "select all items");
			selectAllLink.TextAlign = ContentAlignment.MiddleLeft;
			selectAllLink.Click += SelectAllLinkOnClick;
			selectAllLink.MinimumSize = new Size(1, 20);
			selectAllLink.AutoSize = true;
			linksPanel.Controls.Add(selectAllLink);

			selectNoneLink = new LinkLabel();
			selectNoneLink.Text = Translator.TrContext("None", "unselect all items");
			selectNoneLink.TextAlign = ContentAlignment.MiddleLeft;
			selectNoneLink.Click += SelectNoneLinkOnClick;
			selectNoneLink.MinimumSize = new Size(1, 20);
			selectNoneLink.AutoSize = true;
			linksPanel.Controls.Add(selectNoneLink);

			selectInvertLink = new LinkLabel();
			selectInvertLink.Text = Translator.TrContext("Invert", "invert selection");
			selectInvertLink.TextAlign = ContentAlignment.MiddleLeft;
			selectInvertLink.Click += SelectInvertLinkOnClick;
			selectInvertLink.MinimumSize = new Size(1, 20);
			selectInvertLink.AutoSize = true;
			linksPanel.Controls.Add(selectInvertLink);
		}

		protected override CategoryItem CreateCategoryItem(string name)
		{
			return new CheckableCategoryItem(name);
		}

		internal void AddItem(object tag, string category, VisualStyles.CheckBoxState state, Func<object, string> formatHandler)
		{
			// The handlers are attached only in OnItemAdded, so setting the initial state here
			// raises no control event.
			CheckBoxItem item = new CheckBoxItem(this)
			{
				Tag = tag,
				Category = category,
				CheckedState = state
			};
			item.FormatNeeded += formatHandler;
			AddItem(item);
		}

		internal override void AddItem(object tag, string category, bool enabled, Func<object, string> formatHandler)
		{
			// Enabled is set on the default UncheckedNormal state, so false gives
			// UncheckedDisabled.
			CheckBoxItem item = new CheckBoxItem(this)
			{
				Tag = tag,
				Category = category,
				Enabled = enabled
			};
			item.FormatNeeded += formatHandler;
			AddItem(item);
		}

		protected override void OnItemAdded(IContentItem item)
		{
			CheckBoxItem cb;
			// Category and other rows get no check handlers.
			if ((cb = item as CheckBoxItem)!=null)
			{
				cb.BeforeCheckedStateChanged += CheckBoxItem_BeforeCheckedStateChanged;
				cb.CheckedStateChanged += OnCheckedStateChanged;
			}
		}
		
		private void SuspendCheckEvents()
		{
			checkEventSuspensionCounter++;
		}

		private void ResumeCheckEvents(bool emitPendingEvents)
		{
			// The counter is clamped at zero, so extra resumes do nothing harmful. Only the
			// outermost resume emits and clears.
			checkEventSuspensionCounter--;
			if (checkEventSuspensionCounter <= 0)
			{
				checkEventSuspensionCounter = 0;
				if (emitPendingEvents)
				{
					//Don't inform if the state has been internally reverted back.
					if (transactionCheckRequests.Any())
					{
						// An item with several requests whose first and last states match has
						// returned to where it started, so all of its requests are dropped.
						// Example: unchecked to checked to unchecked records Unchecked, Checked,
						// Unchecked, and the first and last states match. A single change records
						// two differing states and is kept.
						var collection = transactionCheckRequests.Select(r => r.Item).Distinct().ToList();
						foreach (var item in collection)
						{
							var co = transactionCheckRequests.Where(r => r.Item == item);
							if (co.Count() > 1)
							{
								if (co.First().State == co.Last().State)
								{
									transactionCheckRequests.RemoveAll(request => request.Item == item);
								}
							}

						}
					}

					if (transactionCheckRequests.Any())
					{
						// The summary event fires first, then one CheckStateChanged per distinct
						// item with its current state; this is the reverse of the order used
						// outside a batch.
						CheckStatesChanged?.Invoke();
						foreach (var item in transactionCheckRequests.Select(request => request.Item).Distinct())
						{
							CheckStateChanged?.Invoke(item.Tag, item.CheckedState);
						}
					}
				}

				// Cleared even when emitPendingEvents is false, so those changes are never
				// reported.
				transactionCheckRequests.Clear();
			}
		}

		private void CheckBoxItem_BeforeCheckedStateChanged(CheckBoxItem item)
		{
			if (IsCheckEventSuspended)
			{
				// Only the first change of an item in a batch records its original state.
				if (!transactionCheckRequests.Where(state => state.Item == item).Any())
				{
					transactionCheckRequests.Add(new CheckRequest(item, item.CheckedState));
				}
			}
		}

		private void OnCheckedStateChanged(CheckBoxItem item)
		{
			// Repaints on every change, including changes inside a batch.
			Invalidate();
			if (IsCheckEventSuspended)
			{
				transactionCheckRequests.Add(new CheckRequest(item, item.CheckedState));
			}
			else
			{
				CheckStateChanged?.Invoke(item.Tag, item.CheckedState);
				CheckStatesChanged?.Invoke();
			}
		}

		/// <summary>
		/// The index counts every row in Items, category rows included.
		/// </summary>
		internal bool IsItemChecked(int index)
		{
			VisualStyles.CheckBoxState state = GetItemState(index);
			switch (state)
			{
				case VisualStyles.CheckBoxState.CheckedNormal:
				case VisualStyles.CheckBoxState.CheckedHot:
				case VisualStyles.CheckBoxState.CheckedDisabled:
				case VisualStyles.CheckBoxState.CheckedPressed:
					return true;
			}
			return false;
		}

		internal bool IsItemChecked(object tag)
		{
			VisualStyles.CheckBoxState state = GetItemCheckState(tag);
			switch (state)
			{
				case VisualStyles.CheckBoxState.CheckedNormal:
				case VisualStyles.CheckBoxState.CheckedHot:
				case VisualStyles.CheckBoxState.CheckedDisabled:
				case VisualStyles.CheckBoxState.CheckedPressed:
					return true;
			}
			return false;
		}

		internal VisualStyles.CheckBoxState GetItemState(int index)
		{
			// A row that is neither a category nor a checkbox throws ArgumentException. An index
			// past the end throws from the list indexer.
			var item = Items.ToList()[index];
			if (item is CheckableCategoryItem)
				return (item as CheckableCategoryItem).CheckedState;
			if (item is CheckBoxItem)
				return (item as CheckBoxItem).CheckedState;
			throw new ArgumentException("Couldn't get state of the non-checkbox item.");
		}

		/// <summary>
		/// Tags are compared with object ==, which is reference equality. Every item holding that
		/// same instance is set, and an unknown tag does nothing.
		/// </summary>
		internal void CheckItem(object tag, VisualStyles.CheckBoxState state)
		{
			foreach (var item in Items
				.OfType<CheckBoxItem>()
				.Where(_item => _item.Tag == tag))
			{
				item.CheckedState = state;
			}
		}

		/// <summary>
		/// Unlike GetItemState, this index counts only checkbox rows.
		/// </summary>
		internal void CheckItem(int index, VisualStyles.CheckBoxState state)
		{
			Items.OfType<CheckBoxItem>().ToList()[index].CheckedState = state;
		}
		/// <summary>
		/// Checks all items in the list box.
		/// </summary>
		internal int CheckAll(VisualStyles.CheckBoxState state, bool ignoreEvents)
		{
			// The return value counts only the items actually changed: enabled ones whose state
			// differed from the target. Disabled items are left alone. The count lets
			// SelectNoneLinkOnClick tell when a pass changed nothing.
			int count = 0;
			try
			{
				SuspendCheckEvents();
				foreach (var cb in ContentItems.OfType<CheckBoxItem>())
				{
					//Check only if is not readonly
					if (cb.Enabled && cb.CheckedState != state)
					{
						cb.CheckedState = state;
						count++;
					}
				}
			}
			finally
			{
				// Resuming in finally keeps the counter balanced if a state handler throws.
				// Passing !ignoreEvents means a true ignoreEvents drops the batch's notifications.
				ResumeCheckEvents(!ignoreEvents);
			}
			return count;
		}
		
		/// <summary>
		/// Checks all items in the list box. State is specified per item tag.
		/// </summary>
		internal void CheckAll(Func<object, VisualStyles.CheckBoxState> predicate, bool ignoreEnabled, bool ignoreEvents)
		{
			try
			{
				SuspendCheckEvents();
				foreach (var cb in ContentItems.OfType<CheckBoxItem>())
				{
					// UncheckedDisabled items are always skipped. CheckedDisabled items are
					// changed only when ignoreEnabled is true.
					if (cb.CheckedState != VisualStyles.CheckBoxState.UncheckedDisabled)
					{
						if (ignoreEnabled || cb.Enabled)
							cb.CheckedState = predicate(cb.Tag);
					}
				}
			}
			finally
			{
				ResumeCheckEvents(!ignoreEvents);
			}
		}

		private void InvertCheck()
		{
			// Only the exact CheckedNormal and UncheckedNormal states swap; hot, pressed and mixed
			// states stay as they are. Nothing is suspended here, so every change raises its own
			// events.
			foreach (var cb in ContentItems.OfType<CheckBoxItem>())
			{
				if (cb.Enabled)
				{
					if (cb.CheckedState == VisualStyles.CheckBoxState.CheckedNormal)
					{
						cb.CheckedState = VisualStyles.CheckBoxState.UncheckedNormal;
					}
					else if (cb.CheckedState == VisualStyles.CheckBoxState.UncheckedNormal)
					{
						cb.CheckedState = VisualStyles.CheckBoxState.CheckedNormal;
					}
				}
			}
		}

		internal VisualStyles.CheckBoxState GetItemCheckState(object tag)
		{
			// Throws InvalidOperationException when no item holds this tag instance. Like
			// CheckItem, it compares by reference.
			var item = Items.OfType<CheckBoxItem>().First<CheckBoxItem>(_item => _item.Tag == tag);
			return item.CheckedState;
		}

		#region Links' event handlers

		private void SelectAllLinkOnClick(object sender, EventArgs eventArgs)
		{
			CheckAll(VisualStyles.CheckBoxState.CheckedNormal, false);
		}

		private void SelectNoneLinkOnClick(object sender, EventArgs eventArgs)
		{
			// Repeats the uncheck while a pass changes something. It stops when every item is
			// UncheckedNormal or when a pass changes nothing, for example when only disabled items
			// remain.
			while (CheckAll(VisualStyles.CheckBoxState.UncheckedNormal, false) > 0)
			{
				//Needed when there is more active categories' checkboxes
				if (!ContentItems.OfType<CheckBoxItem>().Where(cb => cb.CheckedState != VisualStyles.CheckBoxState.UncheckedNormal).Any())
				{
					break;
				}
			}
		}

		private void SelectInvertLinkOnClick(object sender, EventArgs eventArgs)
		{
			InvertCheck();
		}

		#endregion
		#region overriden methods

		
		protected override Rectangle GetClientRectangle()
		{
			// Shrinks the area given to item layout by the height of the links panel docked at the
			// bottom.
			Rectangle r = ClientRectangle;
			r.Height -= linksPanel.Height;
			return r;
		}

		protected override PaintItemEventArgs GetPaintItemArgs(Graphics graphics)
		{
			// OnPaintItem casts the arguments back to this subclass, so the type created here must
			// match.
			return new PaintCheckboxItemEventArgs { Graphics = graphics };
		}

		protected override void OnPaintItem(PaintItemEventArgs args, IListItem item)
		{
			// Any other row, or a missing subscriber, leaves the arguments unfilled.
			if (PaintItem != null && (item as CheckBoxItem) != null)
			{
				var cbArgs = args as PaintCheckboxItemEventArgs;
				args.Tag = (item as CheckBoxItem).Tag;
				args.Bounds = item.Bounds;
				cbArgs.TextRect = (item as CheckBoxItem).GetTextRect(args.Graphics);
				cbArgs.CheckBoxRext = (item as CheckBoxItem).GetCheckBoxRect(args.Graphics);
				cbArgs.CheckedState = (item as CheckBoxItem).CheckedState;
				cbArgs.Text = item.Name;
				args.Enabled = (item as CheckBoxItem).Enabled;
				// A row is reported as hot only while hot tracking is on and it is the current hot
				// row.
				args.Hot = HotItems && (item == HotItem);

				PaintItem(this, cbArgs);
			}
		}

		#endregion

		#region Accessibility

		/// <summary>
		/// Maps each visual checkbox state to accessibility flags. The check value gives Checked,
		/// Mixed or none, and hot, pressed and disabled add HotTracked, Pressed or Unavailable.
		/// Example: CheckedDisabled gives Unavailable | Checked. Values not listed give None.
		/// </summary>
		private AccessibleStates GetCheckableItemState(VisualStyles.CheckBoxState state)
		{
			switch (state)
			{
				case VisualStyles.CheckBoxState.CheckedNormal:
					return AccessibleStates.Checked;
				case VisualStyles.CheckBoxState.CheckedHot:
					return AccessibleStates.Checked | AccessibleStates.HotTracked;
				case VisualStyles.CheckBoxState.CheckedDisabled:
					return AccessibleStates.Unavailable | AccessibleStates.Checked;
				case VisualStyles.CheckBoxState.CheckedPressed:
					return AccessibleStates.Pressed | AccessibleStates.Checked;
				case VisualStyles.CheckBoxState.UncheckedNormal:
					return AccessibleStates.None;
				case VisualStyles.CheckBoxState.UncheckedHot:
					return AccessibleStates.HotTracked;
				case VisualStyles.CheckBoxState.UncheckedDisabled:
					return AccessibleStates.Unavailable;
				case VisualStyles.CheckBoxState.UncheckedPressed:
					return AccessibleStates.Pressed;
				case VisualStyles.CheckBoxState.MixedDisabled:
					return AccessibleStates.Unavailable | AccessibleStates.Mixed;
				case VisualStyles.CheckBoxState.MixedHot:
					return AccessibleStates.Mixed | AccessibleStates.HotTracked;
				case VisualStyles.CheckBoxState.MixedNormal:
					return AccessibleStates.Mixed;
				case VisualStyles.CheckBoxState.MixedPressed:
					return AccessibleStates.Pressed | AccessibleStates.Mixed;
			}
			return AccessibleStates.None;
		}

		#endregion

	}
}
