/*
 * Reads a single point with an integer label: two floats for X and Y, then the integer. It draws
 * that integer as the point's annotation through the base label rendering, and the details text
 * shows all three values.
 */
using System.Drawing;

namespace WelreVio.Data.ImagePrimitives
{
    internal class LabeledPoint2DPrimitive : SimpleLabelPrimitive
    {
        private int value;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "LabeledPoint2D")
            {
                return false;
            }

            var r = new Garmetra.Reader(data);

            this.point = new PointF(r.ReadF32(), r.ReadF32());
            this.value = r.ReadI32();

            return true;
        }

        protected override string GetDetails()
        {
            return string.Format("X:{0:0.000}; Y:{1:0.000}; Value: {2}", this.point.X, this.point.Y, this.value);
        }

        protected override void RenderAnnotatedPoint(Graphics g, SolidBrush brush, Point position)
        {
            PointAnnotationDrawingHelper.DrawIntAnnotation(g, brush, position, this.value);
        }
    }
}
