/*
 * Orders colors for display by hue, then saturation, then brightness. Each key decides the order
 * only when the two values differ by more than that key's tolerance. Otherwise the comparison
 * falls through to the next key, and 0 is returned when all three are close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TallaRo.Data.Dialogs
{
    class ColorComparer : IComparer<Color>
    {
        public int Compare(Color x, Color y)
        {
            // GetHue returns degrees from 0 to 360, so this tolerance is a fiftieth of one degree.
            const double hueEps = 1.0 / 50.0;
            const double saturationEps = 0.25;
            const double brightnessEps = 0.01;
            const double saturationMin = 0.15;

            float colorSaturationX = x.GetSaturation();
            float colorSaturationY = y.GetSaturation();
            float colorHueX;
            float colorHueY;

            // Hue is used only when both colors are saturated enough. Grays and near-grays go
            // straight to saturation, so 0.10 against 0.90 returns -1 at the next check.
            if ((colorSaturationX > saturationMin) && (colorSaturationY > saturationMin))
            {
                colorHueX = x.GetHue();
                colorHueY = y.GetHue();

                if (Math.Abs(colorHueX - colorHueY) > hueEps)
                {
                    if (colorHueX < colorHueY) return -1;
                    return 1;
                }
            }

            if (Math.Abs(colorSaturationX - colorSaturationY) > saturationEps)
            {
                if (colorSaturationX < colorSaturationY) return -1;
                return 1;
            }

            float colorBrightnessX = x.GetBrightness();
            float colorBrightnessY = y.GetBrightness();

            // Brightness breaks ties between colors whose hue and saturation fall within
            // tolerance, such as two shades of the same gray.
            if (Math.Abs(colorBrightnessX - colorBrightnessY) > brightnessEps)
            {
                if (colorBrightnessX < colorBrightnessY) return -1;
                return 1;
            }

            return 0;
        }
    }
}
