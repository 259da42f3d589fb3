/*
 * Exposes the second anomaly-detection configuration as editable properties, each forwarding its
 * getter and setter to the config or to its Preprocessing and Augmentations objects, so the facade
 * keeps no values of its own. Attributes supply the display names, descriptions, categories and
 * defaults that the editor shows. Visibility is delegated to the config's IsParameterApplicable,
 * which switches settings by network type, while ModelSize is a read-only text form of the
 * config's size estimate. In golden-template mode, Noise and Luminance report a default of 0
 * instead of their attribute defaults, in line with the config zeroing them when that type is
 * chosen.
 */
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using ZENLEVIO.Common;
using System;
using System.ComponentModel;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class Unsupervised2TrainingConfigFacade : CommonTrainingFacade
    {
        /// <summary>
        /// Every property reads and writes this config directly, so edits reach its serialization
        /// and its model size estimate at once.
        /// </summary>
        private readonly Unsupervised2TrainingConfig parent;

        public Unsupervised2TrainingConfigFacade(Unsupervised2TrainingConfig parent) : base(parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Named NetworkType here but backed by NetworkType2; the config's PropertyChanged checks
        /// for this facade name.
        /// </summary>
        [DefaultValue(Unsupervised2NetworkType.SingleClass)]
        [TranslatedDisplayName("Network Type")]
        [Description("Take into account position of image features (golden template) or ignore it (single class).")]
        [TranslatedShortDisplayName("Type")]
        public Unsupervised2NetworkType NetworkType { get => parent.NetworkType2; set => parent.NetworkType2 = value; }

        /// <summary>
        /// Density, NetworkDepth and PatchSize are hidden for golden template through
        /// IsParameterApplicable.
        /// </summary>
        [DefaultValue(LocalNetworkDensity.High)]
        [Description("The higher density the more precise heatmaps but longer execution time.")]
        [TranslatedDisplayName("Sampling Density")]
        [TranslatedShortDisplayName("Density")]
        public LocalNetworkDensity Density { get => parent.Density; set => parent.Density = value; }

        [DefaultValue(3)]
        [GarmetraType("Integer<1,5>")]
        [Description("The size of network's internal memory. Use higher depth for images containing more complex patterns or higher variety of objects.")]
        [TranslatedDisplayName("Network Depth")]
        [TranslatedShortDisplayName("Depth")]
        public int NetworkDepth { get => parent.NetworkDepth; set => parent.NetworkDepth = value; }

        /// <summary>
        /// The default of 64 matches the value set by the config constructor; for single class,
        /// ComputePatchSize multiplies it by 2^Downsample.
        /// </summary>
        [DefaultValue(64)]
        [GarmetraType("Integer<32,2048,2>")]
        [Description("The size of an inspection window. Should be large enough to contain potential defects with some margin.")]
        [TranslatedDisplayName("Feature Size")]
        [TranslatedShortDisplayName("Feature")]
        public int PatchSize { get => parent.PatchSize; set => parent.PatchSize = value; }

        /// <summary>
        /// Forwards to the config's Preprocessing object, as Downsample does.
        /// </summary>
        [TranslatedPropertyCategory("Pre-Processing")]
        [TranslatedDisplayName("Convert to Grayscale")]
        [TranslatedShortDisplayName("To Gray")]
        [Description("The flag used to remove information about color if unwanted.")]
        public bool ToGrayscale { get => parent.Preprocessing.ToGrayscale; set => parent.Preprocessing.ToGrayscale = value; }

        /// <summary>
        /// Downsample enters ComputePatchSize, ComputeMaxTranslation and the golden-template model
        /// size estimate as a power of two.
        /// </summary>
        [TranslatedPropertyCategory("Pre-Processing")]
        [GarmetraType("Integer<0, 15>")]
        [DefaultValue(0)]
        [Description("Each level reduces both width and height of the image by a factor of 2.")]
        [TranslatedDisplayName("Downsample")]
        public int Downsample { get => parent.Preprocessing.Downsample; set => parent.Preprocessing.Downsample = value; }

        /// <summary>
        /// This and the following augmentation properties all forward to the config's Augmentations
        /// object.
        /// </summary>
        [GarmetraType("Integer<0,180>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Rotate samples by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Rotation Angle [°]")]
        [TranslatedShortDisplayName("Rotations")]
        public int RotationAngle { get => parent.Augmentations.RotationAngle; set => parent.Augmentations.RotationAngle = value; }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Up-Down")]
        [TranslatedShortDisplayName("Flip U-D")]
        [Description("Reflect samples along the X axis.")]
        public bool FlipUpDown { get => parent.Augmentations.FlipUpDown; set => parent.Augmentations.FlipUpDown = value; }

        [TranslatedPropertyCategory("Augmentations")]
        [TranslatedDisplayName("Flip Left-Right")]
        [TranslatedShortDisplayName("Flip L-R")]
        [Description("Reflect samples along the Y axis.")]
        public bool FlipLeftRight { get => parent.Augmentations.FlipLeftRight; set => parent.Augmentations.FlipLeftRight = value; }

        [GarmetraType("Integer<0,50>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Translate samples by a random shift, defined as a percentage (between -ParameterValue and +ParameterValue) of the tile or image size. Works independently in both X and Y dimensions.")]
        [TranslatedDisplayName("Relative Translation [%]")]
        [TranslatedShortDisplayName("Translations")]
        public int Translation { get => parent.Augmentations.Translation; set => parent.Augmentations.Translation = value; }

        [GarmetraType("Integer<10,100>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Minimum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Minimum Scale [%]")]
        [TranslatedShortDisplayName("Min Scale")]
        public int MinScale { get => parent.Augmentations.MinScale; set => parent.Augmentations.MinScale = value; }

        [GarmetraType("Integer<100,1000>")]
        [DefaultValue(100)]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Maximum value of random scale factor applied to samples.")]
        [TranslatedDisplayName("Maximum Scale [%]")]
        [TranslatedShortDisplayName("Max Scale")]
        public int MaxScale { get => parent.Augmentations.MaxScale; set => parent.Augmentations.MaxScale = value; }

        /// <summary>
        /// The facade names put Vertical and Horizontal before Angle, while the backing members put
        /// Angle first.
        /// </summary>
        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples vertically by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Vertical Angle [°]")]
        [TranslatedShortDisplayName("Sher Ver")]
        public int ShearVerticalAngle { get => parent.Augmentations.ShearAngleVertical; set => parent.Augmentations.ShearAngleVertical = value; }

        [GarmetraType("Integer<0,45>")]
        [TranslatedPropertyCategory("Augmentations")]
        [Description("Shear samples horizontally by a random angle between -ParameterValue and +ParameterValue.")]
        [TranslatedDisplayName("Shear Horizontal Angle [°]")]
        [TranslatedShortDisplayName("Sher Hor")]
        public int ShearHorizontalAngle { get => parent.Augmentations.ShearAngleHorizontal; set => parent.Augmentations.ShearAngleHorizontal = value; }

        /// <summary>
        /// The attribute default of 2 applies to single class; for golden template,
        /// OverridenPropertyDefault reports 0.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(2)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Noise [%]")]
        [TranslatedShortDisplayName("Noise")]
        [Description("Modify samples with a uniform noise. Value of each channel and pixel is modified separately, by random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Noise { get => parent.Augmentations.Noise; set => parent.Augmentations.Noise = value; }

        /// <summary>
        /// The attribute default of 4 applies to single class; for golden template,
        /// OverridenPropertyDefault reports 0.
        /// </summary>
        [TranslatedPropertyCategory("Augmentations")]
        [DefaultValue(4)]
        [GarmetraType("Integer<0,50>")]
        [TranslatedDisplayName("Luminance [%]")]
        [TranslatedShortDisplayName("Luminance")]
        [Description("Change brightness of samples by a random percentage (between -ParameterValue and +ParameterValue) of pixel values (0-255).")]
        public int Luminance { get => parent.Augmentations.Luminance; set => parent.Augmentations.Luminance = value; }

        [TranslatedPropertyCategory("Augmentations")]
        [GarmetraType("Integer<0,100>")]
        [TranslatedDisplayName("Gaussian Blur Kernel Size [px]")]
        [TranslatedShortDisplayName("Blur")]
        [Description("Blur samples, with kernel of a size randomly selected between 0 and provided maximum kernel size.")]
        public int GaussianBlurKernel { get => parent.Augmentations.GaussianBlurKernel; set => parent.Augmentations.GaussianBlurKernel = value; }
        
        /// <summary>
        /// Matches the config's default of 48; it is shown only for golden template, where it is
        /// written as NonLocality and feeds the model size estimate.
        /// </summary>
        [DefaultValue(48)]
        [GarmetraType("Integer<0,1024,16>")]
        [Description("Set to estimated variation of position of the analyzed object. Note that large values are a good solution for texture-like cases but may reduce the model effectiveness on images with large spatial diversity. Small values of max translation increase memory requirements and cause models more sensitive to insufficient training data.")]
        [TranslatedDisplayName("Max Translation")]
        [TranslatedShortDisplayName("Max. Trans")]
        public int MaxTranslation { get => parent.MaxTranslation; set => parent.MaxTranslation = value; }

        /// <summary>
        /// Matches the config's default of 20, which FeatureVectorLength turns into 576.
        /// </summary>
        [DefaultValue(20)]
        [GarmetraType("Integer<1,28>")]
        [TranslatedShortDisplayName("Complexity")]
        [Description("Greater values may improve model effectiveness at the expense of memory usage and inference time.")]
        [TranslatedDisplayName("Model Complexity")]
        public int ModelComplexity { get => parent.ModelComplexity; set => parent.ModelComplexity = value; }

        /// <summary>
        /// Shows the config's estimate as short text, or "-" when there is none; the setter
        /// discards any input.
        /// </summary>
        [TranslatedDisplayName("Model Size")]
        [Description("Estimated size of output model.")]
        public string ModelSize { get => parent.ModelSize?.ToShortString() ?? "-"; set { } }


        /// <summary>
        /// A property the config marks as not applicable stays hidden whatever the base class says;
        /// otherwise the base class decides.
        /// </summary>
        public override bool IsPropertyVisible(string name)
        {
            if (!parent.IsParameterApplicable(name))
            {
                return false;
            }
            return base.IsPropertyVisible(name);
        }

        /// <summary>
        /// ModelSize is always read-only; other names are answered by the base class's
        /// IsPropertyDisabled check.
        /// </summary>
        public override bool IsPropertyReadonly(string name)
        {
            if (name == "ModelSize")
            {
                return true;
            }
            return base.IsPropertyDisabled(name);
        }

        /// <summary>
        /// Only in golden-template mode do Noise and Luminance default to 0; every other case uses
        /// the base default.
        /// </summary>
        public override object OverridenPropertyDefault(string name)
        {
            if (this.NetworkType == Unsupervised2NetworkType.GoldenTemplate)
            {
                if (name == "Noise") return 0;
                if (name == "Luminance") return 0;
            }

            return base.OverridenPropertyDefault(name);
        }
    }
}
