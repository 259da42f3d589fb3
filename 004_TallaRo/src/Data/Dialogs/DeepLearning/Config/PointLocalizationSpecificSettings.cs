/*
 * Algorithm-specific settings for point localization, holding the feature size and the downsample
 * level.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class PointLocalizationSpecificSettings : AlgorithmSpecificSettings
    {
        public int FeatureSize { get; set; }

        public int Downsample { get; set; }
    }
}
