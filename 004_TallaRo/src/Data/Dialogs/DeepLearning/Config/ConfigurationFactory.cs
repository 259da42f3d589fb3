/*
 * Maps each TrainingMode to a type string and to its concrete TrainingConfig class, and creates
 * empty configs by mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public static class ConfigurationFactory
    {
        /// <summary>
        /// The mode-to-string table is used in both directions, so the strings must stay unique,
        /// since GetModeFromType returns the first match.
        /// </summary>
        private static readonly Dictionary<TrainingMode, string> modesDictionary = new Dictionary<TrainingMode, string>
            {
                { TrainingMode.NotSet, "DeepModel" },
                { TrainingMode.Supervised, "DetectFeaturesModelDirectory" },
                { TrainingMode.Unsupervised, "DetectAnomalies1ModelDirectory" },
                { TrainingMode.Unsupervised2, "DetectAnomalies2ModelDirectory" },
                { TrainingMode.Classification, "ClassifyObjectModelDirectory" },
                { TrainingMode.InstanceSegmentation, "SegmentInstancesModelDirectory" },
                { TrainingMode.PointLocalization, "LocatePointsModelDirectory" },
                { TrainingMode.RectangleLocalization, "LocateObjectsModelDirectory" }
            };

        public static TrainingMode GetModeFromType(string type)
        {
            // An unknown string matches no entry, so FirstOrDefault returns a default pair and the
            // result is default(TrainingMode).
            return modesDictionary.FirstOrDefault(t => t.Value == type).Key;
        }

        public static string GetTypeFromMode(TrainingMode mode)
        {
            // Throws KeyNotFoundException for a mode missing from the table.
            return modesDictionary[mode];
        }

        /// <summary>
        /// NotSet, and any value without a case, throws ArgumentOutOfRangeException; every other
        /// mode in the table has a config class.
        /// </summary>
        public static Type GetConfigType(TrainingMode mode)
        {
            switch (mode)
            {
                case TrainingMode.Supervised:
                    return typeof(SupervisedTrainingConfig);
                case TrainingMode.Classification:
                    return typeof(ClassificationTrainingConfig);
                case TrainingMode.Unsupervised:
                    return typeof(UnsupervisedTrainingConfig);
                case TrainingMode.Unsupervised2:
                    return typeof(Unsupervised2TrainingConfig);
                case TrainingMode.InstanceSegmentation:
                    return typeof(InstanceSegmentationTrainingConfig);
                case TrainingMode.PointLocalization:
                    return typeof(PointLocalizationTrainingConfig);
                case TrainingMode.RectangleLocalization:
                    return typeof(RectangleLocalizationTrainingConfig);
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        /// <summary>
        /// Each config class needs a public parameterless constructor for Activator.CreateInstance;
        /// NotSet throws through GetConfigType.
        /// </summary>
        public static TrainingConfig CreateEmptyObject(TrainingMode mode)
        {
            return (TrainingConfig)Activator.CreateInstance(GetConfigType(mode));
        }
    }
}
