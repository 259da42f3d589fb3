/*
 * Exposes a rectangle localization training config as a flat set of designer properties, grouped
 * by category attributes into detail level, pre-processing, augmentations and stopping conditions.
 * The properties keep no state of their own: getters and setters read and write the wrapped config
 * or its Preprocessing, Augmentations and StoppingConditions parts directly, so edits show up in
 * the config at once and config changes show up on the next read. The validation score is the only
 * property converted on the way in and out.
 */
using System;
using System.ComponentModel;
using BravaRex;
using AVL = BravaRexKit.AVL;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class RectangleLocalizationConfigFacade : CommonTrainingFacade, IFacadeWithStoppingConditions
    {
        /// <summary>
        /// Same object handed to the base constructor; kept here with its own type so the
        /// rectangle-specific members can be reached.
        /// </summary>
        private readonly RectangleLocalizationTrainingConfig parent;

        public RectangleLocalizationConfigFacade(RectangleLocalizationTrainingConfig parent) : base(parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// DefaultValue only tells the designer which value to show as default and when to reset.
        /// It does not initialise the config, and the GarmetraType range is not enforced by this setter.
        /// </summary>
        [DefaultValue(3)]
        [GarmetraType("Integer<1,5>")]
        [Description("Increase to improve results for classes which are distinguishable only by small features.")]
        [TranslatedDisplayName("Detail Level")]
        [TranslatedShortDisplayName("Details")]
        public int DetailLevel
        {
            // Stored on the config itself rather than in a sub-object, unlike the properties
            // below.
            get => parent.DetailLevel;
            set => parent.DetailLevel = value;
        }

        [TranslatedPropertyCategory("Pre-Processing")]
        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        [Description("The flag used to remove information about color if unwanted.")]
        public bool ToGrayscale
        {
            get => parent.Preprocessing.ToGrayscale;
            set => parent.Preprocessing.ToGrayscale = value;
        }

        [GarmetraType("Integer<0,180>")]
        [DefaultValue(180)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        public int RotationAngle
        {
            // Per the description, the default of 180 allows any rotation from -180 to +180
            // degrees, while 0 gives no rotation.
            get => parent.Augmentations.RotationAngle;
            set => parent.Augmentations.RotationAngle = value;
        }

        [GarmetraType("Integer<0,50>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        public int Translation
        {
            // Both axes use the same percentage; for example, 10 on a 200 px tile allows a shift
            // of up to ±20 px in X and in Y independently.
            get => parent.Augmentations.Translation;
            set => parent.Augmentations.Translation = value;
        }

        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        public int MinScale
        {
            // The declared ranges 10–100 and 100–1000 meet at 100, so values kept inside them
            // never put MinScale above MaxScale; with both at their default of 100 the scale
            // factor stays at 100%.
            get => parent.Augmentations.MinScale;
            set => parent.Augmentations.MinScale = value;
        }

        [GarmetraType("Integer<100,1000>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Maximum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Maximum Scale [%]")]
        [TranslatedShortDisplayName("Max Scale")]
        public int MaxScale
        {
            get => parent.Augmentations.MaxScale;
            set => parent.Augmentations.MaxScale = value;
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        public int ShearVerticalAngle
        {
            // The facade name ShearVerticalAngle maps to ShearAngleVertical on the config; the
            // same swap holds for the horizontal angle.
            get => parent.Augmentations.ShearAngleVertical;
            set => parent.Augmentations.ShearAngleVertical = value;
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        public int ShearHorizontalAngle
        {
            get => parent.Augmentations.ShearAngleHorizontal;
            set => parent.Augmentations.ShearAngleHorizontal = value;
        }

        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(2)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Noise
        {
            // Per the description, the default of 2 lets each channel of each pixel move by up to
            // 2% of 255, about ±5 levels.
            get => parent.Augmentations.Noise;
            set => parent.Augmentations.Noise = value;
        }

        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [Description("Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        [TranslatedShortDisplayName("Luminance")]
        public int Luminance
        {
            // The default of 4 shifts brightness by up to 4% of 255, about ±10 levels.
            get => parent.Augmentations.Luminance;
            set => parent.Augmentations.Luminance = value;
        }

        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        public int GaussianBlurKernel
        {
            // Sets the upper bound of the randomly drawn kernel size; the lower bound is fixed at
            // 0.
            get => parent.Augmentations.GaussianBlurKernel;
            set => parent.Augmentations.GaussianBlurKernel = value;
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of iterations during training.")]
        [TranslatedDisplayName("Iteration Count")]
        [TranslatedShortDisplayName("Iterations")]
        public int? MaximumIterationCount
        {
            // The three stopping limits are nullable, matching the trailing question mark in their
            // GarmetraType; the facade passes a null through to the config unchanged.
            get => parent.StoppingConditions.MaximumIterationCount;
            set => parent.StoppingConditions.MaximumIterationCount = value;
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of consecutive iterations, in which best score was not improved.")]
        [TranslatedDisplayName("Iterations Without Improvement")]
        public int? MaximumIterationsWithoutImprovement
        {
            // Counts consecutive iterations without a better best score, as opposed to the total
            // limit above.
            get => parent.StoppingConditions.MaximumIterationsWithoutImprovement;
            set => parent.StoppingConditions.MaximumIterationsWithoutImprovement = value;
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximum time allowed for training, in minutes.")]
        [TranslatedDisplayName("Time [minutes]")]
        public int? MaximumTimeInMinutes
        {
            // Measured in minutes, with the same 1 to 30000 range as the iteration limits.
            get => parent.StoppingConditions.MaximumTimeInMinutes;
            set => parent.StoppingConditions.MaximumTimeInMinutes = value;
        }

        [GarmetraType("Real<0,1,0.001>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("Validation score which is good enough to stop the training.")]
        [TranslatedDisplayName("Validation Error")]
        public float? TargetValidationScore
        {
            // Reads convert the stored internal score to the user-facing form and writes convert
            // it back, so the designer works with the user-facing value while the config keeps the
            // internal one; the shown range of 0 to 1 with step 0.001 applies to the user-facing
            // form.
            get => parent.InternalScoreToUserFriendlyScore(parent.StoppingConditions.TargetValidationScore);
            set => parent.StoppingConditions.TargetValidationScore = parent.UserFriendlyScoreToInternalScore(value);
        }
    }
}
