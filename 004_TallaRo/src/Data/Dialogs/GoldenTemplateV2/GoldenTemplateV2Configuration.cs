/*
 * Holds the tunable training parameters that PerformTraining passes to golden-template creation,
 * each with range, description and default metadata, and serialized as part of Model.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    public class GoldenTemplateV2Configuration
    {
        /// <summary>
        /// GarmetraType gives the allowed range in the form Type&lt;min,max&gt;; here at least 1, so
        /// dividing by it never divides by zero.
        /// </summary>
        [GarmetraType("Integer<1,INF>")]
        [Description("Shrink the input for processing by dividing by specified value. Reduces "
                     + "sensitivity to minuscule (pixel-size) defects. Greatly improves "
                     + "processing speed.")]
        [DefaultValue(2)]
        public int Downscale { get; set; }

        /// <summary>
        /// Same Type&lt;min,max&gt; form as Downscale, but any value from 0 upward is allowed here.
        /// </summary>
        [Description("Error in object positioning. If in doubt, it is better to set this value too "
                     + "high. If set too low, subtle defects won't be detected, or no defects may "
                     + "not be detected at all. High values may impair detection of small "
                     + "defects, especially near edges.")]
        [GarmetraType("Integer<0,INF>")]
        [DefaultValue(2)]
        public int MaxDisplacement { get; set; }

        [GarmetraType("Integer<0,INF>")]
        [DefaultValue(50)]
        [Description("Expected size (diameter) of largest, extensive defects.")]
        public int LargeDefectSize { get; set; }

        [GarmetraType("Integer<0,INF>")]
        [DefaultValue(0)]
        [Description("Allows for greater (additional to the value inferred from inImages training "
                     + "set) brightness deviation in inspected images.")]
        public int BrightnessAugmentation { get; set; }

        [GarmetraType("Integer<0,INF>")]
        [DefaultValue(0)]
        [Description("Allows for greater (additional to the value inferred from "
                     + "inImages training set) noise presence in inspected images. Uses a "
                     + "uniform noise with specified distribution width.")]
        public int NoiseAugmentation { get; set; }

        /// <summary>
        /// A real-valued range from 0 upward; this is the only float among these parameters.
        /// </summary>
        [GarmetraType("Real<0,INF,0.1>")]
        [DefaultValue(0.0f)]
        [Description("Allows for greater (additional to the value inferred from "
                     + "inImages training set) image smoothing in inspected images. "
                     + "Uses gaussian smoothing with specified standard deviation.")]
        public float SmoothingAugmentationStdDev { get; set; }

        /// <summary>
        /// Assigns the same values as the DefaultValue attributes. XmlSerializer leaves out members
        /// equal to their DefaultValue when writing, so a deserialized object relies on this
        /// constructor to get those values back.
        /// </summary>
        public GoldenTemplateV2Configuration()
        {
            Downscale = 2;
            MaxDisplacement = 2;
            LargeDefectSize = 50;
            BrightnessAugmentation = 0;
            NoiseAugmentation = 0;
            SmoothingAugmentationStdDev = 0.0f;
        }
    }
}
