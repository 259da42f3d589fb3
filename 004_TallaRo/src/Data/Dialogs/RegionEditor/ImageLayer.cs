/*
 * Bitmap layer on RegionShape, built with 512 and 512 passed to its base; clearing fills both
 * bitmap and mipmap with transparent pixels.
 */
using System.Drawing;

namespace TallaRo.Data.Dialogs.RegionEditor
{
    internal class ImageLayer : RegionShape
    {
        public ImageLayer()
            : base(512, 512)
        {
        }

        public override void Clear()
        {
            // Without a bitmap the method returns before touching the mipmap as well.
            if (bitmap == null) return;
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
            }

            using (Graphics g = Graphics.FromImage(mipmap))
            {
                g.Clear(Color.Transparent);
            }
        }
    }
}
