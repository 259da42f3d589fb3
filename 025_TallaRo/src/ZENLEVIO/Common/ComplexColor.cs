using System;
using System.Drawing;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// One colour held in the RGB, HSV, CMYK and YUV models. Setting one model recomputes the
    /// others from it, and the model set keeps its own values (a grey set through HSV keeps its
    /// hue).
    /// </summary>
    public class ComplexColor
    {
        private Color rgb;
        private HSVColor hsv;
        private CMYKColor cmyk;
        private YUVColor yuv;

        public ComplexColor(Color color)
        {
            RGB = color;
        }

        public ComplexColor(HSVColor color)
        {
            HSV = color;
        }

        public Color RGB
        {
            get { return rgb; }
            set
            {
                rgb = value;
                hsv = RGBToHsv(value);
                cmyk = RGBToCMYK(value);
                yuv = RGBToYUV(value);
            }
        }

        public HSVColor HSV
        {
            get { return hsv; }
            set
            {
                rgb = HSVToRGB(value);
                hsv = value;
                cmyk = RGBToCMYK(rgb);
                yuv = RGBToYUV(rgb);
            }
        }

        public CMYKColor CMYK
        {
            get { return cmyk; }
            set
            {
                rgb = CMYKToRGB(value);
                hsv = RGBToHsv(rgb);
                cmyk = value;
                yuv = RGBToYUV(rgb);
            }
        }

        public YUVColor YUV
        {
            get { return yuv; }
            set
            {
                rgb = YUVToRGB(value);
                hsv = RGBToHsv(rgb);
                cmyk = RGBToCMYK(rgb);
                yuv = value;
            }
        }

        private static int ToByte(float fraction)
        {
            return Math.Max(0, Math.Min(255, (int)Math.Round(fraction * 255, MidpointRounding.AwayFromZero)));
        }

        public static HSVColor RGBToHsv(Color color)
        {
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            float max = Math.Max(r, Math.Max(g, b));
            float min = Math.Min(r, Math.Min(g, b));
            float delta = max - min;
            float h = 0;
            if (delta > 0)
            {
                if (max == r)
                    h = 60 * ((g - b) / delta);
                else if (max == g)
                    h = 60 * ((b - r) / delta + 2);
                else
                    h = 60 * ((r - g) / delta + 4);
                if (h < 0)
                    h += 360;
            }
            return new HSVColor(h, max == 0 ? 0 : delta / max, max);
        }

        public static Color HSVToRGB(HSVColor color)
        {
            int red = 0, green = 0, blue = 0;
            HSVToRGB(color.H, color.S, color.V, ref red, ref green, ref blue);
            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Hue in degrees (wrapped into 0 to 360), saturation and value from 0 to 1; channels come
        /// out from 0 to 255.
        /// </summary>
        public static void HSVToRGB(float h, float s, float v, ref int red, ref int green, ref int blue)
        {
            h = ((h % 360) + 360) % 360;
            float c = v * s;
            float x = c * (1 - Math.Abs((h / 60) % 2 - 1));
            float m = v - c;
            float r, g, b;
            switch ((int)(h / 60))
            {
                case 0: r = c; g = x; b = 0; break;
                case 1: r = x; g = c; b = 0; break;
                case 2: r = 0; g = c; b = x; break;
                case 3: r = 0; g = x; b = c; break;
                case 4: r = x; g = 0; b = c; break;
                default: r = c; g = 0; b = x; break;
            }
            red = ToByte(r + m);
            green = ToByte(g + m);
            blue = ToByte(b + m);
        }

        public static CMYKColor RGBToCMYK(Color color)
        {
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            float k = 1 - Math.Max(r, Math.Max(g, b));
            if (k >= 1)
                return new CMYKColor(0, 0, 0, 1);
            return new CMYKColor((1 - r - k) / (1 - k), (1 - g - k) / (1 - k), (1 - b - k) / (1 - k), k);
        }

        public static Color CMYKToRGB(CMYKColor color)
        {
            return Color.FromArgb(ToByte((1 - color.C) * (1 - color.K)), ToByte((1 - color.M) * (1 - color.K)), ToByte((1 - color.Y) * (1 - color.K)));
        }

        public static YUVColor RGBToYUV(Color color)
        {
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            float y = 0.299f * r + 0.587f * g + 0.114f * b;
            return new YUVColor(y, 0.492f * (b - y), 0.877f * (r - y));
        }

        public static Color YUVToRGB(YUVColor color)
        {
            float r = color.Y + color.V / 0.877f;
            float b = color.Y + color.U / 0.492f;
            float g = (color.Y - 0.299f * r - 0.114f * b) / 0.587f;
            return Color.FromArgb(ToByte(r), ToByte(g), ToByte(b));
        }
    }
}
