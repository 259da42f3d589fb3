/*
 * A rectangle region whose mask selects either a filled rectangle or an ellipse inside the same
 * rotated box. Loading hands the struct's first field to the rectangle loader and then reads the
 * mask enum. Hit testing and drawing both work in the rectangle's own rotated frame.
 */
using System.Drawing;
using TallaRo;
using TallaRo.Data.Visualization;
using Garmetra;
using BravaRex;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    internal class ShapeRegionDeprecatedPrimitive : RectanglePrimitive
    {
        private RectangularRoiMask mask;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* pointer)
        {
            if (type.Name != "ShapeRegionDeprecated")
            {
                return false;
            }
            // The struct's first field is loaded by the rectangle base from the same pointer, so
            // it must sit at offset 0.
            Garmetra.Type fieldType = type.GetRootType().asStructType().GetFieldType(0);
            if (!base.LoadData(fieldType, pointer))
            {
                return false;
            }
            Reader reader = new Reader(pointer, int.MaxValue);
            // The mask is read as a 32-bit integer only when the Mask field has enum kind; any
            // other kind fails the load.
            TypeKind typeKind = reader.SkipTo(type, "Mask").GetRootType().Kind;
            if (typeKind != TypeKind.ENUM)
            {
                return false;
            }
            mask = (RectangularRoiMask)reader.ReadI32();
            return true;
        }

        protected override string GetDetails()
        {
            // Mask values other than Ellipse are shown as Rectangle.
            return string.Format("{0}; Mask:{1}", base.GetDetails(), (mask == RectangularRoiMask.Ellipse) ? Translator.Tr("Ellipse") : Translator.Tr("Rectangle"));
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
            {
                return RectangleF.Empty;
            }
            // The box is the union of Point and the other three corners after RotatePoint about
            // Point, so it covers the rotated rectangle.
            RectangleF a = Geometry.UnionRect(new RectangleF(base.Point.X, base.Point.Y, 0f, 0f), RotatePoint(base.Point.X + base.Width, base.Point.Y, base.Point));
            RectangleF b = Geometry.UnionRect(a, RotatePoint(base.Point.X, base.Point.Y + base.Height, base.Point));
            return Geometry.UnionRect(b, RotatePoint(base.Point.X + base.Width, base.Point.Y + base.Height, base.Point));
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
            {
                return false;
            }
            // The point is mapped into the rectangle's own frame, where the shape spans 0..Width
            // by 0..Height.
            PointF pointF = PointToRectangleSpace(x, y);
            if (mask != RectangularRoiMask.Ellipse)
            {
                return pointF.X >= (0.0 - tolerance) && pointF.Y >= (0.0 - tolerance) && pointF.X <= ((double)base.Width + tolerance) && pointF.Y <= ((double)base.Height + tolerance);
            }
            // For the ellipse, the tolerance-grown box rejects first. The point is then tested
            // against an ellipse centred in the box with both semi-axes grown by the tolerance.
            // Example: Width 10, Height 4, tolerance 0 and local point (9, 2) give offsets 4 and
            // 0, so 16/25 = 0.64 ≤ 1, a hit.
            if (pointF.X < (0.0 - tolerance) || pointF.Y < (0.0 - tolerance) || pointF.X > ((double)base.Width + tolerance) || pointF.Y > ((double)base.Height + tolerance))
            {
                return false;
            }
            double semiAxisX = (double)base.Width * 0.5;
            double semiAxisY = (double)base.Height * 0.5;
            double offsetX = pointF.X - semiAxisX;
            double offsetY = pointF.Y - semiAxisY;
            semiAxisX += tolerance;
            semiAxisY += tolerance;
            return offsetX * offsetX / (semiAxisX * semiAxisX) + offsetY * offsetY / (semiAxisY * semiAxisY) <= 1.0;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
            {
                return;
            }
            // The matrix moves the origin to the rectangle's preview position and rotates by
            // Angle, so shapes are drawn from (0,0) in the local frame. The original transform is
            // restored in finally, even if drawing throws.
            System.Drawing.Drawing2D.Matrix transform = g.Transform;
            using (System.Drawing.Drawing2D.Matrix matrix = transform.Clone())
            {
                matrix.Translate(t.TransformX(base.Point.X), t.TransformY(base.Point.Y));
                matrix.Rotate(base.Angle);
                g.Transform = matrix;
                try
                {
                    // Fill at alpha 64, under an outline drawn with the color's pen.
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(64, color.Color)))
                    {
                        if (mask == RectangularRoiMask.Rectangle)
                        {
                            g.FillRectangle(brush, 0f, 0f, t.TransformWidth(base.Width), t.TransformWidth(base.Height));
                            g.DrawRectangle(color.Pen, 0f, 0f, t.TransformWidth(base.Width), t.TransformWidth(base.Height));
                        }
                        else
                        {
                            g.FillEllipse(brush, 0f, 0f, t.TransformWidth(base.Width), t.TransformWidth(base.Height));
                            g.DrawEllipse(color.Pen, 0f, 0f, t.TransformWidth(base.Width), t.TransformWidth(base.Height));
                        }
                    }
                }
                finally
                {
                    g.Transform = transform;
                }
            }
        }
    }
}
