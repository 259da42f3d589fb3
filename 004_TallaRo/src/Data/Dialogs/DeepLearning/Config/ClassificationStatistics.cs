/*
 * Plain property bags for classification results: per element, the confidences, classes, the
 * element and an optional entropy; for the whole set, class names, confusion-matrix cells,
 * accuracy and average entropy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class ClassificationElementStatistics : ElementStatistics
    {
        public List<Confidence> Confidences { get; set; }
        public List<TrainingClass> Classes { get; set; }
        public TrainingElement Element { get; set; }
        public float? Entropy { get; set; }

    }

    internal class ClassificationGeneralStatistics : GeneralStatistics
    {
        public List<string> Classes { get; set; }
        public List<List<ConfusionMatrixControl.Cell>> Cells { get; set; }
        public float? Accuracy { get; set; }
        public float? AverageEntropy { get; set; }
    }
}
