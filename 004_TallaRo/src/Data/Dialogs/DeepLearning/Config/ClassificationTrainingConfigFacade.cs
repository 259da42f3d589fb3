/*
 * Exposes a classification training configuration as flat, annotated properties for an editing
 * grid. The class keeps no values of its own. Every getter reads, and every setter writes,
 * straight through to the wrapped configuration or to its Preprocessing, Augmentations and
 * StoppingConditions parts, so changes appear in the configuration at once. Attributes supply
 * display names, categories, allowed ranges and defaults, and the setters themselves don't check
 * ranges. Only the target validation score is transformed, between the displayed 0–100 scale and
 * the configuration's internal scale.
 */
using TallaRo.Data;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class ClassificationTrainingConfigFacade : CommonTrainingFacade
    {
        /// <summary>
        /// The same configuration object goes to the base facade and into this class's own field,
        /// so both layers edit one shared instance.
        /// </summary>
        public ClassificationTrainingConfigFacade(ClassificationTrainingConfig parent)
            :
            base(parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Typed reference used by every property below; being readonly, it keeps the facade bound
        /// to the configuration it was built with.
        /// </summary>
        readonly ClassificationTrainingConfig parent;

        /// <summary>
        /// GarmetraType declares the accepted range, here 1 to 5. DefaultValue(3) only tells the
        /// grid which value counts as the default for display and reset; it doesn't initialise the
        /// wrapped configuration.
        /// </summary>
        [GarmetraType("Integer<1,5>")]
        [DefaultValue(3)]
        [Description("The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.")]
        [TranslatedDisplayName("Network Depth")]
        [TranslatedShortDisplayName("Depth")]
        public int NetworkDepth
        {
            set
            {
                parent.NetworkDepth = value;
            }
            get
            {
                return parent.NetworkDepth;
            }
        }

        /// <summary>
        /// Range 1 to 10 with a default of 1; like the other members, the value reaches the
        /// configuration unchanged.
        /// </summary>
        [Description("Increase to improve results for classes which are distinguishable only by small features.")]
        [DefaultValue(1)]
        [GarmetraType("Integer<1,10>")]
        [TranslatedDisplayName("Detail Level")]
        [TranslatedShortDisplayName("Details")]
        public int DetailLevel
        {
            set
            {
                parent.DetailLevel = value;
            }
            get
            {
                return parent.DetailLevel;
            }
        }

        /// <summary>
        /// Stored on the Preprocessing part of the configuration rather than on the configuration
        /// itself, which is why it sits under the Pre-Processing category.
        /// </summary>
        [TranslatedPropertyCategory("Pre-Processing")]
        [Description("The flag used to remove information about color if unwanted.")]
        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        public bool ToGrayscale
        {
            set
            {
                parent.Preprocessing.ToGrayscale = value;
            }
            get
            {
                return parent.Preprocessing.ToGrayscale;
            }
        }

        /// <summary>
        /// Range 0 to 180 with a symmetric spread: a value of 30 lets each sample turn by any angle
        /// from -30° to +30°, and 180 covers a full turn.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [GarmetraType("Integer<0,180>")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        public int RotationAngle
        {
            set
            {
                parent.Augmentations.RotationAngle = value;
            }
            get
            {
                return parent.Augmentations.RotationAngle;
            }
        }

        /// <summary>
        /// Flips are plain on/off switches on the Augmentations part; the X-axis reflection in the
        /// description is the up-down flip.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Reflect samples along the X axis.")]
        [TranslatedDisplayName("Flip Up-Down")]
        [TranslatedShortDisplayName("Flip U-D")]
        public bool FlipUpDown
        {
            set
            {
                parent.Augmentations.FlipUpDown = value;
            }
            get
            {
                return parent.Augmentations.FlipUpDown;
            }
        }

        /// <summary>
        /// Counterpart of FlipUpDown for the Y axis; the setters don't tie the two flags together,
        /// so both can be on at once.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Reflect samples along the Y axis.")]
        [TranslatedDisplayName("Flip Left-Right")]
        [TranslatedShortDisplayName("Flip L-R")]
        public bool FlipLeftRight
        {
            set
            {
                parent.Augmentations.FlipLeftRight = value;
            }
            get
            {
                return parent.Augmentations.FlipLeftRight;
            }
        }

        /// <summary>
        /// Percentage of the tile or image size: with 10 and a 200-pixel tile, each axis can shift
        /// by up to ±20 pixels, drawn separately for X and Y.
        /// </summary>
        [GarmetraType("Integer<0,50>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        public int Translation
        {
            set
            {
                parent.Augmentations.Translation = value;
            }
            get
            {
                return parent.Augmentations.Translation;
            }
        }

        /// <summary>
        /// The scale ranges meet at 100: MinScale is 10–100 and MaxScale is 100–1000, so values
        /// inside them keep the minimum at or below the maximum. Both default to 100, a fixed 100%
        /// factor, while 80 and 120 give factors between 80% and 120%.
        /// </summary>
        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        public int MinScale
        {
            set
            {
                parent.Augmentations.MinScale = value;
            }
            get
            {
                return parent.Augmentations.MinScale;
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
            set
            {
                parent.Augmentations.MaxScale = value;
            }
            get
            {
                return parent.Augmentations.MaxScale;
            }
        }

        /// <summary>
        /// The word order differs from the stored member: ShearVerticalAngle maps to
        /// ShearAngleVertical, and ShearHorizontalAngle maps to ShearAngleHorizontal.
        /// </summary>
        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        public int ShearVerticalAngle
        {
            set
            {
                parent.Augmentations.ShearAngleVertical = value;
            }
            get
            {
                return parent.Augmentations.ShearAngleVertical;
            }
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        public int ShearHorizontalAngle
        {
            set
            {
                parent.Augmentations.ShearAngleHorizontal = value;
            }
            get
            {
                return parent.Augmentations.ShearAngleHorizontal;
            }
        }

        /// <summary>
        /// The default of 2 lets each channel of each pixel move by up to 2% of 255, about ±5
        /// levels.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,50>")]
        [DefaultValue(2)]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Noise
        {
            set
            {
                parent.Augmentations.Noise = value;
            }
            get
            {
                return parent.Augmentations.Noise;
            }
        }

        /// <summary>
        /// The default of 4 is up to 4% of 255, roughly ±10 brightness levels.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [Description("Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        [TranslatedShortDisplayName("Luminance")]
        public int Luminance
        {
            set
            {
                parent.Augmentations.Luminance = value;
            }
            get
            {
                return parent.Augmentations.Luminance;
            }
        }

        /// <summary>
        /// Upper bound in pixels for the randomly chosen kernel size; with 0, the only size that
        /// can be drawn is 0.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        public int GaussianBlurKernel
        {
            set
            {
                parent.Augmentations.GaussianBlurKernel = value;
            }
            get
            {
                return parent.Augmentations.GaussianBlurKernel;
            }
        }

        /// <summary>
        /// Nullable, with the "?" in the GarmetraType meaning the field may be left empty. An empty
        /// value leaves that stopping condition unset, and the same applies to the other stopping
        /// conditions.
        /// </summary>
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of iterations during training.")]
        [GarmetraType("Integer<1,30000>?")]
        [TranslatedDisplayName("Iteration Count")]
        [TranslatedShortDisplayName("Iterations")]
        public int? MaximumIterationCount
        {
            set
            {
                parent.StoppingConditions.MaximumIterationCount = value;
            }
            get
            {
                return parent.StoppingConditions.MaximumIterationCount;
            }
        }

        /// <summary>
        /// Counts only consecutive iterations in which the best score didn't improve, so any
        /// improvement restarts the count.
        /// </summary>
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of consecutive iterations, in which best score was not improved.")]
        [GarmetraType("Integer<1,30000>?")]
        [TranslatedDisplayName("Iterations Without Improvement")]
        public int? MaximumIterationsWithoutImprovement
        {
            set
            {
                parent.StoppingConditions.MaximumIterationsWithoutImprovement = value;
            }
            get
            {
                return parent.StoppingConditions.MaximumIterationsWithoutImprovement;
            }
        }

        /// <summary>
        /// Stored in minutes, 1 to 30000, with no unit conversion on the way through.
        /// </summary>
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximum time allowed for training, in minutes.")]
        [GarmetraType("Integer<1,30000>?")]
        [TranslatedDisplayName("Time [minutes]")]
        public int? MaximumTimeInMinutes
        {
            set
            {
                parent.StoppingConditions.MaximumTimeInMinutes = value;
            }
            get
            {
                return parent.StoppingConditions.MaximumTimeInMinutes;
            }
        }

        /// <summary>
        /// The only member whose value is converted: Real&lt;0,100&gt;? shows a 0–100 score in the
        /// grid, while the configuration keeps it in its internal scale.
        /// </summary>
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("Validation score which is good enough to stop the training.")]
        [GarmetraType("Real<0,100>?")]
        [TranslatedDisplayName("Validation Accuracy")]
        public float? TargetValidationScore
        {
            set
            {
                // Converted through the parent before storing, so the stored value stays on the
                // internal scale; the nullable value is handed to the conversion as is.
                parent.StoppingConditions.TargetValidationScore = parent.UserFriendlyScoreToInternalScore(value);
            }
            get
            {
                // Converted back on every read, so the grid never shows the internal value.
                return parent.InternalScoreToUserFriendlyScore(parent.StoppingConditions.TargetValidationScore);
            }
        }
    }
}
