using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Controls
{
    /// <summary>
    /// Scales pixel sizes and images designed for 96 DPI to the DPI of the screen.
    /// </summary>
    public static class HighDPIHelper
    {
        private static float? relativeDPI;

        /// <summary>
        /// Screen DPI divided by 96, read once.
        /// </summary>
        public static float RelativeDPI
        {
            get
            {
                if (relativeDPI == null)
                {
                    using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        relativeDPI = graphics.DpiX / 96f;
                    }
                }
                return relativeDPI.Value;
            }
        }

        /// <summary>
        /// Scales the distance of <paramref name="value"/> from <paramref name="origin"/> by
        /// <paramref name="factor"/> (RelativeDPI when null); halves round away from zero.
        /// </summary>
        public static int Rescale(int value, float? factor = null, int origin = 0)
        {
            return origin + (int)Math.Round((value - origin) * (factor ?? RelativeDPI), MidpointRounding.AwayFromZero);
        }

        public static float Rescale(float value)
        {
            return value * RelativeDPI;
        }

        public static float[] Rescale(float[] values)
        {
            return values.Select(Rescale).ToArray();
        }

        public static Size Rescale(Size size)
        {
            return new Size(Rescale(size.Width), Rescale(size.Height));
        }

        public static Point Rescale(Point point)
        {
            return new Point(Rescale(point.X), Rescale(point.Y));
        }

        public static PointF Rescale(PointF point)
        {
            return new PointF(Rescale(point.X), Rescale(point.Y));
        }

        public static Rectangle Rescale(Rectangle rectangle)
        {
            return new Rectangle(Rescale(rectangle.Location), Rescale(rectangle.Size));
        }

        public static Rectangle Rescale(Rectangle rectangle, float factor)
        {
            return new Rectangle(Rescale(rectangle.X, factor), Rescale(rectangle.Y, factor), Rescale(rectangle.Width, factor), Rescale(rectangle.Height, factor));
        }

        public static Padding Rescale(Padding padding)
        {
            return new Padding(Rescale(padding.Left), Rescale(padding.Top), Rescale(padding.Right), Rescale(padding.Bottom));
        }

        /// <summary>
        /// Returns a copy of the image resized by <paramref name="factor"/> (RelativeDPI when null).
        /// </summary>
        public static Bitmap ScaleImage(Image image, float? factor = null)
        {
            if (image == null)
            {
                return null;
            }
            float f = factor ?? RelativeDPI;
            return ScaleImage(image, new Size(Rescale(image.Width, f), Rescale(image.Height, f)));
        }

        private static Bitmap ScaleImage(Image image, Size size)
        {
            Bitmap result = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, new Rectangle(Point.Empty, result.Size));
            }
            return result;
        }

        /// <summary>
        /// Scales <paramref name="image"/> by the DPI, drawing from <paramref name="largeImage"/>
        /// when the screen is scaled so the result stays sharp.
        /// </summary>
        public static Bitmap SelectAndScaleImage(Image image, Image largeImage)
        {
            Size size = Rescale(image.Size);
            return ScaleImage(size.Width > image.Width && largeImage != null ? largeImage : image, size);
        }

        /// <summary>
        /// Picks the smallest of the 16, 32 and 48 pixel images that is at least as big as 16
        /// pixels scaled by the DPI, else the largest.
        /// </summary>
        public static Image SelectImage(Image image16, Image image32, Image image48)
        {
            int needed = Rescale(16);
            return new[] { image16, image32, image48 }.FirstOrDefault(i => i != null && i.Width >= needed) ?? image48 ?? image32 ?? image16;
        }
    }

    /// <summary>
    /// <see cref="HighDPIHelper"/> scaling as extension methods.
    /// </summary>
    public static class HighDPIExtensions
    {
        public static int Rescale(this int value, float? factor = null, int origin = 0) => HighDPIHelper.Rescale(value, factor, origin);

        public static float Rescale(this float value) => HighDPIHelper.Rescale(value);

        public static Size Rescale(this Size size) => HighDPIHelper.Rescale(size);

        public static Point Rescale(this Point point) => HighDPIHelper.Rescale(point);

        public static Padding Rescale(this Padding padding) => HighDPIHelper.Rescale(padding);

        public static Bitmap ScaleImage(this Image image) => HighDPIHelper.ScaleImage(image);
    }
}
