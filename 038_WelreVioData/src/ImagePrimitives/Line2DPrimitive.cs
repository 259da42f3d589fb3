/*
 * Draws an unbounded straight line A·x + B·y + C = 0, whose three coefficients are read as floats.
 * GetLinePoints clips the line to the visible area in image coordinates, and both Draw and
 * GetIndexLocation use the two end points it returns. HitTest measures the point-to-line distance
 * directly.
 */
using System.Drawing;
using TallaRo.Data.Visualization;
using TallaRo.Controls;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class Line2DPrimitive : BasePrimitive
    {
        private float A;
        private float B;
        private float C;

        protected unsafe override bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Line2D") return false;
            Garmetra.Reader reader = new Garmetra.Reader(data, int.MaxValue);
            A = reader.ReadF32();
            B = reader.ReadF32();
            C = reader.ReadF32();
            return true;
        }

        protected override string GetDetails()
        {
            return string.Format("A:{0:0.000}; B:{1:0.000}; C:{2:0.000}", A, B, C);
        }
        
        protected override RectangleF ComputeBoundingBox()
        {
            // An unbounded line has no finite extent, so the box is empty.
            return RectangleF.Empty;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            PointF p1, p2;
            if (GetLinePoints(clip, t, out p1, out p2))
                return t.Transform(p1);
            else return Point.Empty;
        }

        private bool GetLinePoints(RectangleF clip, PreviewTransform t, out PointF p1, out PointF p2)
        {
            // When A and B are both within 0.000001 of zero, the equation describes no line. No
            // end points are produced, so nothing is drawn and the index location is the origin.
            if (A < 0.000001 && A > -0.000001 && B < 0.000001 && B > -0.000001)
            {
                p1 = p2 = PointF.Empty;
                return false;
            }
            // The clip edges are reverse-transformed into image coordinates and widened by one
            // unit on every side, so the computed ends fall just outside the view.
            float topLimit = t.ReverseTransformY(clip.Top) - 1;
            float bottomLimit = t.ReverseTransformY(clip.Bottom) + 1;
            float leftLimit = t.ReverseTransformX(clip.Left) - 1;
            float rightLimit = t.ReverseTransformX(clip.Right) + 1;

            // Near-vertical case: with B about zero, x = −C/A for every y.
            if (B < 0.000001 && B > -0.000001)
            {
                p1 = new PointF(-C / A, topLimit);
                p2 = new PointF(p1.X, bottomLimit);
            }
            else
            {
                if (A > 0.000001 || A < -0.000001)
                {
                    // A line steeper than 45 degrees is solved for x at the top and bottom limits;
                    // otherwise it is solved for y at the left and right limits. This always
                    // divides by the larger coefficient. For A = 2, B = 1, C = 0 the ratio is 2,
                    // so x = −y/2 at each limit.
                    if (System.Math.Abs(A / B) > 1)
                    {
                        p1 = new PointF(-((B * topLimit + C) / A), topLimit);
                        p2 = new PointF(-((B * bottomLimit + C) / A), bottomLimit);
                    }
                    else
                    {
                        p1 = new PointF(leftLimit, -((A * leftLimit + C) / B));
                        p2 = new PointF(rightLimit, -((A * rightLimit + C) / B));
                    }
                }
                else
                {
                    p1 = new PointF(leftLimit, -((A * leftLimit + C) / B));
                    p2 = new PointF(rightLimit, -((A * rightLimit + C) / B));
                }
            }
            return true;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData) return false;
            double denominatorSquared = A*A + B*B;
            // The distance from (x, y) to the line is |A·x + B·y + C| / √(A² + B²); squaring both
            // sides avoids the root. For A = 3, B = 4, C = 0 and point (1, 1) the distance is 7/5
            // = 1.4, so tolerance 2 gives 49 ≤ 100, a hit.
            if (denominatorSquared <= double.Epsilon)
                return false;
            double distanceCoeff = A * x + B * y + C;
            return distanceCoeff*distanceCoeff <= tolerance*tolerance*denominatorSquared;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData) return;
            PointF p1, p2;
            // The Graphics clip bounds are passed in, and GetLinePoints reverse-transforms them
            // before clipping.
            if (GetLinePoints(g.VisibleClipBounds, t, out p1, out p2))
                g.DrawLine(color.Pen, t.Transform(p1), t.Transform(p2));
        }
    }
}
