/*
 * General statistics for instance segmentation, adding the largest object count found on one
 * image.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class InstanceSegmentationGeneralConfig : GeneralStatistics
    {
        public int? MaximalObjectsCountOnSingleImage { get; set; }
    }
}
