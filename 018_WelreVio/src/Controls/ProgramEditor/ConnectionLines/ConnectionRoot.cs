/*
 * Models the single straight segment at the start of a connection line, which is drawn and
 * hit-tested on its own. Align sets its two end points and a hit band NeighbourhoodScope wide
 * around them. Clear empties that band, and then painting and hit tests stop. Pen, name and
 * visibility come from the owning ConnectionLine, and any change in hover state clears the bunch's
 * prolonging indicator.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Studio;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    internal class ConnectionRoot : IProgramViewElement, IHotElement
    {
        private ConnectionLine parentLine;
        /// <summary>
        /// Hit band built by Align; Rectangle.Empty after Clear or before the first Align.
        /// </summary>
        private Rectangle boundingRectangle;

        public ConnectionRoot(ConnectionLine parentLine)
        {
            this.parentLine = parentLine;
        }

        public ConnectionLine ParentLine
        {
            get
            {
                return parentLine;
            }
        }

        public Program.Connection Connection
        {
            get { return parentLine.Connection; }
        }

        /// <summary>
        /// Location reports the segment's start point, not the band's corner, and the empty setter
        /// ignores any new value.
        /// </summary>
        public Point Location
        {
            get
            {
                return EdgeStartPoint;
            }
            set
            {
            }
        }

        public string Name
        {
            get { return string.Format("{0} - root", parentLine.Name); }
        }

        public Size Size
        {
            get { return boundingRectangle.Size; }
            set { }
        }

        public Point EdgeStartPoint { get; private set; }

        public Point EdgeEndPoint { get; private set; }

        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
        }

        /// <summary>
        /// After Clear the band is empty, so no point is contained.
        /// </summary>
        public bool ContainsPoint(Point point)
        {
            return boundingRectangle.Contains(point);
        }

        public Cursor GetCursor(Point location, MouseButtons buttons)
        {
            // A broken connection whose destination port is not valid shows the default cursor and
            // no grab hand.
            if (Connection.IsBroken && !Connection.DestinationPort.IsValid)
                return System.Windows.Forms.Cursors.Default;

            // Holding the left button shows a closed hand; any other button state, including no
            // button, shows an open hand.
            if (buttons != MouseButtons.Left)
                return TallaRo.Studio.Cursors.OpenedHand;
            else
                return TallaRo.Studio.Cursors.ClosedHand;
        }

        public void Paint(PaintEventArgs e)
        {
            Paint(e, parentLine.CurrentPen);
        }

        public void Paint(PaintEventArgs e, Pen pen)
        {
            // An empty band means the root was cleared or never aligned, so nothing is drawn.
            if (boundingRectangle.IsEmpty)
                return;
            e.Graphics.DrawLine(pen, EdgeStartPoint, EdgeEndPoint);
        }

        public void Clear()
        {
            boundingRectangle = Rectangle.Empty;
        }

        public void Align(Point startPoint, Point endPoint)
        {
            EdgeStartPoint = startPoint;
            EdgeEndPoint = endPoint;
            // Equal X values give a vertical band centred on the start X. Any other pair gives a
            // horizontal band centred on the start Y, so the root is assumed to be axis-aligned.
            // For example, (5,10) to (30,10) gives X 5, width 25, and a height of twice the scope.
            if (startPoint.X == endPoint.X)
                boundingRectangle = new Rectangle(
                    startPoint.X - (int)ConnectionLine.NeighbourhoodScope, 
                    Math.Min(startPoint.Y, endPoint.Y), 
                    (int)(ConnectionLine.NeighbourhoodScope * 2), 
                    Math.Abs(startPoint.Y - endPoint.Y));
            else
                boundingRectangle =  new Rectangle(
                    Math.Min(startPoint.X, endPoint.X), 
                    startPoint.Y - (int)ConnectionLine.NeighbourhoodScope,
                    Math.Abs(startPoint.X - endPoint.X),
                    (int)(ConnectionLine.NeighbourhoodScope * 2));
        }

        #region IHotElement Members

        Rectangle IHotElement.Bounds
        {
            get { return BoundingRectangle; }
        }

        bool IHotElement.Visible
        {
            get
            {
                return parentLine.Visible;
            }
            set
            {
                parentLine.Visible = value;
            }
        }

        bool IHotElement.CanHide { get; set; }


        bool isHot;
        bool IHotElement.IsHot
        {
            get
            {
                return isHot;
            }
            set 
            {
                if (isHot != value)
                {
                    isHot = value;
                    // Entering or leaving hover on the root clears the shared prolonging indicator
                    // that edges set, so no stale snap mark remains while the pen is updated.
                    parentLine.Parent.ProlongingIndicator = Point.Empty;
                    parentLine.UpdatePen(); 
                }
            }
        }

        int IHotElement.ZIndex { get; set; }

        System.Windows.Forms.Cursor IHotElement.Cursor
        {
            get
            {
                return TallaRo.Studio.Cursors.OpenedHand;
            }
        }

        void IHotElement.Paint(PaintEventArgs args)
        {
            Paint(args);
        }

        bool IHotElement.ContainsPoint(Point location)
        {
            return ContainsPoint(location);
        }

        string IHotElement.Text
        {
            get { return Name; }
        }
        #endregion
    }
}
