/*
 * Turns a serialized Edge1D or Ridge1D value into a point with a magnitude and one named mode for
 * the image preview. LoadData fills the inherited point, the magnitude, and the mode's label and
 * value. GetDetails later formats those fields into one text line.
 */
using System;
using System.Drawing;
using TallaRo.Controls;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class Edge1DPrimitive : Point2DPrimitive
    {
        private string modeName;
        private string selectedModeName;
        private float magnitude;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (string.Equals(type.Name, "Edge1D"))
            {
                BravaRex.Edge1D edge1d = BravaRex.Garmetra.Convert.ToEdge1D((IntPtr)data, true);
                point = new PointF(edge1d.Point.X, edge1d.Point.Y);
                magnitude = edge1d.Magnitude;
                // The two branches differ only in the label, so GetDetails prints either
                // "Transition:" or "Polarity:" followed by the name of the converted enum value.
                modeName = "Transition";
                selectedModeName = edge1d.Transition.ToString();
                return true;
            }

            if (string.Equals(type.Name, "Ridge1D"))
            {
                BravaRex.Ridge1D ridge1d = BravaRex.Garmetra.Convert.ToRidge1D((IntPtr)data, true);
                point = new PointF(ridge1d.Point.X, ridge1d.Point.Y);
                magnitude = ridge1d.Magnitude;
                modeName = "Polarity";
                selectedModeName = ridge1d.Polarity.ToString();
                return true;
            }

            // Any other type name leaves every field untouched and reports failure.
            return false;
        }

        protected override string GetDetails()
        {
            if (HasNoData) return null;
            return String.Format("X:{0:0.000}; Y:{1:0.000}; Magnitude:{2:0.000}; {3}:{4}", point.X, point.Y, magnitude,
                modeName, selectedModeName);
        }
    }
}
