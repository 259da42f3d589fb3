/*
 * Shows a run-length encoded pixel region as a colored overlay on a preview and answers hit tests
 * against it. Loading converts the raw data to a region, keeps its runs and frame size, and
 * derives the box the runs cover. Hit testing binary-searches those runs by row. Drawing
 * rasterises only the visible part of the runs into an 8-bit indexed cache bitmap at no more than
 * image resolution. It then recolors the cache's two palette entries on every draw and stretches
 * the bitmap onto the preview. The cache is rebuilt when the needed area leaves the cached one or
 * its pixel density changes, and a new load clears the cached area to force that.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using TallaRo.Data.Visualization;
using Garmetra;
using BravaRex;
using BravaRex.Garmetra;
using ZENLEVIO.Common;
using DRAMEVANSettings = WelreVio.DRAMEVANSettings;

namespace WelreVio.Data.ImagePrimitives
{
    internal class RegionPrimitive : BasePrimitive
    {
        private int width;

        private int height;

        /// <summary>
        /// Runs of covered pixels, each with a row Y, a start X and a Length. The code treats them
        /// as ordered by Y: the box takes its top and bottom from the first and last run, and both
        /// the hit test and the rasteriser walk them by row.
        /// </summary>
        private PointRun[] pointRuns;

        /// <summary>
        /// Box of the covered pixels in frame coordinates, with Right and Bottom exclusive; Empty
        /// when there are no runs.
        /// </summary>
        private Rectangle pointRunsBoundingBox;

        /// <summary>
        /// Indexed cache of the rasterised runs, sized to the preview pixels of cacheArea; it is
        /// reused between draws and disposed in Disposing or when its size must change.
        /// </summary>
        private Bitmap cacheBitmap;

        /// <summary>
        /// Frame-coordinate area that cacheBitmap currently holds; Empty means nothing valid is
        /// cached.
        /// </summary>
        private Rectangle cacheArea;

        /// <summary>
        /// Returns the preview position of the run box's top-left corner, or Point.Empty when there
        /// are no runs.
        /// </summary>
        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return (pointRuns == null || pointRuns.Length == 0) ? Point.Empty : new Point(t.TransformX(pointRunsBoundingBox.Location.X), t.TransformY(pointRunsBoundingBox.Location.Y));
        }

        protected bool LoadData(BravaRex.Region region)
        {
            if (region == null)
                return false;
            // Clearing the cached area makes the next Draw rebuild the cache even though the old
            // bitmap is kept, because any non-empty clip reaches past an empty area.
            cacheArea = Rectangle.Empty;
            width = region.FrameWidth;
            height = region.FrameHeight;
            pointRuns = region.ToArray();
            // Left starts at int.MaxValue and right at int.MinValue so the first run sets both.
            // Right is X + Length, one past the run's last pixel: a run at X 10 of length 5 gives
            // right 15.
            int left = int.MaxValue, right = int.MinValue;
            for (int i = 0; i < pointRuns.Length; ++i)
            {
                left = Math.Min(left, pointRuns[i].X);
                right = Math.Max(right, pointRuns[i].X + pointRuns[i].Length);
            }
            // With no runs the loop leaves the sentinels in place, so the box is set to Empty
            // instead.
            if (pointRuns != null && pointRuns.Length != 0)
                pointRunsBoundingBox = Rectangle.FromLTRB(left, pointRuns.First().Y, right, pointRuns.Last().Y + 1);
            else
                pointRunsBoundingBox = Rectangle.Empty;
            return true;
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* pointer)
        {
            if (type.Name != "Region")
                return false;
            // The runs array stays in the field while the region object is disposed when the using
            // block ends.
            using (BravaRex.Region region = BravaRex.Garmetra.Convert.ToRegion(new IntPtr(pointer),true))
            {
                return LoadData(region);
            }
        }

        protected override void Disposing()
        {
            pointRuns = null;
            cacheArea = Rectangle.Empty;
            if (cacheBitmap != null)
            {
                cacheBitmap.Dispose();
                cacheBitmap = null;
            }
            base.Disposing();
        }

        public override string GetInfo()
        {
            return string.Format("{0}x{1}{2}", width, height, (pointRuns == null || pointRuns.Length == 0) ? (" (" + ZENLEVIO.Common.Translator.Tr("Empty") + ")") : string.Empty);
        }

        protected override string GetDetails()
        {
            // Area is the count of covered pixels, the sum of the run lengths. Runs of 3 and 5
            // pixels give Area:8, and no runs give 0.
            int num = 0;
            if (pointRuns != null)
            {
                for (int i = 0; i < pointRuns.Length; i++)
                {
                    num += pointRuns[i].Length;
                }
            }
            return string.Format("Width:{0}; Height:{1}; Area:{2}", width, height, num);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
                return RectangleF.Empty;
            // The box is the whole frame, not just the covered runs, so an empty region still has
            // a size; a zero or negative dimension gives Empty.
            if (width > 0 && height > 0)
                return new RectangleF(0, 0, width, height);
            return RectangleF.Empty;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData || pointRuns == null || pointRuns.Length == 0)
                return false;
            // Tolerance is rounded and the point truncated to whole pixels. The point is rejected
            // at once if it lies outside the run box grown by the tolerance on each side.
            int tol = (int)Math.Round(tolerance);
            int xi = (int)x, yi = (int)y;
            if (xi < pointRunsBoundingBox.X - tol || yi < pointRunsBoundingBox.Y - tol || xi > pointRunsBoundingBox.Right + tol || yi > pointRunsBoundingBox.Bottom + tol)
                return false;
            return RegionHitTest(xi, yi, tol, 0, pointRuns.Length);
        }

        /// <summary>
        /// Binary search over the runs in [begin, end) for one within t rows of y and t columns of
        /// its span. A middle run whose row lies above or below that band halves the range. When
        /// the middle run's row is in the band but x misses it, other runs in the band can lie on
        /// either side, so both halves are searched recursively. The exception is when the middle
        /// run sits exactly on the band's first or last row; then only the half toward y remains.
        /// </summary>
        private bool RegionHitTest(int x, int y, int t, int begin, int end)
        {
            for (; !HasNoData && begin < end; )
            {
                int mid = (begin + end) / 2;
                int valY = pointRuns[mid].Y;
                if (y < valY - t)
                {
                    end = mid;
                }
                else if (y > valY + t)
                {
                    begin = mid + 1;
                }
                else
                {
                    int left = pointRuns[mid].X;
                    // Right is exclusive: with t 0, a run at X 10 of length 5 hits for x 10
                    // through 14, and x 15 or more misses.
                    int right = left + pointRuns[mid].Length;
                    if (x < left - t)
                    {
                        if (y == valY - t)
                            end = mid;
                        else
                            return RegionHitTest(x, y, t, begin, mid) || RegionHitTest(x, y, t, mid + 1, end);
                    }
                    else if (x >= right + t)
                    {
                        if (y == valY + t)
                            begin = mid + 1;
                        else
                            return RegionHitTest(x, y, t, begin, mid) || RegionHitTest(x, y, t, mid + 1, end);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData || pointRuns == null || pointRuns.Length == 0)
                return;
            // Nothing is drawn when the visible clip is less than 1 or more than 8192 pixels in
            // either direction.
            if (g.VisibleClipBounds.Width < 1 || g.VisibleClipBounds.Width > 8192 || g.VisibleClipBounds.Height < 1 || g.VisibleClipBounds.Height > 8192)
                return;
            // Converts the visible clip back to frame coordinates, widened by half a pixel before
            // and by 1.5 pixels plus one after. It is then intersected with the run box, so only
            // visible covered pixels are rasterised.
            Rectangle clipRect = Rectangle.FromLTRB(Math.Max(pointRunsBoundingBox.Left, (int)t.ReverseTransformX(g.VisibleClipBounds.Left - 0.5f)), Math.Max(pointRunsBoundingBox.Top, (int)t.ReverseTransformY(g.VisibleClipBounds.Top - 0.5f)), Math.Min(pointRunsBoundingBox.Right, (int)t.ReverseTransformX(g.VisibleClipBounds.Right + 1.5f) + 1), Math.Min(pointRunsBoundingBox.Bottom, (int)t.ReverseTransformY(g.VisibleClipBounds.Bottom + 1.5f) + 1));
            if (clipRect.Right <= clipRect.Left || clipRect.Bottom <= clipRect.Top)
                return;
            // When zoomed out, the area is snapped to whole preview pixels and padded by one
            // preview pixel on each side; at scale 1 or more no padding is added. The result is
            // clamped to the frame.
            double cacheBorder = (t.Scale < 1.0) ? 1.0 : 0.0;
            clipRect = Rectangle.FromLTRB(Math.Max(0, (int)Math.Floor((Math.Floor(clipRect.Left * t.Scale) - cacheBorder) / t.Scale)), Math.Max(0, (int)Math.Floor((Math.Floor(clipRect.Top * t.Scale) - cacheBorder) / t.Scale)), Math.Min(width, (int)Math.Ceiling((t.ReverseNNTransform(clipRect.Right, t.Scale) + cacheBorder) / t.Scale)), Math.Min(height, (int)Math.Ceiling((t.ReverseNNTransform(clipRect.Bottom, t.Scale) + cacheBorder) / t.Scale)));
            // The cache holds at most one pixel per frame pixel: at scale 4 a 100-pixel-wide area
            // gives a 100-pixel cache, and at scale 0.5 it gives a 50-pixel cache.
            int cacheWidth = Math.Min(clipRect.Width, (int)Math.Floor(clipRect.Width * t.Scale)), cacheHeight = Math.Min(clipRect.Height, (int)Math.Floor(clipRect.Height * t.Scale));
            if (cacheWidth < 1 || cacheHeight < 1)
                return;
            // A rebuild happens when there is no cache yet or when the needed area reaches outside
            // the cached one. In the else branch, it also happens when the cached density applied
            // to the new area is 0.25 pixel or more off the needed cache size.
            if (cacheBitmap == null)
            {
                cacheArea = clipRect;
                RedrawCacheBitmap(cacheWidth, cacheHeight, t);
            }
            else if (clipRect.Left < cacheArea.Left || clipRect.Top < cacheArea.Top || clipRect.Right > cacheArea.Right || clipRect.Bottom > cacheArea.Bottom)
            {
                cacheArea = clipRect;
                RedrawCacheBitmap(cacheWidth, cacheHeight, t);
            }
            else
            {
                // Pixels the cached density would give the new area. A 200-pixel area cached as
                // 100 pixels is 0.5 per frame pixel, so a new area 100 pixels wide maps to 50
                // cache pixels.
                double scaleX = 1.0 * clipRect.Width * cacheBitmap.Width / cacheArea.Width, scaleY = 1.0 * clipRect.Height * cacheBitmap.Height / cacheArea.Height;
                if (Math.Abs(scaleX - cacheWidth) >= 0.25 || Math.Abs(scaleY - cacheHeight) >= 0.25)
                {
                    cacheArea = clipRect;
                    RedrawCacheBitmap(cacheWidth, cacheHeight, t);
                }
            }
            // Nearest-neighbor keeps cache pixels sharp when stretched; the caller's interpolation
            // and smoothing modes are restored at the end.
            InterpolationMode interpolation = g.InterpolationMode;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            // Palette returns a copy, so the entries are edited on it and assigned back.
            // Recoloring this way avoids rebuilding the bitmap when only the color changes.
            var palette = cacheBitmap.Palette;
            // Index 0 is fully transparent. Index 1 is the region color at alpha 160 over a
            // background image or 200 otherwise, with each channel scaled by alpha/255: red 255 at
            // alpha 200 becomes 200.
            int transparency = color.HasBackgroundImage ? 160 : 200;
            palette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
            palette.Entries[1] = Color.FromArgb(transparency, color.Color.R * transparency / 255, color.Color.G * transparency / 255, color.Color.B * transparency / 255);
            cacheBitmap.Palette = palette;
            t.DrawImage(g, cacheBitmap, cacheArea.Left, cacheArea.Top, cacheArea.Width, cacheArea.Height);
            var smoothing = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.HighSpeed;
            g.InterpolationMode = InterpolationMode.Low;
            if (DRAMEVANSettings.Instance.Options.PreviewsSettings.DisplayRegionBorder)
                g.DrawRectangle(Pens.Gray, new Rectangle(t.TransformX(0), t.TransformY(0), t.TransformWidth(width), t.TransformWidth(height)));
            g.InterpolationMode = interpolation;
            g.SmoothingMode = smoothing;
        }

        /// <summary>
        /// Here width and height are the cache bitmap size, not the frame fields. Each cache row
        /// samples one frame row and writes index 1 for pixels covered by a run and 0 elsewhere.
        /// Every pixel is rewritten, so a reused bitmap needs no clearing.
        /// </summary>
        private unsafe void RedrawCacheBitmap(int width, int height, PreviewTransform t)
        {
            if (cacheBitmap != null && (cacheBitmap.Width != width || cacheBitmap.Height != height))
            {
                cacheBitmap.Dispose();
                cacheBitmap = null;
            }
            if (cacheBitmap == null)
                cacheBitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            // Scales above 1 are treated as 1, matching the limit of one cache pixel per frame
            // pixel.
            double cacheScale = Math.Min(1.0, t.Scale);
            BitmapData bitmapData = cacheBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            try
            {
                // The ratio maps the whole main image to a whole number of preview pixels: a
                // 1000-pixel width at scale 0.3333 gives floor(333.3) / 1000 = 0.333.
                double clipRatioX = Math.Floor(t.MainImageSize.Width * cacheScale) / t.MainImageSize.Width, clipRatioY = Math.Floor(t.MainImageSize.Height * cacheScale) / t.MainImageSize.Height;
                // Preview pixel of the cached area's top-left, subtracted so that cache column and
                // row 0 start there.
                int clipOffsetX = (int)Math.Ceiling(cacheArea.Left * clipRatioX), clipOffsetY = (int)Math.Ceiling(cacheArea.Top * clipRatioY);
                int currentRun = 0;
                for (int y = 0; y < height; y++)
                {
                    // Frame row shown by this cache row. It never decreases as y grows, so
                    // currentRun only moves forward and passes over the runs of skipped rows.
                    int realY = (int)Math.Floor((y + clipOffsetY) / clipRatioY);
                    while (currentRun < pointRuns.Length && pointRuns[currentRun].Y < realY)
                        currentRun++;
                    byte* ptr = (byte*)(void*)bitmapData.Scan0 + y * bitmapData.Stride;
                    int x = 0;
                    while (currentRun < pointRuns.Length && pointRuns[currentRun].Y == realY)
                    {
                        // Run start in cache columns. A run beginning past the right edge ends
                        // this row, and the row's remaining runs are passed over by the advance at
                        // the top of the next row.
                        int previewRunStart = (int)Math.Ceiling(pointRuns[currentRun].X * clipRatioX) - clipOffsetX;
                        if (previewRunStart >= width)
                            break;
                        while (x < previewRunStart)
                            ptr[x++] = 0;
                        // The run's last pixel, X + Length - 1, is mapped through
                        // ReverseNNTransform and clamped to the last column; cache pixels from x
                        // up to that end, inclusive, get index 1.
                        int previewRunEnd = t.ReverseNNTransform(pointRuns[currentRun].X + pointRuns[currentRun].Length - 1, clipRatioX) - clipOffsetX;
                        previewRunEnd = Math.Min(width - 1, previewRunEnd);
                        while (x <= previewRunEnd)
                            ptr[x++] = 1;
                        currentRun++;
                    }
                    while (x < width)
                        ptr[x++] = 0;
                }
            }
            finally
            {
                cacheBitmap.UnlockBits(bitmapData);
            }
        }

        public override PrimitiveMode Mode => PrimitiveMode.ImageLike;
    }
}
