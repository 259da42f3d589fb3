/*
 * Stores classification accuracy and entropy for all images and for the test images, each marked
 * with whether larger or smaller values are better. Accuracy supplies the scores used for
 * comparison. Both score methods widen the float to double and keep null as null, so a result
 * without accuracy has no score.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config.Classification
{
    public class ClassificationResults : TrainingResultsBase
    {
        [Category("All Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        [Description("Accuracy")]
        public float? Accuracy { get; set; }

        [Category("Test Images")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        [Description("Accuracy")]
        public float? TestAccuracy { get; set; }

        [Category("All Images")]
        [ComparisionMethod(ComparisionMethod.SmallestIsBetter)]
        [Description("Entropy")]
        public float? Entropy { get; set; }

        [Category("Test Images")]
        [Description("Entropy")]
        [ComparisionMethod(ComparisionMethod.SmallestIsBetter)]
        public float? TestEntropy { get; set; }

        public override double? GetTestSetScore()
        {
            float? result = TestAccuracy;
            if (result == null)
            {
                return null;
            }
            else
            {
                return (double)result;
            }
        }

        public override double? GetAllImagesScore()
        {
            float? result = Accuracy;
            if (result == null)
            {
                return null;
            }
            else
            {
                return (double)result;
            }
        }
    }
}
