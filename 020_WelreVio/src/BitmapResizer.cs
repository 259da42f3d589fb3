/*
 * Scales an image onto a new bitmap of the requested size, using high-quality bicubic
 * interpolation.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace WelreVio
{
    /// <summary>
    /// Bitmap resizing helper class.
    /// </summary>
    public static class BitmapResizer
    {
        public static Bitmap ResizeBitmap(Image sourceImage, int width, int height)
        {
            // The caller owns the returned bitmap and must dispose it; the source image is only
            // read.
            Bitmap newImage = new Bitmap(width, height);
            using (Graphics gr = Graphics.FromImage(newImage))
            {
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.DrawImage(sourceImage, 0, 0, width, height);
            }
            return newImage;
        }
    }
}
