/*
 * Property-grid facade over an InstanceSegmentationTrainingConfig: every property reads and writes
 * straight through to the config or its Preprocessing, Augmentations and StoppingConditions parts,
 * so edits land in the config at once and the facade keeps no values of its own. The base class
 * holds the same config as config and answers the visibility, disabled and read-only queries.
 * Ranges, defaults, labels and categories exist only as attributes; no setter here clamps or
 * validates. Only TargetValidationScore converts values on the way through.
 */
using System.ComponentModel;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class InstanceSegmentationConfigFacade : CommonTrainingFacade, IFacadeWithStoppingConditions
    {
        /// <summary>
        /// Same object as the base class's config field, kept with its concrete type so the
        /// accessors reach NetworkDepth and the score conversion methods without casts.
        /// </summary>
        private readonly InstanceSegmentationTrainingConfig parent;

        public InstanceSegmentationConfigFacade(InstanceSegmentationTrainingConfig parent) : base(parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// DefaultValue(3) matches the initializer of
        /// InstanceSegmentationTrainingConfig.NetworkDepth, so the declared default and a freshly
        /// created config agree.
        /// </summary>
        [GarmetraType("Integer<1,5>")]
        [DefaultValue(3)]
        [TranslatedDisplayName("Network Depth")]
        [TranslatedShortDisplayName("Depth")]
        [Description("The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.")]
        public int NetworkDepth
        {
            get { return parent.NetworkDepth; }

            // Stored as given; SerializeTrainingRequest writes it as the NetworkDepth node.
            set { parent.NetworkDepth = value; }
        }


        // PRE-PROCESSING #############################################################################################

        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        [Description("The flag used to remove information about color if unwanted.")]
        [TranslatedPropertyCategory("Pre-Processing")]
        public bool ToGrayscale
        {
            // The base IsPropertyDisabled reports this property disabled when the config has at
            // least one element and every element has ImageDepth 1; the value itself is still read
            // and written here.
            get { return parent.Preprocessing.ToGrayscale; }

            set { parent.Preprocessing.ToGrayscale = value; }
        }


        // AUGMENTATIONS ##############################################################################################

        [GarmetraType("Integer<0,180>")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        [TranslatedPropertyCategory("Augmentations")]
        public int RotationAngle
        {
            // Every augmentation property writes into parent.Augmentations, which
            // SerializeTrainingRequest writes under the Augmentations element through
            // Augmentations.Serialize.
            get { return parent.Augmentations.RotationAngle; }

            set { parent.Augmentations.RotationAngle = value; }
        }

        [TranslatedDisplayName("Flip Up-Down")]
        [TranslatedShortDisplayName("Flip U-D")]
        [Description("Reflect samples along the X axis.")]
        [TranslatedPropertyCategory("Augmentations")]
        public bool FlipUpDown
        {
            get { return parent.Augmentations.FlipUpDown; }

            set { parent.Augmentations.FlipUpDown = value; }
        }

        [TranslatedDisplayName("Flip Left-Right")]
        [TranslatedShortDisplayName("Flip L-R")]
        [Description("Reflect samples along the Y axis.")]
        [TranslatedPropertyCategory("Augmentations")]
        public bool FlipLeftRight
        {
            get { return parent.Augmentations.FlipLeftRight; }

            set { parent.Augmentations.FlipLeftRight = value; }
        }

        [GarmetraType("Integer<0,50>")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        [TranslatedPropertyCategory("Augmentations")]
        public int Translation
        {
            get { return parent.Augmentations.Translation; }

            set { parent.Augmentations.Translation = value; }
        }

        /// <summary>
        /// MinScale and MaxScale both default to 100, and their declared ranges meet only at 100,
        /// so MinScale not exceeding MaxScale rests on those ranges; the setters pass values
        /// straight through.
        /// </summary>
        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        [TranslatedPropertyCategory("Augmentations")]
        public int MinScale
        {
            get { return parent.Augmentations.MinScale; }

            set { parent.Augmentations.MinScale = value; }
        }

        [GarmetraType("Integer<100,1000>")]
        [DefaultValue(100)]
        [Description("Maximum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Maximum Scale [%]")]
        [TranslatedShortDisplayName("Max Scale")]
        [TranslatedPropertyCategory("Augmentations")]
        public int MaxScale
        {
            get { return parent.Augmentations.MaxScale; }

            set { parent.Augmentations.MaxScale = value; }
        }

        /// <summary>
        /// The facade name differs in word order from the stored ShearAngleVertical; the same holds
        /// for the horizontal pair below.
        /// </summary>
        [GarmetraType("Integer<0,45>")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        [TranslatedPropertyCategory("Augmentations")]
        public int ShearVerticalAngle
        {
            get { return parent.Augmentations.ShearAngleVertical; }

            set { parent.Augmentations.ShearAngleVertical = value; }
        }

        [GarmetraType("Integer<0,45>")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        [TranslatedPropertyCategory("Augmentations")]
        public int ShearHorizontalAngle
        {
            get { return parent.Augmentations.ShearAngleHorizontal; }

            set { parent.Augmentations.ShearAngleHorizontal = value; }
        }

        [DefaultValue(2)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        [TranslatedPropertyCategory("Augmentations")]
        public int Noise
        {
            get { return parent.Augmentations.Noise; }

            set { parent.Augmentations.Noise = value; }
        }

        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [TranslatedShortDisplayName("Luminance")]
        [Description("Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        [TranslatedPropertyCategory("Augmentations")]
        public int Luminance
        {
            get { return parent.Augmentations.Luminance; }

            set { parent.Augmentations.Luminance = value;}
        }

        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        [TranslatedPropertyCategory("Augmentations")]
        public int GaussianBlurKernel
        {
            get { return parent.Augmentations.GaussianBlurKernel; }

            set { parent.Augmentations.GaussianBlurKernel = value; }
        }


        // STOPPING CONDITIONS ########################################################################################

        [GarmetraType("Integer<1,30000>?")]
        [Description("The maximal number of iterations during training.")]
        [TranslatedDisplayName("Iteration Count")]
        [TranslatedShortDisplayName("Iterations")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        public int? MaximumIterationCount
        {
            // When null, SerializeTrainingRequest writes
            // StoppingConditions.LARGE_NUMBER_OF_ITERATIONS as Epochs instead.
            get { return parent.StoppingConditions.MaximumIterationCount; }
            set { parent.StoppingConditions.MaximumIterationCount = value; }
        }

        [GarmetraType("Integer<1,30000>?")]
        [Description("The maximal number of consecutive iterations, in which best score was not improved.")]
        [TranslatedDisplayName("Iterations Without Improvement")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        public int? MaximumIterationsWithoutImprovement
        {
            // Nullable like the other stopping conditions; null is passed through unchanged.
            get { return parent.StoppingConditions.MaximumIterationsWithoutImprovement; }
            set { parent.StoppingConditions.MaximumIterationsWithoutImprovement = value; }
        }

        [GarmetraType("Integer<1,30000>?")]
        [Description("The maximum time allowed for training, in minutes.")]
        [TranslatedDisplayName("Time [minutes]")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        public int? MaximumTimeInMinutes
        {
            get { return parent.StoppingConditions.MaximumTimeInMinutes; }
            set { parent.StoppingConditions.MaximumTimeInMinutes = value; }
        }

        [GarmetraType("Real<0,1,0.001>?")]
        [Description("Validation score which is good enough to stop the training.")]
        [TranslatedDisplayName("Validation Error")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        public float? TargetValidationScore
        {
            // The config stores the score in its internal form: the getter converts it with
            // InternalScoreToUserFriendlyScore and the setter converts back, so the shown value
            // and the stored one can differ. The two conversions must stay inverses for a value to
            // survive a round trip, and both take and return float?.
            get { return parent.InternalScoreToUserFriendlyScore(parent.StoppingConditions.TargetValidationScore); }
            set { parent.StoppingConditions.TargetValidationScore = parent.UserFriendlyScoreToInternalScore(value); }
        }
    }
}
