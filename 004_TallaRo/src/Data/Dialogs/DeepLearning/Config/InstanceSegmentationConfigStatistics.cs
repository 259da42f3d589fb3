/*
 * Declares empty instance-segmentation subclasses of the per-element and global config statistics
 * types.
 */
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class InstanceSegmentationConfigStatistics : ElementConfigStatistics
    {
    }

    public class InstanceSegmentationGlobalConfigStatistics : GlobalConfigStatistics
    {
    }
}
