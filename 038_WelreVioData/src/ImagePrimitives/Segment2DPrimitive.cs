/*
 * Holds a 2D line segment read as four 32-bit floats, p1 then p2, and draws it as an arrow from p1
 * to p2 on the preview. Hit testing first rejects points outside the segment's box grown by the
 * tolerance. It then measures the distance to the nearest point on the segment, allowing a
 * separate radius at each end. Through IAxisPrimitive the segment also serves as a straight axis,
 * giving its length, the point at a distance, the perpendicular angle, a box widened to a given
 * width and a width-aware hit test, all from the same two points.
 */
using System;
using System.Collections.Generic;
using TallaRo;
using TallaRo.Data.Visualization;
using Garmetra;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    internal class Segment2DPrimitive : BasePrimitive, IAxisPrimitive
    {
        /// <summary>
        /// Arrowhead cap built once on first use and shared by every instance.
        /// </summary>
        private static System.Drawing.Drawing2D.CustomLineCap vectorEndCap;

        private System.Drawing.PointF p1;

        private System.Drawing.PointF p2;

        /// <summary>
        /// Index position is the preview location of p2, the arrow tip.
        /// </summary>
        public override System.Drawing.Point GetIndexLocation(PreviewTransform t, System.Drawing.RectangleF clip)
        {
            return new System.Drawing.Point(t.TransformX(p2.X), t.TransformY(p2.Y));
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* pointer)
        {
            if (type.Name != "Segment2D")
            {
                return false;
            }
            // Reads X then Y for p1, then for p2; C# evaluates constructor arguments left to
            // right, so this order holds.
            Reader reader = new Reader(pointer, int.MaxValue);
            p1 = new System.Drawing.PointF(reader.ReadF32(), reader.ReadF32());
            p2 = new System.Drawing.PointF(reader.ReadF32(), reader.ReadF32());
            return true;
        }

        protected override string GetDetails()
        {
            return string.Format("X1:{0:0.000}; Y1:{1:0.000}; X2:{2:0.000}; Y2:{3:0.000}", p1.X, p1.Y, p2.X, p2.Y);
        }

        protected override System.Drawing.RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
            {
                return System.Drawing.RectangleF.Empty;
            }
            // An axis-aligned segment gets a thickness of 0.001 in its flat direction so the box
            // is not degenerate; a zero-length segment keeps a zero-sized box.
            var result = new System.Drawing.RectangleF(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
            if (result.Width == 0f && result.Height != 0f)
                result.Width = 0.001f;
            else if (result.Width != 0f && result.Height == 0f)
                result.Height = 0.001f;
            return result;
        }

        /// <summary>
        /// The box checks on y and x use tolerance only, so end radii larger than tolerance reach
        /// no further than that box. Factor is the point's projection onto the segment, 0 at p1 and
        /// 1 at p2; outside that range the distance is measured to the nearest end with that end's
        /// radius. Example: p1 (0,0), p2 (10,0), point (5,2) and tolerance 3 give factor 0.5,
        /// nearest point (5,0) and squared distance 4 ≤ 9, a hit.
        /// </summary>
        public static bool Segment2DHitTest(System.Drawing.PointF p1, System.Drawing.PointF p2, double x, double y, double tolerance, double radius1Tolerance, double radius2Tolerance)
        {
            if (p1.Y < p2.Y)
            {
                if (y < p1.Y - tolerance || y > p2.Y + tolerance)
                    return false;
            }
            else
            {
                if (y < p2.Y - tolerance || y > p1.Y + tolerance)
                    return false;
            }

            if (p1.X < p2.X)
            {
                if (x < p1.X - tolerance || x > p2.X + tolerance)
                    return false;
            }
            else
            {
                if (x < p2.X - tolerance || x > p1.X + tolerance)
                    return false;
            }

            double dx = p2.X - p1.X, dy = p2.Y - p1.Y, lengthSqr = dx * dx + dy * dy;
            // A segment with both ends at the same point never hits.
            if (lengthSqr <= double.Epsilon)
                return false;
            double factor = (dx * (x - p1.X) + dy * (y - p1.Y)) / lengthSqr;
            double xcor, ycor, radius;
            if (factor <= 0)
            {
                xcor = p1.X - x;
                ycor = p1.Y - y;
                radius = radius1Tolerance;
            }
            else if (factor < 1)
            {
                xcor = p1.X + factor * dx - x;
                ycor = p1.Y + factor * dy - y;
                radius = tolerance;
            }
            else
            {
                xcor = p2.X - x;
                ycor = p2.Y - y;
                radius = radius2Tolerance;
            }
            return xcor * xcor + ycor * ycor <= radius * radius;
        }

        public static bool Segment2DHitTest(System.Drawing.PointF p1, System.Drawing.PointF p2, double x, double y, double tolerance)
        {
            return Segment2DHitTest(p1, p2, x, y, tolerance, tolerance, tolerance);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;
            return Segment2DHitTest(p1, p2, x, y, tolerance);
        }

        /// <summary>
        /// The triangle has its tip at the line end and a base 3.6 wide, set 3.6 back; a
        /// CustomLineCap scales with pen width. The cap is never disposed.
        /// </summary>
        public static System.Drawing.Drawing2D.CustomLineCap VectorEndCap
        {
            get
            {
                if (vectorEndCap == null)
                {
                    var cap = new System.Drawing.Drawing2D.GraphicsPath();
                    cap.AddPolygon(new[] { new System.Drawing.PointF(+0.0f, +0.0f), new System.Drawing.PointF(-1.8f, -3.6f), new System.Drawing.PointF(+1.8f, -3.6f) });
                    vectorEndCap = new System.Drawing.Drawing2D.CustomLineCap(cap, null);
                }
                return vectorEndCap;
            }
        }

        protected override void Draw(System.Drawing.Graphics g, ColorSource color, PreviewTransform t)
        {
            // The pen is cloned so that setting the end cap leaves the color source's shared pen
            // unchanged; the clone is disposed after drawing.
            using (var pen = (System.Drawing.Pen)color.Pen.Clone())
            {
                pen.CustomEndCap = VectorEndCap;
                Draw(g, pen, t);
            }
        }

        private void Draw(System.Drawing.Graphics g, System.Drawing.Pen pen, PreviewTransform t)
        {
            if (HasNoData)
                return;
            var pp1 = t.Transform(p1);
            var pp2 = t.Transform(p2);
            // Drawing is skipped when the segment's preview box, grown by half the pen width,
            // misses the clip bounds.
            var cw = pen.Width / 2;
            var bounds = new System.Drawing.RectangleF(Math.Min(pp1.X, pp2.X) - cw, Math.Min(pp1.Y, pp2.Y) - cw, Math.Abs(pp1.X - pp2.X) + cw * 2, Math.Abs(pp1.Y - pp2.Y) + cw * 2);
            if (!g.ClipBounds.IntersectsWith(bounds))
                return;
            g.DrawLine(pen, pp1, pp2);
        }

        string IAxisPrimitive.Name => "Segment";

        void IAxisPrimitive.Paint(System.Drawing.Graphics g, System.Drawing.Pen pen, PreviewTransform t)
        {
            Draw(g, pen, t);
        }

        float IAxisPrimitive.Length => Geometry.PointToPointDistance(p1, p2);

        /// <summary>
        /// A single segment built from the midpoint, half the length and the full length.
        /// </summary>
        IEnumerable<AxisSegment> IAxisPrimitive.Segments
        {
            get
            {
                yield return new AxisSegment(((IAxisPrimitive)this).GetPointAt(((IAxisPrimitive)this).Length / 2), ((IAxisPrimitive)this).Length / 2, ((IAxisPrimitive)this).Length);
            }
        }

        /// <summary>
        /// A straight segment has one direction, so the point is ignored and every location gets
        /// the same angle, a quarter turn from the p1-to-p2 direction.
        /// </summary>
        float IAxisPrimitive.GetPerpendicularLineAngleAtPoint(System.Drawing.PointF point)
        {
            return (float)(Geometry.FindAngle(p1, p2) + Math.PI / 2);
        }

        /// <summary>
        /// Distances outside 0..Length, negative ones included, give NaN coordinates rather than
        /// extrapolating.
        /// </summary>
        System.Drawing.PointF IAxisPrimitive.GetPointAt(float distance)
        {
            if (distance >= 0 && distance <= ((IAxisPrimitive)this).Length)
            {
                double angle = Geometry.FindAngle(p1, p2);
                double xcor = distance * Math.Cos(angle), ycor = distance * Math.Sin(angle);
                return new System.Drawing.PointF((float)(p1.X + xcor), (float)(p1.Y + ycor));
            }
            else
            {
                return new System.Drawing.PointF(float.NaN, float.NaN);
            }
        }

        /// <summary>
        /// (-dy, dx) is perpendicular to the segment. Scaled to half the width, it gives the four
        /// corners of the strip around p1 and p2, and their union is the box. Segments shorter than
        /// 0.0001 give Empty.
        /// </summary>
        System.Drawing.RectangleF IAxisPrimitive.CalculateBoundingBox(float width)
        {
            float dx = p1.X - p2.X, dy = p1.Y - p2.Y;
            var offset = new Vector2D(-dy, dx);
            double length = offset.Length();
            if (length < 0.0001)
                return System.Drawing.RectangleF.Empty;
            offset.Mul(width / 2 / length);
            return Geometry.UnionRect(Geometry.UnionRect(Geometry.UnionRect(new System.Drawing.RectangleF(p1 + offset, System.Drawing.Size.Empty), p1 - offset), p2 + offset), p2 - offset);
        }

        /// <summary>
        /// The body of the segment hits within half the axis width or the tolerance, whichever is
        /// larger, while the end radii stay at the tolerance.
        /// </summary>
        bool IAxisPrimitive.HitTest(float width, double x, double y, double tolerance)
        {
            return Segment2DHitTest(p1, p2, x, y, Math.Max(width / 2, tolerance), tolerance, tolerance);
        }
    }
}
