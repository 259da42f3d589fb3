/*
 * Shows an OCR result as its box, drawn by the rectangle base class. The recognized text appears
 * in a gray box placed below the rectangle and follows its rotation.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data.Visualization;
using BravaRex;

namespace WelreVio.Data.ImagePrimitives
{
    internal class OcrResultPrimitive : RectanglePrimitive
    {
        private string value;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "OcrResult")
            {
                return false;
            }

            OcrResult result = BravaRex.Garmetra.Convert.ToOcrResult(new System.IntPtr(data), true);

            // The base class owns the box; this class only adds the text.
            this.SetRectangle(result.Box);

            this.value = result.Value;
            return true;
        }

        protected override string GetDetails()
        {
            return base.GetDetails() + "; Value: " + this.value;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            base.Draw(g, color, t);

            // A 12-point Consolas font is created and disposed on every draw.
            using (var valueFont = new Font("Consolas", 12.0f, FontStyle.Regular))
            {
                var valueSize = TextRenderer.MeasureText(g, this.value, valueFont);

                Point valuePosition = t.Transform(this.Point);

                // The offset is the transformed box height plus two thirds of the text height.
                // With SIN 0 and COS 1, the text center moves down by the offset and right by half
                // the text width from the transformed Point.
                int offset = t.TransformWidth(this.Height) + 2 * valueSize.Height / 3;
                int halfWidth = valueSize.Width / 2;
                float toSinus = offset * SIN;
                float toCosinus = offset * COS;
                float over = halfWidth * COS;
                float side = halfWidth * SIN;
                valuePosition.X -= (int)(toSinus - over);
                valuePosition.Y += (int)(toCosinus + side);

                // Pads the text by 2 pixels on each side horizontally and 1 pixel vertically.
                Rectangle valueRectangle = new Rectangle(
                    valuePosition.X - valueSize.Width / 2 - 2,
                    valuePosition.Y - valueSize.Height / 2 - 1,
                    valueSize.Width + 2 * 2,
                    valueSize.Height + 2 * 1
                );

                using (var backgroundBrush = new SolidBrush(Color.FromArgb(160, Color.Gray)))
                {
                    g.FillRectangle(backgroundBrush, valueRectangle);
                }

                // Preserving clipping and the translate transform keeps the text aligned with the
                // background rectangle drawn through the same Graphics.
                var flags = TextFormatFlags.HorizontalCenter |
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping |
                            TextFormatFlags.PreserveGraphicsTranslateTransform;

                TextRenderer.DrawText(g, this.value, valueFont, Rectangle.Round(valueRectangle), Color.Black, flags);
            }
        }
    }
}
