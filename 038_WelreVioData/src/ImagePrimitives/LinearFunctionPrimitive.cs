/*
 * Draws the graph of y = A·x + C, with both coefficients read as floats, as an unbounded line. B
 * is fixed at −1 so the function fits the general form A·x + B·y + C = 0. This lets GetLinePoints
 * and HitTest use the same clipping and distance formulas as a general line.
 */
using System.Drawing;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class LinearFunctionPrimitive : BasePrimitive
    {
        private float A;
        private float C;

        protected unsafe override bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "LinearFunction") return false;
            Garmetra.Reader reader = new Garmetra.Reader(data, int.MaxValue);
            A = reader.ReadF32();
            C = reader.ReadF32();
            return true;
        }

        protected override string GetDetails()
        {
            return string.Format("A:{0:0.000}; C:{1:0.000}", A, C);
        }

        /// <summary>
        /// B is never read from data. With B = −1, A·x − y + C = 0 rearranges to y = A·x + C.
        /// </summary>
        private float B = -1;

        protected override RectangleF ComputeBoundingBox()
        {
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
            if (A < 0.000001 && A > -0.000001 && B < 0.000001 && B > -0.000001)
            {
                p1 = p2 = PointF.Empty;
                return false;
            }
            // The clip rectangle is reverse-transformed into image coordinates and padded by one
            // unit per side, so the computed ends lie just beyond the visible area.
            float topLimit = t.ReverseTransformY(clip.Top) - 1;
            float bottomLimit = t.ReverseTransformY(clip.Bottom) + 1;
            float leftLimit = t.ReverseTransformX(clip.Left) - 1;
            float rightLimit = t.ReverseTransformX(clip.Right) + 1;

            if (B < 0.000001 && B > -0.000001)
            {
                p1 = new PointF(-C / A, topLimit);
                p2 = new PointF(p1.X, bottomLimit);
            }
            else
            {
                if (A > 0.000001 || A < -0.000001)
                {
                    // With B = −1 the steepness test reduces to |A| > 1. For A = 2 and C = 1 the
                    // line is steep, so x = (y − 1)/2 is solved at the top and bottom limits. For
                    // A = 0.5 it is flat, so y = 0.5·x + 1 is solved at the left and right limits.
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
            // With B = −1 the denominator A² + 1 is at least 1, so the distance check |A·x − y +
            // C| ≤ tolerance·√(A² + 1) always runs. For A = 0 and C = 0 it reduces to |y| ≤
            // tolerance.
            double denominatorSquared = A*A + B*B;
            if (denominatorSquared <= double.Epsilon)
                return false;
            double distanceCoeff = A * x + B * y + C;
            return distanceCoeff*distanceCoeff <= tolerance*tolerance*denominatorSquared;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData) return;
            PointF p1, p2;
            if (GetLinePoints(g.VisibleClipBounds, t, out p1, out p2))
                g.DrawLine(color.Pen, t.Transform(p1), t.Transform(p2));
        }
    }
}
