using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace TallaRo.Controls
{
    public abstract class GridColumnBase : IGridColumn
    {
        protected const string DefaultName = "Column";

        /// <summary>
        /// Scaled once with the DPI in use when the type is first used.
        /// </summary>
        protected static readonly int DefaultWidth = HighDPIHelper.Rescale(80);

        /// <summary>
        /// Backing field for <see cref="AutoSize"/>.
        /// </summary>
        private bool autoSize;

        /// <summary>
        /// Backing field for <see cref="MinimumWidth"/>.
        /// </summary>
        private int minimumWidth;

        /// <summary>
        /// Backing field for <see cref="ParentGrid"/>.
        /// </summary>
        private Grid parentGrid;

        /// <summary>
        /// Backing field for <see cref="Width"/>.
        /// </summary>
        private int width;

        public event EventHandler AutoSizeChanged;
        public event EventHandler MinimumWidthChanged;
        public event EventHandler WidthChanged;

        /// <summary>
        /// Called on paint of a cell
        /// </summary>
        public event EventHandler<CellPaintEventArgs> RowPaint;

        /// <summary>
        /// Draws cell content
        /// </summary>
        /// <param name="e">Paint arguments from RowPaint()</param>
        /// <param name="row">Cell row</param>
        /// <param name="cellRect">Position and size of cell</param>
        /// <param name="font">Font to use</param>
        /// <param name="color">Text color to use</param>
        /// <param name="transform">If offset from ParentGrid is used this will be necessary.
        /// this offset is already applied on <paramref name="cellRect"/> but perhaps some elements will require all locations to be moved,
        /// so they easily can do it from this point.</param>
        public abstract void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color,
                                              Point transform);

        /// <summary>
        /// Method wraps event RowPaint
        /// </summary>
        /// <param name="pargs">Data for paint event.</param>
        /// <param name="row">Row in which Paint event is fired.</param>
        /// <param name="cellRectangle">Cell rectangle.</param>
        /// <returns>If true we exit drawing method. It is drawn by user.</returns>
        protected bool OnCellPaint(PaintEventArgs pargs, IGridRow row, Rectangle cellRectangle)
        {
            if (RowPaint != null)
            {
                CellPaintEventArgs args = new CellPaintEventArgs(pargs, row, cellRectangle);
                RowPaint(this, args);
                return args.Handled;
            }
            return false;
        }

        public virtual void FitToContent(IEnumerable<IGridRow> rows)
        {
            int headersWidth = ParentGrid.HeadersRow != null ? GetContentWidth(ParentGrid.HeadersRow) : 0;
            // Rows that can overflow this column are left out; with no rows left, the width is 12
            // pixels scaled, and never less than the header.
            Width = Math.Max(headersWidth, rows.Where(r => !r.CanOverflow(this)).Select(r => Math.Max(MinimumWidth, GetContentWidth(r))).DefaultIfEmpty(HighDPIHelper.Rescale(12)).Max());
        }

        public virtual int GetContentWidth(IGridRow row)
        {
            // A caption-free column still reports a width, so that the headers stay aligned.
            if (CaptionType == ColumnCaptionType.None)
                return HighDPIHelper.Rescale(20); // Header would be misaligned

            int result =  ParentGrid.RowPadding.Horizontal;

            // The image width is rescaled the same way as the other pixel sizes, not taken as
            // drawn.
            if ((CaptionType & ColumnCaptionType.Image) == ColumnCaptionType.Image)
                result += HighDPIHelper.Rescale(Image.Width);

            if ((CaptionType & ColumnCaptionType.Text) == ColumnCaptionType.Text)
            {
                // Measured on a screen device context, so it also works before a grid handle
                // exists.
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    result += TextRenderer.MeasureText(graphics, Name, ParentGrid.HeadersFont, Size.Empty, TextFormatFlags.NoPadding).Width;
                }
            }

            return result;
        }

        public virtual void AlignContents(Graphics graphics, IEnumerable<IGridRow> rows)
        {
        }

        /// <summary>
        /// Defined column caption format. This includes image and/or text.
        /// </summary>
        public ColumnCaptionType CaptionType { get; set; }

        public ColumnContentType ContentType { get; set; }

        public Grid ParentGrid
        {
            get { return parentGrid; }
            set
            {
                if (parentGrid != value)
                {
                    // Subclasses see the old grid in OnParentGridChanging and the new one in
                    // OnParentGridChanged; setting the same grid again raises neither.
                    OnParentGridChanging();
                    parentGrid = value;
                    OnParentGridChanged();
                }
            }
        }

        public int Position { get; set; }

        /// <summary>
        /// Column width. It should be positive number.
        /// </summary>
        public int Width
        {
            get { return width; }
            set
            {
                // Only a real change raises WidthChanged.
                if (width != value)
                {
                    width = value;
                    OnWidthChanged();
                }
            }
        }

        public bool Visible { get; set; }

        public string Tip { get; set; }

        public bool AllowHiding { get; protected set; }

        public bool AllowManualResizing { get; protected set; }

        public bool AutoSize
        {
            get { return autoSize; }
            set
            {
                if (autoSize != value)
                {
                    autoSize = value;
                    OnAutoSizeChanged();
                }
            }
        }

        public int MinimumWidth
        {
            get { return minimumWidth; }
            set
            {
                if (minimumWidth != value)
                {
                    minimumWidth = value;
                    OnMinimumWidthChanged();
                }
            }
        }

        public string Name { get; set; }

        public Image Image { get; set; }

        public GridColumnBase()
        {
            Width = DefaultWidth;
            Name = DefaultName;
            // Set after Width, so the minimum check in OnMinimumWidthChanged compares against the
            // default width.
            MinimumWidth = HighDPIHelper.Rescale(10);

            // Sensible defaults
            Visible = true;
            AllowManualResizing = true;
            AllowHiding = true;
            CaptionType = ColumnCaptionType.Text;
        }

        protected virtual void OnAutoSizeChanged()
        {
            AutoSizeChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnMinimumWidthChanged()
        {
            MinimumWidthChanged?.Invoke(this, EventArgs.Empty);

            // Raising the minimum above the current width widens the column; lowering it never
            // shrinks the column.
            if (MinimumWidth > Width)
                Width = MinimumWidth;
        }

        protected virtual void OnParentGridChanged()
        {
        }

        protected virtual void OnParentGridChanging()
        {
        }

        private void OnWidthChanged()
        {
            WidthChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns cursor for location on row. Called when hovering over it.
        /// </summary>
        /// <param name="row">Row from which this column belongs to.</param>
        /// <param name="location">Cursor location relative to row (left,top being 0,0).</param>
        /// <returns></returns>
        public virtual Cursor GetCursor(IGridRow row, Point location)
        {
            return Cursors.Default;
        }

        /// <summary>
        /// Returns tool tip text for location on row. Called when hovering over it.
        /// </summary>
        /// <param name="row">Row from which this column belongs to.</param>
        /// <param name="location">Cursor location relative to row (left,top being 0,0).</param>
        /// <returns></returns>
        public virtual string GetToolTip(IGridRow row, Point location)
        {
            return string.Empty;
        }

        internal virtual CellElement GetCellElement(IGridRow row, Point location)
        {
            return null;
        }
    }

    public class ColumnValueEventArgs<ColumnDataType> : EventArgs
    {
        public IGridRow Row { get; internal set; }
        public ColumnDataType Value { get; set; }

        internal ColumnValueEventArgs()
        {
        }
    }

    /// <summary>
    /// Generic implemenation of a column that supports setting, requesting, and changing value on specified rows.
    /// </summary>
    /// <typeparam name="ColumnDataType">Data type of column.</typeparam>
    public abstract class GridDataColumn<ColumnDataType> : GridColumnBase, IGridDataColumn<ColumnDataType>
    {
        /// <summary>
        /// One argument object per column is reused for every query to avoid allocations; it is not
        /// safe to call from several threads or recursively from a handler.
        /// </summary>
        private ColumnValueEventArgs<bool> cachedSupportEventArgs = new ColumnValueEventArgs<bool>();
        private ColumnValueEventArgs<ColumnDataType> cachedValueEventArgs = new ColumnValueEventArgs<ColumnDataType>();

        public event EventHandler<ColumnValueEventArgs<ColumnDataType>> ValueRequested;
        public event EventHandler<ColumnValueEventArgs<ColumnDataType>> ValueChanged;

        /// <summary>
        /// Event will be fired before value is changed.
        /// </summary>
        /// <remarks>
        /// Method <see cref="OnValueChanging"/> cancels the changing action if any subscriber sets Cancel.
        /// </remarks>
        public event EventHandler<CancelEventArgs> ValueChanging;

        public event EventHandler<ColumnValueEventArgs<bool>> SupportsRowRequested;

        /// <summary>
        /// Indent cell content if rows have multi-level nested structure.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool Indent { get ; set ; }

        public virtual bool HasValue(IGridRow row)
        {
            cachedSupportEventArgs.Row = row;
            // Without a SupportsRowRequested subscriber, no row has a value.
            cachedSupportEventArgs.Value = false;
            OnSupportsRowRequested(cachedSupportEventArgs);
            return cachedSupportEventArgs.Value;
        }

        public virtual ColumnDataType GetValue(IGridRow row)
        {
            cachedValueEventArgs.Row = row;
            // Without a ValueRequested subscriber the default value of the type is returned.
            cachedValueEventArgs.Value = default(ColumnDataType);

            OnValueRequested(cachedValueEventArgs);
            return cachedValueEventArgs.Value;
        }

        public virtual void SetValue(IGridRow row, ColumnDataType value)
        {
            // The cancel arguments do not carry the row or the new value; subscribers can only
            // cancel every change.
            if (OnValueChanging())
            {
                cachedValueEventArgs.Row = row;
                cachedValueEventArgs.Value = value;

                OnValueChanged(cachedValueEventArgs);
            }
        }

        protected void OnSupportsRowRequested(ColumnValueEventArgs<bool> e)
        {
            SupportsRowRequested?.Invoke(this, e);
        }

        protected void OnValueRequested(ColumnValueEventArgs<ColumnDataType> e)
        {
            ValueRequested?.Invoke(this, e);
        }

        protected bool OnValueChanging()
        {
            CancelEventArgs cancelArgs = new CancelEventArgs();
            ValueChanging?.Invoke(this, cancelArgs);
            return !cancelArgs.Cancel;
        }

        protected void OnValueChanged(ColumnValueEventArgs<ColumnDataType> e)
        {
            ValueChanged?.Invoke(this, e);
        }

        public int GetRowIndent(IGridRow row)
        {
            // Level 0 rows and columns without Indent are not shifted.
            if (Indent && row.Level > 0)
                return row.Level * HighDPIHelper.Rescale(15);
            else
                return 0;
        }

        protected Rectangle GetCellRect(IGridRow row)
        {
            int size = GetContentWidth(row);

            // Centres a square of the content width inside the cell, the same way the check box
            // and icon columns do.
            return new Rectangle(Position + (Width - size) / 2, row.Bounds.Top + (row.Bounds.Height - size) / 2, size, size);
        }
    }
}
