/*
 * Keeps confusion tables and ROC point lists for all images and for the test images, and derives
 * displayed percentages from them. Only the tables, point lists and Threshold are serialized,
 * while the metric properties are computed on each read. F1 is the score used to compare results.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config.Supervised
{
    public class SupervisedResults : TrainingResultsBase
    {
        /// <summary>
        /// Creating empty tables up front means the metric properties fail only at a missing Value,
        /// which yields null rather than an exception.
        /// </summary>
        public SupervisedResults()
        {
            TestConfusionTable = new ConfusionTableTextSerializer();
            AllImagesConfusionTable = new ConfusionTableTextSerializer();
        }

        [Browsable(false)]
        public ConfusionTableTextSerializer TestConfusionTable { get; set; }

        [Browsable(false)]
        public ConfusionTableTextSerializer AllImagesConfusionTable { get; set; }

        [XmlIgnore]
        [Description("F1")]
        [Category("Test Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestF1 => TestConfusionTable?.Value?.F1Score * 100;

        [XmlIgnore]
        [Description("Precision")]
        [Category("Test Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestPrecision => TestConfusionTable?.Value?.Precision * 100;

        [XmlIgnore]
        [Description("Recall")]
        [Category("Test Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestRecall => TestConfusionTable?.Value?.Recall * 100;

        [Description("Threshold")]
        [Category("General")]
        public int? Threshold { get; set; }

        [XmlIgnore]
        [Description("F1")]
        [Category("All Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? AllF1 => AllImagesConfusionTable?.Value?.F1Score * 100;

        [XmlIgnore]
        [Description("Precision")]
        [Category("All Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? AllPrecision => AllImagesConfusionTable?.Value?.Precision * 100;

        [XmlIgnore]
        [Description("Recall")]
        [Category("All Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? AllRecall => AllImagesConfusionTable?.Value?.Recall * 100;

        [XmlIgnore]
        [Browsable(false)]
        public override List<FieldVisualizer> FieldVisualizers
        {
            get
            {
                // Builds a new list on every read, with one cumulative curve for each of the two
                // point lists, named by property.
                return new List<FieldVisualizer>
                {
                    new CumulativeROCCurve(nameof(AllRocPoints), Translator.Tr("Diagram All Images"), "All Images"),
                    new CumulativeROCCurve(nameof(TestRocPoints), Translator.Tr("Diagram Test Images"), "Test Images")
                };
            }
        }

        [Browsable(false)]
        public List<RocPoint> AllRocPoints { get; set; } = new List<RocPoint>();

        [XmlIgnore]
        [Category("Test Images")]
        [Description("AUC Precision-Recall")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestAuc => RocPoint.ComputeAUC(TestRocPoints,
            RocPoint.ValueX.Precision, RocPoint.ValueY.Recall) * 100;

        [XmlIgnore]
        [Category("All Images")]
        [Description("AUC Precision-Recall")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? AllAuc => RocPoint.ComputeAUC(AllRocPoints,
            RocPoint.ValueX.Precision, RocPoint.ValueY.Recall) * 100;

        [Browsable(false)]
        public List<RocPoint> TestRocPoints { get; set; } = new List<RocPoint>();

        public override double? GetAllImagesScore()
        {
            return AllF1;
        }

        public override double? GetTestSetScore()
        {
            return TestF1;
        }
    }
}
