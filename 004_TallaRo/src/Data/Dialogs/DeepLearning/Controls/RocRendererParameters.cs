/*
 * Bundles the inputs for drawing a ROC chart: pixel size and border, threshold, mode, series,
 * font, and world minima and spans. The constructor sets size, series and font; the rest keep
 * their defaults unless assigned.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using WelreVio;
using WelreVio.Controls;
using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public class RocRendererParameters
    {
        public int? Threshold { get; set; }
        public ROCGraph.ROCMode Mode { get; set; }
        public System.Collections.Generic.List<RocSeries> Series { get; set; }
        public Font Font { get; set; }
        public double MinX { get; set; }
        public double MinY { get; set; }

        /// <summary>
        /// The constructor always overwrites these two defaults; Border and the ranges keep theirs
        /// unless set.
        /// </summary>
        public int Width { get; set; } = 256;
        public int Height { get; set; } = 256;
        public int Border { get; set; } = 20;
        public double RangeX { get; set; } = 1;
        public double RangeY { get; set; } = 1;

        public RocRendererParameters(int width, int height, System.Collections.Generic.List<RocSeries> series, Font font)
        {
            Width = width;
            Height = height;
            Series = series;
            Font = font;
        }
    }
}
