/*
 * Returns an element's statistics as the supervised kind, or null when they are missing or of
 * another type.
 */
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public static class TrainingElementExtensions
    {
        public static SupervisedElementConfigStatistics DetectFeaturesStats(this TrainingElement element)
        {
            return element.Statistics as SupervisedElementConfigStatistics;
        }
    }
}
