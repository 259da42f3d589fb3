/*
 * Converts hue, saturation and luminance to an RGB Color. FromHSL clamps and normalizes the inputs
 * and derives the two levels T1 and T2. HSLComponent turns each hue offset into one 0–255 channel.
 */
using System;
using System.Drawing;

namespace TallaRo.Data.Dialogs
{
    static class ColorHelper
    {
        static int Clamp(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        static int HSLComponent(double hp, double t1, double t2)
        {
            // Wraps any offset into [0,1), so -1/3 becomes 2/3.
            hp -= Math.Floor(hp);
            double result;
            if (hp < 1.0 / 6.0)
                result = t1 + (t2 - t1) * hp * 6.0;
            else if (hp < 0.5)
                result = t2;
            else if (hp < 2.0 / 3.0)
                result = t1 + (t2 - t1) * ((2.0 / 3.0) - hp) * 6.0;
            else
                result = t1;
            // Truncates rather than rounds, so 0.5 gives 127.
            return Clamp((int)(result * 255), 0, 255);
        }

        public static Color FromHSL(double hue, double saturation, double luminance)
        {
            // Non-positive luminance returns black whatever the hue and saturation are.
            if (luminance <= 0.0) return Color.FromArgb(0, 0, 0);
            if (saturation <= 0.0)
            {
                // Zero saturation gives a gray equal to luminance times 255.
                int v = Clamp((int)(luminance * 255), 0, 255);
                return Color.FromArgb(v, v, v);
            }
            luminance = Math.Min(1.0, luminance);
            saturation = Math.Min(1.0, saturation);
            // Hue in degrees becomes a fraction of a turn, wrapping 450 to 0.25.
            hue /= 360.0;
            hue -= Math.Floor(hue);
            double T2 = luminance <= 0.5 ? luminance * (1.0 + saturation) : luminance + saturation - luminance * saturation;
            double T1 = 2.0 * luminance - T2;
            // For hue 0, saturation 1 and luminance 0.5, T2 is 1 and T1 is 0. Red is 255, green is
            // 0, and blue wraps to 2/3 and gives 0, which is pure red.
            int IT1 = HSLComponent(hue + 1.0 / 3.0, T1, T2);
            int IT2 = HSLComponent(hue, T1, T2);
            int IT3 = HSLComponent(hue - 1.0 / 3.0, T1, T2);
            return Color.FromArgb(IT1, IT2, IT3);
        }
    }
}
