using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
    /// <summary>
    /// What a column shows; the grid invalidates columns by these flags.
    /// </summary>
    [Flags]
    public enum ColumnContentType
    {
        None = 0,
        StaticDescription = 1,
        Data = 2,
        Statistics = 4
    }

    /// <summary>
    /// What a column header shows.
    /// </summary>
    [Flags]
    public enum ColumnCaptionType
    {
        None = 0,
        Text = 1,
        Image = 2,
        Both = Text | Image
    }

    /// <summary>
    /// How a cell shows its tool tip: not at all, as text, or drawn by the CellTipDraw handler.
    /// </summary>
    public enum GridCellTipSupport
    {
        None,
        Textual,
        Graphic
    }

    [Flags]
    public enum GridDataSourceChangeType
    {
        None = 0,
        Rows = 1,
        Columns = 2,
        Both = Rows | Columns
    }

    public class GridDataSourceChangeEventArgs : EventArgs
    {
        public GridDataSourceChangeType ChangeType { get; set; }
    }

    public class GridColumnEventArgs : EventArgs
    {
        public IGridColumn Column { get; }

        internal GridColumnEventArgs(IGridColumn column)
        {
            Column = column;
        }
    }

    /// <summary>
    /// One row of a <see cref="Grid"/>. Bounds are in content coordinates.
    /// </summary>
    public interface IGridRow
    {
        Rectangle Bounds { get; }
        string Name { get; }
        Grid ParentGrid { get; set; }
        int Level { get; }
        IGridRow ParentRow { get; }
        bool Visible { get; set; }
        RowEntry RowDescription { get; }

        void Paint(PaintEventArgs e, Point transform);
        void Relocate(Point location);
        void Resize();
        Cursor GetCursor(Point location);

        /// <summary>
        /// True when the row's content may draw past the column's right edge.
        /// </summary>
        bool CanOverflow(IGridColumn column);
    }

    /// <summary>
    /// A row that handles the mouse itself, as the column headers do.
    /// </summary>
    public interface IUIGridRow : IGridRow
    {
        /// <summary>
        /// While true the row gets the mouse moves and the release even outside it.
        /// </summary>
        bool Capture { get; set; }

        void MouseDown(MouseEventArgs e);
        void MouseDoubleClick(MouseEventArgs e);
        void MouseMove(MouseEventArgs e);
        void MouseUp(MouseEventArgs e);
    }

    public interface IContextableGridRow : IGridRow
    {
        IEnumerable<ToolStripItem> GetContextMenuItems(Point location);
    }

    public interface IExpandableGridRow : IGridRow
    {
        bool CanExpand { get; set; }
        bool Expanded { get; set; }

        event EventHandler ExpandedChanged;

        void Expand();
        void Collapse();
    }

    /// <summary>
    /// One column of a <see cref="Grid"/>; it paints its cell of every row.
    /// </summary>
    public interface IGridColumn
    {
        string Name { get; set; }
        Image Image { get; set; }
        string Tip { get; set; }
        ColumnCaptionType CaptionType { get; set; }
        ColumnContentType ContentType { get; set; }
        Grid ParentGrid { get; set; }
        int Position { get; set; }
        int Width { get; set; }
        int MinimumWidth { get; set; }
        bool Visible { get; set; }
        bool AutoSize { get; set; }
        bool AllowHiding { get; }
        bool AllowManualResizing { get; }

        event EventHandler WidthChanged;
        event EventHandler MinimumWidthChanged;
        event EventHandler<CellPaintEventArgs> RowPaint;

        void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform);
        void FitToContent(IEnumerable<IGridRow> rows);
        int GetContentWidth(IGridRow row);
        void AlignContents(Graphics graphics, IEnumerable<IGridRow> rows);
        Cursor GetCursor(IGridRow row, Point location);
        string GetToolTip(IGridRow row, Point location);
    }

    public interface IGridDataColumn<ColumnDataType> : IGridColumn
    {
        bool HasValue(IGridRow row);
        ColumnDataType GetValue(IGridRow row);
        void SetValue(IGridRow row, ColumnDataType value);
    }

    /// <summary>
    /// A column whose cells react to clicks.
    /// </summary>
    public interface IActionGridColumn : IGridColumn
    {
        bool Enabled { get; set; }

        event EventHandler EnabledChanged;

        Rectangle GetActiveArea(IGridRow row);

        /// <summary>
        /// Handles a click at <paramref name="location"/> (content coordinates); true when the
        /// click was used.
        /// </summary>
        bool Invoke(IGridRow row, Point location);

        /// <summary>
        /// Ends editing in the column's cells; false when an editor keeps its changes open and
        /// <paramref name="force"/> is false.
        /// </summary>
        bool Deactivate(bool force);
    }

    /// <summary>
    /// Supplies a <see cref="Grid"/> with its columns and, a window at a time, its rows.
    /// </summary>
    public interface IGridDataSource
    {
        event EventHandler<GridDataSourceChangeEventArgs> Changed;
        event EventHandler RowCountChanged;

        int RowCount { get; }

        void PopulateColumns(GridColumnCollection columns, Grid grid);
        IEnumerable<IGridRow> GetRows(int position, int count);

        /// <summary>
        /// Shows the row's children; false when the rows did not change.
        /// </summary>
        bool ExpandRow(IGridRow row);

        /// <summary>
        /// Hides the row's children; false when the rows did not change.
        /// </summary>
        bool CollapseRow(IGridRow row);

        /// <summary>
        /// Counts the rows again; true (after RowCountChanged) when the count changed.
        /// </summary>
        bool InvalidateRowCount();
    }

    /// <summary>
    /// Walks the row entries of a tree in display order.
    /// </summary>
    public interface IRowEntryEnumerator : IEnumerator<RowEntry>
    {
        int CurrentLevel { get; }
        bool CanMoveDescendant { get; }
        string CurrentDataTypeName { get; }

        bool MoveNextSibling();
        bool MoveNextAncestor();

        /// <summary>
        /// Moves up to <paramref name="offset"/> siblings on; returns how many it moved.
        /// </summary>
        int MoveToSibling(int offset);
    }

    /// <summary>
    /// A row and a column; empty when either is missing.
    /// </summary>
    public struct GridCell : IEquatable<GridCell>
    {
        public static GridCell Empty { get; } = new GridCell();

        public IGridColumn Column { get; }
        public IGridRow Row { get; }

        public bool IsEmpty => Column == null || Row == null;

        /// <summary>
        /// The cell's rectangle in grid content coordinates: its column's span across its row.
        /// </summary>
        public Rectangle GetBounds() => new Rectangle(Column.Position, Row.Bounds.Y, Column.Width, Row.Bounds.Height);

        public GridCell(IGridColumn column, IGridRow row)
        {
            Column = column;
            Row = row;
        }

        public bool Equals(GridCell other) => Equals(Column, other.Column) && Equals(Row, other.Row);

        public override bool Equals(object obj) => obj is GridCell other && Equals(other);

        public override int GetHashCode() => (Column?.GetHashCode() ?? 0) ^ (Row?.GetHashCode() ?? 0);
    }
}
