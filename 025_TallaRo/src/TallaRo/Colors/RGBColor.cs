using System;
using System.Drawing;

namespace TallaRo.Colors
{
    public static class RGBColor
    {
        /// <summary>
        /// Mixes <paramref name="amount"/> (0 to 1) of <paramref name="to"/> into
        /// <paramref name="from"/>: 0 gives <paramref name="from"/>, 1 gives <paramref name="to"/>.
        /// </summary>
        public static Color Blend(Color from, Color to, float amount)
        {
            Func<int, int, int> mix = (a, b) => Math.Max(0, Math.Min(255, (int)Math.Round(a + (b - a) * amount)));
            return Color.FromArgb(mix(from.A, to.A), mix(from.R, to.R), mix(from.G, to.G), mix(from.B, to.B));
        }

        /// <summary>
        /// "#RRGGBB"; alpha is dropped.
        /// </summary>
        public static string AsHTMLColor(Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        public static Color FromHTML(string html)
        {
            return ColorTranslator.FromHtml(html);
        }
    }
}
