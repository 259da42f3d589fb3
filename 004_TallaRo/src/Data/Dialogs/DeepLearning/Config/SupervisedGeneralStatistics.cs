using System.Collections.Generic;
using System.Linq;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// Statistics for supervised training. The null values mean that no results have been computed
    /// yet.
    /// </summary>
    class SupervisedGeneralStatistics : GeneralStatistics
    {
        public int ClassesCount { get; set; } = 0;

        public List<TrainingClass> TrainedClasses { get; set; } = null;

        // confusion matrix from threshold set
        public ConfusionTable ConfusionMatrix { get; internal set; } = null;

        // confusion matrix from validation set
        public ConfusionTable TestSetConfusionMatrix { get; internal set; } = null;

        // roc points from predictions on train set
        public List<RocPoint> AllROCPoints { get; internal set; } = null;

        // roc points from predictions on validation set
        public List<RocPoint> TestROCPoints { get; internal set; } = null;
    }
}
