/*
 * Settings for supervised training: a threshold and a tolerance, plus best thresholds for all data
 * and for test data and an AUC, all three null until assigned.
 */
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class SupervisedAlgorithmSpecificSettings : AlgorithmSpecificSettings
    {
        public int Threshold { get; set; }

        public int Tolerance { get; set; }

        public int? BestThresholdAll { get; set; } = null;

        public int? BestThresholdTest { get; set; } = null;

        public float? AUC { get; set; } = null;
    }
}
