/*
 * Scrollable grid of image miniatures, each with a caption strip, from which the user picks one by
 * click or keyboard. OnResize works out how many columns fit, UpdateContent turns the item count
 * into a content height, and UpdateScrollbar shows the vertical scrollbar only when that height
 * exceeds the client area. The scrollbar value is the shared scroll offset: painting, hit testing
 * and ScrollToSelection convert between client and content coordinates by adding or subtracting
 * AutoScrollPosition. The item list, selection state and itemMargin are inherited from
 * BackgroundSelector; this class supplies the layout, scrolling and drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TallaRo.Controls;
using WelreVio.Data;

using ScrollBar = System.Windows.Forms.ScrollBar;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Allows to browse all images recently used in the program.
    /// </summary>
    internal class ProgramImageSelector : BackgroundSelector
    {
        /// <summary>
        /// Height of all items on all columns.
        /// </summary>
        private int contentHeight;

        /// <summary>
        /// Number of columns with images.
        /// </summary>
        private int itemsInRow;

        /// <summary>
        /// Vertical scroll bar.
        /// </summary>
        private VScrollBar verticalScrollbar;

        /// <summary>
        /// Width (in pixels) of the miniature.
        /// </summary>
        protected readonly int miniatureWidth = HighDPIHelper.Rescale(120);

        /// <summary>
        /// Height (in pixels) of the caption with image index.
        /// </summary>
        private int captionHeight = HighDPIHelper.Rescale(80);

        /// <summary>
        /// Calculates total height of the miniature.
        /// </summary>
        private readonly int miniatureHeight;

        /// <summary>
        /// Hidden from the designer because UpdateContent recomputes it on every resize; only this
        /// class can set it.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public int ContentHeight
        {
            get => contentHeight;
            private set => contentHeight = value;
        }

        /// <summary>
        /// Reads as 0 while the scrollbar is disabled, so content that fits is drawn unscrolled.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public override int AutoScrollPosition
        {
            get => verticalScrollbar.Enabled ? verticalScrollbar.Value : 0;
            set
            {
                // Clamps to the range 0 through Maximum minus Height, the last offset that still
                // fills the view; with content 1000 and height 300, a request of 900 becomes 700.
                if (verticalScrollbar.Value != value)
                    verticalScrollbar.Value = Math.Min(Math.Max(value, verticalScrollbar.Minimum),
                        verticalScrollbar.Maximum - Height);
            }
        }

        /// <summary>
        /// UpdateScrollbar sets Visible and Enabled together, so a visible bar also means scrolling
        /// is active.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        protected override bool HasScrollbar => verticalScrollbar.Visible;

        /// <summary>
        /// Number of rows with images.
        /// </summary>
        private int Rows => backgrounds.Count/itemsInRow;

        public ProgramImageSelector()
        {
            InitializeComponents();

            DragEnabled = false;
            // An empty list makes OnPaint show the no-image message instead of the grid.
            backgrounds = new List<BackgroundItem>();

            // miniatureHeight is readonly, so it must be derived here; at 100% scale it is 120 +
            // 80 = 200 pixels.
            miniatureHeight = miniatureWidth + captionHeight;
        }

        /// <summary>
        /// Creates scroll bar.
        /// </summary>
        private void InitializeComponents()
        {
            SuspendLayout();

            verticalScrollbar = new VScrollBar();
            // Every scroll change must repaint, because PaintMiniatures takes its offset from this
            // value.
            verticalScrollbar.ValueChanged += verticalScrollbar_ValueChanged;
            verticalScrollbar.Width = HighDPIHelper.Rescale(10);
            // Starts hidden and disabled; UpdateScrollbar turns it on once the content outgrows
            // the view.
            verticalScrollbar.Visible = verticalScrollbar.Enabled = false;
            verticalScrollbar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

            Controls.Add(verticalScrollbar);

            ResumeLayout(false);
            PerformLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            // Number of whole columns that fit; with miniatureWidth 120 and itemMargin 5, a width
            // of 400 gives 400 / 130 = 3. A width below one column still counts as one column.
            itemsInRow = Math.Max(1, ClientSize.Width/(miniatureWidth + 2*itemMargin));
            // The content height has to be recomputed from the new column count before
            // UpdateScrollbar compares it with the client height.
            UpdateContent();
            UpdateScrollbar();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A forward wheel turn gives a positive Delta, so subtracting it scrolls up; the
            // setter clamps the result to the scrollable range.
            if (HasScrollbar)
                AutoScrollPosition -= e.Delta;
        }

        private void verticalScrollbar_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void UpdateContent()
        {
            // Rows counts only full rows and needs itemsInRow set by OnResize, so one extra row is
            // added for a partial last row; e.g. 7 items in 3 columns gives Rows 2 and a height of
            // (200 + 10) * 3 = 630 plus the vertical padding.
            ContentHeight = (miniatureHeight + itemMargin + itemMargin)*(Rows + 1) + Padding.Vertical;
        }

        /// <summary>
        /// Determines location of the specified item.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <returns>Location of the item in control coordinates.</returns>
        private Rectangle GetItemRectangle(int index)
        {
            // Result is in unscrolled content coordinates without Padding; with 3 columns, index 4
            // lands in row 1, column 1, giving (130, 210, 130, 210) at width 120, height 200 and
            // margin 5.
            int row = index/itemsInRow;
            return new Rectangle((index%itemsInRow)*(itemMargin*2 + miniatureWidth),
                row*(itemMargin*2 + miniatureHeight), itemMargin*2 + miniatureWidth, itemMargin*2 + miniatureHeight);
        }

        /// <summary>
        /// Tries to pick image at specified location.
        /// </summary>
        /// <param name="x">Mouse cursor location X.</param>
        /// <param name="y">Mouse cursor location Y.</param>
        /// <returns>True if image was selected.</returns>
        public bool SelectImage(int x, int y)
        {
            // A negative index is clamped to the first item, while an index past the last item
            // reports no selection.
            var itemIndex = Math.Max(0, GetIndexAtLocation(x, y));
            if (itemIndex < ItemCount)
            {
                SelectedIndex = itemIndex;
                hasPerformedSelection = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines index of item located at given screen location.
        /// </summary>
        /// <param name="controlX">Location of point (control coordinates), X.</param>
        /// <param name="controlY">Location of point (control coordinates), Y.</param>
        /// <returns>Calculated index.</returns>
        private int GetIndexAtLocation(int controlX, int controlY)
        {
            // Clicks in the leftover strip right of the last column map to that column; x 395
            // gives 395 / 130 = 3, clamped to 2 with 3 columns.
            int column = controlX/(itemMargin*2 + miniatureWidth);
            if (column >= itemsInRow)
                column = itemsInRow - 1;

            // Adds the scroll offset to convert to content coordinates; y 100 with offset 300
            // gives 400 / 210 = 1, so the index is 1 * 3 + 2 = 5.
            return (controlY + AutoScrollPosition)/(itemMargin*2 + miniatureHeight)*itemsInRow + column;
        }

        /// <summary>
        /// Assures that miniature with selected index is visible. Scrolls to selection if needed.
        /// </summary>
        protected override void ScrollToSelection()
        {
            var selectedItemRect = GetItemRectangle(selectedIndex);
            var clientRect = ClientRectangle;
            // Moving the client rectangle by the offset puts it in the same unscrolled coordinates
            // as the item rectangle.
            clientRect.Y = AutoScrollPosition;

            if (selectedItemRect.Top < clientRect.Top)
            {
                // Item above the view: the offset drops so the item's top meets the view's top,
                // e.g. top 100 at offset 300 scrolls to 100.
                AutoScrollPosition += (selectedItemRect.Top - clientRect.Top);
            }
            else if (selectedItemRect.Bottom > clientRect.Bottom)
            {
                // Item below the view: scrolls down by the overshoot, e.g. bottom 420 with a
                // 300-pixel view at offset 0 scrolls to 120.
                AutoScrollPosition -= (clientRect.Bottom - selectedItemRect.Bottom);
            }
        }

        protected override BackgroundItem CreateBackgroundItem(BackgroundImageResource image)
        {
            // Items are built with this control's miniature width and caption height so their
            // drawn size matches the layout cells.
            return new BackgroundItem(image, miniatureWidth, captionHeight);
        }

        protected override void UpdateScrollbar()
        {
            // The inherited scrollbar is always turned off; this grid scrolls only through its own
            // vertical bar.
            scrollbar.Visible = scrollbar.Enabled = false;

            verticalScrollbar.Enabled = verticalScrollbar.Visible = 
                (ClientRectangle.Height < ContentHeight);

            if (verticalScrollbar.Enabled)
            {
                // Fitted inside the 3D border at the top and bottom, and placed against the right
                // frame edge.
                verticalScrollbar.Height = (ClientRectangle.Height - SystemInformation.Border3DSize.Height*2);
                verticalScrollbar.Left = (ClientRectangle.Width - SystemInformation.FixedFrameBorderSize.Width -
                                          verticalScrollbar.Width);
                verticalScrollbar.Top = SystemInformation.Border3DSize.Height;
                verticalScrollbar.Minimum = 0;
                // Maximum spans the whole content and LargeChange one view height, matching the
                // Maximum minus Height limit in the AutoScrollPosition setter.
                verticalScrollbar.Maximum = ContentHeight;
                verticalScrollbar.LargeChange = Height;
                // One arrow click scrolls by one miniature's height.
                verticalScrollbar.SmallChange = miniatureHeight;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only the left button selects; other buttons are ignored.
            if (e.Button == MouseButtons.Left)
                SelectImage(e.X, e.Y);
        }

        /// <summary>
        /// Empty on purpose, so mouse movement triggers none of the base class's handling.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                    if (SelectedIndex > 0)
                        --SelectedIndex;
                    // Returning true marks the arrow key as handled, so it is not used for focus
                    // navigation.
                    return true;

                case Keys.Right:
                    if (SelectedIndex < ItemCount - 1)
                        ++SelectedIndex;
                    return true;

                case Keys.Up:
                    // Moves one row up or jumps to the first item; with 3 columns, index 5 goes to
                    // 2 and index 3 goes to 0.
                    if (SelectedIndex - itemsInRow > 0)
                        SelectedIndex -= itemsInRow;
                    else
                        SelectedIndex = 0;
                    return true;

                case Keys.Down:
                    // Moves one row down or jumps to the last item; with 7 items in 3 columns,
                    // index 2 goes to 5 and index 4 goes to 6.
                    if (SelectedIndex + itemsInRow < ItemCount - 1)
                        SelectedIndex += itemsInRow;
                    else
                        SelectedIndex = ItemCount - 1;
                    return true;

                case Keys.Home:
                    SelectedIndex = 0;
                    return true;

                case Keys.End:
                    SelectedIndex = ItemCount - 1;
                    return true;

                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Informs that no background image has been found. Called in OnPaint if no image is defined.
        /// </summary>
        private void PaintEmptyBackgroundInfo(PaintEventArgs e)
        {
            string defaultMessage = Translator.Tr("There is no image available. Execute an image acquisition filter first.");

            // Inside the BravaRex designers the hint about acquisition filters is dropped.
            if (BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
            {
                defaultMessage = Translator.Tr("There is no image available.");
            }

            // A non-empty CustomEmptyImageMessage replaces either default text, which is centered
            // and wrapped over the whole client area.
            TextRenderer.DrawText(e.Graphics, string.IsNullOrEmpty(CustomEmptyImageMessage) ? defaultMessage : CustomEmptyImageMessage, Font,
                ClientRectangle, SystemColors.ControlText,
                Color.Transparent,
                TextFormatFlags.HorizontalCenter |
                TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak |
                TextFormatFlags.PreserveGraphicsClipping);
        }

        /// <summary>
        /// Paints miniatures of all background images.
        /// </summary>
        private void PaintMiniatures(PaintEventArgs e)
        {
            // Saved so the scroll translation and clip can be undone before OnPaint draws the
            // border.
            var prevTransform = e.Graphics.Transform;
            var prevClippingArea = e.Graphics.ClipBounds;

            // Shifting drawing up by the offset lets items be placed at their unscrolled content
            // positions.
            e.Graphics.TranslateTransform(0, -AutoScrollPosition);
            // The invalidated region is moved into content coordinates so it matches the
            // translated drawing.
            e.Graphics.SetClip(new Rectangle(e.ClipRectangle.Left, e.ClipRectangle.Top + AutoScrollPosition,
                e.ClipRectangle.Width, e.ClipRectangle.Height));

            var drawRect = new Rectangle(Padding.Left, Padding.Top, miniatureWidth + itemMargin + itemMargin,
                miniatureHeight + itemMargin + itemMargin);

            int row = 0;
            // Starting at -1 makes the first increment yield column 0.
            int column = -1;

            for (int i = 0; i < backgrounds.Count; i++)
            {
                // After the last column, wrap to column 0 of the next row.
                if (column >= itemsInRow - 1)
                {
                    column = 0;
                    ++row;
                }
                else
                    ++column;

                drawRect.X = Padding.Left + (drawRect.Width*column);
                drawRect.Y = Padding.Top + (drawRect.Height*row);

                // Items outside the clip region are skipped, which keeps repaints of long lists
                // cheap.
                if (e.Graphics.ClipBounds.IntersectsWith(drawRect))
                {
                    if (backgrounds[i].HasCaption)
                        backgrounds[i].PaintWithCaption(e, drawRect, i == selectedIndex);
                    else
                        backgrounds[i].Paint(e, drawRect, i == selectedIndex);
                }
            }

            // Restored so the border is drawn in plain client coordinates.
            e.Graphics.Transform = prevTransform;
            e.Graphics.SetClip(prevClippingArea);
        }

        /// <summary>
        /// Called when control needs redraw itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Cleared first; the border is painted last so no miniature covers it.
            e.Graphics.Clear(BackColor);

            // Paint Miniatures
            if (backgrounds.Count == 0)
                PaintEmptyBackgroundInfo(e);
            else
                PaintMiniatures(e);

            // Paint Border
            if (Application.RenderWithVisualStyles)
            {
                // Insets by the pen width so the right and bottom edges stay inside the client
                // area.
                e.Graphics.DrawRectangle(SystemPens.ActiveBorder,
                    new Rectangle(0, 0, ClientRectangle.Width - (int) SystemPens.ActiveBorder.Width,
                        ClientRectangle.Height - (int) SystemPens.ActiveBorder.Width));
            }
            else
            {
                // Without visual styles a sunken 3D frame is drawn instead.
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            }
        }
    }
}
