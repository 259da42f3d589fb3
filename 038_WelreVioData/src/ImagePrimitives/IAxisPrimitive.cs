using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Data.ImagePrimitives {
    /// <summary>
    /// Interface for classes, that implements axis.
    /// </summary>
    internal interface IAxisPrimitive {
        string Name {
            get;
        }

        void Paint(Graphics g, System.Drawing.Pen pen, PreviewTransform t);

        /// <summary>
        /// The total length of axis.
        /// </summary>
        float Length {
            get;

        }

        IEnumerable<AxisSegment> Segments {
            get;
        }

        /// <summary>
        /// Angle of perpendicular line (normal) to the axis.
        /// </summary>
        float GetPerpendicularLineAngleAtPoint(PointF point);

        /// <summary>
        /// distance is measured along the axis from its start, in the same units as Length.
        /// </summary>
        PointF GetPointAt(float distance);

        /// <summary>
        /// Returns bounding box for axis (including the mark with specified width).
        /// </summary>
        RectangleF CalculateBoundingBox(float width);



        /// <summary>
        /// Checks, if specified point hits the axis (including certain tolerance around axis itself).
        /// </summary>
        bool HitTest(float width, double x, double y, double tolerance);
    }
}
