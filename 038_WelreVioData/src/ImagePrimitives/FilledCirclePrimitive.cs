/*
 * Draws a circle as a disc filled with the shape background colour and outlined with the shape
 * pen, and counts any point inside the disc as a hit.
 */
using System.Drawing;

using TallaRo.Controls;
using TallaRo.Data.Visualization;

using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class FilledCirclePrimitive : CirclePrimitive
    {
        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData) return false;
            double dx = center.X - x;
            double dy = center.Y - y;
            // Tolerance is ignored; the squared distance is compared with the squared radius,
            // which avoids a square root. With centre (0,0), radius 2 and point (1,1), 2 ≤ 4 is a
            // hit.
            return dx*dx + dy*dy <= radius*radius;
        }

        /// <summary>
        /// Draws the circle.
        /// </summary>
        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData) return;
            RectangleF circleRect = GetCircleRect(t);
            using (SolidBrush brush = new SolidBrush(color.ShapeBackgroundColor))
            {
                g.FillEllipse(brush, circleRect);
            }
            // A zero-size rectangle gets no outline.
            if (circleRect.Width > 0 && circleRect.Height > 0)
                g.DrawEllipse(color.Pen, circleRect);
        }
    }
}
