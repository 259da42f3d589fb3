/*
 * Global statistics type for classification; it inherits everything from GlobalConfigStatistics
 * unchanged.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class ClassificationGlobalConfigStatistics : GlobalConfigStatistics
    {
    }
}
