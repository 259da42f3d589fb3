/*
 * Reads an array of points that each carry an integer label, and draws that integer beside each
 * point through the base label-array rendering. points and values are filled in parallel, so the
 * index i passed to RenderAnnotatedPoint selects the label of point i.
 */
using System.Drawing;

namespace WelreVio.Data.ImagePrimitives
{
    internal class LabeledPoint2DArrayPrimitive : SimpleLabelArrayPrimitive
    {
        private int[] values;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "LabeledPoint2DArray" ||
                type.GetRootType().Kind != Garmetra.TypeKind.LIST)
            {
                return false;
            }

            // check if it's an array of pairs:
            if (!string.Equals(type.GetRootType().asListType().ItemsType.Name, "LabeledPoint2D"))
            {
                return false;
            }

            var r = new Garmetra.Reader(data);
            this.pointCount = r.ReadI32();

            // Rejects counts above MaxArraySize before any array is allocated.
            if (this.pointCount > MaxArraySize)
            {
                return false;
            }

            this.points = new PointF[this.pointCount];
            this.values = new int[this.pointCount];
            for (int i = 0; i < this.pointCount; i++)
            {
                // Each record is two floats for X and Y followed by one integer label.
                this.points[i] = new PointF(r.ReadF32(), r.ReadF32());
                this.values[i] = r.ReadI32();
            }
            return true;
        }

        protected override void RenderAnnotatedPoint(Graphics g, SolidBrush brush, Point position, int i)
        {
            PointAnnotationDrawingHelper.DrawIntAnnotation(g, brush, position, this.values[i]);
        }
    }
}
