/*
 * Turns a serialized heatmap into a color bitmap using the chosen palette, and shows it as an
 * image-like layer covering pixels from (0,0) to its width and height. LoadData reads the size
 * first, then renders through the library into a temporary image and copies its rows into a reused
 * System.Drawing bitmap. Draw paints that bitmap with a frame, or, if rendering failed, a gray
 * placeholder and the error message. The bitmap is owned by this object and released in Disposing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using BravaRex;
using TallaRo.Data.Visualization;
using Size = System.Drawing.Size;
using ColorPalette = BravaRex.ColorPalette;

namespace WelreVio.Data.ImagePrimitives
{
    internal class HeatmapPrimitive : BasePrimitive
    {
        private Bitmap heatmapBitmap;
        private Size size;
        private string lastError;

        /// <summary>
        /// Read during LoadData, so a change affects the next load, not the bitmap already built.
        /// </summary>
        public ColorPalette Palette { get; set; } = ColorPalette.Inferno;

        public override PrimitiveMode Mode => PrimitiveMode.ImageLike;

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return Point.Empty;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (this.heatmapBitmap == null || this.size.IsEmpty)
            {
                return false;
            }

            // Covers whole pixel positions, from 0 up to but not including the width or height,
            // and ignores tolerance.
            return x >= 0 &&
                   y >= 0 &&
                   x < this.size.Width &&
                   y < this.size.Height;
        }

        protected override RectangleF ComputeBoundingBox()
        {
            return new RectangleF(0, 0, this.size.Width, this.size.Height);
        }

        public static unsafe void ConvertBravarexImageToBitmap(BravaRex.Image image, ref Bitmap bitmap)
        {
            // Requires four bytes per pixel, because each row is copied as Width * 4 bytes into a
            // 32-bit bitmap.
            if (image.Depth != 4)
            {
                throw new ArgumentException("Invalid bitmap format.");
            }

            // Reuses the caller's bitmap when its size matches. Otherwise it disposes the old
            // bitmap and stores a new one in the ref argument.
            if (bitmap == null || image.Width != bitmap.Width || image.Height != bitmap.Height)
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }

                bitmap = new Bitmap(image.Width, image.Height);
            }

            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);

            IntPtr src = image.Data;

            // Copy data line by line with respect to different stride length.
            for (int line = 0; line < image.Height; line++)
            {
                // Rows are copied one at a time because the source pitch and the bitmap stride can
                // differ. For width 3, each row copies 12 bytes even if the stride is 12 and the
                // pitch is 16.
                byte* dst = (byte*)(data.Scan0 + line * data.Stride);
                byte* lineAddress = (byte*)(src + line * image.Pitch);

                Buffer.MemoryCopy(lineAddress, dst, (uint)(image.Width * 4), (uint)(image.Width * 4));
            }

            bitmap.UnlockBits(data);
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (this.heatmapBitmap != null)
            {
                t.DrawImage(g, this.heatmapBitmap, 0, 0);
                this.DrawFrame(g, color, t);
            }

            if (!string.IsNullOrEmpty(this.lastError))
            {
                // The gray fill is drawn only when a size was read before the failure.
                if (this.size != Size.Empty)
                {
                    // fill the place where the real heatmap would be drawn:
                    using (var brush = new SolidBrush(Color.FromArgb(128, Color.DarkGray)))
                    {
                        this.DrawFrame(g, color, t, brush);
                    }
                }

                // Resets the transform so the message is drawn unscaled at the screen position of
                // the image origin.
                g.ResetTransform();
                g.DrawString(this.lastError, SystemFonts.DefaultFont, Brushes.White, t.Transform(new PointF(0, 0)));
            }
        }

        private void DrawFrame(Graphics g, ColorSource color, PreviewTransform t, Brush fill = null)
        {
            // Placing the corners at -1 and at the width and height puts the outline just outside
            // the pixel area, so it does not cover the edge pixels.
            Point v1 = t.Transform(new PointF(-1, -1));
            Point v2 = t.Transform(new PointF(this.size.Width, -1));
            Point v3 = t.Transform(new PointF(this.size.Width, this.size.Height));
            Point v4 = t.Transform(new PointF(-1, this.size.Height));
            if (fill != null)
            {
                g.FillPolygon(fill, new[] { v1, v2, v3, v4 });
            }

            g.DrawPolygon(color.Pen, new[] { v1, v2, v3, v4 });
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            // Cleared first so an error from an earlier load is not shown for this one.
            this.lastError = null;

            if (type.Name != "Heatmap")
            {
                return false;
            }

            // The following code manually parses the format of the serialized heatmap
            // but because the heatmap is potentially very large we don't want to
            // deserialize the whole content.
            Garmetra.Reader preamblePeek = new Garmetra.Reader(data, int.MaxValue);
            // Only the leading width and height are read here; the full content is decoded later
            // by the library converter.
            int w = preamblePeek.ReadI32();
            int h = preamblePeek.ReadI32();
            this.size = new Size(w, h);

            // A zero width or height releases any earlier bitmap but still accepts the data, so
            // nothing is drawn.
            if (w == 0 || h == 0)
            {
                // nothing to do for an empty heatmap
                if (this.heatmapBitmap != null)
                {
                    this.heatmapBitmap.Dispose();
                    this.heatmapBitmap = null;
                }

                return true;
            }

            // We separate the image to an image and move its content into a .Net Bitmap object
            // because this will allow us to use optimized rendering path (scrolling, zooming).
            using (var heatmap = BravaRex.Garmetra.Convert.ToHeatmap(new IntPtr(data), true))
            using (var image = new BravaRex.Image())
            {
                try
                {
                    BravaRexKit.AVL.VisualizeHeatmapABGR_Internal(heatmap, this.Palette, null, true, 1, image);
                }
                catch (Exception exc)
                {
                    // The load still returns true, so the primitive is kept and Draw can show the
                    // message with the placeholder.
                    this.lastError = exc.Message;
                    this.heatmapBitmap = null;
                    return true;
                }

                // Runs inside the using block so the temporary image is still alive while its rows
                // are copied.
                ConvertBravarexImageToBitmap(image, ref this.heatmapBitmap);
            }

            return true;
        }

        protected override void Disposing()
        {
            // Releases the bitmap before the base cleanup.
            this.heatmapBitmap?.Dispose();
            base.Disposing();
        }
    }
}
