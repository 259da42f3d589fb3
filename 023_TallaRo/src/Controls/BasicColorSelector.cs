using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TallaRo.Controls
{
    /// <summary>
    /// Control that allows selecting a color from a list of pre-selected colors.
    /// </summary>
    public class BasicColorSelector : Control
    {
        /// <summary>
        /// Six rows of six shades plus six hue rows, 48 colors in all; layout and the accessibility
        /// indexer read this list row by row, six per row.
        /// </summary>
        private static readonly Color[] colors = new[]
        {
            Color.FromArgb(0, 0, 0),
            Color.FromArgb(64, 64, 64),
            Color.FromArgb(128, 128, 128),
            Color.FromArgb(192, 192, 192),
            Color.FromArgb(224, 224, 224),
            Color.FromArgb(255, 255, 255),

            Color.FromArgb(64, 0, 0),
            Color.FromArgb(128, 0, 0),
            Color.FromArgb(192, 0, 0),
            Color.FromArgb(255, 0, 0),
            Color.FromArgb(255, 128, 128),
            Color.FromArgb(255, 192, 192),

            Color.FromArgb(128, 64, 64),
            Color.FromArgb(128, 64, 0),
            Color.FromArgb(192, 64, 0),
            Color.FromArgb(255, 128, 0),
            Color.FromArgb(255, 192, 128),
            Color.FromArgb(255, 224, 192),

            Color.FromArgb(64, 64, 0),
            Color.FromArgb(128, 128, 0),
            Color.FromArgb(192, 192, 0),
            Color.FromArgb(255, 255, 0),
            Color.FromArgb(255, 255, 128),
            Color.FromArgb(255, 255, 192),

            Color.FromArgb(0, 64, 0),
            Color.FromArgb(0, 128, 0),
            Color.FromArgb(0, 192, 0),
            Color.FromArgb(0, 255, 0),
            Color.FromArgb(128, 255, 128),
            Color.FromArgb(192, 255, 192),

            Color.FromArgb(0, 64, 64),
            Color.FromArgb(0, 128, 128),
            Color.FromArgb(0, 192, 192),
            Color.FromArgb(0, 255, 255),
            Color.FromArgb(128, 255, 255),
            Color.FromArgb(192, 255, 255),

            Color.FromArgb(0, 0, 64),
            Color.FromArgb(0, 0, 128),
            Color.FromArgb(0, 0, 192),
            Color.FromArgb(0, 0, 255),
            Color.FromArgb(128, 128, 255),
            Color.FromArgb(192, 192, 255),

            Color.FromArgb(64, 0, 64),
            Color.FromArgb(128, 0, 128),
            Color.FromArgb(192, 0, 192),
            Color.FromArgb(255, 1, 255),
            Color.FromArgb(255, 128, 255),
            Color.FromArgb(255, 192, 255),
        };
        /// <summary>
        /// Built once in the constructor from the color table, in the same order; disposed and
        /// cleared in Dispose.
        /// </summary>
        private List<ColorRect> cells;

        /// <summary>
        /// Exposes each palette cell to accessibility clients as a child object.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new BasicColorSelectorAccessibilityObject(this);
        }

        /// <summary>
        /// An accessibility object representing a single cell in the palette.
        /// </summary>
        public class BasicColorSelectorCellAccessibilityObject : Control.ControlAccessibleObject
        {
            private Color color;
            private Rectangle rect;

            /// <summary>
            /// Bounds of an element in physical coordinates.
            /// </summary>
            public override Rectangle Bounds
            {
                // Holds the rectangle the cell had when this object was created; a later layout
                // does not update it.
                get { return this.Owner.RectangleToScreen(this.rect); }
            }

            /// <summary>
            /// Color represented by an element.
            /// </summary>
            public Color Color { get { return this.color; } }
            
            /// <summary>
            /// Unambiguous string containing value of an element.
            /// </summary>
            public override string Value
            {
                // Color.ToString gives a distinct string per color, so clients can tell cells
                // apart.
                get { return this.color.ToString(); }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="BasicColorSelectorCellAccessibilityObject"/> class.
            /// </summary>
            /// <param name="owner">The <see cref="BasicColorSelector"/> that contains this element.</param>
            /// <param name="color">The <see cref="Color"/> represented by the element.</param>
            /// <param name="rect">Bounds of the element relative to the containing control.</param>
            public BasicColorSelectorCellAccessibilityObject(BasicColorSelector owner, Color color, Rectangle rect)
                : base(owner)
            {
                this.color = color;
                this.rect = rect;
            }

            /// <summary>
            /// Gets cell accessibility object children.
            /// </summary>
            /// <returns>Always 0.</returns>
            public override int GetChildCount()
            {
                return 0;
            }
        }

        /// <summary>
        /// An accessibility object representing the palette.
        /// </summary>
        public class BasicColorSelectorAccessibilityObject : Control.ControlAccessibleObject
        {
            /// <summary>
            /// Owner is the control passed to the constructor, so this cast yields the selector.
            /// </summary>
            private BasicColorSelector BasicColorSelector
            {
                get { return this.Owner as BasicColorSelector; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="BasicColorSelectorAccessibilityObject"/> class.
            /// </summary>
            /// <param name="owner"><see cref="BasicColorSelector"/> that owns this accessibility object.</param>
            public BasicColorSelectorAccessibilityObject(BasicColorSelector owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Gets number of palette cells.
            /// </summary>
            /// <returns>Current number of palette cells.</returns>
            public override int GetChildCount()
            {
                // Counts every cell, including those laid out as Rectangle.Empty because they did
                // not fit.
                return BasicColorSelector.cells.Count;
            }

            /// <summary>
            /// Gets t he cell under mouse cursor.
            /// </summary>
            /// <param name="x">X position of a mouse cursor, in physical coordinates.</param>
            /// <param name="y">Y position of a mouse cursor, in physical coordinates.</param>
            /// <returns>Cell accessibility object or null if no cell is currently under the mouse, or an error occurred retrieving the object.</returns>
            public override AccessibleObject HitTest(int x, int y)
            {
                // Returns a new object on each call; callers should not compare results by
                // reference.
                var pt = BasicColorSelector.PointToClient(new Point(x, y));
                for (var i = 0; i < BasicColorSelector.cells.Count; i++)
                {
                    if (BasicColorSelector.cells[i].Rect.Contains(pt))
                        return new BasicColorSelectorCellAccessibilityObject(BasicColorSelector, BasicColorSelector.cells[i].Color, BasicColorSelector.cells[i].Rect);
                }

                return null;
            }
            
            /// <summary>
            /// Gets cell at the given position.
            /// </summary>
            /// <param name="x">X coordinate of a palette cell.</param>
            /// <param name="y">Y coordinate of a palette cell.</param>
            /// <returns>Cell accessibility object or null if no such cell exists.</returns>
            public BasicColorSelectorCellAccessibilityObject this[int x, int y]
            {
                get
                {
                    // Only x below 6 is checked here; a large y is turned away by GetChild's range
                    // check. For example (2, 3) maps to index 3 * 6 + 2 = 20.
                    if (x < 6)
                        return GetChild(y * 6 + x) as BasicColorSelectorCellAccessibilityObject;
                    return null;
                }
            }
            
            /// <summary>
            /// Gets a cell given its index.
            /// </summary>
            /// <param name="index">The cell index.</param>
            /// <returns><see cref="AccessibleObject"/> representing the cell, or null if <paramref name="index"/> is out of range.</returns>
            public override AccessibleObject GetChild(int index)
            {
                // An index outside 0 to the cell count yields null rather than an exception.
                if (index >= 0 && index < GetChildCount())
                {
                    return new BasicColorSelectorCellAccessibilityObject(BasicColorSelector, BasicColorSelector.cells[index].Color, BasicColorSelector.cells[index].Rect);
                }
                else return null;
            }
        }

        /// <summary>
        /// Pairs a palette color with its brush and its laid-out rectangle; the brush is owned here
        /// and freed once.
        /// </summary>
        private class ColorRect : IDisposable
        {
            private bool disposed;

            /// <summary>
            /// A public field, so OnLayout can assign it directly; Empty means not placed.
            /// </summary>
            public Rectangle Rect;

            public SolidBrush Brush { get; private set; }

            /// <summary>
            /// Reads the brush, so it must not be called after Dispose has set Brush to null.
            /// </summary>
            public Color Color { get { return Brush.Color; } }

            public ColorRect(Color color)
            {
                Brush = new SolidBrush(color);
                Rect = Rectangle.Empty;
            }

            public void Dispose()
            {
                // The guard makes repeated Dispose calls harmless.
                if (!disposed)
                {
                    Brush.Dispose();
                    Brush = null;
                    disposed = true;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(3)]
        [Browsable(true)]
        public int CellPadding
        {
            get { return cellPadding; }
            set
            {
                // Layout and repaint run only on a real change, so setting the same value costs
                // nothing.
                if (cellPadding != value)
                {
                    cellPadding = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Hides Control.Padding so a change also re-lays the cells, which read Padding in
        /// OnLayout.
        /// </summary>
        public new Padding Padding
        {
            get { return base.Padding; }
            set
            {
                if (base.Padding != value)
                {
                    base.Padding = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Occurs when a cell is selected.
        /// </summary>
        public event EventHandler<ColorEventArgs> ColorSelected;

        /// <summary>
        /// Matches the DefaultValue(3) on CellPadding so the designer does not serialize the
        /// default.
        /// </summary>
        private int cellPadding = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicColorSelector"/> class.
        /// </summary>
        public BasicColorSelector()
        {
            // ResizeRedraw repaints the whole control on resize, since every cell moves.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            cells = new List<ColorRect>();
            foreach (var c in colors)
            {
                cells.Add(new ColorRect(c));
            }
        }

        /// <summary>
        /// Handlers receive the color of the clicked cell.
        /// </summary>
        private void OnColorSelected(Color color)
        {
            if (ColorSelected != null)
                ColorSelected(this, new ColorEventArgs(color));
        }

        /// <summary>
        /// Called when size and bounds for the <see cref="Control"/> change.
        /// </summary>
        /// <param name="levent">Event data.</param>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // Cell side fits six cells plus padding on both sides of each across the client width.
            // With width 200, padding 0 and cellPadding 3: (200 - 36) / 6 = 27.
            var actWidth = (ClientSize.Width - Padding.Horizontal - 6 * 2 * cellPadding) / 6;

            int x = Padding.Left + cellPadding;
            int y = Padding.Top + cellPadding;

            for (int i = 0; i < cells.Count; i++)
            {
                // A cell whose bottom would pass the inner bottom edge gets an empty rectangle, so
                // it is neither drawn nor hit.
                if (y + actWidth > ClientRectangle.Bottom - Padding.Bottom)
                {
                    cells[i].Rect = Rectangle.Empty;
                    continue;
                }

                cells[i].Rect = new Rectangle(x, y, actWidth, actWidth);
                x += CellPadding * 2 + actWidth;
                // Wraps to a new row when another cell would not fit to the right.
                if (cells[i].Rect.Right + cellPadding * 2 + actWidth > ClientRectangle.Right - Padding.Right)
                {
                    x = Padding.Left + cellPadding;
                    y += CellPadding * 2 + actWidth;
                }
            }
        }

        /// <summary>
        /// Called to redraw the control.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < cells.Count; i++)
            {
                // Cells with an empty rectangle draw nothing.
                e.Graphics.FillRectangle(cells[i].Brush, cells[i].Rect);
                ControlPaint.DrawBorder3D(e.Graphics, cells[i].Rect, Border3DStyle.Sunken);
            }
        }

        /// <summary>
        /// Called when a mouse button is pressed.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            
            for (var i = 0; i < cells.Count; i++)
            {
                // Every cell that contains the point raises the event; laid-out cells do not
                // overlap.
                if (cells[i].Rect.Contains(e.Location))
                    OnColorSelected(cells[i].Color);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Brushes are released only for managed disposal; cells are then cleared so OnPaint
            // and hit tests see no disposed brushes.
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (var cell in cells)
                    cell.Dispose();
                cells.Clear();
            }
        }
    }
}
