/*
 * Exposes point-localization training settings as editable properties. Each property reads and
 * writes straight through to the PointLocalizationTrainingConfig given to the constructor, and
 * attributes supply the display names, categories, ranges and defaults. Setting FeatureSize or
 * Downsample also calls Controller.UpdateAlgorithmSpecificSettings, the same two values that
 * PointLocalizationSpecificSettings holds. The target validation score is converted between the
 * internal and the user-facing scale in both directions.
 */
using System.ComponentModel;
using BravaRex.Garmetra;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// This facade is used to configure properties. Each property access callback should read/write from/to conf. to be configured.
    /// </summary>
    public class PointLocalizationConfigFacade : CommonTrainingFacade, IFacadeWithStoppingConditions
    {
        /// <summary>
        /// This is the config behind every property. The facade keeps no values of its own, so each
        /// edit lands on the config at once.
        /// </summary>
        private readonly PointLocalizationTrainingConfig parent;

        /// <summary>
        /// The same config is also handed to the base facade.
        /// </summary>
        public PointLocalizationConfigFacade(PointLocalizationTrainingConfig parent) : base(parent)
        {
            this.parent = parent;
        }

        [GarmetraType("Integer<1,5>")]
        [DefaultValue(3)]
        [TranslatedDisplayName("Network Depth")]
        [TranslatedShortDisplayName("Depth")]
        [Description("The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.")]
        public int NetworkDepth
        {
            // The setter copies the value unchanged; this code does no clamping to the range in
            // the type string.
            get { return parent.NetworkDepth; }
            set { parent.NetworkDepth = value; }
        }

        [GarmetraType("Integer<8,2048,8>")]
        [DefaultValue(16)]
        [TranslatedDisplayName("Feature Size")]
        [TranslatedShortDisplayName("Feature")]
        [Description("The size of an object or characteristic region surrounding a point.")]
        public int FeatureSize
        {
            get { return parent.FeatureSize; }
            // Besides storing the value, the setter asks the controller to refresh the
            // algorithm-specific settings. Writing parent.FeatureSize directly would skip that
            // refresh.
            set {
                parent.FeatureSize = value;
                parent.Controller.UpdateAlgorithmSpecificSettings();
            }
        }

        [TranslatedPropertyCategory("Pre-Processing")]
        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        [Description("The flag used to remove information about color if unwanted.")]
        public bool ToGrayscale
        {
            // Lives in the config's Preprocessing section rather than at its top level.
            get { return parent.Preprocessing.ToGrayscale; }
            set { parent.Preprocessing.ToGrayscale = value; }
        }

        /// <summary>
        /// Per the description, level n divides width and height by 2^n; with the default 2, a
        /// 1024x768 image becomes 256x192.
        /// </summary>
        [TranslatedPropertyCategory("Pre-Processing")]
        [GarmetraType("Integer<0, 15>")]
        [DefaultValue(2)]
        [Description("Each level reduces both width and height of the image by a factor of 2.")]
        [TranslatedDisplayName("Downsample")]
        public int Downsample
        {
            get { return parent.Preprocessing.Downsample; }
            set
            {
                // The value is stored before the controller refresh, so the refresh can read the
                // new level from the config.
                parent.Preprocessing.Downsample = value;
                parent.Controller.UpdateAlgorithmSpecificSettings();
            }
        }

        /// <summary>
        /// Bound for random rotation; with 30, each sample is rotated by some angle between -30°
        /// and +30°.
        /// </summary>
        [GarmetraType("Integer<0,180>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        public int RotationAngle
        {
            get { return parent.Augmentations.RotationAngle; }
            set { parent.Augmentations.RotationAngle = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Up-Down")]
        [Description("Reflect samples along the X axis.")]
        [TranslatedShortDisplayName("Flip U-D")]
        public bool FlipUpDown
        {
            get { return parent.Augmentations.FlipUpDown; }
            set { parent.Augmentations.FlipUpDown = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Left-Right")]
        [TranslatedShortDisplayName("Flip L-R")]
        [Description("Reflect samples along the Y axis.")]
        public bool FlipLeftRight
        {
            get { return parent.Augmentations.FlipLeftRight; }
            set { parent.Augmentations.FlipLeftRight = value; }
        }

        /// <summary>
        /// Shift as a percentage of tile or image size, drawn separately for X and Y; 10 on a
        /// 500-pixel-wide image allows up to 50 pixels of horizontal shift in either direction.
        /// </summary>
        [GarmetraType("Integer<0,50>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        public int Translation
        {
            get { return parent.Augmentations.Translation; }
            set { parent.Augmentations.Translation = value; }
        }

        /// <summary>
        /// MinScale and MaxScale bound the random scale factor in percent. With both at their
        /// default 100, samples keep their size, and the two attribute ranges meet at 100, so
        /// values within them keep MinScale at or below MaxScale.
        /// </summary>
        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        public int MinScale
        {
            get { return parent.Augmentations.MinScale; }
            set { parent.Augmentations.MinScale = value; }
        }

        [GarmetraType("Integer<100,1000>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Maximum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Maximum Scale [%]")]
        [TranslatedShortDisplayName("Max Scale")]
        public int MaxScale
        {
            get { return parent.Augmentations.MaxScale; }
            set { parent.Augmentations.MaxScale = value; }
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        public int ShearVerticalAngle
        {
            // The facade name ShearVerticalAngle maps onto the config's ShearAngleVertical, and
            // the horizontal one likewise; renaming either side must keep this pairing.
            get { return parent.Augmentations.ShearAngleVertical; }
            set { parent.Augmentations.ShearAngleVertical = value; }
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        public int ShearHorizontalAngle
        {
            get { return parent.Augmentations.ShearAngleHorizontal; }
            set { parent.Augmentations.ShearAngleHorizontal = value; }
        }

        /// <summary>
        /// A percentage of the 0–255 pixel range: the default 2 moves each channel of each pixel by
        /// up to about ±5 levels, since 2% of 255 is 5.1.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(2)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Noise
        {
            get { return parent.Augmentations.Noise; }
            set { parent.Augmentations.Noise = value; }
        }

        /// <summary>
        /// Like Noise, but one brightness shift per sample: the default 4 allows up to ±10.2
        /// levels, which is 4% of 255.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [Description("Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        [TranslatedShortDisplayName("Luminance")]
        public int Luminance
        {
            get { return parent.Augmentations.Luminance; }
            set { parent.Augmentations.Luminance = value; }
        }

        /// <summary>
        /// Upper bound for the blur kernel size in pixels; per the description, 0 leaves only a
        /// kernel of size 0.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        public int GaussianBlurKernel
        {
            get { return parent.Augmentations.GaussianBlurKernel; }
            set { parent.Augmentations.GaussianBlurKernel = value; }
        }

        /// <summary>
        /// Stopping conditions are nullable, and a null value is written to StoppingConditions as
        /// null rather than replaced by a default.
        /// </summary>
        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of iterations during training.")]
        [TranslatedDisplayName("Iteration Count")]
        [TranslatedShortDisplayName("Iterations")]
        public int? MaximumIterationCount
        {
            get { return parent.StoppingConditions.MaximumIterationCount; }
            set { parent.StoppingConditions.MaximumIterationCount = value; }
        }

        /// <summary>
        /// Counts consecutive iterations without a better best score, not iterations in total.
        /// </summary>
        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of consecutive iterations, in which best score was not improved.")]
        [TranslatedDisplayName("Iterations Without Improvement")]
        public int? MaximumIterationsWithoutImprovement
        {
            get { return parent.StoppingConditions.MaximumIterationsWithoutImprovement; }
            set { parent.StoppingConditions.MaximumIterationsWithoutImprovement = value; }
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximum time allowed for training, in minutes.")]
        [TranslatedDisplayName("Time [minutes]")]
        public int? MaximumTimeInMinutes
        {
            get { return parent.StoppingConditions.MaximumTimeInMinutes; }
            set { parent.StoppingConditions.MaximumTimeInMinutes = value; }
        }

        [GarmetraType("Real<0,1,0.001>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("Validation score which is good enough to stop the training.")]
        [TranslatedDisplayName("Validation Error")]
        public float? TargetValidationScore
        {
            // The editor shows the user-facing score while StoppingConditions stores the internal
            // one, and the parent's conversion methods bridge the two, so the raw stored number
            // never appears here.
            get { return parent.InternalScoreToUserFriendlyScore(parent.StoppingConditions.TargetValidationScore); }
            // Because the value is converted again on write, reading the property after setting it
            // returns the input passed through both conversions.
            set { parent.StoppingConditions.TargetValidationScore = parent.UserFriendlyScoreToInternalScore(value); }
        }
    }
}
