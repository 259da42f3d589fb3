/*
 * A virtual grid control that holds no cell data: it asks CellValueNeeded for each cell's text
 * when painting or copying, and reports changes through SelectedCellsValueChanged as a cell range
 * plus one value. The navigation state is the current cell, an anchor cell (clickedCell) and a
 * normalized selection rectangle. The scrollbar values give the first visible column and row.
 * Mouse and keyboard handlers move the current cell, then rebuild or collapse the selection,
 * scroll the current cell into view and repaint. Editing overlays one TextBox on the current cell;
 * closing it runs ValidationNeeded and then writes the text to the whole selection. Dragging past
 * the control's edge starts a timer that scrolls a fraction of a cell per tick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WelreVio.Controls
{
    public partial class Grid : Control
    {
        /// <summary>
        /// Used by ProcessCmdKey with map type 2, which translates a virtual-key code into the
        /// character it produces, or 0 if it produces none.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        internal static extern int MapVirtualKey(int uCode, int uMapType);
        /// <summary>
        /// Called by IsShiftPressed. It reads the key's state at the time of the call, not the
        /// state recorded in the message being handled.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short GetKeyState(int keyCode);

        /// <summary>
        /// Unscaled cell size in pixels. The fields below scale it to the screen DPI.
        /// </summary>
        private const int DEFAULT_COLUMNS_WIDTH = 60;
        private const int DEFAULT_ROWS_HEIGHT = 20;

        /// <summary>
        /// Width in pixels shared by every column, fixed at construction from the DPI factor (a
        /// factor of 1.5 gives 90). It must stay positive, because GetCell, ScrollToCurrentCell and
        /// the page keys divide by it.
        /// </summary>
        private int columnsWidth = (int)(DEFAULT_COLUMNS_WIDTH * TallaRo.Controls.HighDPIHelper.RelativeDPI);
        private int rowsHeight = (int)(DEFAULT_ROWS_HEIGHT * TallaRo.Controls.HighDPIHelper.RelativeDPI);

        /// <summary>
        /// Number of columns and rows to show. While either is zero, painting, mouse selection and
        /// dragging do nothing.
        /// </summary>
        private int columnCount;
        private int rowCount;

        /// <summary>
        /// Each scrollbar's Value is the index of the first visible column or row. Its Maximum is
        /// the count minus one, so every unit is one whole cell.
        /// </summary>
        private System.Windows.Forms.ScrollBar verticalScrollbar;
        private System.Windows.Forms.ScrollBar horizontalScrollbar;
        /// <summary>
        /// A single TextBox, reused for in-place editing of whichever cell is current.
        /// </summary>
        private TextBox editBox;


        /// <summary>
        /// Display means no edit is open and Edit means the editor is showing. The Return handlers
        /// set Accept just before they commit. CloseEditBox treats any mode other than Display as
        /// an open edit.
        /// </summary>
        private GridMode mode = GridMode.Display;


        /// <summary>
        /// (-1,-1) means there is no current cell. Editing, pasting and scrolling into view all
        /// check for this.
        /// </summary>
        private Point currentCell = new Point(-1, -1);
        /// <summary>
        /// Kept normalized so that TopLeft is never right of or below BottomRight. IsCellSelected
        /// depends on that order.
        /// </summary>
        private Selection selection = Selection.Empty;
        /// <summary>
        /// Anchor of a range selection. UpdateSelection spans from this cell to currentCell.
        /// </summary>
        private Point clickedCell = new Point(-1, -1);

        private Pen currentCellPen;

        /// <summary>
        /// Text put back into the editor when validation rejects an entry. It is set only when the
        /// editor gets focus while holding text that parses as a float.
        /// </summary>
        private String previousValue = null;
        /// <summary>
        /// Cell text is centered both ways and kept on one line, so long values are clipped at the
        /// cell edge.
        /// </summary>
        private StringFormat paintTextFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.None };

        /// <summary>
        /// Pixel location of the last mouse-down. OnMouseMove measures the 5-pixel drag threshold
        /// from here.
        /// </summary>
        private Point clickedPoint = Point.Empty;
        /// <summary>
        /// Last drag position, which the autoscroll timer uses to pick the cell under the mouse
        /// after each scroll step.
        /// </summary>
        private Point currentMouseLocation = Point.Empty;
        private Point scrollVector = Point.Empty;
        /// <summary>
        /// Autoscroll speed in cells per timer tick. It can be fractional or negative, and 0 on an
        /// axis means that axis does not scroll.
        /// </summary>
        private PointF scrollSpeed = Point.Empty;
        /// <summary>
        /// Fractional scroll position, built up tick by tick. The scrollbar is moved only when this
        /// reaches a whole number.
        /// </summary>
        private PointF currentScrollPosition = Point.Empty;
        private Timer scrollTimer;

        /// <summary>
        /// Supplies the text of a cell. With no handler every cell shows as empty.
        /// </summary>
        public event GetCellValueHandler CellValueNeeded;
        /// <summary>
        /// Receives a cell range and one value to apply to every cell in it. Delete, paste and
        /// committed edits all go through this event.
        /// </summary>
        public event SelectedCellsValueChangedHandler SelectedCellsValueChanged;
        /// <summary>
        /// Handlers may clear IsValid to reject a value for a cell. Edits and pasted values start
        /// out as valid.
        /// </summary>
        public event ValidationNeededHandler ValidationNeeded;
        /// <summary>
        /// Supplies the value written to cleared or rejected cells. Without a handler, string.Empty
        /// is used.
        /// </summary>
        public event GetEmptyValueHandler EmptyValueNeeded;
        /// <summary>
        /// Hides Control.KeyPress. It is raised for keys typed in the editor and for characters
        /// synthesized in ProcessCmdKey, so handlers can set Handled to stop the editor opening.
        /// </summary>
        public new event KeyPressEventHandler KeyPress;

        /// <summary>
        /// Changing the width re-runs layout, because whether the horizontal scrollbar is needed
        /// depends on total column width.
        /// </summary>
        [DefaultValue(DEFAULT_COLUMNS_WIDTH)]
        public int ColumnsWidth
        {
            get { return columnsWidth; }
            set
            {
                columnsWidth = value;
                PerformLayout();
                Invalidate();
            }
        }

        [DefaultValue(DEFAULT_ROWS_HEIGHT)]
        public int RowsHeight
        {
            get { return rowsHeight; }
            set
            {
                rowsHeight = value;
                PerformLayout();
                Invalidate();
            }
        }

        /// <summary>
        /// Maximum is set to value - 1 so Value can reach the last column. A count of zero or less
        /// leaves Maximum unchanged. OnLayout is called directly to re-decide scrollbar visibility
        /// at once.
        /// </summary>
        public int ColumnCount
        {
            get { return columnCount; }
            set
            {
                columnCount = value;
                if (value > 0)
                {
                    horizontalScrollbar.Maximum = value - 1;
                }
                OnLayout(new LayoutEventArgs(this, "ColumnCount"));
                Invalidate();
            }
        }

        public int RowCount
        {
            get { return rowCount; }
            set
            {
                rowCount = value;
                if (value > 0)
                {
                    verticalScrollbar.Maximum = value - 1;
                }
                OnLayout(new LayoutEventArgs(this, "RowCount"));
                Invalidate();
            }
        }
        /// <summary>
        /// The area available for cells, with any visible scrollbar cut off. For example, width 300
        /// with a 17-pixel vertical bar shown gives width 283. OnLayout uses base.ClientRectangle
        /// instead, because it decides that visibility.
        /// </summary>
        [Browsable(false)]
        public new Rectangle ClientRectangle
        {
            get
            {
                return (verticalScrollbar.Visible || horizontalScrollbar.Visible) ? new Rectangle(0, 0, 
                    verticalScrollbar.Visible ? Width - verticalScrollbar.Width : Width, 
                    horizontalScrollbar.Visible ? Height - horizontalScrollbar.Height : Height)
                    : base.ClientRectangle;
            }
        }


        #region Implementation

        /// <summary>
        /// Selectable lets the grid itself take keyboard focus, and double buffering avoids flicker
        /// on the frequent full repaints. InitializeComponent builds the context menu before the
        /// scrollbars and editor are created. The scrollbars start hidden with Maximum 3 until the
        /// counts are set and OnLayout runs.
        /// </summary>
        public Grid()
        {
            this.SuspendLayout();
            
            this.SetStyle(ControlStyles.Selectable, true);
            this.DoubleBuffered = true;

            InitializeComponent();

            // A 10 ms tick: with a speed of 0.1 cells per tick, autoscroll moves about one cell
            // every 100 ms.
            scrollTimer = new Timer();
            scrollTimer.Interval = 10;
            scrollTimer.Tick += new EventHandler(scrollTimer_Tick);

            currentCellPen = new Pen(Color.Cyan, 1f);
            currentCellPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            verticalScrollbar = new VScrollBar { SmallChange = 1, LargeChange = 1, Value = 0, Minimum = 0, Maximum = 3 };
            verticalScrollbar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            verticalScrollbar.Visible = false;
            // Both events route to the same handler, so dragging the thumb and setting Value in
            // code both close any open edit.
            verticalScrollbar.ValueChanged += new EventHandler(scrollbar_ValueChanged);
            verticalScrollbar.Scroll += new ScrollEventHandler(scrollbar_ValueChanged);

            horizontalScrollbar = new HScrollBar { SmallChange = 1, LargeChange = 1, Value = 0, Minimum = 0, Maximum = 3 };
            horizontalScrollbar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            horizontalScrollbar.Visible = false;
            horizontalScrollbar.ValueChanged += new EventHandler(scrollbar_ValueChanged);
            horizontalScrollbar.Scroll += new ScrollEventHandler(scrollbar_ValueChanged);

            editBox = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None, TextAlign = HorizontalAlignment.Center };
            editBox.Visible = false;
            editBox.KeyPress += new KeyPressEventHandler(editBox_KeyPress);
            editBox.LostFocus += new EventHandler(editBox_LostFocus);
            editBox.GotFocus += new EventHandler(editBox_GotFocus);

            Controls.Add(verticalScrollbar);
            Controls.Add(horizontalScrollbar);
            Controls.Add(editBox);
            this.ResumeLayout(false);
        }

        #region InputItem events

        /// <summary>
        /// Forwards the editor's key presses to this control's KeyPress event, with the editor as
        /// sender.
        /// </summary>
        void editBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (KeyPress != null)
                KeyPress(sender, e);
        }

        /// <summary>
        /// Leaving the editor commits its text only if it is non-empty and the mode is Edit. An
        /// empty editor stays open, in the same mode, after it loses focus.
        /// </summary>
        void editBox_LostFocus(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(editBox.Text) && (mode == GridMode.Edit))
            {                            
                CloseEditBox(true); 
            }
        }

        /// <summary>
        /// Records the text as the fallback value only when it parses as a float. Otherwise the
        /// fallback from an earlier edit is kept.
        /// </summary>
        void editBox_GotFocus(object sender, EventArgs e)
        {
            float fo;
            if (float.TryParse(editBox.Text, out fo))
            {
                this.previousValue = editBox.Text;
            }
        }
        #endregion

        /// <summary>
        /// Queries the state of virtual key 0x10 (Shift) at the moment of the call.
        /// </summary>
        public static Boolean IsShiftPressed()
        {
            return (GetKeyState(0x10) & 0x100) > 0;
        }

        #region Scrolling

        /// <summary>
        /// Adds the speed to the fractional position on each tick. An axis acts only when its
        /// position is within 0.05 of a whole number: it snaps, sets the scrollbar, and moves the
        /// current cell to the cell under the mouse. For example, at speed 0.2 from column 3, the
        /// positions are 3.2, 3.4, 3.6, 3.8 and 4.0, so the view moves one column every five ticks.
        /// The 0.05 tolerance absorbs float rounding.
        /// </summary>
        void scrollTimer_Tick(object sender, EventArgs e)
        {
            currentScrollPosition.X += scrollSpeed.X;
            currentScrollPosition.Y += scrollSpeed.Y;
            Console.WriteLine(string.Format("pos={0}, speed={1}", currentScrollPosition, scrollSpeed));
            if (Math.Abs(currentScrollPosition.X - Math.Round(currentScrollPosition.X)) < 0.05f)
            {
                Point pt = GetCell(currentMouseLocation.X, currentMouseLocation.Y);
                currentScrollPosition.X = (float)Math.Round(currentScrollPosition.X);

                // Going past either end pins the scrollbar and zeroes that axis's speed. Once both
                // axes reach zero, the timer stops itself below.
                if ((int)currentScrollPosition.X > horizontalScrollbar.Maximum)
                {
                    horizontalScrollbar.Value = horizontalScrollbar.Maximum;
                    scrollSpeed.X = 0;
                }
                else if (currentScrollPosition.X < 0)
                {
                    horizontalScrollbar.Value = 0;
                    scrollSpeed.X = 0;
                }
                else
                {
                    horizontalScrollbar.Value = (int)currentScrollPosition.X;
                    currentCell.X = pt.X;
                    UpdateSelection();
                }
            }
            if (Math.Abs(currentScrollPosition.Y - Math.Round(currentScrollPosition.Y)) < 0.05f)
            {
                Point pt = GetCell(currentMouseLocation.X, currentMouseLocation.Y);
                currentScrollPosition.Y = (float)Math.Round(currentScrollPosition.Y);

                if ((int)currentScrollPosition.Y > verticalScrollbar.Maximum)
                {
                    verticalScrollbar.Value = verticalScrollbar.Maximum;
                    scrollSpeed.Y = 0;
                }
                else if (currentScrollPosition.Y < 0)
                {
                    verticalScrollbar.Value = 0;
                    scrollSpeed.Y = 0;
                }
                else
                {
                    verticalScrollbar.Value = (int)currentScrollPosition.Y;
                    currentCell.Y = pt.Y;
                    UpdateSelection();
                }
            }
            Invalidate();
            if (scrollSpeed.IsEmpty)
            {
                StopScrolling();
            }
        }

        /// <summary>
        /// Sets the speed from how far the mouse is outside the control, in whole cells plus one,
        /// divided by 10. For example, with 60-pixel columns and the mouse 130 px past the right
        /// edge: 130/60 = 2 in integer division, +1 = 3, giving 0.3 cells per tick. At -130,
        /// -130/60 truncates to -2, -1 = -3, giving -0.3. An axis with the mouse inside keeps the
        /// speed it already has, which OnMouseMove has just zeroed.
        /// </summary>
        private void StartScrolling(Point location)
        {
            currentScrollPosition = new PointF(horizontalScrollbar.Value, verticalScrollbar.Value);
            if (location.X > Width)
            {
                scrollSpeed.X = (float)((location.X - Width) / columnsWidth + 1) / 10;
            }
            else if (location.X < 0)
            {
                scrollSpeed.X = (float)(location.X / columnsWidth - 1) / 10;
            }
            Console.WriteLine("location = {0}", location);
            if (location.Y > Height)
            {
                scrollSpeed.Y = (float)((location.Y - Height) / rowsHeight + 1) / 10;
            }
            else if (location.Y < 0)
            {
                scrollSpeed.Y = (float)(location.Y / rowsHeight - 1) / 10;
            }
            scrollTimer.Start();
        }

        /// <summary>
        /// Zeroing the speed ensures the next StartScrolling builds its speed from scratch.
        /// </summary>
        private void StopScrolling()
        {
            scrollTimer.Stop();
            scrollSpeed = PointF.Empty;
        }
        #endregion

        /// <summary>
        /// Any scroll hides the editor and returns to Display without committing, so a pending edit
        /// is discarded. A later CloseEditBox then sees the editor hidden and does nothing.
        /// </summary>
        private void scrollbar_ValueChanged(object sender, EventArgs e)
        {
            editBox.Visible = false;
            mode = GridMode.Display;
            Invalidate();
        }

        /// <summary>
        /// Converts a client pixel to a cell by dividing by the cell size and adding the scroll
        /// offset, then clamps to valid indexes. For example, px 130 with 60-pixel columns and
        /// scroll value 3 gives 2 + 3 = 5. With a count of zero the clamp yields -1, so callers
        /// check the counts first.
        /// </summary>
        private Point GetCell(int px, int py)
        {
            Point result = new Point(px / columnsWidth +
                horizontalScrollbar.Value,
                py / rowsHeight + verticalScrollbar.Value);
            if (result.X >= columnCount)
            {
                result.X = columnCount - 1;
            }
            else if (result.X < 0)
            {
                result.X = 0;
            }
            if (result.Y >= rowCount)
            {
                result.Y = rowCount - 1;
            }
            else if (result.Y < 0)
            {
                result.Y = 0;
            }
            return result;
        }

        /// <summary>
        /// Falls back to an empty string when no handler is attached.
        /// </summary>
        private String GetCellValue(int column, int row)
        {
            String result = string.Empty;
            if (CellValueNeeded != null)
            {
                CellValueNeeded(this, column, row, out result);
            }
            return result;
        }

        /// <summary>
        /// The inverse of GetCell: cells left of or above the viewport get negative coordinates.
        /// For example, column 5 at scroll value 3 with 60-pixel columns starts at x = 120.
        /// </summary>
        private Rectangle GetCellBounds(int column, int row)
        {
            return new Rectangle((column - horizontalScrollbar.Value) * columnsWidth,
                (row - verticalScrollbar.Value) * rowsHeight,
                columnsWidth,
                rowsHeight);
        }

        /// <summary>
        /// Inclusive bounds test. The Empty selection (all -1) contains no valid cell, because no
        /// column or row index is at or below -1.
        /// </summary>
        private bool IsCellSelected(int column, int row)
        {
            if ((column < selection.TopLeft.X) || (column > selection.BottomRight.X))
                return false;
            if ((row < selection.TopLeft.Y) || (row > selection.BottomRight.Y))
                return false;
            return true;
        }

        /// <summary>
        /// Opens only from Display mode with a current cell. The cell is invalidated first, so it
        /// repaints as a blank edit background. The method returns early if the cell is scrolled
        /// out of view. The box is centered vertically in the cell and inset one pixel on the left.
        /// Focusing the box raises GotFocus, which may store the cell's value as the fallback.
        /// </summary>
        private void ShowEditBox()
        {
            if ((mode == GridMode.Display) && (currentCell.X > -1) && (currentCell.Y > -1))
            {
                Rectangle rect = GetCellBounds(currentCell.X, currentCell.Y);
                Invalidate(rect);
                if (!rect.IntersectsWith(ClientRectangle))
                    return;
                mode = GridMode.Edit;
                editBox.Bounds = rect;
                editBox.Top = rect.Top + rect.Height / 2 - editBox.Height / 2;
                editBox.Left += 1;
                editBox.Width -= 1;
                editBox.Text = GetCellValue(currentCell.X, currentCell.Y);
                editBox.Visible = true;
                editBox.SelectAll();
                editBox.Focus();
            }
        }

        /// <summary>
        /// Validation is asked for the current cell only. On success, the same value is sent for
        /// the whole selection range, so one accepted entry fills every selected cell.
        /// </summary>
        private bool TryAcceptValue(string value)
        {
            ValidationNeededEventArgs args = new ValidationNeededEventArgs { Cell = currentCell,  Value = value, IsValid = true};
            if (ValidationNeeded != null)
            {
                ValidationNeeded (this, args);
            }
            if (args.IsValid)
            {
                SelectedCellsValueChanged (this, new RangeSelectionChangedEventArgs
                {
                    TopLeftCell = selection.TopLeft,
                    BottomRightCell = selection.BottomRight,
                    Value = value,
                });
            }
            return args.IsValid;
        }

        /// <summary>
        /// Returns true when the grid ends up in Display mode. An accepted edit that fails
        /// validation puts the mode back to Edit, restores the fallback text and refocuses the
        /// editor, so callers that need the edit closed (moves, clicks) stop there. Passing false,
        /// or having no change handler, closes the editor and discards the text. When the editor is
        /// already hidden, the method only reports the current mode.
        /// </summary>
        public bool CloseEditBox(bool acceptValue)
        {
            if (editBox.Visible)
            {
                if (mode != GridMode.Display)
                {
                    mode = GridMode.Display;
                    if (acceptValue && (SelectedCellsValueChanged != null))
                    {
                        if (!TryAcceptValue(editBox.Text))
                        {
                            mode = GridMode.Edit;
                        }
                    }
                    if (mode != GridMode.Display)
                    {
                        editBox.Text = previousValue;
                        editBox.SelectAll();
                        editBox.Focus();
                    }
                    else
                    {
                        editBox.Text = string.Empty;
                        editBox.Visible = false;
                        InvalidateSelectionRectangle();
                        this.Focus();
                    }
                }
            }
            return (mode == GridMode.Display);                
        }

        /// <summary>
        /// Repaints the area from the top-left to the bottom-right selected cell, clipped to the
        /// visible area. For example, selection (1,1)-(3,2) with 60x20 cells and no scroll
        /// invalidates x 60, y 20, width 180, height 40. The caller must invalidate before changing
        /// the selection too, or the old highlight is left behind.
        /// </summary>
        private void InvalidateSelectionRectangle()
        {
            if (!selection.IsEmpty)
            {
                Rectangle boundsTL = GetCellBounds(selection.TopLeft.X, selection.TopLeft.Y);
                Rectangle boundsBR = GetCellBounds(selection.BottomRight.X, selection.BottomRight.Y);
                if (boundsTL == boundsBR)
                {
                    Invalidate(boundsTL);
                    return;
                }
                Rectangle rect = Rectangle.Intersect(new Rectangle(boundsTL.Location,
                    new Size(boundsBR.Right - boundsTL.Left, boundsBR.Bottom - boundsTL.Top)),
                    ClientRectangle);
                if (!rect.IsEmpty)
                {
                    Invalidate(rect);
                }
            }
        }

        /// <summary>
        /// Commits any open edit first and gives up if it is rejected. The move returns false when
        /// the current cell is already on the edge in that direction; otherwise a step that would
        /// pass the edge lands on it. For example, with 10 rows, moving down 5 from row 7 fails 7
        /// &lt; 5 and lands on row 9. The Return key uses the false result to wrap to the next
        /// column.
        /// </summary>
        private bool MoveCurrentCell(MoveDirection direction, int amount, bool expandSelection)
        {
            if (!CloseEditBox(true))
            {
                return false;
            }
            switch (direction)
            {
                case MoveDirection.Down:
                    {
                        if (currentCell.Y == rowCount - 1)
                        {
                            return false;
                        }
                        if (currentCell.Y < rowCount - amount)
                        {
                            currentCell.Y += amount;
                        }
                        else
                        {
                            currentCell.Y = rowCount - 1;
                        }
                    }
                    break;
                case MoveDirection.Up:
                    {
                        if (currentCell.Y == 0)
                        {
                            return false;
                        }
                        if (currentCell.Y >= amount)
                        {
                            currentCell.Y -= amount;
                        }
                        else
                        {
                            currentCell.Y = 0;
                        }
                    }
                    break;
                case MoveDirection.Left:
                    {
                        if (currentCell.X == 0)
                        {
                            return false;
                        }
                        if (currentCell.X >= amount)
                        {
                            currentCell.X -= amount;
                        }
                        else
                        {
                            currentCell.X = 0;
                        }
                    }
                    break;
                case MoveDirection.Right:
                    {
                        if (currentCell.X == columnCount - 1)
                        {
                            return false;
                        }
                        if (currentCell.X < columnCount - amount)
                        {
                            currentCell.X += amount;
                        }
                        else
                        {
                            currentCell.X = columnCount - 1;
                        }
                    }
                    break;
            }
            // Extending keeps the anchor and stretches the selection to the new cell. A plain move
            // makes the new cell the anchor and a one-cell selection.
            if (expandSelection)
            {
                UpdateSelection();
            }
            else
            {
                clickedCell = currentCell;
                ResetSelection();
            }
            ScrollToCurrentCell();
            Invalidate();
            return true;
        }

        /// <summary>
        /// A value type, so changing selection.TopLeft on the field (as OnMouseDown does) edits the
        /// grid's own copy. Any negative coordinate marks it empty, and IsRange means it covers
        /// more than one cell.
        /// </summary>
        private struct Selection
        {
            private static Selection emptySelection = new Selection { TopLeft = new Point(-1, -1), BottomRight = new Point(-1, -1) };

            internal static Selection Empty
            {
                get { return emptySelection; }
            }

            internal Point TopLeft { get; set; }

            internal Point BottomRight { get; set; }

            internal bool IsRange
            {
                get { return TopLeft != BottomRight; }
            }

            internal bool IsEmpty
            {
                get { return (BottomRight.X < 0) || (BottomRight.Y < 0) || (TopLeft.X < 0) || (TopLeft.Y < 0); }
            }
        }

        /// <summary>
        /// Accept is set only by the Return handlers right before CloseEditBox. Every check in this
        /// file tests only for Display or not Display.
        /// </summary>
        private enum GridMode
        {
            Edit = 0,
            Display = 1,
            Accept = 2,
        }

        private enum CellPosition
        {
            Top = 0,
            Bottom = 1,
        }

        private enum MoveDirection
        {
            Up = 0,
            Down = 1,
            Right = 2,
            Left = 3,
        }

        /// <summary>
        /// Jumps to the first or last row and keeps the column. This overload, unlike the one
        /// above, does not call CloseEditBox before moving.
        /// </summary>
        private void MoveCurrentCell(CellPosition position, bool expandSelection)
        {
            if (position == CellPosition.Top)
            {
                currentCell.Y = 0;
            }
            else
            {
                currentCell.Y = rowCount - 1;
            }
            if (expandSelection)
            {
                UpdateSelection();
            }
            else
            {
                clickedCell = currentCell;
                ResetSelection();
            }
            ScrollToCurrentCell();
            Invalidate();
        }

        /// <summary>
        /// Scrolls by the smallest amount that brings the current cell into full view. Full visible
        /// columns = client width / column width. For example, width 283 with 60-pixel columns
        /// gives 4 columns. At scroll value 0, cell 6 is past 0 + 4 - 1 = 3, so the value becomes 6
        /// - 4 + 1 = 3, showing columns 3 to 6.
        /// </summary>
        private void ScrollToCurrentCell()
        {
            if ((currentCell.X > -1) && (currentCell.Y > -1))
            {
                if (currentCell.X < horizontalScrollbar.Value)
                {
                    horizontalScrollbar.Value = currentCell.X;
                }
                else if (currentCell.X > horizontalScrollbar.Value + ClientRectangle.Width / columnsWidth - 1)
                {
                    horizontalScrollbar.Value = currentCell.X - ClientRectangle.Width / columnsWidth + 1;
                }
                if (currentCell.Y < verticalScrollbar.Value)
                {
                    verticalScrollbar.Value = currentCell.Y;
                }
                else if (currentCell.Y > verticalScrollbar.Value + ClientRectangle.Height / rowsHeight - 1)
                {
                    verticalScrollbar.Value = currentCell.Y - ClientRectangle.Height / rowsHeight + 1;
                }
            }
        }

        /// <summary>
        /// Builds the rectangle spanned by the anchor and the current cell in either direction. For
        /// example, anchor (4,2) and current (1,5) give TopLeft (1,2) and BottomRight (4,5). Only
        /// the new area is invalidated here.
        /// </summary>
        private void UpdateSelection()
        {
            if ((currentCell.X > -1) && (currentCell.Y > -1))
            {
                selection = new Selection
                {
                    TopLeft = new Point(Math.Min(currentCell.X, clickedCell.X), Math.Min(currentCell.Y, clickedCell.Y)),
                    BottomRight = new Point(Math.Max(currentCell.X, clickedCell.X), Math.Max(currentCell.Y, clickedCell.Y)),
                };
                InvalidateSelectionRectangle();
            }
        }

        /// <summary>
        /// Collapses the selection to the current cell and does not repaint. Callers invalidate
        /// afterwards.
        /// </summary>
        private void ResetSelection()
        {
            selection = new Selection { TopLeft = currentCell, BottomRight =  currentCell };
        }

        /// <summary>
        /// Repaints on entry because the dotted focus rectangle is drawn only while the grid has
        /// focus.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        /// <summary>
        /// Each scrollbar is judged needed against the client size minus the other bar's thickness,
        /// as if the other bar were present. For example, 10 columns x 60 = 600 against a width of
        /// 400 - 17 needs a horizontal bar. A bar that is not needed is reset to value 0 so content
        /// starts at the origin. When both bars show, each is shortened to leave the corner square
        /// that OnPaint fills.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            SuspendLayout();
            bool needHScroll = (rowCount * columnCount > 0) && (columnCount * columnsWidth > (base.ClientRectangle.Width - verticalScrollbar.Width));
            bool needVScroll = (rowCount * columnCount > 0) && (rowCount * rowsHeight > (base.ClientRectangle.Height - horizontalScrollbar.Height));
            horizontalScrollbar.Location = new Point(base.ClientRectangle.Left, base.ClientRectangle.Bottom - horizontalScrollbar.Height);
            horizontalScrollbar.Width = base.ClientRectangle.Width;
            verticalScrollbar.Location = new Point(base.ClientRectangle.Right - verticalScrollbar.Width, base.ClientRectangle.Top);
            verticalScrollbar.Height = base.ClientRectangle.Height;
            if (needVScroll)
            {
                horizontalScrollbar.Width -= verticalScrollbar.Width;
            }
            else
            {
                verticalScrollbar.Value = 0;
            }
            if (needHScroll)
            {
                verticalScrollbar.Height -= horizontalScrollbar.Height;
            }
            else
            {
                horizontalScrollbar.Value = 0;
            }
            horizontalScrollbar.Visible = needHScroll;
            verticalScrollbar.Visible = needVScroll;
            ResumeLayout(false);
            
        }

        /// <summary>
        /// Commits any open edit on resize, since the editor's bounds were fixed to the cell's old
        /// position.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            CloseEditBox(true);
            Invalidate();
        }

        /// <summary>
        /// Paints from the first visible column and row and stops once a cell's origin passes the
        /// client edge. Only cells that meet the clip rectangle are redrawn. The cell under an open
        /// editor gets a plain window background, so no text shows behind the TextBox. The value is
        /// fetched once per painted cell, so CellValueNeeded runs on every repaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush brush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
            if ((columnCount > 0) && (rowCount > 0))
            {
                for (int i = horizontalScrollbar.Value; i < columnCount; i++)
                {
                    if (columnsWidth * (i - horizontalScrollbar.Value) > ClientRectangle.Right) break;
                    for (int j = verticalScrollbar.Value; j < rowCount; j++)
                    {
                        if (rowsHeight * (j - verticalScrollbar.Value) > ClientRectangle.Bottom) break;
                        Rectangle rect = new Rectangle((i - horizontalScrollbar.Value) * columnsWidth,
                            (j - verticalScrollbar.Value) * rowsHeight,
                            columnsWidth,
                            rowsHeight);
                        if (e.ClipRectangle.IntersectsWith(rect))
                        {
                            if (editBox.Visible && currentCell.X == i && currentCell.Y == j)
                            {
                                e.Graphics.FillRectangle(SystemBrushes.Window, rect);
                                e.Graphics.DrawRectangle(Pens.Silver, rect);
                            }
                            else
                            {
                                if (IsCellSelected(i, j))
                                {
                                    e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                                }
                                e.Graphics.DrawRectangle(Pens.Silver, rect);
                                e.Graphics.DrawString(GetCellValue(i, j), Font,
                                    IsCellSelected(i, j) ? SystemBrushes.HighlightText : SystemBrushes.ControlText,
                                    rect, paintTextFormat);
                                // The current cell gets a dotted cyan frame inset 2 pixels inside
                                // its border, only while the grid itself has focus.
                                if (Focused && (currentCell.X == i) && (currentCell.Y == j))
                                {
                                    Rectangle focusRect = rect;
                                    focusRect.Inflate(-2, -2);
                                    e.Graphics.DrawRectangle(currentCellPen, focusRect);
                                }
                            }
                        }
                    }
                }
            }
            // Fills the square where both scrollbars meet, which neither bar covers after OnLayout
            // shortens them.
            if (horizontalScrollbar.Visible && verticalScrollbar.Visible)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, Width - verticalScrollbar.Width, Height - horizontalScrollbar.Height, verticalScrollbar.Width, horizontalScrollbar.Height);
            }
        }

        /// <summary>
        /// Only left and right buttons act, and a click is ignored if the open edit is rejected. A
        /// left click on the cell that is already current opens the editor. A right click inside
        /// the selection keeps it, so the context menu acts on the whole range. Any other click
        /// makes the clicked cell current with a one-cell selection. The old and new selection
        /// areas are both invalidated around the change.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if ((e.Button != MouseButtons.Left) && (e.Button != MouseButtons.Right)) return;
            if (!CloseEditBox(true)) return;
            this.Focus();
            if (rowCount == 0 || columnCount == 0)
            {
                return;
            }
            clickedPoint = e.Location;
            InvalidateSelectionRectangle();
            clickedCell = GetCell(e.X, e.Y);
            if (clickedCell == currentCell)
            {
                if (e.Button == MouseButtons.Left)
                {
                    ShowEditBox();
                }
            }
            else if ((e.Button != MouseButtons.Right) || !IsCellSelected(clickedCell.X, clickedCell.Y))
            {
                currentCell = clickedCell;
                selection.TopLeft = currentCell;
                selection.BottomRight = currentCell;
            }
            InvalidateSelectionRectangle();
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip.Show(PointToScreen(e.Location));
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            ShowEditBox();
        }

        /// <summary>
        /// A drag begins once the mouse moves more than 5 pixels from the mouse-down point, and
        /// never while editing. Capturing the mouse keeps move events coming after the pointer
        /// leaves the control. Inside the control the selection follows the pointer. Outside it,
        /// autoscroll starts with a speed recomputed after StopScrolling.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
                return;
            if (rowCount == 0 || columnCount == 0)
            {
                return;
            }
            if (!editBox.Visible && ((Math.Abs(clickedPoint.X - e.Location.X) > 5) || (Math.Abs(clickedPoint.Y - e.Location.Y) > 5)))
            {
                currentMouseLocation = e.Location;
                StopScrolling();
                Capture = true;
                currentCell = GetCell(e.X, e.Y);
                if (base.ClientRectangle.Contains(e.Location))
                {
                    InvalidateSelectionRectangle();
                    UpdateSelection();
                }
                else
                {
                    StartScrolling(e.Location);
                }
            }
        }
        /// <summary>
        /// Releasing the button ends any autoscroll.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            StopScrolling();
        }

        /// <summary>
        /// With Shift down the wheel scrolls horizontally. Each event moves 5 cells whatever its
        /// delta, and a step that would pass an end snaps to that end. For example, at value 3
        /// scrolling up gives 3 - 5 &lt; 0, so the value becomes 0.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var bar = IsShiftPressed() ? horizontalScrollbar : verticalScrollbar;
            if (bar.Value - 5 >= 0 && e.Delta > 0)
                bar.Value -= 5;
            else if (e.Delta < 0 && bar.Value + 5 <= bar.Maximum)
                bar.Value += 5;
            else
                bar.Value = e.Delta < 0 ? bar.Maximum : 0;
        }

        /// <summary>
        /// Raises the grid's own KeyPress event in place of the base behaviour, so the hidden
        /// Control.KeyPress is not raised from here.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (KeyPress != null)
            {
                KeyPress(this, e);
            }
        }

        /// <summary>
        /// While the editor has focus, keys other than the Return variants go to the TextBox unless
        /// they are Up, Down or Escape, or an arrow that would leave the text. For example, with
        /// the caret at the end of non-empty text, Right reaches grid navigation below, which
        /// commits the edit and moves. With the caret in the middle, Left stays in the TextBox.
        /// </summary>
        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {            
            if (editBox.Focused && !((keyData == Keys.Return) || (keyData == (Keys.Return | Keys.Shift)) || (keyData == (Keys.Return | Keys.Control))))
            {
                if (((editBox.SelectionStart == 0) && (keyData != Keys.Left)) ||
                    ((editBox.SelectionStart == editBox.Text.Length) && (keyData != Keys.Right)) ||
                    ((editBox.SelectionStart > 0) && (editBox.SelectionStart < editBox.Text.Length)))
                {
                    if ((keyData != Keys.Down) && (keyData != Keys.Up) && (keyData != Keys.Escape))
                    {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                }
            }
            switch (keyData)
            {
                case Keys.Right:
                    MoveCurrentCell(MoveDirection.Right, 1, false);
                    return true;
                // Keys.Space is 0x20, and Right, Left, Up, PageUp, PageDown, End and Home already
                // contain that bit, so each OR leaves Shift plus that key. Back (0x08) ORed with
                // Space gives 0x28, which is Down, so that case is Shift+Down.
                case Keys.Space | Keys.Shift | Keys.Right:
                    MoveCurrentCell(MoveDirection.Right, 1, true);
                    return true;
                case Keys.Left:
                    MoveCurrentCell(MoveDirection.Left, 1, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.Left:
                    MoveCurrentCell(MoveDirection.Left, 1, true);
                    return true;
                case Keys.Up:
                    MoveCurrentCell(MoveDirection.Up, 1, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.Up:
                    MoveCurrentCell(MoveDirection.Up, 1, true);
                    return true;
                case Keys.Down:
                    MoveCurrentCell(MoveDirection.Down, 1, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.Back:
                    MoveCurrentCell(MoveDirection.Down, 1, true);
                    return true;
                // A page is the number of rows that fit fully in the visible area, computed by
                // integer division.
                case Keys.Prior:
                    MoveCurrentCell(MoveDirection.Up, ClientRectangle.Height / rowsHeight, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.PageUp:
                    MoveCurrentCell(MoveDirection.Up, ClientRectangle.Height / rowsHeight, true);
                    return true;
                case Keys.Next:
                    MoveCurrentCell(MoveDirection.Down, ClientRectangle.Height / rowsHeight, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.PageDown:
                    MoveCurrentCell(MoveDirection.Down, ClientRectangle.Height / rowsHeight, true);
                    return true;
                case Keys.End:
                    MoveCurrentCell(CellPosition.Bottom, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.End:
                    MoveCurrentCell(CellPosition.Bottom, true);
                    return true;
                case Keys.Home:
                    MoveCurrentCell(CellPosition.Top, false);
                    return true;
                case Keys.Space | Keys.Shift | Keys.Home:
                    MoveCurrentCell(CellPosition.Top, true);
                    return true;
                case Keys.A | Keys.Control:
                    selectAllMenuItem_Click(this, EventArgs.Empty);
                    return true;
                // Copy passes the grid as sender. Cut passes cutMenuItem, which makes the shared
                // handler also clear the copied cells.
                case Keys.C | Keys.Control:
                    cutCopyMenuItem_Click(this, EventArgs.Empty);
                    return true;
                case Keys.X | Keys.Control:
                    cutCopyMenuItem_Click(cutMenuItem, EventArgs.Empty);
                    return true;
                case Keys.V | Keys.Control:
                    pasteMenuItem_Click(this, EventArgs.Empty);
                    return true;
                // Return commits an open edit, or opens one when the grid is focused or a range is
                // selected. Focused is checked after that step, so opening the editor (which takes
                // focus) skips the move, while a commit that refocuses the grid moves on. On a
                // single cell it moves down, or up with Shift. If that fails at the last row, it
                // moves right (left) and jumps to the top (bottom) row. For example, with 3 rows
                // at (0,2), Return goes to (1,0).
                case Keys.Return:
                case Keys.Return | Keys.Shift:
                    {
                        if (mode != GridMode.Display)
                        {
                            mode = GridMode.Accept;
                        }
                        if (editBox.Visible)
                        {
                            if (CloseEditBox(true))
                            {
                                this.Focus();
                            }
                        }
                        else if (selection.IsRange || Focused)
                        {
                            ShowEditBox();
                        }
                        if (Focused && !selection.IsRange)
                        {
                            if (!MoveCurrentCell((IsShiftPressed() ? MoveDirection.Up : MoveDirection.Down), 1, false))
                            {
                                if (MoveCurrentCell((IsShiftPressed() ? MoveDirection.Left : MoveDirection.Right), 1, false))
                                {
                                    MoveCurrentCell((IsShiftPressed() ? CellPosition.Bottom : CellPosition.Top), false);
                                }
                            }
                        }
                    }
                    return true;
                // Ctrl+Return either commits and stays on the cell, or opens the editor; it never
                // moves.
                case Keys.Return | Keys.Control:
                    if (editBox.Visible)
                    {
                        mode = GridMode.Accept;
                        if (CloseEditBox(true))
                        {
                            this.Focus();
                        }
                    }
                    else
                    {
                        ShowEditBox();
                    }
                    return true;
                // Escape discards the editor's text and gives focus back to the grid.
                case Keys.Escape:
                    if (editBox.Visible)
                    {
                        CloseEditBox(false);
                        this.Focus();
                    }
                    return true;
                case Keys.Delete:
                    deleteMenuItem_Click(this, EventArgs.Empty);
                    return true;
                case Keys.Insert:
                    
                    if (!editBox.Visible && currentCell.X > -1 && currentCell.Y > -1)
                    {
                        ShowEditBox();
                    }
                    return true;
                // A key that types a character, pressed with no editor open and without Control or
                // Shift, opens the editor seeded with that character, with the caret after it.
                // KeyPress handlers can set Handled to stop this. Tab is left out so focus
                // navigation still works, and the key is still passed to the base method.
                default:
                {
                    if ((keyData != Keys.Tab) && !editBox.Visible && (currentCell.X > -1) && (currentCell.Y > -1) && ((keyData & (Keys.Control | Keys.Shift)) == 0))
                    {
                        char ch = (char)MapVirtualKey((int)keyData, 2);
                        if (ch != 0)
                        {
                            KeyPressEventArgs args = new KeyPressEventArgs(ch);
                            OnKeyPress(args);
                            if (!args.Handled)
                            {
                                ShowEditBox();
                                editBox.Text = args.KeyChar.ToString() ?? "";
                                editBox.Select(1, 0);
                            }
                        }
                    }
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
        }
        #endregion
    }
}
