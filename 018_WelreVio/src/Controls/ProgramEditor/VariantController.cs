/*
 * Shows the variant bar above a program canvas when the viewed macrofilter is built from variants.
 * The bar holds a "Variant: " label, previous and next buttons, and a combo-like box that opens a
 * drop-down list of the macrofilter's variants. Switching can start from the buttons, the mouse
 * wheel or the list, and every path goes through InitVariantTransition. That method either
 * navigates at once or, when smooth switching is enabled, prerenders up to four variants side by
 * side into one bitmap and starts the animator. While the animator runs, Editor_Painting paints a
 * sliding window of that bitmap over the canvas and Animator_Tick moves the window until Stop
 * navigates to the target variant. Edit and remove requests raised in the list become dialog and
 * ProgramModifier calls.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TallaRo.Studio;
using WelreVio.Tools;
using WelreVio.Properties;
using WelreVio.Program;
using TallaRo.Controls;
using ZENLEVIO.Common;
using Macrofilter = WelreVio.Program.Macrofilter;
using MacrofilterVariant = WelreVio.Program.MacrofilterVariant;
using WelreVio.Controls.ProgramEditor;

namespace WelreVio.Controls.ProgramEditor
{
	public class VariantController : Control
	{
		/// <summary>
		/// Identifies which part of the bar the mouse is over; hover painting and the combo rename
		/// tracking read it through hoveredElement.
		/// </summary>
		private enum SubElement
		{
			None,
			LeftButton,
			Combo,
			RightButton
		}
		

		/// <summary>
		/// Drop-down that hosts exactly one ListControl inside a ToolStripControlHost. Its list
		/// events are forwarded to the controller, and the list is rebuilt after every edit or
		/// remove request the controller handles.
		/// </summary>
		private class VariantsDropDown : ToolStripDropDown
		{
			private Macrofilter macrofilter;

			/// <summary>
			/// Forwards subscriptions straight to the hosted list, so the sender seen by handlers
			/// is the list, not the drop-down.
			/// </summary>
			public event EventHandler SelectionChanged
			{
				add { ListBox.SelectionChanged += value; }
				remove { ListBox.SelectionChanged -= value; }
			}

			public event EventHandler<IndexEventArgs> VariantRemoveRequested;
			public event EventHandler<IndexEventArgs> VariantLabelEditRequested;

			public void DoWheel(int delta)
			{
				ListBox.DoWheel(delta);
			}

			/// <summary>
			/// Kept in OnOpened and OnClosed so the controller can tell whether the list is showing
			/// without relying on Visible.
			/// </summary>
			private bool isOpened = false;


			internal bool IsOpened
			{
				get { return isOpened; }
			}

			/// <summary>
			/// The host added in the constructor is the only item, so Items[0] always resolves to
			/// the list.
			/// </summary>
			private ListControl ListBox
			{
				get { return (Items[0] as ToolStripControlHost).Control as ListControl; }
			}

			internal MacrofilterVariant SelectedVariant
			{
				get { return ListBox.SelectedVariant; }
				// A null value is ignored, so the "Add New Variant..." row can never become the
				// selection this way; setting a different variant raises SelectionChanged through
				// the list.
				set
				{
					if (value != null) ListBox.SelectedVariant = value;
				}
			}

			internal Macrofilter Macrofilter
			{
				get { return macrofilter; }
				// Assigning rebuilds the rows at once, so it must come before SelectedVariant when
				// both are set.
				set
				{
					macrofilter = value;
					ResetListBoxItems();
				}
			}

			/// <summary>
			/// The getter reports the drop-down's own width, but the setter resizes the hosted list
			/// and lets the drop-down size itself around it.
			/// </summary>
			internal new int Width
			{
				get { return base.Width; }
				set { ListBox.Width = value; }
			}

			internal int MinimumWidth
			{
				get { return ListBox.MinimumWidth; }
				set { ListBox.MinimumWidth = value; }
			}

			internal VariantsDropDown()
			{
				Padding = new Padding(1, 0, 1, 0);
				Margin = new Padding(0, 0, 0, 0);

				var host = new ToolStripControlHost(new ListControl() { Font = this.Font });
				host.Margin = new Padding(0, 0, 0, 1);
				Items.Add(host);

				ListBox.MouseDown += new MouseEventHandler(listBox_MouseDown);
				ListBox.VariantRemoveRequested += new EventHandler<IndexEventArgs>(ListBox_VariantRemoveRequested);
				ListBox.VariantLabelEditRequested += new EventHandler<IndexEventArgs>(ListBox_VariantLabelEditRequested);
			}
			/// <summary>
			/// Builds one row per variant, plus a trailing null row that the list draws as "Add New
			/// Variant..." when another variant may be added. For a macrofilter that is not a
			/// variant step, or when none is set, the list is emptied and gets zero height.
			/// </summary>
			protected void ResetListBoxItems()
			{
				if (Macrofilter != null && Macrofilter.Structure == MacroStructure.VariantStep)
				{
					List<MacrofilterVariant> items = new List<MacrofilterVariant>();
					foreach (MacrofilterVariant variant in Macrofilter.Variants)
						items.Add(variant);

					if (Macrofilter.CanAddVariant())
						items.Add(null);

					ListBox.Items = items;
				}
				else ListBox.Items = null;
			}

			protected override void OnOpened(EventArgs e)
			{
				base.OnOpened(e);
				isOpened = true;
			}

			protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
			{
				base.OnClosed(e);
				isOpened = false;
			}

			/// <summary>
			/// The list raises MouseDown only from its selection branch, because the Remove and
			/// Edit branches never call base.OnMouseDown. A click on a row closes the drop-down,
			/// while clicks on the links leave it open.
			/// </summary>
			private void listBox_MouseDown(object sender, MouseEventArgs e)
			{
				Close(ToolStripDropDownCloseReason.ItemClicked);
			}

			/// <summary>
			/// Rows are rebuilt only when someone handled the request, so a changed label shows on
			/// return.
			/// </summary>
			private void ListBox_VariantLabelEditRequested(object sender, IndexEventArgs e)
			{
				if (VariantLabelEditRequested != null)
				{
					VariantLabelEditRequested(this, e);
					ResetListBoxItems();
				}
			}

			/// <summary>
			/// After the rebuild the drop-down closes if the last variant was removed, since only
			/// the add row would remain.
			/// </summary>
			private void ListBox_VariantRemoveRequested(object sender, IndexEventArgs e)
			{
				if (VariantRemoveRequested != null)
				{
					VariantRemoveRequested(this, e);
					ResetListBoxItems();

					if (Macrofilter.Variants.Count == 0)
						Close();
				}
			}
		}

		/// <summary>
		/// Carries the row index of a Remove or Edit link. It equals the variant's position in
		/// Macrofilter.Variants because the rows list the variants first, in order.
		/// </summary>
		private class IndexEventArgs : EventArgs
		{
			public int Index { get; set; }
		}

		/// <summary>
		/// Owner-drawn list of variant rows with Edit and Remove link columns on the right and a
		/// vertical scrollbar. The scrollbar value is the index of the first visible row.
		/// </summary>
		private class ListControl : Control
		{
			internal event EventHandler SelectionChanged;
			internal event EventHandler<IndexEventArgs> VariantRemoveRequested;
			internal event EventHandler<IndexEventArgs> VariantLabelEditRequested;

			private int itemHeight;
			/// <summary>
			/// Number of rows shown before scrolling is needed, 20 by default. Changing it resizes
			/// the control and refreshes the scrollbar.
			/// </summary>
			internal int NonScrollableItemCount
			{
				get { return nonScrollableItemCount; }
				set
				{
					nonScrollableItemCount = value; SetSize(); RefreshScrollBar();
				}
			}

			private int preferredWidth;

			private List<MacrofilterVariant> items;
			/// <summary>
			/// Reads return a read-only wrapper. Writes replace the whole contents, where null
			/// means empty, then recompute width, size and scrollbar.
			/// </summary>
			internal IList<MacrofilterVariant> Items
			{
				get { return items.AsReadOnly(); }
				set
				{
					items.Clear();
					if (value != null)
						items.AddRange(value);
					OnItemsChange();
				}
			}
			internal int ItemCount { get { return items.Count; } }

			private VScrollBar scrollbar;

			private MacrofilterVariant selectedVariant;

			int removeColumnWidth;
			int editColumnWidth;

			/// <summary>
			/// Moves exactly one row per call whatever the delta's size: a negative delta scrolls
			/// down, a positive one scrolls up. The upper clamp here and the lower clamp in
			/// ScrollBarYPosition keep the first visible row within range.
			/// </summary>
			public void DoWheel(int delta)
			{
				int scrollBarYPosition = scrollbar.Value;
				if (delta < 0)
					scrollBarYPosition += 1;
				else
					scrollBarYPosition -= 1;

				if (scrollBarYPosition > ItemCount - nonScrollableItemCount)
					scrollBarYPosition = ItemCount - nonScrollableItemCount;

				ScrollBarYPosition = scrollBarYPosition;
			}

			/// <summary>
			/// Reads 0 while the scrollbar is hidden, so row arithmetic works the same with or
			/// without scrolling. Writes are dropped while it is hidden.
			/// </summary>
			private int ScrollBarYPosition
			{
				get
				{
					if (!scrollbar.Visible)
						return 0;
					return scrollbar.Value;
				}
				set
				{
					if (scrollbar.Visible)
					{
						// With 25 rows and 20 visible, a value of 9 becomes 5, so the last row
						// stays at the bottom edge.
						if (value > ItemCount - nonScrollableItemCount)
							scrollbar.Value = ItemCount - nonScrollableItemCount;
						else if (value < scrollbar.Minimum)
							scrollbar.Value = scrollbar.Minimum;
						else scrollbar.Value = value;
					}
				}
			}

			internal MacrofilterVariant SelectedVariant
			{
				get { return selectedVariant; }
				// Raises SelectionChanged only on a real change, so assigning the current variant
				// again triggers nothing.
				set
				{
					if (selectedVariant != value)
					{
						selectedVariant = value;
						OnSelectedIndexChanged();
					}
				}
			}

            private int nonScrollableItemCount = 20;

			/// <summary>
			/// The -1 value in this field and the two below means no row. Each setter repaints only
			/// when the value actually changes.
			/// </summary>
			private int hotIndex = -1;
			private int HotIndex
			{
				get { return hotIndex; }
				set { if (hotIndex != value) { hotIndex = value; Invalidate(); } }
			}

			private int removingIndex = -1;
			private int RemovingIndex
			{
				get { return removingIndex; }
				set { if (removingIndex != value) { removingIndex = value; Invalidate(); } }
			}

			private int editingIndex = -1;
			private int EditingIndex
			{
				get { return editingIndex; }
				set { if (editingIndex != value) { editingIndex = value; Invalidate(); } }
			}

			/// <summary>
			/// The first gap is reserved in CalculateWidth only; the second also separates the Edit
			/// and Remove hit areas.
			/// </summary>
			private const int GapBetweenItemsAndEditColumn = 5;
			private const int GapBetweenEditAndRemoveColumn = 5;

			private int minimumWidth;
			internal int MinimumWidth
			{
				get { return minimumWidth; }
				set
				{
					minimumWidth = value;
					SetSize();
				}
			}

			/// <summary>
			/// Row height is the height of a measured "Q" plus 4 pixels, taken from the font at
			/// construction. A later font change does not update it.
			/// </summary>
			internal ListControl()
			{
				SetStyle(ControlStyles.Selectable, false);
				DoubleBuffered = true;
				scrollbar = new VScrollBar();
				scrollbar.Dock = DockStyle.Right;
				scrollbar.Visible = false;
				scrollbar.ValueChanged += new EventHandler(scrollbar_ValueChanged);
				// One row per step; RefreshScrollBar later sets LargeChange to the visible row
				// count.
				scrollbar.SmallChange = 1;
				scrollbar.LargeChange = 1;
				Controls.Add(scrollbar);

				items = new List<MacrofilterVariant>();
				itemHeight = TextRenderer.MeasureText("Q", Font).Height + 4;
			}

			void scrollbar_ValueChanged(object sender, EventArgs e)
			{
				Invalidate();
				scrollbar.Invalidate();
			}

            /// <summary>
            /// A hovered Remove or Edit link takes priority and only raises its request. Otherwise
            /// the row under the pointer becomes selected, and base.OnMouseDown raises MouseDown,
            /// which the drop-down uses to close itself.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
			{
				if (RemovingIndex != -1)
				{
					if (VariantRemoveRequested != null)
						VariantRemoveRequested(this, new IndexEventArgs() { Index = RemovingIndex });
				}
				else if (EditingIndex != -1)
				{
					if (VariantLabelEditRequested != null)
						VariantLabelEditRequested(this, new IndexEventArgs() { Index = EditingIndex });
				}
				else
				{
					// Example: with a row height of 17, a click at y = 40 while the first visible
					// row is 3 gives 40 / 17 + 3 = 5.
					int index = e.Location.Y / itemHeight + ScrollBarYPosition;
					if (index >= 0 && index < items.Count)
						SelectedVariant = items[index];

					base.OnMouseDown(e);
					Invalidate();
				}
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				bool remove_or_edit_over = false;

				// Link hit testing applies only to real variants; the add row and positions past
				// the last row fall through to plain hot tracking.
				int newItemIndexHover = e.Location.Y / itemHeight + ScrollBarYPosition;
				if (newItemIndexHover < items.Count && newItemIndexHover >= 0 && items[newItemIndexHover] != null)
				{
					// Everything right of the Edit column and its gap counts as Remove, up to and
					// including the scrollbar area.
					if (e.X >= EditColumnStartX + editColumnWidth + GapBetweenEditAndRemoveColumn)
					{
						HotIndex = -1;
						EditingIndex = -1;
						RemovingIndex = newItemIndexHover;
						Cursor = TallaRo.Studio.Cursors.Hand;
						remove_or_edit_over = true;
					}
					else if (e.X >= EditColumnStartX && e.X < EditColumnStartX + editColumnWidth)
					{
						HotIndex = -1;
						RemovingIndex = -1;
						EditingIndex = newItemIndexHover;
						Cursor = TallaRo.Studio.Cursors.Hand;
						remove_or_edit_over = true;
					}
				}

				if (!remove_or_edit_over)
				{
					RemovingIndex = -1;
					EditingIndex = -1;
					HotIndex = newItemIndexHover;
					Cursor = System.Windows.Forms.Cursors.Default;
				}
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				base.OnMouseWheel(e);
				// Converts wheel notches to rows, so one standard notch of -120 scrolls down by
				// one row.
				ScrollBarYPosition = ScrollBarYPosition - e.Delta / SystemInformation.MouseWheelScrollDelta;
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				HotIndex = -1;
				RemovingIndex = -1;
				EditingIndex = -1;
			}

			/// <summary>
			/// Draws a centered link label: underlined in red when hovered, plain blue otherwise.
			/// </summary>
			private void DrawLink(PaintEventArgs e, string text, bool hovered, Rectangle rect)
			{
				if (hovered)
				{
					using (Font linkFont = new Font(Font, FontStyle.Underline))
						TextRenderer.DrawText(e.Graphics, text, linkFont, rect, Color.IndianRed, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
				}
				else
					TextRenderer.DrawText(e.Graphics, text, Font, rect, Color.RoyalBlue, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}

			/// <summary>
			/// Columns are laid out from the right edge: Remove, then the gap, then Edit, all left
			/// of the scrollbar when it is visible.
			/// </summary>
			private int EditColumnStartX
			{
				get
				{
					return this.ClientSize.Width - removeColumnWidth - editColumnWidth - GapBetweenEditAndRemoveColumn - (scrollbar.Visible ? scrollbar.Width : 0);
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);

				// Paints only the visible window, from the first visible row for at most
				// nonScrollableItemCount rows.
				for (int index = ScrollBarYPosition; index < Math.Min(ScrollBarYPosition + nonScrollableItemCount, ItemCount); index++)
				{
					Rectangle itemPaintRect = new Rectangle(0, (index - ScrollBarYPosition) * itemHeight, Width, itemHeight);
					Color textColor;
					// Colours follow a fixed priority. A row whose link is hovered gets no fill.
					// The hot row comes next: system hot-track colour, or translucent green for
					// the add row. The selected row comes last.
					if ((RemovingIndex == index || EditingIndex == index) && items[index] != null)
					{
						textColor = SystemColors.ControlText;
					}
					else if (hotIndex == index)
					{
						if (items[index] != null)
							e.Graphics.FillRectangle(SystemBrushes.HotTrack, itemPaintRect);

						else using (SolidBrush hotBrush = new SolidBrush(Color.FromArgb(125, Color.Green)))
								e.Graphics.FillRectangle(hotBrush, itemPaintRect);

						textColor = SystemColors.HighlightText;
					}
					else if (selectedVariant == items[index])
					{
						e.Graphics.FillRectangle(SystemBrushes.Highlight, itemPaintRect);
						textColor = SystemColors.HighlightText;
					}
					else textColor = SystemColors.ControlText;

					Rectangle textPaintRect = itemPaintRect;
					// Text is inset 5 pixels from the left edge.
					textPaintRect.Width -= 5;
					textPaintRect.X += 5;

					if (items[index] != null)
					{
						TextRenderer.DrawText(e.Graphics, Format(items[index]), Font, textPaintRect, textColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);


						DrawLink(e, Translator.Tr("Remove"), index == RemovingIndex, new Rectangle(EditColumnStartX + editColumnWidth + GapBetweenEditAndRemoveColumn, textPaintRect.Y, removeColumnWidth, textPaintRect.Height));
						DrawLink(e, Translator.Tr("Edit"), index == EditingIndex, new Rectangle(EditColumnStartX, textPaintRect.Y, editColumnWidth, textPaintRect.Height));
					}
					else
					{
						// The add row is set apart by a black line on its top edge and a font one
						// point smaller, centered.
						e.Graphics.DrawLine(Pens.Black, itemPaintRect.Left, itemPaintRect.Top, itemPaintRect.Right, itemPaintRect.Top);
						using (Font textFont = new Font(Font.FontFamily, Font.Size - 1))
						{
							TextRenderer.DrawText(e.Graphics, Format(items[index]), textFont, textPaintRect, textColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
						}
					}
				}
			}

			/// <summary>
			/// A null item is the add row; every other row shows the variant's label.
			/// </summary>
			private string Format(MacrofilterVariant item)
			{
				if (item == null)
					return Translator.Tr("Add New Variant...");
				else return item.Label.ToString();
			}

			private void OnItemsChange()
			{
				CalculateWidth();
				SetSize();
				RefreshScrollBar();
				Invalidate();
			}

			private void OnSelectedIndexChanged()
			{
				if (SelectionChanged != null)
					SelectionChanged(this, EventArgs.Empty);
			}

			private void ScrollToSelection()
			{
				if (scrollbar.Visible)
				{
					int selectionIndex = items.IndexOf(selectedVariant);

					if (selectionIndex < scrollbar.Value)
						scrollbar.Value = selectionIndex;
					else if (selectionIndex > scrollbar.Value + nonScrollableItemCount)
						scrollbar.Value = Math.Min(selectionIndex, scrollbar.Maximum);
				}
			}

			private void RefreshScrollBar()
			{
				bool isNeed = ItemCount > nonScrollableItemCount;
				scrollbar.Visible = isNeed;
				if (isNeed)
				{
					scrollbar.Maximum = ItemCount - 1;
					if (scrollbar.Value > scrollbar.Maximum - nonScrollableItemCount)
						scrollbar.Value = scrollbar.Maximum - nonScrollableItemCount;

					scrollbar.LargeChange = nonScrollableItemCount;
				}
			}

			/// <summary>
			/// Width starts at 150 and grows to the widest row text plus 5 pixels and room for the
			/// scrollbar. Link columns are measured and added only when at least one real variant
			/// is present. Without one, the earlier column widths are kept, which start at zero.
			/// </summary>
			private void CalculateWidth()
			{
				bool containsNonNullVariant = false;

				preferredWidth = 150;

				if (items != null)
					foreach (MacrofilterVariant item in items)
					{
						int width = TextRenderer.MeasureText(Format(item), Font, Size.Empty, TextFormatFlags.NoPrefix).Width + 5 + scrollbar.Width;
						if (preferredWidth < width)
							preferredWidth = width;

						if (item != null) containsNonNullVariant = true;
					}

				if (containsNonNullVariant)
				{
					removeColumnWidth = TextRenderer.MeasureText(Translator.Tr("Remove"), Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
					editColumnWidth = TextRenderer.MeasureText(Translator.Tr("Edit"), Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
					preferredWidth += removeColumnWidth + editColumnWidth + GapBetweenItemsAndEditColumn + GapBetweenEditAndRemoveColumn;
				}
			}

			/// <summary>
			/// Height is one row per item up to the visible limit, so an empty list has zero
			/// height. Width never drops below MinimumWidth, which the controller sets to the combo
			/// box width.
			/// </summary>
			private void SetSize()
			{
				Size = new Size(Math.Max(preferredWidth, minimumWidth), Math.Min(ItemCount, nonScrollableItemCount) * itemHeight);
			}
		}

		/// <summary>
		/// The canvas this bar controls. The view, the program modifier, fonts and painting all
		/// come from it.
		/// </summary>
		readonly ProgramCanvas editor;
		public IProgramView ProgramView { get { return editor.View; } }
		private ProgramModifier ProgramModifier { get { return editor.ProgramModifier; } }

		Animator animator;


		/// <summary>
		/// Button images are 16 by 19 pixels at 96 DPI, scaled by the relative DPI.
		/// </summary>
		private readonly static Size ButtonImageSize = new Size((int)(16 * HighDPIHelper.RelativeDPI), (int)(19 * HighDPIHelper.RelativeDPI));
		/// <summary>
		/// Pixels per tick added to every nonzero speed, so the slide moves even at the start and
		/// end of the easing curve.
		/// </summary>
		private static readonly int MinTransitionSpeed = 5;

		private enum ButtonState
		{
			Normal,
			Disabled,
			Hot
		}

		private enum ButtonType
		{
			Left,
			Right
		}

		private enum TransitionDirection
		{
			Left,
			Right
		}
		Rectangle leftButtonRect;
		Rectangle rightButtonRect;
		Rectangle comboRect;
		Rectangle labelRect;

		bool isHovered;
		/// <summary>
		/// Clearing the hover also forgets the hovered element, so no button stays drawn as hot.
		/// </summary>
		public bool IsHovered
		{
			get { return isHovered; }
			set
			{
				isHovered = value;
				if (!isHovered)
					hoveredElement = SubElement.None;
			}
		}

		/// <summary>
		/// Switching needs at least two variants in the current macrofilter; the buttons are drawn
		/// disabled otherwise.
		/// </summary>
		bool CanMakeTrasition
		{
			get { return ProgramView != null && ProgramView.MacrofilterVariant != null && ProgramView.MacrofilterVariant.ParentMacro.Variants.Count > 1; }
		}

		/// <summary>
		/// True while a variant slide is animating.
		/// </summary>
		public bool Active
		{
			get { return animator.Enabled; }
		}

		private SubElement hoveredElement = SubElement.None;

		/// <summary>
		/// Time in ticks when the drop-down last closed; OnMouseDown compares it against the
		/// current time.
		/// </summary>
		private long comboClosureTime = 0;

		private bool preparingToRename = false;

		private Point mouseDownLocation = Point.Empty;
		private long mouseDownTime = 0;

		VariantsDropDown variantsStrip;

		internal VariantController(ProgramCanvas editor)
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			// The animator drives Animator_Tick at 80 frames per second while a slide runs.
			this.animator = new Animator(this);
			this.animator.Fps = 80;
			this.animator.Tick += new EventHandler(Animator_Tick);
			this.editor = editor;
			this.editor.ViewSourceChanged += Editor_ViewSourceChanged;
		}
		
		/// <summary>
		/// The bar is shown only for a non-empty view source whose macrofilter is a variant step.
		/// Any running slide is stopped first, which also completes its navigation.
		/// </summary>
		private void Editor_ViewSourceChanged()
		{
			this.Visible = !editor.ViewSource.IsEmpty &&  editor.ViewSource.MacrofilterVariant.ParentMacro.Structure == MacroStructure.VariantStep;
			Stop();
			Invalidate();
		}

		/// <summary>
		/// Hiding the bar also closes an open drop-down, so the list never outlives its anchor.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (variantsStrip != null && variantsStrip.IsOpened)
				variantsStrip.Close();
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Layout runs left to right from a 5-pixel margin: the label at its measured width and
		/// full height, then the left button. The right button sits 10 pixels from the right edge,
		/// and both buttons are vertically centered. The combo box fills the space between them
		/// with 5-pixel gaps.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			rightButtonRect = new Rectangle(
							Width - HighDPIHelper.Rescale(10) - ButtonImageSize.Width,
							Height / 2 - ButtonImageSize.Height / 2,
							ButtonImageSize.Width,
							ButtonImageSize.Height);

			Size labelSize = TextRenderer.MeasureText(Translator.Tr("Variant: "), editor.Font, Size.Empty, TextFormatFlags.NoPrefix);

			labelRect = new Rectangle(
							HighDPIHelper.Rescale(5),
							0,
							labelSize.Width,
							Height);

			leftButtonRect = new Rectangle(
							labelRect.Right,
							Height / 2 - ButtonImageSize.Height / 2,
							ButtonImageSize.Width,
							ButtonImageSize.Height);
			comboRect = Rectangle.FromLTRB(
							leftButtonRect.Right + HighDPIHelper.Rescale(5),
							leftButtonRect.Top,
							rightButtonRect.Left - HighDPIHelper.Rescale(5),
							leftButtonRect.Bottom);
			base.OnLayout(levent);
		}

		/// <summary>
		/// Creates the drop-down lazily once a variant is showing, then refreshes it on every call.
		/// The macrofilter is set before the selection so that the selected variant is already in
		/// the rebuilt rows. Setting the selection raises SelectionChanged, but the handler ignores
		/// it because it equals the viewed variant.
		/// </summary>
		private void InitVariantStrip()
		{
			if (ProgramView == null)
				return;
			if (variantsStrip == null && ProgramView.MacrofilterVariant != null)
			{
				variantsStrip = new VariantsDropDown();
				variantsStrip.SelectionChanged += new EventHandler(variantsStrip_SelectionChanged);
				variantsStrip.VariantRemoveRequested += new EventHandler<IndexEventArgs>(variantsStrip_VariantRemoveRequested);
				variantsStrip.VariantLabelEditRequested += new EventHandler<IndexEventArgs>(variantsStrip_VariantLabelEditRequested);
				variantsStrip.Closed += new ToolStripDropDownClosedEventHandler(variantsStrip_Closed);
			}
			variantsStrip.Macrofilter = ProgramView.MacrofilterVariant != null ? ProgramView.MacrofilterVariant.ParentMacro : null;
			variantsStrip.SelectedVariant = ProgramView.MacrofilterVariant;
			variantsStrip.MinimumWidth = comboRect.Width;
		}

		/// <summary>
		/// The close time feeds the reopen guard in OnMouseDown. The canvas is repainted unless a
		/// slide is already repainting it.
		/// </summary>
		void variantsStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			comboClosureTime = DateTime.Now.Ticks;

			if (!animator.Enabled)
				editor.Invalidate();
			Invalidate();
		}

		/// <summary>
		/// The index comes from the list row, which matches Variants order. Editing is refused when
		/// the module cannot be edited.
		/// </summary>
		void variantsStrip_VariantLabelEditRequested(object sender, IndexEventArgs e)
		{
			if (ProgramView == null || !ProgramModifier.IsEditable(ProgramView.MacrofilterVariant.ParentModule))
				return;
			CommonDialogs.EditMacrofilterVariantLabel(editor.FindForm(), ProgramView.MacrofilterVariant.ParentMacro.Variants[e.Index], editor);
		}

		void variantsStrip_VariantRemoveRequested(object sender, IndexEventArgs e)
		{
			if (ProgramView != null)
				ProgramModifier.RemoveMacrofilterVariant(ProgramView.MacrofilterVariant.ParentMacro.Variants[e.Index]);
		}

		/// <summary>
		/// A null selection means the add row was clicked: after an editable check a dialog creates
		/// the variant and the bar slides to it if one is returned. Picking another variant slides
		/// to it, and picking the current one does nothing.
		/// </summary>
		void variantsStrip_SelectionChanged(object sender, EventArgs e)
		{
			if (ProgramView == null)
				return;
			if (variantsStrip.SelectedVariant == null)
			{
				if (!ProgramModifier.IsEditable(ProgramView.MacrofilterVariant.ParentModule))
					return;

				MacrofilterVariant newVariant = CommonDialogs.AddMacrofilterVariant(editor.FindForm(), ProgramView.MacrofilterVariant.ParentMacro);
				if (newVariant != null)
					InitVariantTransition(newVariant, TransitionDirection.Left);
			}
			else
				if (ProgramView.MacrofilterVariant != variantsStrip.SelectedVariant)
				InitVariantTransition(variantsStrip.SelectedVariant, TransitionDirection.Left);
		}

		/// <summary>
		/// Navigates only when the variant still belongs to the macrofilter being viewed, keeping
		/// the same macrofilter instance.
		/// </summary>
		private void navigateToVariant(MacrofilterVariant variant)
		{
			if (variant.ParentMacro == editor.ViewSource.Macrofilter)
				editor.ViewSource = new ProgramViewSource(variant, editor.ViewSource.MacrofilterInstance);
		}
		/// <summary>
		/// Direction comes from index order alone: a lower target index slides Left, any other
		/// slides Right. Up to four variants, taken from both ends of the index range, are rendered
		/// side by side into one bitmap that Editor_Painting shows a window of.
		/// </summary>
		private void InitVariantTransition(MacrofilterVariant variant, TransitionDirection preferedDirection)
		{
			if (ProgramView == null || !CanMakeTrasition || variant == ProgramView.MacrofilterVariant)
				return;

			// With smooth switching turned off in the settings, navigation happens at once and no
			// bitmap is built.
			if (!AVSSettings.Instance.Options.ProgramEditorSettings.SmoothVariantSwitch)
			{
				navigateToVariant(variant);
				return;
			}

			targetVariant = variant;

			currentTransitionDirection = variant.FindVariantIndex() < ProgramView.MacrofilterVariant.FindVariantIndex()
											? TransitionDirection.Left
											: TransitionDirection.Right;

			int current_variant_index = ProgramView.MacrofilterVariant.FindVariantIndex();
			int target_variant_index = variant.FindVariantIndex();

			int start_animation_index = Math.Min(current_variant_index, target_variant_index);
			int end_animation_index = Math.Max(current_variant_index, target_variant_index);

			int max_frames = 4;

			// At least two frames always exist, because the target differs from the current
			// variant.
			int n = Math.Min(max_frames, end_animation_index - start_animation_index + 1);
			int[] animationVariantIndices = new int[n];

			// Fills the frames from both ends toward the middle. Example: going from variant 0 to
			// variant 5 gives n = 4 and frames [0, 1, 4, 5], so the strip starts at the current
			// variant and ends at the target.
			for (int i = 0, j = n - 1, k = 0; i < j; i++, j--, k++)
			{
				animationVariantIndices[i] = start_animation_index + k;
				animationVariantIndices[j] = end_animation_index - k;
			}

			// The bitmap is reused when it is wide enough and the same height, being cleared to
			// the canvas colour; otherwise a new one is allocated.
			if (animationBitmap == null || animationBitmap.Width < editor.ClientRectangle.Width * n || animationBitmap.Height != editor.ClientRectangle.Height)
			{
				animationBitmap = new Bitmap(editor.ClientRectangle.Width * n, editor.ClientRectangle.Height);
			}
			else
			{
				using (Graphics graphics = Graphics.FromImage(animationBitmap))
					graphics.Clear(editor.BackColor);
			}

			animationProgramsRect = new Rectangle(0, 0, editor.ClientRectangle.Width * n, animationBitmap.Height);
			// The window starts over the current variant's frame: at the left end when sliding
			// Right, at the right end when sliding Left. targetPosition is the opposite end.
			currentProgramRect = currentTransitionDirection == TransitionDirection.Right ?
									new Rectangle(Point.Empty, editor.ClientRectangle.Size) :
									new Rectangle(new Point(animationProgramsRect.Right - editor.ClientRectangle.Width, 0), editor.ClientRectangle.Size);

			targetPosition = currentTransitionDirection == TransitionDirection.Right ? animationProgramsRect.Right - editor.ClientRectangle.Width : 0;
			// Example: a canvas 800 pixels wide with four frames gives a strip 3200 wide and a
			// slide distance of 2400.
			transitionDistance = Math.Abs(editor.ClientRectangle.Width * (n - 1));

			// A throwaway canvas with the live canvas's padding, size and settings paints each
			// frame. A panel the size of the strip collects them through DrawToBitmap, and both
			// are disposed before the slide starts.
			using (var paintEditor = new ProgramCanvas() { Name = "VariantControllerRenderingEditor" })
			using (Panel panel = new Panel())
			{
				paintEditor.Padding = editor.Padding;
				paintEditor.Size = editor.Size;
				paintEditor.Settings = ProgramView.Canvas.Settings;

				panel.BackColor = editor.BackColor;
				panel.Size = animationProgramsRect.Size;
				panel.Paint += (s, e) =>
				{
					int j = 0;
					foreach (var variantIndex in animationVariantIndices)
					{
						paintEditor.ViewSource = new ProgramViewSource(ProgramView.MacrofilterVariant.ParentMacro.Variants[variantIndex], ProgramView.ViewSource.MacrofilterInstance);
						e.Graphics.ResetTransform();
						// Each frame is shifted right by one canvas width per position in the
						// strip.
						e.Graphics.TranslateTransform(editor.ClientRectangle.Width * j++, 0);
						paintEditor.View.Paint(e);
					}
				};
				panel.DrawToBitmap(animationBitmap, animationProgramsRect);
			}
			Start();
		}

		/// <summary>
		/// Finishes a slide by navigating to the target and repainting the canvas at once, so the
		/// real view replaces the bitmap without a gap.
		/// </summary>
		private void OnStopped()
		{
			if (targetVariant != null)
			{
				navigateToVariant(targetVariant);
				editor.Refresh();
				targetVariant = null;
			}
		}

		/// <summary>
		/// Also called when the view source changes. Unsubscribing from painting returns the canvas
		/// to its normal drawing.
		/// </summary>
		public void Stop()
		{
			animator.Stop();
			OnStopped();
			editor.Painting -= Editor_Painting;
		}

		/// <summary>
		/// The painting hook is attached before the animator starts, so the first tick already
		/// draws from the bitmap.
		/// </summary>
		public void Start()
		{
			editor.Painting += Editor_Painting;
			animator.Start();
		}

		/// <summary>
		/// Steps to the previous variant, wrapping from the first to the last. Ignored while a
		/// slide is running.
		/// </summary>
		public void PerformLeftClick()
		{
			if (!animator.Enabled && ProgramView != null)
			{
				int previousVariantIndex = ProgramView.MacrofilterVariant.FindVariantIndex() - 1;
				MacrofilterVariant previousVariant = previousVariantIndex < 0 ?
					ProgramView.MacrofilterVariant.ParentMacro.Variants.Last() :
					ProgramView.MacrofilterVariant.ParentMacro.Variants[previousVariantIndex];

				InitVariantTransition(previousVariant, TransitionDirection.Left);
			}
		}

		/// <summary>
		/// Steps to the next variant, wrapping from the last to the first. Ignored while a slide is
		/// running.
		/// </summary>
		internal void PerformRightClick()
		{
			if (!animator.Enabled && ProgramView != null)
			{
				int nextVariantIndex = ProgramView.MacrofilterVariant.FindVariantIndex() + 1;
				MacrofilterVariant nextVariant = nextVariantIndex >= ProgramView.MacrofilterVariant.ParentMacro.Variants.Count ?
					ProgramView.MacrofilterVariant.ParentMacro.Variants.First() :
					ProgramView.MacrofilterVariant.ParentMacro.Variants[nextVariantIndex];

				InitVariantTransition(nextVariant, TransitionDirection.Right);
			}
		}

		/// <summary>
		/// Over the bar, a wheel turned down steps to the next variant and a wheel turned up steps
		/// to the previous one. While the drop-down is open the wheel is left to it.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (variantsStrip == null || !variantsStrip.IsOpened)
			{
				if (e.Delta < 0)
					PerformRightClick();
				else if (e.Delta > 0)
					PerformLeftClick();
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Acts only on left clicks on a variant-step macrofilter with no slide running. A click in
		/// the combo box opens the drop-down and records the time and position of the press.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (ProgramView == null)
				return;
			if (e.Button == MouseButtons.Left &&
				ProgramView.MacrofilterVariant != null && ProgramView.MacrofilterVariant.ParentMacro.Structure == MacroStructure.VariantStep
				&& !animator.Enabled)
			{
				if (leftButtonRect.Contains(e.Location))
					PerformLeftClick();
				else if (rightButtonRect.Contains(e.Location))
					PerformRightClick();
				else if (comboRect.Contains(e.Location))
				{
					if (variantsStrip == null || !variantsStrip.IsOpened)
						if (DateTime.Now.Ticks - comboClosureTime > 100000)
						{
							InitVariantStrip();
							variantsStrip.Show(this, comboRect.Left, comboRect.Bottom);
						}

					mouseDownTime = DateTime.Now.Ticks;
					preparingToRename = true;
					mouseDownLocation = e.Location;
				}
			}
		}

		/// <summary>
		/// For a variant with a non-default label, releasing the button between 350 ms and 2 s
		/// after the press closes the drop-down.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (ProgramView == null)
				return;
			if (!ProgramView.MacrofilterVariant.Label.IsDefault)
			{
				// Ticks are 100 ns, so dividing by 10000 gives milliseconds.
				long time = (DateTime.Now.Ticks - mouseDownTime) / 10000;
				if (time > 350 && time < 2000 && variantsStrip != null && variantsStrip.IsOpened)
				{
					variantsStrip.Close();
				}
			}
		}

		/// <summary>
		/// Tracks which part is under the pointer and invalidates only when that part changes,
		/// repainting just the affected area for buttons and the combo box.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (ProgramView == null)
				return;
			IsHovered = true;
			if (leftButtonRect.Contains(e.Location))
			{
				if (hoveredElement != SubElement.LeftButton)
				{
					hoveredElement = SubElement.LeftButton;
					Invalidate(leftButtonRect);
				}
			}
			else if (rightButtonRect.Contains(e.Location))
			{
				if (hoveredElement != SubElement.RightButton)
				{
					hoveredElement = SubElement.RightButton;
					Invalidate(rightButtonRect);
				}
			}
			else if (comboRect.Contains(e.Location))
			{
				if (hoveredElement != SubElement.Combo)
				{
					hoveredElement = SubElement.Combo;
					// Moving 5 pixels or more from the press point, on either axis, clears
					// preparingToRename.
					if (preparingToRename)
						if (Math.Abs(mouseDownLocation.X - e.Location.X) >= 5 || Math.Abs(mouseDownLocation.Y - e.Location.Y) >= 5)
							preparingToRename = false;
					Invalidate(comboRect);
				}
			}
			else
			{
				if (hoveredElement != SubElement.None)
				{
					hoveredElement = SubElement.None;
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Tests a point in the parent's coordinates against the bar's bounds, edges included. A
		/// hidden bar contains no point.
		/// </summary>
		public bool ContainsPoint(Point point)
		{
			return this.Visible &&
                point.X >= this.Location.X &&
                point.X <= this.Location.X + this.Size.Width &&
                point.Y >= this.Location.Y &&
                point.Y <= this.Location.Y + this.Size.Height;
		}

		/// <summary>
		/// Picks the left or right image set by state and draws it scaled into the button rectangle
		/// from OnLayout.
		/// </summary>
		private void DrawControlButton(PaintEventArgs e, ButtonType buttonType, ButtonState buttonState)
		{
			Rectangle target_rect;
			Image img = null;
			if (buttonType == ButtonType.Left)
			{
				if (buttonState == ButtonState.Hot)
					img = WelreVio.Resources.ProgramEditor.variant_controller_left_hot;
				else if (buttonState == ButtonState.Normal)
					img = WelreVio.Resources.ProgramEditor.variant_controller_left;
				else if (buttonState == ButtonState.Disabled)
					img = WelreVio.Resources.ProgramEditor.variant_controller_left_disabled;

				target_rect = leftButtonRect;
			}
			else
			{
				if (buttonState == ButtonState.Hot)
					img = WelreVio.Resources.ProgramEditor.variant_controller_right_hot;
				else if (buttonState == ButtonState.Normal)
					img = WelreVio.Resources.ProgramEditor.variant_controller_right;
				else if (buttonState == ButtonState.Disabled)
					img = WelreVio.Resources.ProgramEditor.variant_controller_right_disabled;

				target_rect = rightButtonRect;
			}

			e.Graphics.DrawImage(img, target_rect);
		}

		/// <summary>
		/// Splits the combo box into a text area and a 16-pixel drop-down button on the right. The
		/// themed renderer is used when visual styles are supported, with the classic button
		/// otherwise. Either way the button looks pressed while the list is open.
		/// </summary>
		private void DrawCombo(PaintEventArgs e)
		{
			if (ProgramView != null && ProgramView.MacrofilterVariant != null)
			{
				Rectangle textRect = comboRect;
				int dropDownButtonWidth = HighDPIHelper.Rescale(16);

				textRect.Width -= dropDownButtonWidth;
				Rectangle rect = new Rectangle(textRect.Right, comboRect.Top, dropDownButtonWidth, comboRect.Height);
				if (ComboBoxRenderer.IsSupported)
				{
					ComboBoxState state;
					if (variantsStrip != null && variantsStrip.IsOpened)
						state = ComboBoxState.Pressed;
					else if (hoveredElement == SubElement.Combo)
						state = ComboBoxState.Hot;
					else
						state = ComboBoxState.Normal;

					ComboBoxRenderer.DrawDropDownButton(
					 e.Graphics,
					 rect,
					 (System.Windows.Forms.VisualStyles.ComboBoxState)state);
				}
				else
					ControlPaint.DrawComboButton(
					e.Graphics,
					rect,
					(variantsStrip != null && variantsStrip.IsOpened) ? System.Windows.Forms.ButtonState.Pushed : System.Windows.Forms.ButtonState.Normal);

				e.Graphics.FillRectangle(SystemBrushes.ButtonFace, textRect);

				// The border uses the highlight colour while hovered; the width and height are
				// reduced by one so the right and bottom edges fall inside the box.
				e.Graphics.DrawRectangle(hoveredElement == SubElement.Combo ? SystemPens.Highlight : SystemPens.ActiveBorder,
					comboRect.X, comboRect.Y, comboRect.Width - 1, comboRect.Height - 1);

				TextRenderer.DrawText(e.Graphics,
					ProgramView.MacrofilterVariant.Label.ToString(),
					editor.Font,
					textRect,
					SystemColors.ControlText,
					Color.Transparent,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis | TextFormatFlags.PreserveGraphicsClipping);
			}
		}

		/// <summary>
		/// Draws the background, both buttons (disabled when fewer than two variants exist, hot
		/// when hovered), the label, the combo box and a gray bottom separator.
		/// </summary>
		private void DrawPanel(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(SystemBrushes.ButtonFace, 0, 0, Width, Height - 1);

			ButtonState leftButtonState = !CanMakeTrasition ? ButtonState.Disabled : (hoveredElement == SubElement.LeftButton ? ButtonState.Hot : ButtonState.Normal);
			ButtonState rightButtonState = !CanMakeTrasition ? ButtonState.Disabled : (hoveredElement == SubElement.RightButton ? ButtonState.Hot : ButtonState.Normal);

			DrawControlButton(e, ButtonType.Left, leftButtonState);
			DrawControlButton(e, ButtonType.Right, rightButtonState);

			TextRenderer.DrawText(e.Graphics,
				Translator.Tr("Variant: "),
				editor.Font,
				labelRect,
				Color.Black,
				Color.Transparent,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);

			DrawCombo(e);

			e.Graphics.DrawLine(Pens.Gray, 0, Bottom - 1, Right, Bottom - 1);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawPanel(e);
		}

		/// <summary>
		/// While a slide runs, replaces the canvas's own painting with the current window of the
		/// prerendered strip, scaled to the canvas client area.
		/// </summary>
		void Editor_Painting(object sender, ProgramCanvas.PaintingEventArgs e)
		{
			if (animator.Enabled && animationBitmap != null)
			{
				e.Graphics.DrawImage(animationBitmap, editor.ClientRectangle, currentProgramRect, GraphicsUnit.Pixel);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Speed follows a downward parabola over progress from 0 to 1, peaking at maxSpeed + 5
		/// halfway and falling to 5 at both ends. Progress outside that range returns 0, which ends
		/// the slide. Example: maxSpeed 400 gives 5 at progress 0 and 405 at progress 0.5.
		/// </summary>
		int GetTransitionSpeed(float transitionProgress, int maxSpeed)
		{
			if (transitionProgress < 0 || transitionProgress >= 1)
				return 0;
			return (int)(-4 * maxSpeed * (transitionProgress - 0.5f) * (transitionProgress - 0.5f) + maxSpeed) + MinTransitionSpeed;
		}

		/// <summary>
		/// Strip of prerendered frames, reused across slides while its size still fits.
		/// </summary>
		Bitmap animationBitmap;

		/// <summary>
		/// Rectangle in controls client coordinates representing prerendered programs for all variants
		/// </summary>
		Rectangle animationProgramsRect;

		/// <summary>
		/// Rectangle in controls client coordinates representing prepared program for current variant
		/// </summary>
		Rectangle currentProgramRect;

		TransitionDirection currentTransitionDirection;

		/// <summary>
		/// Both values are X positions in the strip. transitionDistance is the full travel and
		/// targetPosition is where the window stops.
		/// </summary>
		int transitionDistance;
		int targetPosition;
		private MacrofilterVariant targetVariant;


		void Animator_Tick(object sender, EventArgs e)
		{
			if (animator.Enabled)
			{
				// Both directions give progress running from 0 to 1. Sliding Right, targetPosition
				// equals the distance, so progress is X / distance. Sliding Left, targetPosition
				// is 0, so progress is (distance - X) / distance.
				float transitionProgress = (float)Math.Abs(transitionDistance - targetPosition - currentProgramRect.X) / transitionDistance;
				// Peak speed is an eighth of the strip width, so a 3200-pixel strip peaks near 405
				// pixels per tick.
				int transitionSpeed = GetTransitionSpeed(transitionProgress, animationProgramsRect.Width / 8);

				if (transitionSpeed > 0 && transitionProgress < 1f)
				{
					if (currentTransitionDirection == TransitionDirection.Left)
					{
						// A step that would reach or pass the target stops instead, and Stop
						// navigates to the real variant rather than drawing the last partial
						// frame.
						if (currentProgramRect.X - transitionSpeed > targetPosition)
						{
							currentProgramRect.X -= transitionSpeed;
							editor.Invalidate();
						}
						else
							Stop();
					}
					else
					{
						if (currentProgramRect.X + transitionSpeed < targetPosition)
						{
							currentProgramRect.X += transitionSpeed;
							editor.Invalidate();
						}
						else
							Stop();
					}
				}
				else
					Stop();
			}
		}

	}
}
