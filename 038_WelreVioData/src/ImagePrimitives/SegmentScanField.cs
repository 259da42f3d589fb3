/*
 * Draws a scan field around a segment axis: first a half-transparent band as wide as the field
 * along the axis, then the axis itself with its arrow on top.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo.Data.Visualization;

namespace WelreVio.Data.ImagePrimitives
{
    internal class SegmentScanField : FittingFieldPrimitive<Segment2DPrimitive>
    {
        protected override string Name => "SegmentScanField";

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            using (var pen = new Pen(Color.FromArgb(128, color.Color), t.TransformWidth(Width)))
            {
                pen.LineJoin = LineJoin.Round;
                ((IAxisPrimitive)Axis).Paint(g, pen, t);
            }
            Axis.DrawPrimitive(g, color, t);
        }
    }
}
