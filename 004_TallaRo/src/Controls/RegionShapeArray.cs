using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TallaRo.Data.Dialogs;
using BravaRex;
using BravaRex.Garmetra;
using Region = BravaRex.Region;
using Size = System.Drawing.Size;

namespace TallaRo.Controls
{
    /// <summary>
    /// A bitmap that holds multiple regions, each drawn in a different color (shape).
    /// Overlap regions are drawn in order, with last regions in the imported sequence overriding
    /// those before them.
    /// </summary>
    internal class RegionShapeArray : RegionShape
    {
        /// <summary>
        /// Colours for regions in import order; they repeat after the thirteenth region.
        /// </summary>
        private readonly Color[] sourceTable = { Color.FromArgb(24, 168, 254), Color.FromArgb(255, 139, 23),
                      Color.FromArgb(0, 187, 47), Color.FromArgb(194, 106, 242), Color.FromArgb(138, 255, 255),
                      Color.FromArgb(255, 94, 94) , Color.FromArgb(242, 214, 13), Color.FromArgb(78, 40, 255),
                      Color.FromArgb(199, 131, 63), Color.FromArgb(102, 255, 167), Color.FromArgb(145, 15, 15),
                      Color.FromArgb(254, 0, 255), Color.FromArgb(0, 191, 168) };

        public RegionShapeArray(int width, int height)
            : base(width, height)
        {
        }

        public void Import(IEnumerable<Region> data)
        {
            Import(data, sourceTable);
        }

        public override void Clear()
        {
            base.Clear();
            using (Graphics g = Graphics.FromImage(Bitmap))
            {
                // The bitmap is cleared to transparent so only the regions show over the
                // underlying image.
                g.Clear(Color.Transparent);
            }
        }

        /// <summary>
        /// Draws regions with corresponding colors. The cycle repeats when all colours
        /// in the provided array are used.
        /// </summary>
        /// <param name="data">The regions for draw.</param>
        /// <param name="colors">An array of colors, one per region.</param>
        public void Import(IEnumerable<Region> data, Color[] colors)
        {
            Clear();

            if (!data.Any())
                return;

            // The bitmap takes the frame size of the first region; later regions are assumed to
            // share that frame.
            Size = new Size(data.First().FrameWidth, data.First().FrameHeight);

            int i = 0;
            foreach (Region reg in data)
            {
                // Colours cycle by index; e.g. with 13 colours the fourteenth region reuses the
                // first colour. An empty colours array throws here.
                DrawRegion(Bitmap, reg, colors[i++ % colors.Length]);
            }

            UpdateMipMap();
        }

        public void AddLayer(Region region1, Color colorSwitchCurrentColor)
        {
            DrawRegion(Bitmap, region1, colorSwitchCurrentColor);
            // Each layer draws over earlier ones and updates the mipmap at once, so many calls
            // cost one refresh each.
            UpdateMipMap();
        }
    }
}
