/*
 * Extension helpers that move AVL regions and images to and from files and convert points between
 * the AVL and System.Drawing types.
 */
using System.Drawing;
using System.Linq;

namespace TallaRo.Data.Dialogs
{
    public static class BravaRexExtensions
    {
        public static void SaveToImage(this BravaRex.Region region, string path)
        {
            // Uses a temporary image that is disposed after saving, so the caller only handles the
            // region.
            using (var image = new BravaRex.Image())
            {
                BravaRexKit.AVL.RegionToImage(region, image);
                BravaRexKit.AVL.SaveImage(image, path);
            }
        }

        public static void LoadFromImage(this BravaRex.Region region, string path)
        {
            using (var image = new BravaRex.Image())
            {
                BravaRexKit.AVL.LoadImage(path, false, image);
                // Fills the caller's region in place by thresholding the loaded image at level
                // 128. The intermediate image is disposed afterwards.
                BravaRexKit.AVL.ThresholdToRegion(image, null, 128.0f, null, 0.0f, region);
            }
        }

        public static void LoadFromFile(this BravaRex.Image image, string path)
        {
            BravaRexKit.AVL.LoadImage(path, false, image);
        }

        /// <summary>
        /// Returns null for a null region and for one whose Size equals the image height and whose
        /// ToArray elements all have Length equal to the image width. Any other region is returned
        /// unchanged. Example: with a 640×480 image, a region of Size 480 whose elements all have
        /// Length 640 gives null.
        /// </summary>
        public static BravaRex.Region RegionOrNil(this BravaRex.Region region, BravaRex.Image img)
        {
            if (ReferenceEquals(region, null))
                return null;

            if (region.Size != img.Height)
                return region;

            if (region.ToArray().Any(pr => pr.Length != img.Width))
                return region;

            return null;
        }

        public static PointF ToPointF(this BravaRex.Point2D p)
        {
            return new PointF(p.X, p.Y);
        }

        public static BravaRex.Point2D ToPoint2D(this PointF p)
        {
            return new BravaRex.Point2D(p.X, p.Y);
        }
    }
}
