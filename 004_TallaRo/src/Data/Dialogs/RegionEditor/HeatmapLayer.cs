/*
 * Swaps in whole bitmaps, disposing the previous one, and tracks through Empty whether the layer
 * was last cleared or given a bitmap.
 */
using System.Drawing.Imaging;

namespace TallaRo.Data.Dialogs.RegionEditor
{
    internal class HeatmapLayer : ImageLayer
    {
        public bool Empty { get; private set; }

        public HeatmapLayer()
        {
            LayerAttributes = new ImageAttributes();
        }

        public override void Clear()
        {
            SetBitmap(null);
            // Must come after SetBitmap(null), which sets Empty to false.
            Empty = true;
        }

        internal void SetBitmap(System.Drawing.Bitmap newBitmap)
        {
            Bitmap?.Dispose();
            Bitmap = newBitmap;
            Empty = false;
        }
    }
}
