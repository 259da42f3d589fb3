/*
 * Holds constant help texts and short captions for training parameters, grouped by topic: network
 * layout, stopping limits, patch size, augmentation and short labels. Because each value is const,
 * it is compiled into any assembly that reads it, so changing one requires those assemblies to be
 * rebuilt.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public static class Messages
    {
        /// <summary>
        /// The network layout texts match the UnsupervisedNetwork, LocalNetworkApproach and
        /// LocalNetworkDensity options in the training configuration.
        /// </summary>
        public const string NetworkTypeDescription = "Inspect image locally (slower, more precise) or globally (faster, less precise).";
        public const string ApproachDescription = "Network tries to remove small defects (denoising), reconstruct valid structures from scratch (contextual) or verify the features of the area (featurewise)";
        public const string DensityDescription = "The higher density the more precise heatmaps but longer execution time.";
        public const string NetworkDepthDescription = "The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.";

        /// <summary>
        /// These four describe the limits in IFacadeWithStoppingConditions, in the same order:
        /// iteration count, iterations without improvement, time in minutes and target validation
        /// score.
        /// </summary>
        public const string EpochsDescription_WholeImages = "The maximal number of iterations during training.";
        public const string IterationsWithoutImprovement = "The maximal number of consecutive iterations, in which best score was not improved.";
        public const string MaximumTime = "The maximum time allowed for training, in minutes.";
        public const string TargetValidationScore = "Validation score which is good enough to stop the training.";

        /// <summary>
        /// The supervised and unsupervised variants differ, and only the supervised one warns about
        /// exceeding available memory.
        /// </summary>
        public const string PatchSizeDescription_Supervised = "The size of an inspection window. Should be large enough to contain features with some margin. Selecting too high a value may cause the available memory to be exceeded.";
        public const string PatchSizeDescription_Unsupervised = "The size of an inspection window. Should be large enough to contain potential defects with some margin.";


        public const string ToGrayscaleDescription = "The flag used to remove information about color if unwanted.";
        /// <summary>
        /// For example, two downsample levels shrink a 1024x768 image to 256x192, because each
        /// level halves both sides.
        /// </summary>
        public const string DownsampleDescription = "Each level reduces both width and height of the image by a factor of 2.";
        public const string FlipUpDownDescription = "Reflect samples along the X axis.";
        public const string FlipLeftRightDescription = "Reflect samples along the Y axis.";
        /// <summary>
        /// With a value of 10, samples shift by up to 10% of the tile or image size either way,
        /// drawn separately for X and Y.
        /// </summary>
        public const string TranslationDescription = "Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.";
        public const string MinScaleDescription = "Minimum value of random scale factor applied to samples.";
        public const string MaxScaleDescription = "Maximum value of random scale factor applied to samples.";
        public const string ShearVerticalAngleDescription = "Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.";
        public const string ShearHorizontalAngleDescription = "Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.";
        /// <summary>
        /// With a value of 5, each channel of each pixel moves by up to 5% of 255, which is about
        /// 12.75 levels in either direction.
        /// </summary>
        public const string NoiseDescription = "Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).";
        /// <summary>
        /// Luminance works on the same 0 to 255 scale, but it moves the brightness of the whole
        /// sample rather than each pixel separately.
        /// </summary>
        public const string LuminanceDescription = "Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).";
        public const string GaussianBlurKernelDescription = "Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.";
        public const string RotationAngleDescription = "Rotate samples by a random angle between -ParameterValue and +ParameterValue.";
        public const string FeatureSize_PointLocation = "The size of an object or characteristic region surrounding a point.";
        public const string DetailLevelDescription = "Increase to improve results for classes which are distinguishable only by small features.";
        public const string LocateObjects_DetailLevelDescription = "Increase to improve results for classes which are distinguishable only by small features.";
        public const string NetworkType2Description = "Take into account position of image features (golden template) or ignore it (single class).";
        /// <summary>
        /// Large values suit texture-like cases, while small values raise memory needs and make
        /// models more sensitive to scarce training data.
        /// </summary>
        public const string DA7MaxTranslationDescription = "Set to estimated variation of position of the analyzed object. Note that large values are a good solution for texture-like cases but may reduce the model effectiveness on images with large spatial diversity. Small values of max translation increase memory requirements and cause models more sensitive to insufficient training data.";

        public const string ModelComplexityDescription = "Greater values may improve model effectiveness at the expense of memory usage and inference time.";

        /// <summary>
        /// Short captions for compact displays, each paired with a longer description above; for
        /// example, ShortNoise pairs with NoiseDescription.
        /// </summary>
        public const string ShortLuminance = "Luminance";
        public const string ShortFlipUpDown = "Flip U-D";
        public const string ShortLeftRight = "Flip L-R";
        public const string ShortRotations = "Rotations";
        public const string ShortToGrayscale = "To Gray";
        public const string ShortTranslation = "Translations";
        public const string ShortBlur = "Blur";
        public const string ShortNetworkDepth = "Depth";
        public const string ShortShearHor = "Sher Hor";
        public const string ShortShearVer = "Sher Ver";
        public const string ShortMinScale = "Min Scale";
        public const string ShortMaxScale = "Max Scale";
        public const string ShortNoise = "Noise";
        public const string ShortDensity = "Density";
        public const string ShortMaxIterations = "Iterations";
        public const string ShortDetails = "Details";
        public const string ShortFeatureSize = "Feature";
        public const string ShortPatchSize = "Patch";
        public const string ShortNetworkType = "Type";
        public const string ShortModelComplexity = "Complexity";
        public const string ShortDA7MaxTranslation = "Max. Trans";
        /// <summary>
        /// Unlike the captions around it, ModelSizeDA7 is a full descriptive sentence.
        /// </summary>
        public const string ModelSizeDA7 = "Estimated size of output model.";
    }
}
