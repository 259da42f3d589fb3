/*
 * Adds optional F1, recall and precision values to an element result; each stays null when not
 * set.
 */
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config.Supervised
{
    public class SupervisedElementResults : ElementResultsBase
    {
        public double? F1 { get; set; }

        public double? Recall { get; set; }

        public double? Precision { get; set; }
    }
}
