/*
 * Abstract base for the items drawn inside the custom ListView. It holds each item's grid
 * position, bounds and hover and selection flags. Mouse and key input is turned into calls on the
 * owning list view: the tooltip timer is started or stopped, the control is repainted, and its
 * activation and selection callbacks are raised. Subclasses supply painting, layout through Align,
 * and the row-height adjustment that ListViewGroup.Align applies after laying out a row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Toolbox
{
    public abstract class ListViewElementBase : ITooltipProvider, IDisposable
    {
        public Point GridPoint
        {
            get
            {
                return gridPoint;
            }
            protected set
            {
                gridPoint = value;
            }
        }
        /// <summary>
        /// (-1, -1) marks an element that no Align pass has placed on the grid yet.
        /// </summary>
        private Point gridPoint = new Point(-1, -1);
        public Rectangle Bounds { get; set; }

        public ListView Parent { get => parent; set => parent = value; }
        public string Name { get; set; }
        public ListViewGroup ParentGroup { get; set; }

        public virtual string HelpDescription => string.Empty;
        public AccessibleObject AccessibilityObject { get; protected set; }
        public bool Selected { get; protected set; }
        public virtual string ToolTip => string.Empty;
        private ListView parent;
        public bool Hovered { get; protected set; }
        public bool NoLite { get; protected set; }

        protected ListViewElementBase(ListView parent)
        {
            this.parent = parent;
        }

        public virtual void OnMouseMove(MouseEventArgs e)
        {
            // Each move restarts the tooltip timer for this element and repaints so the hover look
            // appears.
            parent.StartToolTipTimer(this);
            Hovered = true;
            parent.Invalidate();
        }

        public virtual void OnMouseLeave(MouseEventArgs e)
        {
            parent.StopToolTipTimer();
            Hovered = false;
            parent.Invalidate();
        }

        public virtual void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Only a left-button double-click activates; the final true tells ElementActivated the
            // activation came from the mouse, while the Return key passes false.
            if (e.Button != MouseButtons.Left)
                return;
            if (parent == null)
                return;
            parent.ElementActivated?.Invoke(this, this, true);
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            if (parent == null)
                return;
            if (e.KeyCode == Keys.Return)
                parent.ElementActivated?.Invoke(this, this, false);
        }

        public void Select()
        {
            // The guard raises ElementSelected only on an actual change from unselected to
            // selected, so repeated calls stay silent.
            if (Selected)
                return;
            Selected = true;
            parent.Invalidate();
            parent.ElementSelected?.Invoke(parent, this, false);
        }

        /// <summary>
        /// Unlike Select, clearing the flag raises no callback and only repaints.
        /// </summary>
        public void Deselect()
        {
            if (!Selected)
                return;
            Selected = false;
            parent.Invalidate();
        }

        public virtual void Dispose()
        {
        }

        public abstract void OnPaint(PaintEventArgs e, Rectangle parentBounds);

        /// <summary>
        /// Returns this element's rectangle, placed after previousLocation; gridPoint and maxHeight
        /// are carried by ref from one element to the next during a group's layout loop.
        /// </summary>
        public abstract Rectangle Align(Graphics g, Point location, Rectangle previousLocation, ref Point gridPoint, ref int maxHeight);

        /// <summary>
        /// Called after layout with the tallest height found in this element's row, so every cell
        /// in a row ends up the same height.
        /// </summary>
        internal abstract void SetHeight(int p);
    }
}
