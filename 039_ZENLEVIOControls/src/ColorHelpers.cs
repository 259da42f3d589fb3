/*
 * Extension methods that derive a new color from an existing one by offsetting, mixing, scaling or
 * fading it. Every channel or alpha value is clamped into 0–255 before Color.FromArgb is called.
 * Add, Blend and Scale use the three-argument FromArgb, so their results are opaque whatever the
 * source alpha was.
 */
using System;
using System.Drawing;
using System.Linq;

namespace ZENLEVIO.Controls
{
    public static class ColorHelpers
    {
        /// <summary>
        /// Adds a signed offset to each channel and clamps the result, so R 250 plus 10 gives 255
        /// and G 5 minus 20 gives 0.
        /// </summary>
        public static Color Add(this Color source, int r, int g, int b)
        {
            return Color.FromArgb(
                Math.Min(255, Math.Max(0, source.R + r)),
                Math.Min(255, Math.Max(0, source.G + g)),
                Math.Min(255, Math.Max(0, source.B + b)));
        }


        /// <summary>
        /// The scale is clamped to [0,1] and weights the first color. For example, 0.25 with first
        /// R 200 and second R 100 gives (int)(50 + 75) = 125.
        /// </summary>
        public static Color Blend(this Color first, Color second, float scale)
        {
            scale = Math.Max(0.0f, Math.Min(1.0f, scale));

            return Color.FromArgb(
                Math.Min(255, Math.Max(0, (int)(scale * first.R + (1.0 - scale) * second.R))),
                Math.Min(255, Math.Max(0, (int)(scale * first.G + (1.0 - scale) * second.G))),
                Math.Min(255, Math.Max(0, (int)(scale * first.B + (1.0 - scale) * second.B))));
        }

        /// <summary>
        /// The same color made the given percent transparent: 0 is opaque, 100 is invisible.
        /// </summary>
        public static Color SetTransparency(this Color color, int percent)
        {
            // The percent is clamped to 0–100 before it becomes alpha, so 40 gives 255 * 60 / 100
            // = 153. The RGB of the color is kept.
            return Color.FromArgb(255 * (100 - Math.Max(0, Math.Min(100, percent))) / 100, color);
        }

        /// <summary>
        /// Each channel is multiplied and clamped before the int cast, so scale 1.5 on R 200 gives
        /// 255.
        /// </summary>
        public static Color Scale(this Color knownColor, float scale)
        {
            return System.Drawing.Color.FromArgb(
                (int)Math.Min(255, Math.Max(0, scale * knownColor.R)),
                (int)Math.Min(255, Math.Max(0, scale * knownColor.G)),
                (int)Math.Min(255, Math.Max(0, scale * knownColor.B)));
        }

    }
}
