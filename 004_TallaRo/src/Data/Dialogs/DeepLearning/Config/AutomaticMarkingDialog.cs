/*
 * Plain data holders for automatic marking: one links a training element to an ROI shape, one
 * carries marking settings, and one collects a heatmap's value statistics for an element and owns
 * a histogram that it releases on disposal.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning;
using BravaRex;
using BravaRex.Garmetra;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class AssociatedRoi
    {
        public RoiShape Shape { get; set; }

        public TrainingElement Element { get; set; }

        /// <summary>
        /// Outside callers set this flag only through the constructor; after that, only code in the
        /// same assembly can change it.
        /// </summary>
        public bool IsActual { get; internal set; }

        public AssociatedRoi(TrainingElement element, RoiShape roiShape, bool isActual)
        {
            Element = element;
            Shape = roiShape;
            IsActual = isActual;
        }
    }

    public class AutoMarkingOptions
    {
        public int Threshold { get; set; } = 128;

        public int Open { get; set; }
    }

    internal class HeatmapStatistics : IDisposable
    {
        public float MaxValue { get; set; }

        public float MinValue { get; set; }

        public float Avg { get; set; }

        public BravaRex.Histogram Histogram { get; set; }

        public TrainingElement Element { get; internal set; }

        public int Index { get; internal set; }

        public float BlobsArea { get; internal set; }

        public HeatmapStatistics()
        {
            // Each instance starts with its own histogram; Dispose uses ?. so a null assigned
            // through the setter does not throw.
            Histogram = new BravaRex.Histogram();
        }

        public void Dispose()
        {
            Histogram?.Dispose();
        }
    }
}
