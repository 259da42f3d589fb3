/*
 * Paints the base rectangle twice with the same coordinate system: first with a shadow pen 4 units
 * wide, then with a foreground pen 2 units wide on top. Both widths are scaled by the relative
 * DPI, so a band of shadow color shows on each side of the colored line. Each pen is disposed
 * right after its pass.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls.Shapes
{
    /// <summary>
    /// Rectangle with contrast line, so it's visible on the bitmaps with arbitrary color.
    /// </summary>
    public class ColorRectangle : TallaRo.Shapes.Rectangle
    {
        public Color Color { get; set; }

        public Color ShadowColor { get; set; }

        public ColorRectangle(IDisplay display, Color color, Color shadowColor)
            : base(display)
        {
            Color = color;
            ShadowColor = shadowColor;
        }

        public override void Paint(PaintEventArgs e, WelreVio.Data.CoordinateSystemResource system)
        {
            using (var shadowPen = new Pen(ShadowColor, 4 * TallaRo.Controls.HighDPIHelper.RelativeDPI))
            {
                Paint(e, shadowPen, system);
            }
            using (var foregroundPen = new Pen(Color, 2 * TallaRo.Controls.HighDPIHelper.RelativeDPI))
            {
                Paint(e, foregroundPen, system);
            }
        }
    }
}
