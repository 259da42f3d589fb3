/*
 * Reads a list of integer locations into the point array of its base class. It first checks that
 * the type is named LocationArray and is a list of Location items. It then reads a 32-bit count,
 * followed by one X, Y pair of 32-bit integers per item.
 */
using System;
using System.Drawing;
using TallaRo.Controls;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class LocationArrayPrimitive : Point2DArrayPrimitive
    {
        protected unsafe override bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "LocationArray") return false;
            if (type.GetRootType().Kind != Garmetra.TypeKind.LIST) return false;
            if (! String.Equals(type.GetRootType().asListType().ItemsType.Name, "Location")) return false;
            Garmetra.Reader reader = new Garmetra.Reader(data, int.MaxValue);
            int count = reader.ReadI32();
            // Counts above MaxArraySize are rejected before the array is allocated.
            if (count > MaxArraySize) return false;
            points = new PointF[count];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new PointF(reader.ReadI32(), reader.ReadI32());
            }
            return true;
        }

        public override string GetInfo()
        {
            // Shows the element count in brackets, or [0] when nothing is loaded.
            return  string.Format("[{0}]", points == null ? 0 : points.Length);
        }
    }
}
