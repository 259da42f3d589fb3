/*
 * Shows only the size of an image. LoadData reads width and height, and the primitive is drawn as
 * a filled, outlined rectangle of that size at the transform's translation. It reports itself as
 * image-like.
 */
using System.Drawing;
using TallaRo.Data.Visualization;

namespace WelreVio.Data.ImagePrimitives
{
    internal class ImageFormatPrimitive : BasePrimitive
    {
        private int width;
        private int height;

        public override PrimitiveMode Mode => PrimitiveMode.ImageLike;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "ImageFormat")
            {
                return false;
            }

            var r = new Garmetra.Reader(data);

            // Width is read before height, in stream order.
            this.width = r.ReadI32();
            this.height = r.ReadI32();
            return true;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            // Anchors the index at the transformed bottom-right corner (width, height) rather than
            // at the origin.
            return new Point(t.TransformX(this.width), t.TransformY(this.height));
        }

        protected override string GetDetails()
        {
            return string.Format("Width:{0}; Height:{1}", width, height);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (this.HasNoData)
            {
                return RectangleF.Empty;
            }

            return new RectangleF(0, 0, width, height);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (this.HasNoData)
            {
                return false;
            }

            // Uses strict comparisons with a tolerance margin on every side. With width 100 and
            // tolerance 1, x must lie strictly between -1 and 101.
            return x > -tolerance && y > -tolerance && x < this.width + tolerance && y < this.height + tolerance;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (this.HasNoData)
            {
                return;
            }

            // Starts at t.Translation and uses the transformed sizes as the rectangle's extent.
            var rectangle = new Rectangle(t.Translation, new Size(t.TransformWidth(this.width), t.TransformWidth(this.height)));

            Color shapeBackgroundColor = color.ShapeBackgroundColor;
            // Halves each color channel while keeping alpha, so (200,100,50) becomes (100,50,25)
            // and the fill is darker than the shape background.
            shapeBackgroundColor = Color.FromArgb(shapeBackgroundColor.A,
                shapeBackgroundColor.R / 2,
                shapeBackgroundColor.G / 2,
                shapeBackgroundColor.B / 2);

            using (SolidBrush backgroundBrush = new SolidBrush(shapeBackgroundColor))
            {
                g.FillRectangle(backgroundBrush, rectangle);
            }

            g.DrawRectangle(color.Pen, rectangle);
        }
    }
}
