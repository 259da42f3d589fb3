/*
 * Exposes the fields of an UnsupervisedTrainingConfig as flat, attribute-annotated properties for
 * a property editor. Each getter and setter reads or writes the parent config or its
 * Preprocessing, Augmentations and StoppingConditions sub-objects, so the facade holds no values
 * of its own and edits land directly in the shared config. The attributes supply display names,
 * categories, defaults and GarmetraType range strings for the editor. Two properties do more than
 * forward: NetworkType clears downsampling when Global is chosen, and TargetValidationScore
 * converts between the user-facing and internal score scales. IsPropertyVisible and
 * OverridenPropertyType let the config hide parameters and choose the PatchSize range per
 * approach.
 */
using System.ComponentModel;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class UnsupervisedTrainingConfigFacade : CommonTrainingFacade, IFacadeWithStoppingConditions
    {
        /// <summary>
        /// The single backing store for every property below. The constructor passes the same
        /// instance to the base class, so this facade and CommonTrainingFacade read and write one
        /// shared config object.
        /// </summary>
        private readonly UnsupervisedTrainingConfig parent;

        public UnsupervisedTrainingConfigFacade(UnsupervisedTrainingConfig parent)
            : base(parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// DefaultValue from System.ComponentModel is editor metadata only; it does not initialise
        /// the property, so the starting value always comes from the parent config.
        /// </summary>
        [DefaultValue(UnsupervisedNetwork.Local)]
        [Description(
            "Inspect image locally (slower, more precise) or globally (faster, less precise).")]
        [TranslatedDisplayName("Network Type")]
        [TranslatedShortDisplayName("Type")]
        public UnsupervisedNetwork NetworkType
        {
            get { return this.parent.NetworkType; }
            // Stores the new network type first, then adjusts dependent pre-processing, so the
            // parent never holds Global together with a stale downsample level from this setter.
            set
            {
                this.parent.NetworkType = value;

                // Choosing Global forces the downsample level to 0. Switching back to Local does
                // not restore the old level: Downsample 3, set Global, so it becomes 0, then set
                // Local, and it stays 0.
                if (value == UnsupervisedNetwork.Global)
                    this.parent.Preprocessing.Downsample = 0;
            }
        }

        [DefaultValue(LocalNetworkApproach.Featurewise)]
        [Description(
            "Network tries to remove small defects (denoising), reconstruct valid structures from scratch (contextual) or verify the features of the area (featurewise)")]
        [TranslatedDisplayName("Approach")]
        public LocalNetworkApproach NetworkApproach
        {
            get { return this.parent.NetworkApproach; }
            set { this.parent.NetworkApproach = value; }
        }

        [DefaultValue(LocalNetworkDensity.High)]
        [Description("The higher density the more precise heatmaps but longer execution time.")]
        [TranslatedDisplayName("Sampling Density")]
        [TranslatedShortDisplayName("Density")]
        public LocalNetworkDensity Density
        {
            get { return this.parent.Density; }
            set { this.parent.Density = value; }
        }

        /// <summary>
        /// GarmetraType carries the range string the editor uses for this value; the setter itself
        /// forwards any int without checking it against that range.
        /// </summary>
        [DefaultValue(3)]
        [GarmetraType("Integer<1,5>")]
        [Description(
            "The size of network's internal memory. Use higher depth for images containing " +
            "more complex patterns or higher variety of objects.")]
        [TranslatedDisplayName("Network Depth")]
        [TranslatedShortDisplayName("Depth")]
        public int NetworkDepth
        {
            get { return this.parent.NetworkDepth; }
            set { this.parent.NetworkDepth = value; }
        }


        /// <summary>
        /// This static range string applies only when OverridenPropertyType returns null for
        /// PatchSize, which happens for approaches other than Denoising and Featurewise.
        /// </summary>
        [GarmetraType("Integer<8,2048,2>")]
        [Description(
            "The size of an inspection window. Should be large enough to contain potential " +
            "defects with some margin.")]
        [TranslatedDisplayName("Feature Size")]
        [TranslatedShortDisplayName("Feature")]
        [DefaultValue(24)]
        public int PatchSize
        {
            get { return this.parent.PatchSize; }
            set { this.parent.PatchSize = value; }
        }

        [TranslatedPropertyCategory("Pre-Processing")]
        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        [Description("The flag used to remove information about color if unwanted.")]
        public bool ToGrayscale
        {
            get { return this.parent.Preprocessing.ToGrayscale; }
            set { this.parent.Preprocessing.ToGrayscale = value; }
        }

        [TranslatedPropertyCategory("Pre-Processing")]
        [GarmetraType("Integer<0, 15>")]
        [DefaultValue(0)]
        [Description("Each level reduces both width and height of the image by a factor of 2.")]
        [TranslatedDisplayName("Downsample")]
        public int Downsample
        {
            get { return this.parent.Preprocessing.Downsample; }
            // Only the NetworkType setter clears this level; a value written here afterwards is
            // stored as given, even while the network type is Global.
            set { this.parent.Preprocessing.Downsample = value; }
        }

        [GarmetraType("Integer<0,180>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        public int RotationAngle
        {
            get { return this.parent.Augmentations.RotationAngle; }
            set { this.parent.Augmentations.RotationAngle = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Up-Down")]
        [TranslatedShortDisplayName("Flip U-D")]
        [Description("Reflect samples along the X axis.")]
        public bool FlipUpDown
        {
            get { return this.parent.Augmentations.FlipUpDown; }
            set { this.parent.Augmentations.FlipUpDown = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Left-Right")]
        [TranslatedShortDisplayName("Flip L-R")]
        [Description("Reflect samples along the Y axis.")]
        public bool FlipLeftRight
        {
            get { return this.parent.Augmentations.FlipLeftRight; }
            set { this.parent.Augmentations.FlipLeftRight = value; }
        }

        [GarmetraType("Integer<0,50>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and" +
                     " +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        public int Translation
        {
            get { return this.parent.Augmentations.Translation; }
            set { this.parent.Augmentations.Translation = value; }
        }

        /// <summary>
        /// MinScale and MaxScale are stored independently and the facade never compares them; their
        /// declared ranges meet only at 100, which is also the default for both.
        /// </summary>
        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        public int MinScale
        {
            get { return this.parent.Augmentations.MinScale; }
            set { this.parent.Augmentations.MinScale = value; }
        }

        [GarmetraType("Integer<100,1000>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Maximum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Maximum Scale [%]")]
        [TranslatedShortDisplayName("Max Scale")]
        public int MaxScale
        {
            get { return this.parent.Augmentations.MaxScale; }
            set { this.parent.Augmentations.MaxScale = value; }
        }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        public int ShearVerticalAngle
        {
            // The facade name ShearVerticalAngle maps to the parent's ShearAngleVertical, with the
            // word order reversed; keep this in mind when searching for either.
            get { return this.parent.Augmentations.ShearAngleVertical; }
            set { this.parent.Augmentations.ShearAngleVertical = value; }
        }


        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        public int ShearHorizontalAngle
        {
            // Same reversed naming as the vertical shear: ShearHorizontalAngle here,
            // ShearAngleHorizontal on the parent.
            get { return this.parent.Augmentations.ShearAngleHorizontal; }
            set { this.parent.Augmentations.ShearAngleHorizontal = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(2)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, " +
                     "by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Noise
        {
            get { return this.parent.Augmentations.Noise; }
            set { this.parent.Augmentations.Noise = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [TranslatedShortDisplayName("Luminance")]
        [Description("Change brightness of samples by a random percentage (between" +
                     " -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Luminance
        {
            get { return this.parent.Augmentations.Luminance; }
            set { this.parent.Augmentations.Luminance = value; }
        }

        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        public int GaussianBlurKernel
        {
            get { return this.parent.Augmentations.GaussianBlurKernel; }
            set { this.parent.Augmentations.GaussianBlurKernel = value; }
        }

        // StoppingConditions

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of iterations during training.")]
        [TranslatedDisplayName("Iteration Count")]
        [TranslatedShortDisplayName("Iterations")]
        public int? MaximumIterationCount
        {
            // Nullable, matching the trailing "?" in the range string; null is forwarded to
            // StoppingConditions unchanged, and the facade adds no meaning to it.
            get { return this.parent.StoppingConditions.MaximumIterationCount; }
            set { this.parent.StoppingConditions.MaximumIterationCount = value; }
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximal number of consecutive iterations, in which best score was not improved.")]
        [TranslatedDisplayName("Iterations Without Improvement")]
        public int? MaximumIterationsWithoutImprovement
        {
            // Forwards to the no-improvement limit in StoppingConditions; as with the other
            // stopping conditions, null passes through untouched.
            get { return this.parent.StoppingConditions.MaximumIterationsWithoutImprovement; }
            set { this.parent.StoppingConditions.MaximumIterationsWithoutImprovement = value; }
        }

        [GarmetraType("Integer<1,30000>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("The maximum time allowed for training, in minutes.")]
        [TranslatedDisplayName("Time [minutes]")]
        public int? MaximumTimeInMinutes
        {
            get { return this.parent.StoppingConditions.MaximumTimeInMinutes; }
            set { this.parent.StoppingConditions.MaximumTimeInMinutes = value; }
        }

        [GarmetraType("Real<0,1,0.001>?")]
        [TranslatedPropertyCategory("Stopping Conditions")]
        [Description("Validation score which is good enough to stop the training.")]
        [TranslatedDisplayName("Validation Error")]
        public float? TargetValidationScore
        {
            get
            {
                // StoppingConditions keeps the score on the internal scale, so each read converts
                // it through the parent for display and no user-facing copy is kept here.
                return this.parent.InternalScoreToUserFriendlyScore(this.parent.StoppingConditions.TargetValidationScore);
            }
            set
            {
                // The reverse of the getter: the value typed in the editor is converted to the
                // internal scale before storing, so the editor and StoppingConditions each see
                // only their own scale.
                this.parent.StoppingConditions.TargetValidationScore = this.parent.UserFriendlyScoreToInternalScore(value);
            }
        }

        public override bool IsPropertyVisible(string name)
        {
            // The parent config gets the first say. If it reports the parameter as not applicable,
            // the property is hidden without consulting the base class, so a property shows only
            // when both agree.
            if (!this.parent.IsParameterApplicable(name))
            {
                return false;
            }
            // Reached only for parameters the config reports as applicable; the base class's own
            // visibility rules then decide.
            return base.IsPropertyVisible(name);
        }

        public override string OverridenPropertyType(string name)
        {
            // Only PatchSize gets a per-approach range; any other property name returns null,
            // which presumably leaves the range from its own GarmetraType attribute in force.
            if (name == nameof(PatchSize))
            {
                // The approach is read from the parent on every call, so changing NetworkApproach
                // changes the PatchSize range the next time the editor asks. Denoising raises the
                // lower bound from 8 to 64, and Featurewise keeps 8 with a different third value
                // than the static string.
                switch (this.NetworkApproach)
                {
                    case LocalNetworkApproach.Denoising:
                        // Returned for Denoising in place of the static "Integer<8,2048,2>" on
                        // PatchSize.
                        return "Integer<64, 2048, 2>";
                    case LocalNetworkApproach.Featurewise:
                        // Returned for Featurewise. This is the default approach, so a fresh
                        // config sees this string rather than the static one.
                        return "Integer<8, 2048, 8>";
                }
            }

            // Reached for every property other than PatchSize, and for PatchSize when the approach
            // matches neither case above.
            return null;
        }
    }
}
