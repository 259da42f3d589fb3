/*
 * Holds one set of image augmentation settings for deep learning training and writes them into an
 * XML element through Serialize. Every property can be read and set. Noise, Luminance, MinScale
 * and MaxScale start from the class constants, and all other numbers start at zero and both flips
 * at false.
 */
using System.Xml;
using Common;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class AugmentationParameters
    {
        public const int DEFAULT_SCALE = 100;
        public const int DEFAULT_LUMINANCE = 4;
        public const int DEFAULT_NOISE = 2;

        public int RotationAngle { get; set; }

        public bool FlipUpDown { get; set; }

        public bool FlipLeftRight { get; set; }

        public int Noise { get; set; } = DEFAULT_NOISE;

        public int Luminance { get; set; } = DEFAULT_LUMINANCE;

        public int GaussianBlurKernel { get; set; }

        public int Translation { get; set; }

        /// <summary>
        /// MinScale and MaxScale both default to DEFAULT_SCALE, so a fresh instance describes a
        /// scale range of a single value, 100 to 100.
        /// </summary>
        public int MinScale { get; set; } = DEFAULT_SCALE;

        public int MaxScale { get; set; } = DEFAULT_SCALE;

        public int ShearAngleVertical { get; set; }

        public int ShearAngleHorizontal { get; set; }

        public void Serialize(XmlElement node)
        {
            // Writes one child entry per property under a fixed name, in declaration order.
            node.AddNode("RotationAngle", RotationAngle);
            node.AddNode("FlipUpDown", FlipUpDown);
            node.AddNode("FlipLeftRight", FlipLeftRight);
            node.AddNode("Noise", Noise);
            node.AddNode("Luminance", Luminance);
            node.AddNode("GaussianBlurKernel", GaussianBlurKernel);
            node.AddNode("Translation", Translation);
            node.AddNode("MinScale", MinScale);
            node.AddNode("MaxScale", MaxScale);
            node.AddNode("ShearAngleVertical", ShearAngleVertical);
            node.AddNode("ShearAngleHorizontal", ShearAngleHorizontal);
        }
    }
}
