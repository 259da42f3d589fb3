/*
 * Draws a box outline as a dashed stroke over a solid shadow stroke, using two pens copied from
 * the display's pens and released in Dispose.
 */
using System.Drawing;
using System;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Shapes;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class DashedBox : Box, IDisposable
    {
        private readonly Pen shadowPen;
        private readonly Pen linePen;

        /// <summary>
        /// The pens are new objects built from the display pens' color and width, so this box owns
        /// them and must dispose them.
        /// </summary>
        public DashedBox(IDisplay display) : base(display)
        {
            shadowPen = new Pen(Display.ShadowPen.Color, Display.ShadowPen.Width);
            linePen = new Pen(Display.ShapePen.Color, Display.ShapePen.Width);
            // Dash and gap are each four units long; System.Drawing scales these lengths by the
            // pen width.
            linePen.DashPattern = new float[] { 4, 4 };
            this.Brush = null;
        }

        public override void Paint(PaintEventArgs e, WelreVio.Data.CoordinateSystemResource system)
        {
            // The shadow pass comes first so the dashed pass is painted on top of it.
            base.Paint(e, shadowPen, system);
            base.Paint(e, linePen, system);
        }

        public void Dispose()
        {
            shadowPen.Dispose();
            linePen.Dispose();
        }
    }
}
