/*
 * A placeholder shape with no geometry. It is always empty, has an empty bounding box, is never in
 * any rectangle and lies infinitely far from every point. Painting, unmapping and importing do
 * nothing, and Export returns null, so callers serializing it receive no data.
 */
using System.Collections.Generic;
using Garmetra;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Data;

namespace TallaRo.Shapes
{
    internal class NilShape : Shape
    {
        public override string Name
        {
            get { return "NilShape"; }
        }

        public override bool CanSnapToAngle
        {
            get { return false; }
        }

        public override bool IsEmpty
        {
            get { return true; }
        }

        public NilShape(IDisplay display)
            : base(display)
        {
        }

        public override RectangleF GetBoundingBox()
        {
            return RectangleF.Empty;
        }

        public override bool IsInRect(RectangleF viewRect)
        {
            return false;
        }

        public override float GetPointDistance(PointF location)
        {
            // An infinite distance fails any "distance below tolerance" test, so this shape is
            // never hit.
            return float.PositiveInfinity;
        }

        public override void Paint(PaintEventArgs e)
        {
        }

        public override void Paint(PaintEventArgs e, Pen pen)
        {
        }

        public override void Unmap(ICollection<PointF> points)
        {
        }

        public override void Import(Garmetra.Data data)
        {
        }

        public override Garmetra.Data Export()
        {
            return null;
        }

        public override string ToString()
        {
            return "NilShape";
        }
    }
}
