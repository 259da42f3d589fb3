/*
 * Per-element statistics for supervised training: a list of contour collections, null until set
 * internally, and a confusion table.
 */
using System.Collections.Generic;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    class SupervisedElementStatistics : ElementStatistics
    {
        public List<SafeList<Path>> Contours { get; internal set; } = null; //for one image and many thresholds

        public ConfusionTable ConfusionTable { get; set; }
    }
}
