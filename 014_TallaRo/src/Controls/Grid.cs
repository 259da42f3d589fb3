/*
 * Draws a scrollable table that keeps only the rows in the current scroll window, fetched from a
 * data source into a buffer, and lays out, paints and hit-tests just those rows. Layout runs in
 * this order: ResetScrollableArea, then ResetFrame, which derives BufferSpan and so may trigger
 * FetchRows, then ResetLayout, repeated until UpdateScrollBars reports the bars are settled. Mouse
 * positions are converted from control to content coordinates to find the row and column under the
 * pointer. That lookup drives row capture, action columns, selection, context menus and delayed
 * cell tooltips. Selection is stored by row description in a set, so it survives refetching rows,
 * and the accessibility objects mirror the header row and the buffered rows.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TallaRo.Controls.Design;
using System.Linq;
using WelreVio;
using Settings;
using WelreVio.Controls;
using TallaRo.Results;
using Common;
using System.Drawing.Drawing2D;

namespace TallaRo.Controls
{
    [Designer(typeof(GridDesigner))]
    public class Grid : Control
    {
        #region Fields

        private bool showHeaders = true;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;
        private GridColumnCollection columns;
        private Padding rowPadding = new Padding(2);
        private HeaderGridRow headersRow;
        private VScrollBar vScrollBar;
        private HScrollBar hScrollBar;
        private Size autoScrollMinSize;
        private Rectangle scrollableArea;
        private int rowHeight;
        private bool isAccessibleObjectCreated;

        /// <summary>
        /// Set in OnMouseDown when a UI row reports Capture and cleared in OnMouseUp; while set,
        /// mouse move and mouse up go to this row instead of the row under the pointer.
        /// </summary>
        private IUIGridRow capturedRow;
        private WelreVio.Controls.ContextMenuStrip contextMenu;
        private IGridDataSource dataSource;
        private Point? mouseHoverLocation;
        private GridCellTipSupport currentTipSupport;
        /// <summary>
        /// Holds only the rows in BufferSpan, as returned by the data source. It is null until the
        /// first fetch, and then ActiveRows yields nothing.
        /// </summary>
        private IGridRow[] rowBuffer;
        /// <summary>
        /// Selection is keyed by row description rather than by row object, so FetchRows can
        /// restore each row's Selected flag after the buffer is replaced.
        /// </summary>
        private HashSet<RowEntry> selectedEntries = new HashSet<RowEntry>();
        /// <summary>
        /// Position is the index of the first row in the frame and Size is the number of rows to
        /// fetch; ResetFrame computes both, and assigning a different value refetches.
        /// </summary>
        private RowSpan bufferSpan;
        /// <summary>
        /// Nesting count; while it is above zero, SelectObject and ClearSelection return without
        /// doing anything, so SelectedObjectsChanged handlers cannot change the selection again
        /// while it is being raised.
        /// </summary>
        private int selectionTransactionCounter;
        /// <summary>
        /// Nesting count for SuspendRowLayout and ResumeRowLayout. ResetRows only records a pending
        /// request while it is above zero.
        /// </summary>
        private int rowLayoutSuspensionCounter;
        private bool hasPendingRowLayoutRequests;
        /// <summary>
        /// Coalesces repaints: InvalidateDelayed starts it once and each tick performs a single
        /// Invalidate.
        /// </summary>
        private readonly Timer invalidationTimer;
        /// <summary>
        /// Delay between the pointer settling on a cell and the tooltip being shown.
        /// </summary>
        private readonly Timer tooltipTimer;
        private System.ComponentModel.Container components;
        #endregion

        #region Constructors

        public Grid()
        {
            components = new System.ComponentModel.Container();
            // The header row exists from construction, so HeadersRow and HeadersHeight can be read
            // by layout and accessibility code before any data source is set.
            headersRow = new HeaderGridRow { ParentGrid = this };
            BackColor = SystemColors.Window;
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, true);
            SuspendLayout();
            // Both bars start disabled, and AutoScrollPosition reports 0 for a disabled bar, so
            // content starts unscrolled until UpdateScrollBars enables them.
            vScrollBar = new VScrollBar { Enabled = false };
            hScrollBar = new HScrollBar { Enabled = false };
            vScrollBar.Parent = hScrollBar.Parent = this;
            // Both ValueChanged and Scroll are routed to the same handler, so a drag can run it
            // more than once per step; each run recomputes the frame and may refetch rows.
            vScrollBar.ValueChanged += scrollBar_ValueChanged;
            hScrollBar.ValueChanged += scrollBar_ValueChanged;
            vScrollBar.Scroll += scrollBar_ValueChanged;
            hScrollBar.Scroll += scrollBar_ValueChanged;
            vScrollBar.SmallChange = 20;
            hScrollBar.SmallChange = 10;
            hScrollBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            vScrollBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(vScrollBar);
            Controls.Add(hScrollBar);
            ResumeLayout(false);
            PerformLayout();
            // The context menu, tooltip and timers are created with the components container, so
            // disposing the container in Dispose releases them.
            contextMenu = new WelreVio.Controls.ContextMenuStrip(components);
            ToolTip = new System.Windows.Forms.ToolTip(components);
            ToolTip.AutoPopDelay = 32000;
            ToolTip.Draw += ToolTip_Draw;
            ToolTip.Popup += ToolTip_Popup;
            invalidationTimer = new Timer(components) { Interval = 20 };
            invalidationTimer.Tick += InvalidationTimer_Tick;
            tooltipTimer = new Timer(components) { Interval = 300 };
            tooltipTimer.Tick += TooltipTimer_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the container disposed, which stops both timers and
            // releases the tooltip and context menu; the reference is then nulled so a second call
            // does nothing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                components = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Element area management
        /// <summary>
        /// AutoScrollPosition is zero or negative, so adding it moves content-space rectangles to
        /// where they currently appear. For example, a rectangle at Y 200 with vertical scroll 150
        /// becomes Y 50 before the screen conversion; header rectangles pass false because the
        /// header does not scroll vertically.
        /// </summary>
        internal Rectangle RectangleToScreen(Rectangle rect, bool respectScrollPosition)
        {
            if (respectScrollPosition)
            {
                rect.X = rect.X + AutoScrollPosition.X;
                rect.Y = rect.Y + AutoScrollPosition.Y;
            }

            return base.RectangleToScreen(rect);
        }
        #endregion
        #region Accessibility
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // The flag lets InvalidateAccessibleObject skip work until a client has asked for
            // accessibility, since reading AccessibilityObject would otherwise create the object
            // on demand.
            isAccessibleObjectCreated = true;
            return IsDisposed || Disposing ? base.CreateAccessibilityInstance() : new GridAccessibleObject(this);
        }
        internal void InvalidateAccessibleObject()
        {
            if (isAccessibleObjectCreated && AccessibilityObject is GridAccessibleObject)
            {
                (AccessibilityObject as GridAccessibleObject).Invalidate();
            }
        }
        #region AccessibleObjects
        /// <summary>
        /// Exposes one element inside a cell of an elements column. Its name is the element's
        /// runtime type name, and its bounds come from the column's alignment of that element,
        /// shifted by the scroll position.
        /// </summary>
        internal class CellElementAccessibleObject : AccessibleObject
        {
            private IGridRow row;
            private ElementsGridColumn column;
            private CellElement element;
            public CellElementAccessibleObject(CellElement element, IGridRow row, ElementsGridColumn column)
            {
                this.element = element;
                this.row = row;
                this.column = column;
            }

            public override string Name
            {
                get
                {
                    return element.GetType().Name;
                }
            }

            public override AccessibleStates State
            {
                get
                {
                    // Enabled elements report Default and disabled ones report Unavailable;
                    // expander elements also add Expanded or Collapsed.
                    AccessibleStates ret = element.Enabled ? AccessibleStates.Default : AccessibleStates.Unavailable;
                    if (element is ExpanderElement)
                    {
                        ret |= (element as ExpanderElement).Expanded ? AccessibleStates.Expanded : AccessibleStates.Collapsed;
                    }

                    return ret;
                }
            }

            public override string Help
            {
                get
                {
                    // Only info-tip elements provide help text (their Hint); any other element
                    // returns null.
                    return (element as InfoTipElement) != null ? (element as InfoTipElement).Hint : null;
                }
            }

            public override Rectangle Bounds
            {
                get
                {
                    return column.ParentGrid.RectangleToScreen(column.GetElementAlignment(row, element), respectScrollPosition: true);
                }
            }
        }
        /// <summary>
        /// Exposes a single row and column intersection. Its name has the form row name[column
        /// name], and its children are the cell's elements when the column is an elements column.
        /// </summary>
        internal class CellAccessibleObject : AccessibleObject
        {
            private IGridColumn column;
            private IGridRow row;

            public CellAccessibleObject(IGridColumn column, IGridRow row)
            {
                this.column = column;
                this.row = row;
            }

            public override string Name
            {
                get
                {
                    return row.Name + "[" + column.Name + "]";
                }
            }

            public Grid OwnerGrid
            {
                get
                {
                    return row.ParentGrid;
                }
            }

            private bool IsHeaderRowAccessibleObject
            {
                get
                {
                    return row is HeaderGridRow;
                }
            }
            public string Text
            {
                get
                {
                    // Only string and bool data columns produce text; any other column type yields
                    // null.
                    if (column is GridDataColumn<string>)
                    {
                        return (column as GridDataColumn<string>).GetValue(row);
                    }
                    else if (column is GridDataColumn<bool>)
                    {
                        return (column as GridDataColumn<bool>).GetValue(row).ToString();
                    }

                    return null;
                }
            }
            public override Rectangle Bounds
            {
                get
                {
                    // Row bounds do not include the header row, so data rows are moved down by the
                    // header height when headers are shown. Header cells are converted without
                    // scroll because the header stays at the top.
                    Rectangle rowBounds = row.Bounds;
                    if (!IsHeaderRowAccessibleObject && OwnerGrid.ShowHeaders)
                    {
                        //Correct row rect by header row height
                        rowBounds.Y += OwnerGrid.HeadersRow.Bounds.Height;
                    }

                    // The cell's horizontal extent comes from the column's Position and Width, and
                    // its vertical extent from the row.
                    Rectangle cellBounds = new Rectangle(column.Position, rowBounds.Y, column.Width, rowBounds.Height);
                    return OwnerGrid.RectangleToScreen(cellBounds, respectScrollPosition: !IsHeaderRowAccessibleObject);
                }
            }

            public override int GetChildCount()
            {
                return Children.Count();
            }

            public override AccessibleObject GetChild(int index)
            {
                return Children.ElementAtOrDefault(index);
            }

            public override AccessibleObject HitTest(int x, int y)
            {
                return Children.FirstOrDefault(c => c.Bounds.Contains(new Point(x, y)));
            }

            /// <summary>
            /// The child sequence is lazy and builds new objects on each enumeration, so
            /// GetChildCount, GetChild and HitTest each regenerate the elements from the column.
            /// </summary>
            public IEnumerable<AccessibleObject> Children
            {
                get
                {
                    if (column is ElementsGridColumn)
                    {
                        ElementsGridColumn elementsColumn = column as ElementsGridColumn;
                        foreach (CellElement element in elementsColumn.GetCellElements(row))
                        {
                            yield return new CellElementAccessibleObject(element, row, elementsColumn);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Exposes one row, either the header row or a buffered row, and builds a cell object for
        /// each visible column on demand.
        /// </summary>
        internal class RowAccessibleObject : AccessibleObject
        {
            private IGridRow row;

            public RowAccessibleObject(IGridRow row)
            {
                this.row = row;
            }

            public Grid OwnerGrid
            {
                get
                {
                    return row.ParentGrid;
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.Cell;
                }
            }

            private bool IsHeaderRowAccessibleObject
            {
                get
                {
                    return row is HeaderGridRow;
                }
            }
            public override Rectangle Bounds
            {
                get
                {
                    Rectangle rowBounds = row.Bounds;
                    if (!IsHeaderRowAccessibleObject && OwnerGrid.ShowHeaders)
                    {
                        //Correct row rect by header row height
                        rowBounds.Y += OwnerGrid.HeadersRow.Bounds.Height;
                    }

                    //Translate rowBounds to global client coordinates
                    rowBounds = OwnerGrid.RectangleToScreen(rowBounds, respectScrollPosition: !IsHeaderRowAccessibleObject);
                    return rowBounds;
                }
            }

            public override AccessibleStates State
            {
                get
                {

                    AccessibleStates state = AccessibleStates.None;
                    if (row is IExpandableGridRow)
                    {
                        state |= (row as IExpandableGridRow).Expanded ? AccessibleStates.Expanded : AccessibleStates.Collapsed;
                    }

                    // Only object rows whose description is in the grid's selection set report
                    // Selected.
                    if (row is GridObjectRow && OwnerGrid.selectedEntries.Contains(row.RowDescription))
                    {
                        state |= AccessibleStates.Selected;
                    }

                    // A row whose description is not among the currently buffered rows is reported
                    // as Invisible, which covers rows outside the fetched span.
                    if (!OwnerGrid.ActiveRows.Select(r => r.RowDescription).Contains(row.RowDescription))
                    {
                        state |= AccessibleStates.Invisible;
                    }
                    return state;
                }
            }
            public override string Name
            {
                get
                {
                    return row.Name;
                }
            }
            public int Level
            {
                get
                {
                    return row.Level;
                }
            }
            public override AccessibleObject Parent
            {
                get
                {
                    return OwnerGrid.AccessibilityObject;
                }
            }

            public override int GetChildCount()
            {
                return Children.Count();
            }
            public override AccessibleObject HitTest(int x, int y)
            {
                return Children.FirstOrDefault(c => c.Bounds.Contains(new Point(x, y)));
            }
            private IEnumerable<AccessibleObject> Children
            {
                get
                {
                    // Children follow the order of visible columns, so GetChild(index) is the
                    // index-th visible column of this row.
                    foreach (CellAccessibleObject cellObject in OwnerGrid.Columns.Where(c => c.Visible).Select(c => new CellAccessibleObject(c, row)))
                    {
                        yield return cellObject;
                    }
                }
            }

            public override AccessibleObject GetChild(int index)
            {
                return Children.ElementAtOrDefault(index);
            }
        }
        /// <summary>
        /// Child objects are cached and stay empty until Invalidate runs. FetchRows calls
        /// Invalidate after every refetch, so child 0 is always the header row, followed by one
        /// object per buffered row.
        /// </summary>
        internal class GridAccessibleObject : ControlAccessibleObject
        {
            private List<AccessibleObject> cachedChildObjects;

            public Grid OwnerGrid
            {
                get
                {
                    return Owner as Grid;
                }
            }

            public override string Name
            {
                get
                {
                    return GetType().Name;
                }

                // The setter ignores the value, so the name always stays the type name.
                set
                {
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.Table;
                }
            }

            public override AccessibleStates State
            {
                get
                {
                    return AccessibleStates.Default;
                }
            }

            internal GridAccessibleObject(Grid ctrl)
                : base(ctrl)
            {
                cachedChildObjects = new List<AccessibleObject>();
            }

            public override int GetChildCount()
            {
                return cachedChildObjects.Count;
            }

            public override AccessibleObject HitTest(int x, int y)
            {
                return cachedChildObjects.FirstOrDefault(ao => ao.Bounds.Contains(new Point(x, y)));
            }

            public override AccessibleObject GetChild(int index)
            {
                return cachedChildObjects.ElementAtOrDefault(index);
            }

            public override string ToString()
            {
                return string.Format("GridAccessibleObject. Bounds={0}; Name={1}; ParentName={2}", Bounds.ToString(), Name, Parent != null ? Parent.Name : "");
            }

            /// <summary>
            /// Rebuilds the cached children from the current buffer; rows fetched later are not
            /// exposed until this runs again.
            /// </summary>
            public void Invalidate()
            {
                cachedChildObjects.Clear();
                cachedChildObjects.Add(new RowAccessibleObject(OwnerGrid.HeadersRow));
                cachedChildObjects.AddRange(OwnerGrid.ActiveRows.Select(row => new RowAccessibleObject(row)));
            }
        }
        #endregion
        #endregion

        #region Layout and scrolling

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point AutoScrollPosition
        {
            // Values are negated scroll bar positions, and a disabled bar counts as 0, matching
            // the WinForms convention that scrolled content has a negative offset.
            get { return new Point(hScrollBar.Enabled ? -hScrollBar.Value : 0, vScrollBar.Enabled ? -vScrollBar.Value : 0); }
            set
            {
                // Clamps to the range 0 to Maximum - LargeChange + 1, the highest value a user can
                // reach. For example, with Maximum 1000 and LargeChange 300, setting Y to -900
                // gives Value 701. Changing Value raises ValueChanged, which runs
                // scrollBar_ValueChanged.
                hScrollBar.Value = Math.Min(hScrollBar.Maximum - hScrollBar.LargeChange + 1, Math.Max(0, -value.X));
                vScrollBar.Value = Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange + 1, Math.Max(0, -value.Y));
                hScrollBar.Invalidate();
                vScrollBar.Invalidate();
            }
        }

        /// <summary>
        /// Size of the whole content (all visible column widths by all rows). Changing it triggers
        /// layout, which is how a new row count or column width reaches the scroll bars.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Size AutoScrollMinSize
        {
            get { return autoScrollMinSize; }
            set
            {
                if (autoScrollMinSize != value)
                {
                    autoScrollMinSize = value;
                    PerformLayout();
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle ScrollableClientRectangle
        {
            // The scrollable area minus the space taken by whichever bars are enabled.
            get { return new Rectangle(ScrollableArea.Left, ScrollableArea.Top, ScrollableArea.Width - (vScrollBar.Enabled ? vScrollBar.Width : 0), ScrollableArea.Height - (hScrollBar.Enabled ? hScrollBar.Height : 0)); }
        }

        /// <summary>
        /// The region below the header and inside the border. Changing it triggers layout.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Rectangle ScrollableArea
        {
            get { return scrollableArea; }
            set
            {
                if (scrollableArea != value)
                {
                    scrollableArea = value;
                    OnScrollableAreaChanged();
                }
            }
        }

        private void OnScrollableAreaChanged()
        {
            PerformLayout();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle Frame { get; set; }

        /// <summary>
        /// Frame is the visible window in content coordinates. With RowHeight 20, a frame Y of 130
        /// and a height of 200, BufferSpan becomes position 6 and size ceil(10)+1 = 11; the extra
        /// row covers a partly visible row at the bottom. The RowHeight check avoids dividing by
        /// zero before a height is computed.
        /// </summary>
        private void ResetFrame()
        {
            Frame = new Rectangle(-AutoScrollPosition.X, -AutoScrollPosition.Y, ScrollableClientRectangle.Width, ScrollableClientRectangle.Height);
            if (RowHeight > 0)
            {
                BufferSpan = new RowSpan(Frame.Y / RowHeight, (int)Math.Ceiling(Frame.Height / (float)RowHeight) + 1);
            }

            AutoSizeColumns();
        }

        private int HeadersHeight
        {
            get
            {
                // A hidden header takes no vertical space.
                return !HeadersRow.Visible ? 0 : HeadersRow.Bounds.Height;
            }
        }

        private void ResetScrollableArea()
        {
            // With a 2-pixel border, a 24-pixel header and a 400x300 client area, this yields (2,
            // 26, 396, 272).
            ScrollableArea = new Rectangle(BorderSize.Width, BorderSize.Height + HeadersHeight, ClientRectangle.Width - 2 * BorderSize.Width, ClientRectangle.Height - HeadersHeight - 2 * BorderSize.Height);
        }
        /// <summary>
        /// Returns false right after toggling a bar, because enabling or disabling one changes the
        /// room left for the other and for the content, so OnLayout must lay out again. At most one
        /// bar is toggled per call, and true is returned only once both bars already match and have
        /// been positioned and sized.
        /// </summary>
        private bool UpdateScrollBars()
        {
            // A bar is needed only when the content has a size, the visible extent is positive,
            // and that extent is smaller than the content.
            bool showVertical = AutoScrollMinSize.IsEmpty == false && ScrollableClientRectangle.Height < autoScrollMinSize.Height && ScrollableClientRectangle.Height > 0;
            bool showHorizontal = AutoScrollMinSize.IsEmpty == false && ScrollableClientRectangle.Width < autoScrollMinSize.Width && ScrollableClientRectangle.Width > 0;
            if (vScrollBar.Enabled != showVertical)
            {
                vScrollBar.Visible = vScrollBar.Enabled = showVertical;
                // The recorded content width is shrunk or grown by the bar's width; the setter
                // triggers another layout when the size changes.
                AutoScrollMinSize = new Size(AutoScrollMinSize.Width + vScrollBar.Width * (showVertical ? -1 : +1), AutoScrollMinSize.Height);
                return vScrollBar.Enabled != showVertical;
            }
            if (hScrollBar.Enabled != showHorizontal)
            {
                hScrollBar.Visible = hScrollBar.Enabled = showHorizontal;
                AutoScrollMinSize = new Size(AutoScrollMinSize.Width, AutoScrollMinSize.Height + hScrollBar.Height * (showHorizontal ? -1 : +1));
                return hScrollBar.Enabled != showHorizontal;
            }

            if (showVertical)
            {
                vScrollBar.Location = new Point(ScrollableArea.Right - vScrollBar.Width, ClientRectangle.Top + BorderSize.Height + HeadersHeight);
                vScrollBar.Height = ScrollableClientRectangle.Height + HeadersRow.Bounds.Height - HeadersHeight;
                vScrollBar.Maximum = autoScrollMinSize.Height;
                vScrollBar.LargeChange = ScrollableClientRectangle.Height;
                // Keeps the thumb in range when the viewport grows. For example, with Maximum
                // 1000, LargeChange 300 and Value 800, Value is pulled back to 700.
                if (vScrollBar.Value + vScrollBar.LargeChange > vScrollBar.Maximum)
                {
                    vScrollBar.Value = vScrollBar.Maximum - vScrollBar.LargeChange;
                }
            }
            if (showHorizontal)
            {
                hScrollBar.Location = new Point(ScrollableArea.Left, ScrollableArea.Bottom - hScrollBar.Height);
                hScrollBar.Width = ScrollableClientRectangle.Width;
                hScrollBar.Maximum = autoScrollMinSize.Width;
                hScrollBar.LargeChange = ScrollableClientRectangle.Width;
                if (hScrollBar.Value + hScrollBar.LargeChange > hScrollBar.Maximum)
                {
                    hScrollBar.Value = hScrollBar.Maximum - hScrollBar.LargeChange;
                }
            }
            return true;
        }
        /// <summary>
        /// Focus moves to the grid on scroll. If the data source reports true from
        /// InvalidateRowCount, the delayed repaint is skipped. ResetFrame then recomputes the frame
        /// and buffer span, which refetches rows when the span changes.
        /// </summary>
        private void scrollBar_ValueChanged(object sender, EventArgs e)
        {
            Focus();
            if (DataSource == null || !DataSource.InvalidateRowCount())
            {
                InvalidateDelayed();
            }
            ResetFrame();
        }
        #endregion

        #region Cell tooltips
        public event EventHandler<GridCellTipSupportRequestedEventArgs> CellTipSupportRequested;
        public event EventHandler<GridCellTipPopupEventArgs> CellTipPopup;
        public event EventHandler<GridCellTipDrawEventArgs> CellTipDraw;
        public event EventHandler<GridCellTipTextEventArgs> CellTipText;

        private GridCell HoveredCell { get; set; }

        /// <summary>
        /// The change handler runs only when the value differs, so moving within the same cell with
        /// the same support keeps the pending 300 ms timer running instead of restarting it.
        /// </summary>
        private GridCellTipSupport CurrentCellTipSupport
        {
            get
            {
                return currentTipSupport;
            }

            set
            {
                if (currentTipSupport != value)
                {
                    currentTipSupport = value;
                    OnCurrentTipSupportChanged();
                }
            }
        }
        private void OnCurrentTipSupportChanged()
        {
            // The timer is stopped first so a pending tip from the previous cell cannot fire.
            // Graphic tips switch the tooltip to owner-draw so ToolTip_Draw and CellTipDraw render
            // them.
            tooltipTimer.Stop();
            if (CurrentCellTipSupport != GridCellTipSupport.None)
            {
                ToolTip.OwnerDraw = CurrentCellTipSupport == GridCellTipSupport.Graphic;
                tooltipTimer.Start();
            }
            else
            {
                ToolTip.Hide(this);
            }
        }

        /// <summary>
        /// Checks in order: a non-None answer from a CellTipSupportRequested handler wins, then a
        /// UI row whose column has a Tip, then any non-empty column tooltip at the content
        /// location. Otherwise there is no tip.
        /// </summary>
        private GridCellTipSupport GetCellSupport(GridCell cell, Point? location)
        {
            if (cell.IsEmpty || location == null)
            {
                return GridCellTipSupport.None;
            }

            if (CellTipSupportRequested != null)
            {
                GridCellTipSupportRequestedEventArgs e = new GridCellTipSupportRequestedEventArgs(cell, location.Value);
                CellTipSupportRequested(this, e);
                if (e.Support != GridCellTipSupport.None)
                {
                    return e.Support;
                }
            }
            if (cell.Row is IUIGridRow && !string.IsNullOrEmpty(cell.Column.Tip))
            {
                return GridCellTipSupport.Textual;
            }
            if (!string.IsNullOrEmpty(cell.Column.GetToolTip(cell.Row, location.Value)))
            {
                return GridCellTipSupport.Textual;
            }
            return GridCellTipSupport.None;
        }
        /// <summary>
        /// Text from a CellTipText handler wins. Otherwise the header row shows the column's Tip,
        /// and other rows ask the column for text at the content location.
        /// </summary>
        private string OnGetGridCellToolTipText(GridCell cell, Point location)
        {
            if (cell.IsEmpty)
            {
                return null;
            }

            if (CellTipText != null)
            {
                GridCellTipTextEventArgs e = new GridCellTipTextEventArgs(cell);
                CellTipText(this, e);
                if (!string.IsNullOrEmpty(e.ToolTipText))
                {
                    return e.ToolTipText;
                }
            }
            if (cell.Row is HeaderGridRow)
            {
                return cell.Column.Tip;
            }
            return cell.Column.GetToolTip(cell.Row, location);
        }

        /// <summary>
        /// Runs once per hover because it stops itself. The tip is placed at the pointer's X and
        /// just below the hovered row; that row edge is converted with ContentPointToControl, which
        /// applies the vertical scroll.
        /// </summary>
        private void TooltipTimer_Tick(object sender, EventArgs e)
        {
            tooltipTimer.Stop();
            if (CurrentCellTipSupport != GridCellTipSupport.None)
            {
                if (!HoveredCell.IsEmpty && mouseHoverLocation != null)
                {
                    string text = OnGetGridCellToolTipText(HoveredCell, PointToContent(mouseHoverLocation.Value));
                    if (!string.IsNullOrEmpty(text))
                    {
                        Point location = new Point(mouseHoverLocation.Value.X, ContentPointToControl(new Point(HoveredCell.Row.Bounds.Left, HoveredCell.Row.Bounds.Bottom)).Y);
                        // Data-row bounds exclude the header, so the header height is added. The
                        // header does not scroll vertically, so for it the scroll offset added by
                        // ContentPointToControl is removed again.
                        if (HoveredCell.Row != HeadersRow)
                        {
                            location.Y += HeadersHeight;
                        }
                        else
                        {
                            //Compensate row vertical scrolling
                            location.Y -= AutoScrollPosition.Y;
                        }

                        ToolTip.Show(text, this, location);
                    }
                    else
                    {
                        ClearToolTip(); //we need to clear the tooltip if no text returned
                    }
                }
            }
        }
        private void ClearToolTip()
        {
            CurrentCellTipSupport = GridCellTipSupport.None;
        }

        /// <summary>
        /// Cancels when no tip is active. A graphic tip needs a CellTipPopup handler that supplies
        /// a non-empty size, otherwise it is cancelled; textual tips pop up with the default size.
        /// </summary>
        private void ToolTip_Popup(object sender, PopupEventArgs e)
        {
            if (CurrentCellTipSupport == GridCellTipSupport.None)
            {
                e.Cancel = true;
                return;
            }

            if (CurrentCellTipSupport == GridCellTipSupport.Graphic)
            {
                if (CellTipPopup != null)
                {
                    GridCellTipPopupEventArgs args = new GridCellTipPopupEventArgs(HoveredCell);
                    CellTipPopup(this, args);
                    e.Cancel = args.ToolTipSize.IsEmpty;
                    e.ToolTipSize = args.ToolTipSize;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void ToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            // Drawing is delegated only for graphic tips; OwnerDraw is set to match in
            // OnCurrentTipSupportChanged.
            if (CurrentCellTipSupport == GridCellTipSupport.Graphic && CellTipDraw != null)
            {
                CellTipDraw(this, new GridCellTipDrawEventArgs(HoveredCell, e));
            }
        }
        #endregion

        #region Invalidation
        public event EventHandler SelectedObjectsChanged;
        public event EventHandler RowExpandedChanged;
        public event EventHandler<GridRowContextMenuItemsRequestedEventArgs> ContextMenuItemsRequested;

        /// <summary>
        /// Any number of calls within the 20 ms interval result in a single Invalidate on the next
        /// tick.
        /// </summary>
        public void InvalidateDelayed()
        {
            if (!invalidationTimer.Enabled)
            {
                invalidationTimer.Start();
            }
        }

        private void InvalidationTimer_Tick(object sender, EventArgs e)
        {
            invalidationTimer.Stop();
            Invalidate();
        }

        /// <summary>
        /// Repaints the cells of buffered, non-dirty object rows belonging to the observer, limited
        /// to visible columns whose ContentType flags overlap contentType.
        /// </summary>
        public void Invalidate(IObserver observer, ColumnContentType contentType, bool includeArrayElements)
        {
            IGridColumn[] columns = Columns.Where(c => c.Visible && (c.ContentType & contentType) != 0).ToArray();
            foreach (GridObjectRow row in ActiveRows.OfType<GridObjectRow>().Where(r => !r.IsDirty && r.RowDescription.Observer == observer))
            {
                Invalidate(row, columns);
            }
        }

        /// <summary>
        /// Repaints one cell. The column strip runs the frame height from the column's content X
        /// converted to control coordinates. For a data row, its bounds are converted, moved below
        /// the header, and intersected with that strip. For example, with a 2-pixel border, no
        /// scroll and a 24-pixel header, a column at 100 with width 80 and a row at content Y 40
        /// with height 20 give the cell (102, 66, 80, 20).
        /// </summary>
        public void Invalidate(IGridRow row, IGridColumn column)
        {
            if (column == null || !column.Visible)
            {
                return;
            }
            if (!row.Visible)
            {
                return;
            }

            Rectangle invalidatedColumnRect = column != null ?
                new Rectangle(ContentPointToControl(new Point(column.Position, 0)), new Size(column.Width, Frame.Height)) :
                new Rectangle(Frame.Location, new Size(Frame.Width, Frame.Height));

            if (row is HeaderGridRow)
            {
                Invalidate(Rectangle.Union(row.Bounds, invalidatedColumnRect));
            }
            else
            {
                Rectangle invalidatedRowRect = row.Bounds; //row bounds are in client coordinates
                invalidatedRowRect.Location = ContentPointToControl(invalidatedRowRect.Location);
                if (ShowHeaders)
                {
                    invalidatedRowRect.Y += HeadersRow.Bounds.Height;
                }
                Invalidate(Rectangle.Intersect(invalidatedRowRect, invalidatedColumnRect));
            }
        }

        /// <summary>
        /// Like the single-column overload, but the repainted area is the union of all the given
        /// columns' strips. DefaultIfEmpty lets Aggregate return Rectangle.Empty instead of
        /// throwing when no column is given.
        /// </summary>
        public void Invalidate(IGridRow row, IEnumerable<IGridColumn> columns)
        {
            if (!row.Visible)
            {
                return;
            }
            Rectangle invalidatedColumnRect = columns.Where(c => c != null).Select(column => new Rectangle(ContentPointToControl(new Point(column.Position, 0))
                                                                                                                , new Size(column.Width, Frame.Height))).DefaultIfEmpty().Aggregate((r1, r2) => Rectangle.Union(r1, r2));
            if (row is HeaderGridRow)
            {
                Invalidate(Rectangle.Union(row.Bounds, invalidatedColumnRect));
            }
            else
            {
                Rectangle invalidatedRowRect = row.Bounds; //row bounds are in client coordinates
                invalidatedRowRect.Location = ContentPointToControl(invalidatedRowRect.Location);
                if (ShowHeaders)
                {
                    invalidatedRowRect.Y += HeadersRow.Bounds.Height;
                }
                Invalidate(Rectangle.Intersect(invalidatedRowRect, invalidatedColumnRect));
            }
        }
        protected override void OnPaddingChanged(EventArgs e)
        {
            PerformLayout();
            base.OnPaddingChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // Layout is suspended so the RowHeight setter's PerformLayout does not run on its own;
            // one explicit layout follows with the new row height.
            SuspendLayout();
            UpdateRowHeight();
            ResumeLayout(false);
            PerformLayout();
            base.OnFontChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // The scrollable area comes first because ResetFrame and UpdateScrollBars both read
            // it, and ResetFrame can refetch rows before ResetLayout places them.
            ResetScrollableArea();

            ResetFrame();
            using (Graphics graphics = CreateGraphics())
            {
                // Repeats until UpdateScrollBars returns true, since toggling a bar changes the
                // available width or height and so the column and row layout.
                do
                {
                    ResetLayout(graphics);
                } while (!UpdateScrollBars());
            }
            base.OnLayout(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Rows are painted with the scroll offset plus the header height, because row bounds
            // do not include the header.
            Point autoScoroolPosition = AutoScrollPosition;

            if (HeadersRow.Visible)
            {
                autoScoroolPosition.Y = autoScoroolPosition.Y + HeadersRow.Bounds.Height;
            }

            foreach (IGridRow row in ActiveRows)
            {
                row.Paint(e, autoScoroolPosition);
            }

            // When both bars show, the corner square between them is filled so it does not show
            // stale pixels.
            if (vScrollBar.Enabled && hScrollBar.Enabled)
            {
                e.Graphics.FillRectangle(SystemBrushes.ButtonFace, vScrollBar.Left, hScrollBar.Top, vScrollBar.Width, hScrollBar.Height);
            }

            // The header is painted after the rows, so rows scrolled upward are covered by it; the
            // border is drawn last so nothing paints over it.
            HeadersRow.Paint(e, autoScoroolPosition);

            switch (BorderStyle)
            {
                case BorderStyle.FixedSingle:
                    ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
                    break;
                case BorderStyle.Fixed3D:
                    ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle);
                    break;
                default:
                    break;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Each wheel event scrolls a fixed 120 pixels whatever the delta's size. A negative
            // delta adds -120 to Y, which the setter turns into Value + 120, clamped at the end of
            // the content.
            int delta = e.Delta < 0 ? -120 : 120;
            AutoScrollPosition = new Point(AutoScrollPosition.X, AutoScrollPosition.Y + delta);
            base.OnMouseWheel(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            IGridColumn column = GetColumn(e.Location);

            // Cursor handling
            GridCell cell = new GridCell(column, capturedRow ?? GetRow(e.Location));
            IUIGridRow row = cell.Row as IUIGridRow;
            if (row != null)
            {
                Cursor = row.GetCursor(e.Location);
                row.MouseMove(e);
            }
            else
            {
                Cursor = Cursors.Default;
            }

            // Hover tracking happens only with no button pressed. Entering a different cell clears
            // the tip first, so the delay starts over for the new cell; pressing any button hides
            // the tip.
            if (e.Button == MouseButtons.None)
            {
                mouseHoverLocation = e.Location;
                if (!HoveredCell.Equals(cell))
                {
                    ClearToolTip();
                    HoveredCell = cell;
                }

                CurrentCellTipSupport = GetCellSupport(HoveredCell, PointToContent(e.Location));
            }
            else
            {
                ClearToolTip();
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears the hover state so no tip can show after the pointer has left the control.
            HoveredCell = GridCell.Empty;
            ClearToolTip();
            mouseHoverLocation = null;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            IUIGridRow row = GetRow<IUIGridRow>(e.Location);
            if (row != null)
            {
                row.MouseDoubleClick(e);
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();

            bool performRowSelection = true;

            // UI rows see the press first and may capture the pointer for the rest of the drag.
            IUIGridRow row = GetRow<IUIGridRow>(e.Location);
            if (row != null)
            {
                row.MouseDown(e);
                if (row.Capture)
                {
                    // Host is capturing the row.
                    capturedRow = row;
                }
            }

            IActionGridColumn column = GetColumn(e.Location) as IActionGridColumn;
            if (column != null && column.Enabled)
            {
                IGridRow cell = GetRow(e.Location);
                if (cell != null)
                {
                    // An enabled action column returns true from Invoke when it handled the click,
                    // which suppresses row selection.
                    performRowSelection = !(column.Invoke(cell, PointToContent(e.Location)));
                }
            }

            if (performRowSelection)
            {
                // Selection applies only to non-UI rows and only outside check-box columns,
                // expansion columns and cells whose element under the pointer is a control
                // element.
                if (GetRow<IUIGridRow>(e.Location) == null)
                {
                    GridColumnBase column2 = GetColumn(e.Location) as GridColumnBase;
                    GridObjectRow objectRow = GetRow<GridObjectRow>(e.Location);
                    if ((column2 == null || 
                        (!(column2 is GridCheckBoxColumn)
                         && !(column2 is ExpansionGridColumn)
                         && !(column2.GetCellElement(objectRow, e.Location) is ControlCellElement)))
                        )
                    {
                        bool selectionChanged = false;
                        // Clicking an object row with a description selects it and deselects every
                        // other buffered row. Ctrl alone toggles the clicked row; Ctrl with
                        // another modifier, for example Shift, still selects it, because
                        // ModifierKeys must equal Keys.Control exactly.
                        if (column2 != null && objectRow != null && !objectRow.RowDescription.IsEmpty)
                        {
                            foreach (GridObjectRow row2 in ActiveRows.OfType<GridObjectRow>())
                            {
                                bool oldSelected = row2.Selected;
                                if (row2 == objectRow)
                                {
                                    objectRow.Selected = ModifierKeys == Keys.Control ? !objectRow.Selected : true;
                                }
                                else
                                {
                                    row2.Selected = false;
                                }

                                selectionChanged |= oldSelected != row2.Selected;
                            }
                        }
                        else
                        {
                            // A click outside any described object row clears all buffered rows
                            // and the whole selection set, including entries for rows not
                            // currently buffered.
                            foreach (GridObjectRow row2 in ActiveRows.OfType<GridObjectRow>())
                            {
                                selectionChanged |= row2.Selected;
                                row2.Selected = false;
                            }

                            selectionChanged |= (selectedEntries.Count > 0);
                            selectedEntries.Clear();
                        }

                        if (selectionChanged)
                        {
                            // Raised inside a selection transaction, so handlers that call
                            // SelectObject or ClearSelection have no effect; the finally block
                            // keeps the counter balanced if a handler throws.
                            SuspendSelectionEvents();
                            try
                            {
                                SelectedObjectsChanged?.Invoke(this, EventArgs.Empty);
                            }
                            finally
                            {
                                ResumeSelectionEvents();
                            }
                        }
                    }
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A captured row gets the release even when the pointer is over another row; capture
            // always ends here.
            IUIGridRow row = capturedRow ?? GetRow<IUIGridRow>(e.Location);
            if (row != null)
            {
                row.MouseUp(e);
            }

            capturedRow = null;

            IGridRow gridRow = GetRow(e.Location);

            ControlCellElement ceco = (GetColumn(e.Location) as ElementsGridColumn)?.GetCellElement(gridRow, e.Location) as ControlCellElement;

            if (e.Button == MouseButtons.Right)
            {
                // A right click shows the context menu unless it lands on a hosted control inside
                // a control cell element, which keeps its own handling.
                if (ceco == null || ceco.Control == null || !ceco.Control.Bounds.Contains(e.Location))
                {
                    TryShowContextMenu(e.Location);
                }
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Handler items are grouped by Tag: untagged items go into group 1000, enum tags become
        /// their integer value, and any other tag goes to 1001. The row's own items follow with
        /// their tags unchanged. The sequence is lazy, so the handler runs when TryShowContextMenu
        /// enumerates it.
        /// </summary>
        private IEnumerable<ToolStripItem> GetContextMenuItems(IGridRow row, Point location)
        {
            if (ContextMenuItemsRequested != null)
            {
                GridRowContextMenuItemsRequestedEventArgs e = new GridRowContextMenuItemsRequestedEventArgs(row);
                ContextMenuItemsRequested(this, e);
                if (e.Items != null)
                {
                    foreach (var item in e.Items)
                    {
                        if (item.Tag == null)
                        {
                            //put item in common group
                            item.Tag = 1000;
                        }
                        else if (item.Tag.GetType().IsEnum)
                        {
                            //put item to own group
                            item.Tag = Convert.ToInt32(item.Tag);
                        }
                        else
                        {
                            //put item after common group items
                            item.Tag = 1001;
                        }
                        yield return item;
                    }
                }
            }

            if (row is IContextableGridRow)
            {
                foreach (ToolStripItem item in (row as IContextableGridRow).GetContextMenuItems(location))
                {
                    yield return item;
                }
            }
        }

        private bool TryShowContextMenu(Point location)
        {
            contextMenu.Items.Clear();
            IGridRow row = GetRow(location);
            if (row != null)
            {
                // Sorting by Tag groups items, and a separator goes wherever the tag changes. For
                // example, tags 1, 1000, 1000, 1001 become 1, separator, 1000, 1000, separator,
                // 1001. The i++ inside Insert skips past the item just compared.
                List<ToolStripItem> items = GetContextMenuItems(row, PointToContent(location)).OrderBy(item => item.Tag).ToList();

                if (items.Count > 1)
                {
                    //Insert separators
                    int tag = Convert.ToInt32(items.First().Tag);
                    for (int i = 1; i < items.Count; ++i)
                    {
                        int newTag = Convert.ToInt32(items[i].Tag);
                        if (tag != newTag)
                        {
                            tag = newTag;
                            items.Insert(i++, new ToolStripSeparator());
                        }
                    }
                }
                if (items.Any())
                {
                    contextMenu.Items.AddRange(items.ToArray());
                    contextMenu.Show(this, location);
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Rows

        #region Selection
        public IEnumerable<object> SelectedObjects
        {
            get
            {
                // Yields the observer of each entry whose path is empty or whose current path
                // element matches the observer's root name; entries with a null observer can only
                // pass through the empty-path test.
                return selectedEntries.Where(e => e.Path.IsEmpty || e.Path.CurrentElement.ToString() == e.Observer?.GetName(PropertyPath.Empty)).Select(e => e.Observer);
            }
        }

        /// <summary>
        /// Drops entries for any other observer, then marks buffered rows selected only when they
        /// show o itself (empty path). Ignored during a selection transaction.
        /// </summary>
        public void SelectObject(object o)
        {
            if (IsInSelectionTransaction)
            { return; }

            //Remove all whole observers
            selectedEntries.RemoveWhere(re => re.Observer != o);
            foreach (GridObjectRow row in ActiveRows.OfType<GridObjectRow>())
            {
                if (!row.RowDescription.IsEmpty)
                {
                    row.Selected = row.RowDescription.Path.IsEmpty && object.Equals(row.RowDescription.Observer, o);
                    if (row.Selected)
                    {
                        selectedEntries.Add(row.RowDescription);
                    }
                }
            }
            Invalidate();
        }

        public void ClearSelection()
        {
            if (IsInSelectionTransaction)
            { return; }

            // Clears the stored entries as well as the buffered rows' flags, so rows fetched later
            // come back unselected.
            selectedEntries.Clear();
            foreach (GridObjectRow row in ActiveRows.OfType<GridObjectRow>())
            {
                row.Selected = false;
            }
        }

        private bool IsInSelectionTransaction
        {
            get
            {
                return selectionTransactionCounter > 0;
            }
        }

        private void SuspendSelectionEvents()
        {
            ++selectionTransactionCounter;
        }

        private void ResumeSelectionEvents()
        {
            // Clamped at zero so an unmatched resume cannot leave the counter negative.
            --selectionTransactionCounter;
            if (selectionTransactionCounter <= 0)
            {
                selectionTransactionCounter = 0;
            }
        }
        #endregion

        private bool IsRowLayoutSuspended
        {
            get
            {
                return rowLayoutSuspensionCounter > 0;
            }
        }

        /// <summary>
        /// Calls nest; the pending flag is reset only by the outermost suspend, so requests from
        /// any nested level are remembered.
        /// </summary>
        public void SuspendRowLayout()
        {
            if (rowLayoutSuspensionCounter++ == 0)
            {
                hasPendingRowLayoutRequests = false;
            }
        }

        /// <summary>
        /// Only the outermost resume acts. It runs ResetLayout on the already buffered rows if a
        /// ResetRows call arrived while suspended, unless the caller asks to ignore those requests.
        /// </summary>
        public void ResumeRowLayout(bool ignoreLayoutRequestes)
        {
            if (--rowLayoutSuspensionCounter <= 0)
            {
                rowLayoutSuspensionCounter = 0;
                if (hasPendingRowLayoutRequests && !ignoreLayoutRequestes)
                {
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// While row layout is suspended this only records the request; otherwise it refetches the
        /// buffer, lays it out and repaints.
        /// </summary>
        public void ResetRows()
        {
            if (IsRowLayoutSuspended)
            {
                hasPendingRowLayoutRequests = true;
                return;
            }
            FetchRows();
            ResetLayout();
            ResetScrollableArea();
            hasPendingRowLayoutRequests = false;
            Invalidate();
        }

        private void DataSource_RowCountChanged(object sender, EventArgs e)
        {
            ResetRows();
        }
        private void DataSource_Changed(object sender, GridDataSourceChangeEventArgs e)
        {
            // Layout is suspended so that repopulating the columns, whose Changed event calls
            // PerformLayout, does not lay out once per column; one layout runs at the end.
            SuspendLayout();
            // Columns are rebuilt only for a column change; with no data source they are left
            // empty.
            if ((e.ChangeType & GridDataSourceChangeType.Columns) == GridDataSourceChangeType.Columns)
            {
                Columns.Clear();
                if (DataSource != null)
                {
                    DataSource.PopulateColumns(Columns, this);
                }
            }

            if ((e.ChangeType & GridDataSourceChangeType.Rows) == GridDataSourceChangeType.Rows)
            {
                DataSource_RowCountChanged(sender, e);
            }
            ResumeLayout();
            PerformLayout();
        }
        #endregion

        #region Columns
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridColumnCollection Columns
        {
            get
            {
                // The collection is created lazily and wired so added columns get this grid as
                // parent and trigger layout when their width or minimum width changes; removal
                // undoes both.
                if (columns == null)
                {
                    columns = new GridColumnCollection();
                    columns.Changed += delegate (object s, EventArgs e)
                    {
                        PerformLayout();
                    };
                    columns.ColumnAdded += delegate (object s, GridColumnEventArgs e)
                    {
                        e.Column.ParentGrid = this;
                        e.Column.WidthChanged += Column_WidthChanged;
                        e.Column.MinimumWidthChanged += Column_MinimumWidthChanged;
                    };
                    columns.ColumnRemoving += delegate (object s, GridColumnEventArgs e)
                    {
                        e.Column.ParentGrid = null;
                        e.Column.WidthChanged -= Column_WidthChanged;
                        e.Column.MinimumWidthChanged -= Column_MinimumWidthChanged;
                    };

                    // Whether statistics columns show is read from the application settings when
                    // the collection is first created.
                    columns.ShowStatisticsColumns = DRAMEVANSettings.Instance.Options.ResultsSettings.ShowStatistics;

                }
                return columns;
            }
            internal set
            {
                // The internal setter rejects null, attaches each column in the new collection to
                // this grid, and lays out again.
                if (value == null)
                    throw new ArgumentNullException("Columns");
                columns = value;
                foreach (IGridColumn column in columns)
                {
                    column.ParentGrid = this;
                }
                PerformLayout();
            }
        }

        private void Column_MinimumWidthChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }

        private void Column_WidthChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }

        #endregion

        #region Row buffer management
        /// <summary>
        /// Old rows are unsubscribed first so replaced rows no longer call into the grid. New rows
        /// get their Selected flag from the selection set, this grid as parent, and event
        /// subscriptions. They are then laid out, and the accessibility children are rebuilt.
        /// </summary>
        private void FetchRows()
        {
            if (DataSource == null)
            {
                return;
            }
            if (rowBuffer != null)
            {
                foreach (IGridRow row in rowBuffer)
                {
                    UnsubscribeRowEvents(row);
                }
            }

            rowBuffer = DataSource.GetRows(BufferSpan.Position, BufferSpan.Size).ToArray();
            foreach (IGridRow row in ActiveRows)
            {
                if (!row.RowDescription.IsEmpty)
                {
                    (row as GridObjectRow).Selected = selectedEntries.Contains(row.RowDescription);
                }
                row.ParentGrid = this;
                SubscribeRowEvents(row);
            }
            using (Graphics graphics = CreateGraphics())
            {
                ResetLayout(graphics);
            }
            InvalidateAccessibleObject();
        }

        /// <summary>
        /// Validation changes repaint only the pass/fail statistics column of the row, while
        /// monitoring changes repaint the first column in the collection. Both handlers look the
        /// row up among the buffered rows.
        /// </summary>
        private void SubscribeRowEvents(IGridRow row)
        {
            IExpandableGridRow expandableGridRow = row as IExpandableGridRow;
            if (expandableGridRow != null)
            {
                expandableGridRow.ExpandedChanged += ExpandableGridRow_ExpandedChanged;
            }

            if (row is GridObjectRow objectRow)
            {
                if (!objectRow.RowDescription.IsEmpty)
                {
                    objectRow.SelectedChanged += ObjectRow_SelectedChanged;
                }
                if (objectRow.RowDescription.Observer is IValidable validable)
                {
                    validable.IsValidatedChanged += InvalidateRow<PassFailStatisticsColumn>;
                }
                if (objectRow.RowDescription.Observer is IMonitorable monitorable)
                {
                    monitorable.IsMonitoredChanged += InvalidateRow<IGridColumn>;
                }
            }
        }

        /// <summary>
        /// Must detach exactly what SubscribeRowEvents attached, using the same conditions, or rows
        /// dropped from the buffer would keep calling into the grid.
        /// </summary>
        private void UnsubscribeRowEvents(IGridRow row)
        {
            if (row is IExpandableGridRow expandableGridRow)
            {
                expandableGridRow.ExpandedChanged -= ExpandableGridRow_ExpandedChanged;
            }

            if (row is GridObjectRow objectRow)
            {
                if (!objectRow.RowDescription.IsEmpty)
                {
                    objectRow.SelectedChanged -= ObjectRow_SelectedChanged;
                }
                if (objectRow.RowDescription.Observer is IValidable validable)
                {
                    validable.IsValidatedChanged -= InvalidateRow<PassFailStatisticsColumn>;
                }
                if (objectRow.RowDescription.Observer is IMonitorable monitorable)
                {
                    monitorable.IsMonitoredChanged -= InvalidateRow<IGridColumn>;
                }
            }
        }

        /// <summary>
        /// Keeps the selection set in step with the Selected flag of rows that have a description,
        /// then repaints.
        /// </summary>
        private void ObjectRow_SelectedChanged(object sender, EventArgs e)
        {
            if (sender is GridObjectRow row)
            {
                if (!row.RowDescription.IsEmpty)
                {
                    if (row.Selected)
                    {
                        selectedEntries.Add(row.RowDescription);
                    }
                    else
                    {
                        selectedEntries.Remove(row.RowDescription);
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Searches only the buffered rows, so changes to observers whose rows are not fetched
        /// cause no repaint.
        /// </summary>
        private IGridRow FindRow(IObserver observer)
        {
            if (observer == null)
                return null;
            return ActiveRows.OfType<GridObjectRow>().FirstOrDefault(r => r.RowDescription.Observer == observer);
        }

        private void InvalidateRow<T>(object sender, EventArgs e) where T : IGridColumn
        {
            var row = FindRow(sender as IObserver);
            if (row != null)
                this.Invalidate(row, Columns.OfType<T>().FirstOrDefault());
        }
        
        public void InvalidateRowData(Func<IObserver, bool> observerPredicate, bool includeArrayElements)
        {
            // The observer list is materialised first, and each distinct observer gets one cache
            // reset for its buffered rows' paths. Array-element rows are included only when
            // includeArrayElements is true. Its statistics and data cells are then repainted.
            foreach (var o in ActiveRows.OfType<GridObjectRow>().Select(row => row.RowDescription.Observer).Distinct().Where(observerPredicate).ToList())
            {
                var paths = ActiveRows.OfType<GridObjectRow>().Where(row => (!row.RowDescription.IsArrayElement | includeArrayElements) && row.RowDescription.Observer == o).Select(row => row.RowDescription.Path);
                o.InvalidateCache(paths);
                Invalidate(o, ColumnContentType.Statistics | ColumnContentType.Data, includeArrayElements);
            }
        }
        
        /// <summary>
        /// Asks the data source to expand or collapse the row; when it returns false, only a
        /// repaint follows. RowExpandedChanged is raised with the row as sender either way.
        /// </summary>
        private void ExpandableGridRow_ExpandedChanged(object sender, EventArgs e)
        {
            if (DataSource != null)
            {
                if ((sender as IExpandableGridRow).Expanded)
                {
                    if (!DataSource.ExpandRow(sender as IGridRow))
                    {
                        Invalidate();
                    }
                }
                else
                {
                    if (!DataSource.CollapseRow(sender as IGridRow))
                    {
                        Invalidate();
                    }
                }
            }

            RowExpandedChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// A lazy view over the buffer, so each Count or ElementAt call walks it again from the
        /// start.
        /// </summary>
        public IEnumerable<IGridRow> ActiveRows
        {
            get
            {
                if (rowBuffer != null)
                {
                    foreach (IGridRow row in rowBuffer)
                        yield return row;
                }
            }
        }

        #endregion

        #region Headers

        public IGridRow HeadersRow
        {
            get
            {
                return headersRow;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowHeaders
        {
            get
            {
                return showHeaders;
            }
            set
            {
                if (showHeaders != value)
                {
                    showHeaders = value;
                    OnShowHeadersChanged();
                }
            }
        }

        private void OnShowHeadersChanged()
        {
            // The header row's visibility follows the property, and layout recomputes the
            // scrollable area and header height.
            HeadersRow.Visible = ShowHeaders;
            PerformLayout();
        }

        #endregion

        private Rectangle GetContentRectangle()
        {
            if (DataSource == null)
                return Rectangle.Empty;
            // Width is the sum of the visible column widths (0 when none), and height covers every
            // row at the fixed row height. For example, 500 rows at 24 pixels give 12000.
            return new Rectangle(0, 0, Columns.Where(c => c.Visible).Select(c => c.Width).DefaultIfEmpty().Sum(), DataSource.RowCount * RowHeight);
        }

        private void AutoSizeColumns()
        {
            // Auto-size columns fit only the buffered rows plus the header when shown, so their
            // width can change as scrolling fetches different rows.
            foreach (IGridColumn column in Columns.Where(c => c.Visible && c.AutoSize))
            {
                column.FitToContent(this.ActiveRows.Concat(new IGridRow[] { this.ShowHeaders ? this.HeadersRow : null }.Where(r => r != null)));
            }
        }

        private void UpdateRowHeight()
        {
            // With Font.Height 15, 15 × 1.5 = 22.5 truncates to 22, and the default RowPadding of
            // 2 adds 4, giving 26.
            RowHeight = (int)(Font.Height * 1.5f) + RowPadding.Vertical;
        }

        private void ResetLayout()
        {
            using (Graphics graphics = CreateGraphics())
            {
                ResetLayout(graphics);
            }
        }
        private void ResetLayout(Graphics graphics)
        {
            Point location = new Point(BorderSize);
            location.X += Padding.Left;
            location.Y += Padding.Top;
            int x = location.Y;
            AutoSizeColumns();
            // Visible columns are placed end to end from the starting offset x, each Position
            // being that offset plus the widths before it. For example, widths 100 and 60 from
            // offset 2 give 2 and 102.
            foreach (IGridColumn column in Columns.Where(c => c.Visible))
            {
                column.Position = x;
                x += column.Width;
            }
            HeadersRow.Relocate(location);
            headersRow.Resize();

            location.X--;
            // Buffered rows start at their absolute content position. With BufferSpan position 6,
            // RowHeight 20 and a 2-pixel top edge, the first buffered row sits at Y 122, and each
            // following row is stacked by its own height.
            location.Y += BufferSpan.Position * RowHeight;
            foreach (IGridRow row in ActiveRows)
            {
                row.Relocate(location);
                row.Resize();
                location.Y += row.Bounds.Height;
            }
            foreach (IGridColumn column in Columns.Where(c => c.Visible))
            {
                column.AlignContents(graphics, ActiveRows);
            }

            // Updating the content size triggers another layout when it changes, which adjusts the
            // scroll bars to a new row count or column widths.
            AutoScrollMinSize = GetContentRectangle().Size;
        }
        /// <summary>
        /// Returns -1 for a point on the visible header row. Otherwise the content Y, minus the
        /// header height, is divided by the row height; for example, content Y 130 with a 24-pixel
        /// header and 20-pixel rows gives index 5.
        /// </summary>
        private int GetRowIndex(Point location)
        {
            if (HeadersRow.Visible && HeadersRow.Bounds.Top <= location.Y && location.Y < HeadersRow.Bounds.Bottom)
            {
                return -1;
            }

            location = PointToContent(location);
            return (location.Y - HeadersHeight) / RowHeight;
        }
        private IGridColumn GetColumn(Point location)
        {
            location = PointToContent(location);
            // Finds the visible column whose half-open range Position to Position + Width contains
            // the content X.
            return Columns.FirstOrDefault(c => c.Visible && c.Position <= location.X && location.X < c.Position + c.Width);
        }

        /// <summary>
        /// The absolute row index is turned into a buffer index. For example, index 9 with
        /// BufferSpan position 6 gives element 3. Indices outside the buffer, or rows not of type
        /// T, give null.
        /// </summary>
        private T GetRow<T>(Point location) where T : class
        {
            int i = GetRowIndex(location);
            if (i == -1) return HeadersRow as T;

            int fetchedIndex = i - BufferSpan.Position;
            return fetchedIndex >= 0 && fetchedIndex < ActiveRows.Count() ? ActiveRows.ElementAt(fetchedIndex) as T : default(T);
        }

        private IGridRow GetRow(Point controlLocation)
        {
            return GetRow<IGridRow>(controlLocation);
        }
        /// <summary>
        /// Removes padding and border and undoes scrolling. With a 2-pixel border, no padding and
        /// vertical scroll 150 (AutoScrollPosition.Y = -150), control point (10, 40) becomes
        /// content point (8, 188).
        /// </summary>
        internal Point PointToContent(Point location)
        {
            return new Point(location.X - Padding.Left - BorderSize.Width - AutoScrollPosition.X, location.Y - Padding.Top - BorderSize.Height - AutoScrollPosition.Y);
        }

        /// <summary>
        /// Exact inverse of PointToContent: adds padding, border and the scroll offset.
        /// </summary>
        internal Point ContentPointToControl(Point location)
        {
            return new Point(location.X + Padding.Left + BorderSize.Width + AutoScrollPosition.X, location.Y + Padding.Top + BorderSize.Height + AutoScrollPosition.Y);
        }

        #region Misc.
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                // A new style changes BorderSize, so layout recomputes the scrollable area and the
                // frame.
                if (borderStyle != value)
                {
                    borderStyle = value;
                    OnBorderStyleChanged();
                }
            }
        }

        private void OnBorderStyleChanged()
        {
            PerformLayout();
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Padding RowPadding
        {
            get
            {
                return rowPadding;
            }
            set
            {
                // A new padding recomputes the row height, whose setter triggers layout when the
                // height changes.
                if (rowPadding != value)
                {
                    rowPadding = value;
                    UpdateRowHeight();
                }
            }
        }

        [Browsable(false)]
        private Size BorderSize
        {
            get
            {
                // Single borders take one pixel per side, 3D borders use the system's 3D border
                // size, and no border takes no space.
                switch (borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        return new Size(1, 1);
                    case BorderStyle.Fixed3D:
                        return SystemInformation.Border3DSize;
                    default:
                        return Size.Empty;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowHeight { get { return rowHeight; } private set { if (rowHeight != value) { rowHeight = value; PerformLayout(); } } }
        public Font HeadersFont
        {
            get
            {
                return headersRow.Font;
            }
            set
            {
                // A different header font changes the header height, so layout runs again.
                if (headersRow.Font != value)
                {
                    headersRow.Font = value;
                    PerformLayout();
                }
            }
        }

        internal System.Windows.Forms.ToolTip ToolTip { get; }
        #endregion

        #region Buffer interval
        private RowSpan BufferSpan
        {
            get
            {
                return bufferSpan;
            }
            set
            {
                // Rows are refetched only when the span actually changes, so scrolling within one
                // row's height does not refetch.
                if (bufferSpan != value)
                {
                    bufferSpan = value;
                    OnBufferSpanChanged();
                }
            }
        }

        private void OnBufferSpanChanged()
        {
            FetchRows();
        }
        #endregion
        
        #region Data source

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGridDataSource DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                // The old source is unsubscribed before the new one is subscribed, so only the
                // current source can drive the grid. A synthetic change of both columns and rows
                // then rebuilds columns and rows for the new source.
                if (dataSource != value)
                {
                    if (dataSource != null)
                    {
                        dataSource.Changed -= DataSource_Changed;
                        dataSource.RowCountChanged -= DataSource_RowCountChanged;
                    }
                    dataSource = value;
                    if (dataSource != null)
                    {
                        dataSource.Changed += DataSource_Changed;
                        dataSource.RowCountChanged += DataSource_RowCountChanged;
                    }

                    DataSource_Changed(this, new GridDataSourceChangeEventArgs()
                    {
                        ChangeType = GridDataSourceChangeType.Both
                    });
                }
            }
        }

        #endregion
    }
}
