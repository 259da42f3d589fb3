/*
 * Global statistics type for the second anomaly-detection configuration; it adds nothing to its
 * base class.
 */
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class Unsupervised2GlobalConfigStatistics : GlobalConfigStatistics
    {
        public Unsupervised2GlobalConfigStatistics()
        {
        }
    }
}
