/*
 * Global statistics type for unsupervised training that adds no members or behaviour to its base
 * class.
 */
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class UnsupervisedGlobalConfigStatistics : GlobalConfigStatistics
    {
        public UnsupervisedGlobalConfigStatistics()
        {
        }
    }
}
