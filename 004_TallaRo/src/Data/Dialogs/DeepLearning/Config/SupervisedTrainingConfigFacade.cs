/*
 * Presents a SupervisedTrainingConfig to a property editor as a flat set of properties, each of
 * which reads or writes the parent object or its Preprocessing, Augmentations or
 * StoppingConditions sub-objects on every access. The only state the class keeps is the parent
 * reference, so edits land in the parent at once and changes made elsewhere show up on the next
 * read. Attributes on each property supply the display names, categories, defaults and value
 * ranges the editor uses. The overridden hooks at the end use the parent to decide which
 * properties are shown and to relabel the validation score for one network type.
 */
using System;
using System.ComponentModel;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class SupervisedTrainingConfigFacade : CommonTrainingFacade, IFacadeWithStoppingConditions
    {
        /// <summary>
        /// Typed reference kept next to the one handed to the base class, so the supervised-only
        /// members (network settings, augmentations, score conversion) can be reached without
        /// casting.
        /// </summary>
        private readonly SupervisedTrainingConfig parent;

        /// <summary>
        /// The same object goes to both the base constructor and the field, so both layers edit one
        /// configuration.
        /// </summary>
        public SupervisedTrainingConfigFacade(SupervisedTrainingConfig parent) : base(parent)
        {
            this.parent = parent;
        }

        [DefaultValue(SupervisedTrainingNetworkType.DetectFeatures1)]
        [Description("The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.")]
        [TranslatedDisplayName("Network Type")]
        [TranslatedShortDisplayName("Type")]
        public SupervisedTrainingNetworkType NetworkType
        {
            get
            {
                return parent.NetworkType;
            }
            set
            {
                parent.NetworkType = value;
            }
        }

        [DefaultValue(3)]
        [GarmetraType("Integer<1,5>")]
        [Description("The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.")]
        [TranslatedDisplayName("Network Depth")]
        [TranslatedShortDisplayName("Depth")]
        public int NetworkDepth
        {
            get
            {
                return parent.NetworkDepth;
            }
            set
            {
                parent.NetworkDepth = value;
            }
        }

        [TranslatedPropertyCategory("Pre-Processing")]
        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        [Description("The flag used to remove information about color if unwanted.")]
        public bool ToGrayscale
        {
            get
            {
                return parent.Preprocessing.ToGrayscale;
            }
            set
            {
                parent.Preprocessing.ToGrayscale = value;
            }
        }

        [TranslatedPropertyCategory("Pre-Processing")]
        [GarmetraType("Integer<0, 15>")]
        [TranslatedDisplayName("Downsample")]
        [DefaultValue(0)]
        [Description("Each level reduces both width and height of the image by a factor of 2.")]
        public int Downsample
        {
            get
            {
                return parent.Preprocessing.Downsample;
            }
            set
            {
                parent.Preprocessing.Downsample = value;
            }
        }

        [GarmetraType("Integer<0,180>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        public int RotationAngle
        {
            get
            {
                return parent.Augmentations.RotationAngle;
            }
            set
            {
                parent.Augmentations.RotationAngle = value;
            }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Up-Down")]
        [TranslatedShortDisplayName("Flip U-D")]
        [Description("Reflect samples along the X axis.")]
        public bool FlipUpDown
        {
            get
            {
                return parent.Augmentations.FlipUpDown;
            }
            set
            {
                parent.Augmentations.FlipUpDown = value;
            }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Left-Right")]
        [TranslatedShortDisplayName("Flip L-R")]
        [Description("Reflect samples along the Y axis.")]
        public bool FlipLeftRight
        {
            get
            {
                return parent.Augmentations.FlipLeftRight;
            }
            set
            {
                parent.Augmentations.FlipLeftRight = value;
            }
        }

        [GarmetraType("Integer<0,50>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        public int Translation
        {
            get
            {
                return parent.Augmentations.Translation;
            }
            set
            {
                parent.Augmentations.Translation = value;
            }
        }

        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        public int MinScale
        {
            get
            {
                return parent.Augmentations.MinScale;
            }
            set
            {
                parent.Augmentations.MinScale = value;
            }
        }

        [GarmetraType("Integer<100,1000>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Maximum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Maximum Scale [%]")]
        [TranslatedShortDisplayName("Max Scale")]
        public int MaxScale
        {
            get
            {
                return parent.Augmentations.MaxScale;
            }
            set
            {
                parent.Augmentations.MaxScale = value;
            }
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        public int ShearVerticalAngle
        {
            get
            {
                return parent.Augmentations.ShearAngleVertical;
            }
            set
            {
                parent.Augmentations.ShearAngleVertical = value;
            }
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        public int ShearHorizontalAngle
        {
            get
            {
                return parent.Augmentations.ShearAngleHorizontal;
            }
            set
            {
                parent.Augmentations.ShearAngleHorizontal = value;
            }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(2)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Noise
        {
            get
            {
                return parent.Augmentations.Noise;
            }
            set
            {
                parent.Augmentations.Noise = value;
            }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [Description("Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        [TranslatedShortDisplayName("Luminance")]
        public int Luminance
        {
            get
            {
                return parent.Augmentations.Luminance;
            }
            set
            {
                parent.Augmentations.Luminance = value;
            }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        public int GaussianBlurKernel
        {
            get
            {
                return parent.Augmentations.GaussianBlurKernel;
            }
            set
            {
                parent.Augmentations.GaussianBlurKernel = value;
            }
        }

        [DefaultValue(96)]
        [Description("The size of an inspection window. Should be large enough to contain features with some margin. Selecting too high a value may cause the available memory to be exceeded.")]
        [TranslatedDisplayName("Patch Size")]
        [TranslatedShortDisplayName("Patch")]
        [GarmetraType("Integer<16,2048,8>")]
        public int PatchSize
        {
            get
            {
                return parent.PatchSize;
            }
            set
            {
                parent.PatchSize = value;
            }
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of iterations during training.")]
        [TranslatedDisplayName("Iteration Count")]
        [TranslatedShortDisplayName("Iterations")]
        public int? MaximumIterationCount
        {
            get
            {
                return parent.StoppingConditions.MaximumIterationCount;
            }
            set
            {
                parent.StoppingConditions.MaximumIterationCount = value;
            }
        }


        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of consecutive iterations, in which best score was not improved.")]
        [TranslatedDisplayName("Iterations Without Improvement")]
        public int? MaximumIterationsWithoutImprovement
        {
            get
            {
                return parent.StoppingConditions.MaximumIterationsWithoutImprovement;
            }
            set
            {
                parent.StoppingConditions.MaximumIterationsWithoutImprovement = value;
            }
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximum time allowed for training, in minutes.")]
        [TranslatedDisplayName("Time [minutes]")]
        public int? MaximumTimeInMinutes
        {
            get
            {
                return parent.StoppingConditions.MaximumTimeInMinutes;
            }
            set
            {
                parent.StoppingConditions.MaximumTimeInMinutes = value;
            }
        }

        [GarmetraType("Real<0,100>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("Validation score which is good enough to stop the training.")]
        [TranslatedDisplayName("Validation Accuracy")]
        public float? TargetValidationScore
        {
            get
            {
                // Converts on every read rather than caching, so the shown value follows whatever
                // the parent currently stores.
                return parent.InternalScoreToUserFriendlyScore(parent.StoppingConditions.TargetValidationScore);
            }
            set
            {
                // Uses the inverse conversion, so reading the property back after a set goes
                // through both conversions of the parent.
                parent.StoppingConditions.TargetValidationScore = parent.UserFriendlyScoreToInternalScore(value);
            }
        }

        /// <summary>
        /// Combines two checks, and both must allow the property. The parent's applicability test
        /// runs first and can hide a property whatever the base decides. The base check is only
        /// reached for applicable names.
        /// </summary>
        public override bool IsPropertyVisible(string name)
        {
            // Rejecting here means the base class is never asked about parameters that do not
            // apply to the current configuration.
            if (!parent.IsParameterApplicable(name))
                return false;
            return base.IsPropertyVisible(name);
        }

        /// <summary>
        /// Gives the editor a different label for one property under one condition and leaves every
        /// other name to the base class.
        /// </summary>
        public override string OverridenPropertyName(string name)
        {
            // Both conditions are needed. For DetectFeatures2 the score is shown as an error
            // rather than an accuracy, so the label changes only for that network type and only
            // for this property.
            if (name == nameof(TargetValidationScore) && parent.NetworkType == SupervisedTrainingNetworkType.DetectFeatures2)
                return Translator.Tr("Validation Error");
            return base.OverridenPropertyName(name);
        }

        /// <summary>
        /// Mirrors the name override above with the same two conditions, so the description stays
        /// consistent with the "Validation Error" label.
        /// </summary>
        public override string OverridenPropertyDescription(string name)
        {
            // Because NetworkType is read on each call, switching the network type changes this
            // text without rebuilding the facade.
            if (name == nameof(TargetValidationScore) && parent.NetworkType == SupervisedTrainingNetworkType.DetectFeatures2)
                return Translator.Tr("Minimal validation error level which is enough to stop the training.");
            return base.OverridenPropertyDescription(name);
        }
    }
}
