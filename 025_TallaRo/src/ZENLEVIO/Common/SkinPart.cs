using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// One named element of a <see cref="VisualStylerSkin"/>, read from a Part element:
    /// Name (required), Image (name of an Image element of the skin), Margins ("left,top,right,bottom",
    /// kept unstretched when drawn) and States (frames stacked from top to bottom in
    /// <see cref="SkinPartState"/> order).
    /// </summary>
    internal class SkinPart : ISkinPartRenderer, IDisposable
    {
        public SkinPart(XmlReader reader)
        {
            Name = reader.GetAttribute("Name");
            if (string.IsNullOrEmpty(Name))
            {
                throw new FormatException("Part without a name.");
            }
            ImageFile = reader.GetAttribute("Image");

            string margins = reader.GetAttribute("Margins");
            if (!string.IsNullOrEmpty(margins))
            {
                string[] values = margins.Split(',');
                if (values.Length != 4)
                {
                    throw new FormatException("Margins must have four values.");
                }
                Margins = new System.Windows.Forms.Padding(ParseInt(values[0]), ParseInt(values[1]), ParseInt(values[2]), ParseInt(values[3]));
            }

            string states = reader.GetAttribute("States");
            StateCount = string.IsNullOrEmpty(states) ? 1 : Math.Max(1, ParseInt(states));
        }

        private static int ParseInt(string text)
        {
            return int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public string Name { get; }

        public string ImageFile { get; set; }

        public Image Image { get; set; }

        public System.Windows.Forms.Padding Margins { get; }

        public int StateCount { get; }

        /// <summary>
        /// Draws the frame of <paramref name="state"/> (the last frame when the image has fewer)
        /// into <paramref name="rect"/>: corners at their size, edges and centre stretched.
        /// </summary>
        public void DrawBackground(Graphics g, Rectangle rect, SkinPartState state)
        {
            if (Image == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            int frameHeight = Image.Height / StateCount;
            Rectangle frame = new Rectangle(0, Math.Min((int)state, StateCount - 1) * frameHeight, Image.Width, frameHeight);

            int[] srcX = { frame.Left, frame.Left + Margins.Left, frame.Right - Margins.Right, frame.Right };
            int[] srcY = { frame.Top, frame.Top + Margins.Top, frame.Bottom - Margins.Bottom, frame.Bottom };
            int[] dstX = { rect.Left, rect.Left + Margins.Left, rect.Right - Margins.Right, rect.Right };
            int[] dstY = { rect.Top, rect.Top + Margins.Top, rect.Bottom - Margins.Bottom, rect.Bottom };
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    Rectangle source = Rectangle.FromLTRB(srcX[column], srcY[row], srcX[column + 1], srcY[row + 1]);
                    Rectangle destination = Rectangle.FromLTRB(dstX[column], dstY[row], dstX[column + 1], dstY[row + 1]);
                    if (source.Width > 0 && source.Height > 0 && destination.Width > 0 && destination.Height > 0)
                    {
                        g.DrawImage(Image, destination, source, GraphicsUnit.Pixel);
                    }
                }
            }
        }

        public void Dispose()
        {
            Image?.Dispose();
            Image = null;
        }
    }
}
