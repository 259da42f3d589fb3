/*
 * Represents a rotated ellipse given by center, width, height and an angle in degrees. LoadData
 * computes three values once: the rotated top-left corner (Origin), the semi-major axis a and the
 * two foci. HitTest uses the focal-distance property of an ellipse. Draw rotates the Graphics
 * about Origin and draws an axis-aligned ellipse there, and GetIndexLocation also uses Origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo;
using BravaRex;
using TallaRo.Data.Visualization;
using Matrix = System.Drawing.Drawing2D.Matrix;

namespace WelreVio.Data.ImagePrimitives
{
    internal class Ellipse2DPrimitive : BasePrimitive
    {
        private PointF f1;
        private PointF f2;
        private Ellipse2D ellipse;
        private float a;

        private float Angle { get; set; }
        private float Width { get; set; }
        private float Height { get; set; }
        private PointF Origin { get; set; }
        private PointF Center { get; set; }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Ellipse2D")
            {
                return false;
            }

            this.ellipse = BravaRex.Garmetra.Convert.ToEllipse2D(new IntPtr(data), true);

            this.Center = new PointF(this.ellipse.Center.X, this.ellipse.Center.Y);
            this.Angle = this.ellipse.Angle;
            this.Width = this.ellipse.Width;
            this.Height = this.ellipse.Height;

            float radians = Geometry.DegToRad(this.Angle);

            // Rotating the half-size vector and subtracting it from the center gives the corner
            // that was top-left before rotation. Draw uses this corner as both pivot and drawing
            // origin.
            PointF vectorFromCenter = Geometry.RotatePoint(this.Width / 2f, this.Height / 2f, radians);
            this.Origin = new PointF(this.Center.X - vectorFromCenter.X, this.Center.Y - vectorFromCenter.Y);

            // Given the Width parameter W and the Height parameter H, compute the minor and major axis lengths.
            float majorAxisLength = Math.Max(this.Width, this.Height) / 2f;
            float minorAxisLength = Math.Min(this.Width, this.Height) / 2f;

            // Compute the distance from the center of the ellipse to its foci (say F), using the formula for ellipses.
            float distanceFromCenterToFoci = (float)Math.Sqrt(majorAxisLength * majorAxisLength - minorAxisLength * minorAxisLength);

            // Compute foci coordinates in the local coordinate system of the ellipse.
            this.a = majorAxisLength;
            PointF f1Local, f2Local;
            // The foci sit at distance a minus c from each end of the major axis, measured in the
            // ellipse's own frame, whose origin is that corner. For width 10 and height 6, a is 5,
            // c is 4 and the offset is 1, so the local foci are (1,3) and (9,3). When width equals
            // height, c is 0 and both foci meet at the center.
            float offset = majorAxisLength - distanceFromCenterToFoci;
            if (this.Width > this.Height)
            {
                 f1Local = new PointF(offset, this.Height / 2f);
                 f2Local = new PointF(this.Width - offset, this.Height / 2f);
            }
            else
            {
                 f1Local = new PointF(this.Width / 2f, offset);
                 f2Local = new PointF(this.Width / 2f, this.Height - offset);
            }

            PointF f1RotatedOffset = Geometry.RotatePoint(f1Local.X, f1Local.Y, radians);
            PointF f2RotatedOffset = Geometry.RotatePoint(f2Local.X, f2Local.Y, radians);

            // Rotating the local foci by the same angle and adding Origin moves them into image
            // coordinates.
            this.f1 = f1RotatedOffset.Add(this.Origin);
            this.f2 = f2RotatedOffset.Add(this.Origin);

            return true;
        }

        protected override RectangleF ComputeBoundingBox()
        {
            Ellipse2D ellipse = this.ellipse;
            Rectangle2D boundingRect = new Rectangle2D();
            BravaRexKit.AVL.EllipseBoundingRectangle_FixedAngle(ellipse, 0f, out boundingRect);

            // Copies the library rectangle into a RectangleF field by field.
            return new RectangleF(boundingRect.X, boundingRect.Y, boundingRect.Width, boundingRect.Height);
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return t.Transform(this.Origin);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            PointF point = new PointF((float)x, (float)y);
            double d1 = Geometry.PointToPointDistance(point, this.f1);
            double d2 = Geometry.PointToPointDistance(point, this.f2);

            // For any point on an ellipse, the distances to the two foci sum to 2a. A point hits
            // when its sum is within tolerance of 2a. In the 10 by 6 example, the local point
            // (0,3) gives 1 + 9 = 10 = 2a and hits.
            return Math.Abs(d1 + d2 - 2 * this.a) < tolerance;
        }

        protected override string GetDetails()
        {
            return string.Format("Center X:{0:0.000}; Center Y:{1:0.000}; " +
                "Width:{2:0.000}; Height:{3:0.000}; Angle:{4:0.000}", this.Center.X, this.Center.Y, this.Width,
                    this.Height, this.Angle);
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (this.HasNoData)
            {
                return;
            }

            Point originTransformed = t.Transform(this.Origin);
            // Saves the current transform so the rotation can be undone after drawing.
            Matrix state = g.Transform;
            float width = t.TransformWidth(this.Width);
            float height = t.TransformWidth(this.Height);

            // Translating, rotating and translating back rotates about the transformed Origin.
            // RotateTransform takes degrees, so Angle is used as stored, unlike the radians used
            // in LoadData.
            g.TranslateTransform(originTransformed.X, originTransformed.Y);
            g.RotateTransform(this.Angle);
            g.TranslateTransform(-originTransformed.X, -originTransformed.Y);
            g.DrawEllipse(color.Pen, originTransformed.X, originTransformed.Y, width, height);
            g.Transform = state;
        }
    }
}
