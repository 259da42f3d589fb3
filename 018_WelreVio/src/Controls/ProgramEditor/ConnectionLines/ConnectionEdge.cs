/*
 * Represents the routed, multi-segment part of a connection line as a polyline that can be
 * painted, hit-tested and hovered. Align stores the route, and SegmentRectangles turns each
 * segment into a thin hit band that the bounds, hit tests and hover use. Many calls go to the
 * owning ConnectionLine: it supplies the pen, the name, the visibility and a shared prolonging
 * indicator on the parent bunch. When the edge is hovered with a location, Activate snaps that
 * location onto the nearest segment and publishes the result through the bunch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor;
using TallaRo.Studio;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    internal class ConnectionEdge : IProgramViewElement, IHotActionElement
    {
        /// <summary>
        /// Route vertices in drawing order; null until the first Align, and an empty array after
        /// Clear.
        /// </summary>
        private Point[] points;
        private ConnectionLine parentLine;

        public ConnectionEdge(ConnectionLine parentLine)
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
        /// Yields nothing before the first Align, so callers need no null check.
        /// </summary>
        public IEnumerable<Point> Points
        {
            get
            {
                if (points == null)
                    yield break;

                foreach (Point p in points)
                    yield return p;
            }
        }

        /// <summary>
        /// True both before any Align (null) and after Clear (zero points).
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return points == null || !points.Any();
            }
        }

        /// <summary>
        /// The getter reads the value shared on the parent bunch; the setter snaps a non-empty
        /// location onto this edge before storing it there.
        /// </summary>
        private Point ProlongingIndicator
        {
            get
            {
                return parentLine.Parent.ProlongingIndicator;
            }
            set
            {
                if (IsEmpty)
                    return;

                // Segments are treated as axis-aligned: equal X means vertical, otherwise
                // horizontal. The first segment whose band holds the value wins, and the loop
                // stops there.
                if (!value.IsEmpty)
                {
                    Point corner = Point.Empty;
                    for (int i = 1; i < points.Length; ++i)
                        if (points[i - 1].X == points[i].X)
                        {
                            // On a vertical segment from (10,0) to (10,50), a value of (12,20)
                            // with 12 inside the scope around 10 snaps to (10,20). The X comes
                            // from the segment and the Y from the pointer.
                            if (value.X >= points[i].X - ConnectionLine.NeighbourhoodScope && value.X <= points[i].X + ConnectionLine.NeighbourhoodScope &&
                                value.Y >= Math.Min(points[i - 1].Y, points[i].Y) && value.Y <= Math.Max(points[i - 1].Y, points[i].Y))
                            {
                                corner = new Point(points[i].X, value.Y);
                                break;
                            }
                        }
                        else
                        {
                            if (value.Y >= points[i].Y - ConnectionLine.NeighbourhoodScope && value.Y <= points[i].Y + ConnectionLine.NeighbourhoodScope &&
                                value.X >= Math.Min(points[i - 1].X, points[i].X) && value.X <= Math.Max(points[i - 1].X, points[i].X))
                            {
                                corner = new Point(value.X, points[i].Y);
                                break;
                            }

                        }

                    // If no segment matched, corner is still Point.Empty, so the indicator is
                    // cleared rather than left at its old position.
                    parentLine.Parent.ProlongingIndicator = corner;
                }
                else
                    parentLine.Parent.ProlongingIndicator = value;
            }
        }


        public Point Location
        {
            get { return GetBoundingRectangle().Location; }
            set { }
        }

        public string Name
        {
            get { return string.Format("{0} - edge", parentLine.Name); }
        }

        public Size Size
        {
            get { return GetBoundingRectangle().Size; }
            set { }
        }

        /// <summary>
        /// Each segment becomes a band NeighbourhoodScope wide on each side, along its length. A
        /// zero-length segment yields a band with zero length.
        /// </summary>
        public IEnumerable<Rectangle> SegmentRectangles
        {
            get
            {
                if (IsEmpty)
                    yield break;

                for (int i = 0; i < points.Length - 1; ++i)
                {
                    if (points[i].X == points[i + 1].X)
                        yield return new Rectangle(
                            points[i].X - (int)ConnectionLine.NeighbourhoodScope,
                            Math.Min(points[i].Y, points[i + 1].Y),
                            (int)(ConnectionLine.NeighbourhoodScope * 2),
                            Math.Abs(points[i].Y - points[i + 1].Y));
                    else
                        yield return new Rectangle(
                            Math.Min(points[i].X, points[i + 1].X),
                            points[i].Y - (int)ConnectionLine.NeighbourhoodScope,
                            Math.Abs(points[i].X - points[i + 1].X),
                            (int)(ConnectionLine.NeighbourhoodScope * 2));
                }
            }
        }

        /// <summary>
        /// Starts from the first band and unions the rest in. With no points, the result is
        /// Rectangle.Empty, which makes Location and Size zero.
        /// </summary>
        public Rectangle GetBoundingRectangle()
        {
            Rectangle result = Rectangle.Empty;
            foreach (Rectangle p in SegmentRectangles)
                if (result.IsEmpty)
                    result = p;
                else
                    result = Rectangle.Union(result, p);

            return result;
        }

        /// <summary>
        /// Bands use Rectangle.Contains, so points on a band's right or bottom border do not count
        /// as hits.
        /// </summary>
        public bool ContainsPoint(Point point)
        {
            return SegmentRectangles.Any(rect => rect.Contains(point));
        }

        public Cursor GetCursor(Point location, MouseButtons buttons)
        {
            return TallaRo.Studio.Cursors.Hand;
        }

        public void Paint(PaintEventArgs e)
        {
            Paint(e, parentLine.CurrentPen);
        }

        internal void Paint(PaintEventArgs e, Pen pen)
        {
            if (IsEmpty || points.Length < 2)
                return;
            
            // DrawLines needs at least two points. A single point passes the IsEmpty check, so
            // it is caught here as well.
            e.Graphics.DrawLines(pen, points);
        }


        /// <summary>
        /// ToArray copies the sequence, so later changes to the caller's collection do not move the
        /// edge.
        /// </summary>
        public void Align(IEnumerable<Point> points)
        {
            this.points = points.ToArray();
        }

        /// <summary>
        /// Sets an empty array rather than null; both make IsEmpty true and stop painting and hit
        /// tests.
        /// </summary>
        public void Clear()
        {
            points = new Point[0];
        }

        #region IHotElement Members
        string IHotElement.Text
        {
            get { return Name; }
        }

        Rectangle IHotElement.Bounds
        {
            get { return GetBoundingRectangle(); }
        }

        /// <summary>
        /// Only hovering activates the edge; every other activation method is refused.
        /// </summary>
        bool IHotActionElement.CanActivate(Point? location, HotElementActivationMethod method)
        {
            return method == HotElementActivationMethod.Hover;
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
                // The pen is refreshed only when the hot state really changes, which avoids
                // needless pen updates on repeated hover events.
                if (isHot != value)
                {
                    isHot = value;
                    parentLine.UpdatePen();
                }
            }
        }

        int IHotElement.ZIndex { get; set; }

        System.Windows.Forms.Cursor IHotElement.Cursor
        {
            get
            {
                return TallaRo.Studio.Cursors.Hand;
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

        /// <summary>
        /// With no location there is nothing to snap, so the indicator is left unchanged.
        /// </summary>
        void IHotActionElement.Activate(Point? location, IViewController controller, HotElementActivationMethod method)
        {
            if (location.HasValue)
                ProlongingIndicator = location.Value;
        }

        #endregion
    }
}
