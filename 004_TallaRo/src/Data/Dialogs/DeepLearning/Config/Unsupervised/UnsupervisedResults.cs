/*
 * Stores metrics reported for unsupervised training as plain nullable values for all images and
 * for the test images: accuracy, F1, distance and misclassified counts. Each property is tagged
 * with a category and with whether larger or smaller values are better; misclassified counts are
 * the only ones where smaller is better. F1 is the score used when comparing results, so a result
 * without F1 has no score.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config.Unsupervised
{
    public class UnsupervisedResults : TrainingResultsBase
    {
        [Category("All Images")]
        [Description("Accuracy")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? Accuracy { get; set; }

        [Category("All Images")]
        [Description("F1")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? F1 { get; set; }

        [Category("All Images")]
        [Description("Distance")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? Distance { get; set; }

        [Description("Accuracy")]
        [Category("Test Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestAccuracy { get; set; }

        [Description("F1")]
        [Category("Test Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestF1 { get; set; }

        [Category("Test Images")]
        [Description("Distance")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? TestDistance { get; set; }

        [Category("All Images")]
        [Description("Misclassified")]
        [ComparisionMethod(ComparisionMethod.SmallestIsBetter)]
        public long? Misclassified { get; set; }

        [Category("Test Images")]
        [Description("Misclassified")]
        [ComparisionMethod(ComparisionMethod.SmallestIsBetter)]
        public long? TestMisclassified { get; set; }

        public override double? GetAllImagesScore()
        {
            return F1;
        }

        public override double? GetTestSetScore()
        {
            return TestF1;
        }
    }
}
