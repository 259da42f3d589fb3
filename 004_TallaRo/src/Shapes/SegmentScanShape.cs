/*
 * A fitting shape whose axis is a Segment, with the fixed Name "SegmentScanField" that selects its
 * data type and minimum width. Its painting leaves out the base class's shadow pass and
 * perpendicular markers and draws only the translucent band and the segment with its own pen.
 * Nothing is drawn while the segment is invalid.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Data;

namespace TallaRo.Shapes
{
    [System.ComponentModel.Browsable(true)]
    internal class SegmentScanShape : FittingShape<Segment>
    {
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get { return "SegmentScanField"; }
        }

        /// <summary>
        /// The base constructor calls GetMinimalWidth, which reads the overridden constant Name
        /// before this constructor's body runs.
        /// </summary>
        public SegmentScanShape(IDisplay display)
            : base(display, new Segment(display))
        {
        }

        public override void Paint(PaintEventArgs e)
        {
            if (Hidden)
                return;

            if (Axis.Valid)
            {
                BeginPaint(e);

                using (Pen fieldPen = new Pen(Color.FromArgb(128, this.CurrentColor), this.Width * Display.Scale * Display.CoordinateSystem.Scale / Display.AdditionalAverageScale))
                {
                    fieldPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    Axis.Paint(e, fieldPen);
                }

                Axis.Paint(e);

                EndPaint(e);
            }
        }
    }
}
