/*
 * Holds statistics for each element and for a whole supervised training run. Both Clear overrides
 * dispose each owned histogram or confusion-table object before putting a fresh empty one in its
 * place, so the same instance can be refilled for another run. Members marked XmlIgnore, namely
 * the live confusion table, the ROC point lists and the AUC, are left out of XML, while the
 * serializer wrappers are written.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    using BravaRex;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using System.Xml.Serialization;

    public class SupervisedElementConfigStatistics : ElementConfigStatistics
    {
        [XmlIgnore]
        public ExtendedConfusionTable ConfusionTable { get; set; } = new ExtendedConfusionTable();

        public List<HistogramTextSerializer> PositiveHistogramCorrected { get; set; } = new List<HistogramTextSerializer>();

        public List<HistogramTextSerializer> NegativeHistogramCorrected { get; set; } = new List<HistogramTextSerializer>();

        public HistogramStringPairTextSerializer HeatmapsHistograms { get; set; } = new HistogramStringPairTextSerializer();

        public float Threshold { get; set; }

        public override void Clear()
        {
            // The old table is disposed before it is replaced; with ?. a null set through the
            // property is simply replaced.
            ConfusionTable?.Dispose();
            ConfusionTable = new ExtendedConfusionTable();

            // Each entry is disposed before the list is emptied, and null entries are skipped.
            foreach (var item in PositiveHistogramCorrected)
                item?.Dispose();
            PositiveHistogramCorrected.Clear();

            foreach (var item in NegativeHistogramCorrected)
                item?.Dispose();
            NegativeHistogramCorrected.Clear();

            HeatmapsHistograms?.Dispose();
            HeatmapsHistograms = new HistogramStringPairTextSerializer();

            // Reset to 128, the same value AutoMarkingOptions uses as its default threshold.
            Threshold = 128;
        }
    }

    public class SupervisedGlobalConfigStatistics : GlobalConfigStatistics
    {
        [XmlIgnore]
        public List<RocPoint> AllROCPoints { get; set; } = new List<RocPoint>();

        [XmlIgnore]
        public List<RocPoint> TestROCPoints { get; set; } = new List<RocPoint>();

        [XmlIgnore]
        public float? AUC { get; set; }

        public HistogramTextSerializer PositiveHistogram { get; set; } = new HistogramTextSerializer();

        public HistogramTextSerializer NegativeHistogram { get; set; } = new HistogramTextSerializer();

        public ConfusionTableTextSerializer ConfusionTable { get; set; } = new ConfusionTableTextSerializer();

        public HistogramTextSerializer TestPositiveHistogram { get; set; } = new HistogramTextSerializer();

        public HistogramTextSerializer TestNegativeHistogram { get; set; } = new HistogramTextSerializer();

        public ConfusionTableTextSerializer TestSetConfusionTable { get; set; } = new ConfusionTableTextSerializer();

        public override void Clear()
        {
            // Base state is cleared first. The ROC point lists are only emptied; their points and
            // confusion tables are not disposed here.
            base.Clear();
            AllROCPoints.Clear();
            TestROCPoints.Clear();

            PositiveHistogram?.Dispose();
            PositiveHistogram = new HistogramTextSerializer();

            NegativeHistogram?.Dispose();
            NegativeHistogram = new HistogramTextSerializer();

            ConfusionTable?.Dispose();
            ConfusionTable = new ConfusionTableTextSerializer();

            // Test-set histograms and the test-set table are reset the same way as the all-images
            // ones, so no result from a previous run survives in either set.
            TestPositiveHistogram?.Dispose();
            TestPositiveHistogram = new HistogramTextSerializer();

            TestNegativeHistogram?.Dispose();
            TestNegativeHistogram = new HistogramTextSerializer();

            TestSetConfusionTable?.Dispose();
            TestSetConfusionTable = new ConfusionTableTextSerializer();
        }
    }
}
