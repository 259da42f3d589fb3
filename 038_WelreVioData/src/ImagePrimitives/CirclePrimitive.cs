/*
 * Represents a circle loaded from serialized data, drawn as an ellipse outline and hit only within
 * a ring around its circumference. It also implements IAxisPrimitive, so the circle can serve as a
 * closed path. The length is the circumference, and positions along it are arc lengths measured
 * from the point at angle zero. Stroke width is folded into the bounding box and hit test by
 * adding half of it. The center and radius set by LoadData feed every member, and the private Draw
 * is shared by the base drawing override and the axis Paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TallaRo;
using TallaRo.Data.Visualization;
using BravaRex;

namespace WelreVio.Data.ImagePrimitives
{
    internal class CirclePrimitive : BasePrimitive, IAxisPrimitive
    {
        protected PointF center;
        protected float radius;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Circle2D")
            {
                return false;
            }

            var circle = BravaRex.Garmetra.Convert.ToCircle2D(new IntPtr(data), true);
            this.center = new PointF(circle.Center.X, circle.Center.Y);
            this.radius = circle.Radius;
            return true;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            // Anchors the index at the circle's rightmost point: the transformed center X plus the
            // transformed radius.
            return new Point(t.TransformX(center.X) + t.TransformWidth(radius), t.TransformY(center.Y));
        }

        protected override string GetDetails()
        {
            return string.Format("X:{0:0.000}; Y:{1:0.000}; Radius:{2:0.000}", center.X, center.Y, radius);
        }

        protected RectangleF GetCircleRect(PreviewTransform t)
        {
            RectangleF boundingBox = Geometry.GetCircleBoundingRectangle(this.center, this.radius);
            // Subtracting 0.5 from right and bottom shrinks the float rectangle by half a pixel,
            // so the outline stays inside the transformed extent.
            return RectangleF.FromLTRB(t.TransformX(boundingBox.Left), t.TransformY(boundingBox.Top),
                t.TransformX(boundingBox.Right) - 0.5f, t.TransformY(boundingBox.Bottom) - 0.5f);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            return Geometry.GetCircleBoundingRectangle(this.center, this.radius);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (this.HasNoData)
            {
                return false;
            }

            double dx = this.center.X - x;
            double dy = this.center.Y - y;
            double d2 = dx * dx + dy * dy;

            double r = this.radius + tolerance;
            // Example with radius 10 and tolerance 2: a distance of 13 gives d2 = 169, which
            // exceeds 144, so the point misses here.
            if (d2 > r * r)
            {
                // point outside tolerance area
                return false;
            }

            // Clamped at zero, so a tolerance larger than the radius leaves no inner hole instead
            // of squaring a negative radius. With radius 10 and tolerance 2 the ring runs from 8
            // to 12, so a distance of 9 hits and a distance of 5 misses.
            double innerR = Math.Max(0, this.radius - tolerance);
            if (d2 < innerR * innerR)
            {
                // point is inside the circle but not between inner or outer radius
                return false;
            }

            return true;
        }

        private void Draw(Graphics graphics, Pen pen, PreviewTransform t)
        {
            if (this.HasNoData)
            {
                return;
            }

            RectangleF circleRect = this.GetCircleRect(t);
            // Skips drawing when the transformed rectangle has no positive width or height.
            if (circleRect.Width > 0 && circleRect.Height > 0)
            {
                graphics.DrawEllipse(pen, circleRect);
            }
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            this.Draw(g, color.Pen, t);
        }

        string IAxisPrimitive.Name => "Circle";

        void IAxisPrimitive.Paint(Graphics g, Pen pen, PreviewTransform t)
        {
            this.Draw(g, pen, t);
        }

        float IAxisPrimitive.Length => (float)(2 * Math.PI * this.radius);

        IEnumerable<AxisSegment> IAxisPrimitive.Segments
        {
            get
            {
                // Yields four segments starting at the quarter points of the circumference, each
                // carrying one eighth of the length. For radius 10 the distances are about 0,
                // 15.71, 31.42 and 47.12, each with 7.85.
                int n = 4;
                for (int i = 0; i < n; ++i)
                {
                    float distance = (((IAxisPrimitive)this).Length * i) / n;
                    yield return new AxisSegment(((IAxisPrimitive)this).GetPointAt(distance), distance,
                        ((IAxisPrimitive)this).Length / 8);
                }
            }
        }

        float IAxisPrimitive.GetPerpendicularLineAngleAtPoint(PointF point)
        {
            // On a circle the line from the center through a point is perpendicular to the curve,
            // so the angle is found from those two points.
            return (float)Geometry.FindAngle(center, point);
        }

        PointF IAxisPrimitive.GetPointAt(float distance)
        {
            // Arc length divided by radius is the angle in radians. Distance 15.71 on a radius-10
            // circle gives about π/2 and returns the point 10 units along +Y from the center.
            float angle = distance / this.radius;
            return new PointF(
                (float)(this.center.X + this.radius * Math.Cos(angle)),
                (float)(this.center.Y + this.radius * Math.Sin(angle))
            );
        }

        RectangleF IAxisPrimitive.CalculateBoundingBox(float width)
        {
            // Grows the radius by half the stroke width so a thick stroke stays inside the box.
            float circleRadius = this.radius + width / 2;
            return new RectangleF(
                this.center.X - circleRadius,
                this.center.Y - circleRadius,
                2 * circleRadius,
                2 * circleRadius
            );
        }

        bool IAxisPrimitive.HitTest(float width, double x, double y, double tolerance)
        {
            // Widens the ring by half the stroke width on each side, on top of the caller's
            // tolerance.
            return this.HitTest(x, y, (tolerance + (width / 2)));
        }
    }
}
