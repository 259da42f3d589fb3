/*
 * Shows a pass or fail flag as a thick frame around the whole visible area: lime for pass, red for
 * fail. It has no location, bounding box or hit area.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo.Data.Visualization;

namespace WelreVio.Data.ImagePrimitives
{
    internal class PassFailStatusPrimitive : BasePrimitive
    {
        private bool value;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "PassFailStatus")
            {
                return false;
            }

            var r = new Garmetra.Reader(data);
            // The value is decoded generically through the type and then read as a boolean.
            var x = type.ReadDataFromBinary(r);

            this.value = x.asBool().Value;
            return true;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            // PassFail does not have indexed location.
            return Point.Empty;
        }

        protected override string GetDetails()
        {
            return string.Format("PassFailResult {0}", this.value);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            // PassFail does not have bounding box.
            return RectangleF.Empty;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            return false;
        }

        private void Draw(Graphics graphics, Pen pen, PreviewTransform t)
        {
            Matrix state = graphics.Transform;
            // Resetting the transform draws the frame in device coordinates around the clip
            // bounds, whatever the zoom or scroll. The saved transform is restored afterwards.
            graphics.ResetTransform();
            using (Pen p = new Pen(this.value ? Color.Lime : Color.Red, 20))
            {
                graphics.DrawRectangle(p, Rectangle.Round(graphics.ClipBounds));
            }

            graphics.Transform = state;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            this.Draw(g, color.Pen, t);
        }
    }
}
