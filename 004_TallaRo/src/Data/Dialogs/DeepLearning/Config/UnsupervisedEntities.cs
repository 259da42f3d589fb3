/*
 * Data holders for an unsupervised mode. They carry general statistics (six counts, totals of
 * images and labels, a confusion table, two histograms, thresholds T1 and T2, optional average
 * scores), settings with the same two thresholds, and per-element nullable actual and predicted
 * flags.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class UnsupervisedGeneralStatistics :GeneralStatistics
    {
        public int GoodGoodValue { get; set; }

        public int GoodWeakValue { get; set; }

        public int GoodBadValue { get; set; }

        public int BadGoodValue { get; set; }

        public int BadWeakValue { get; set; }

        public int BadBadValue { get; set; }

        public int AllImages { get; set; }

        public int LabeledAsGood { get; set; }

        public int LabeledAsBad { get; set; }

        public BravaRex.ConfusionTable ConfusionTable { get; set; }

        /// <summary>
        /// Both histograms start non-null, so readers can use them before any statistics are
        /// filled.
        /// </summary>
        public BravaRex.Histogram NegativeHistogram { get; set; } = new BravaRex.Histogram();

        public BravaRex.Histogram PositiveHistogram { get; set; } = new BravaRex.Histogram();

        public float T1 { get; set; }

        public float T2 { get; set; }


        /// <summary>
        /// The average scores stay null when they have not been computed.
        /// </summary>
        public float? AvgGoodScore { get; set; }
        public float? AvgBadScore { get; set; }

    }

    public class UnsupervisedAlgorithmSpecificSettings : AlgorithmSpecificSettings
    {
        public float T1 { get; set; }

        public float T2 { get; set; }
    }

    public class UnsupervisedElementStatistics : ElementStatistics
    {
        /// <summary>
        /// Null leaves the flag unset, unlike an explicit false.
        /// </summary>
        public bool? Actual { get; set; }
        public bool? Predicted { get; set; }
     }
}
