/*
 * Reads a Location value as two 32-bit integers, X then Y, into the inherited point and shows it
 * as X and Y with three decimals.
 */
using System.Drawing;
using TallaRo.Controls;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class LocationPrimitive : Point2DPrimitive
    {
        protected unsafe override bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Location") return false;
            Garmetra.Reader reader = new Garmetra.Reader(data, int.MaxValue);
            point = new PointF(reader.ReadI32(), reader.ReadI32());
            return true;
        }

        protected override string GetDetails()
        {
            return string.Format("X:{0:0.000}; Y:{1:0.000}", point.X, point.Y);
        }
    }
}
