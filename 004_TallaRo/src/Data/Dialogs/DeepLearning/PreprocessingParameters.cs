namespace TallaRo.Data.Dialogs.DeepLearning
{
    using System.Xml;
    using System.Xml.Serialization;
    using Common;
    using Config;

    /// <summary>
    /// Parameters of model preprocessing before training.
    /// </summary>
    public class PreprocessingParameters
    {
        /// <summary>
        /// Backing field. The getter hides it when Downsample does not apply to the parent
        /// configuration.
        /// </summary>
        private int downsample;

        /// <summary>
        /// Default constructor for serialization.
        /// </summary>
        public PreprocessingParameters()
        {
        }

        /// <summary>
        /// Sets a parent training config for this instance.
        /// </summary>
        /// <param name="parent">Parent training config.</param>
        public PreprocessingParameters(TrainingConfig parent)
        {
            // The Downsample getter needs Parent; instances made with the parameterless
            // constructor throw there until Parent is set.
            Parent = parent;
        }

        /// <summary>
        /// Gets or sets a parent training config.
        /// </summary>
        [XmlIgnore]
        public TrainingConfig Parent { get; set; }

        /// <summary>
        /// Gets or sets an image downsampling.
        /// </summary>
        public int Downsample
        {
            get
            {
                // Reports 0 when Downsample does not apply, even though a different value may
                // still be stored.
                if (!Parent.IsParameterApplicable("Downsample"))
                {
                    return 0;
                }

                return downsample;
            }

            set
            {
                downsample = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether images should be converted to grayscale image type.
        /// </summary>
        public bool ToGrayscale { get; set; }

        /// <summary>
        /// Serializes parameter values.
        /// </summary>
        /// <param name="node">Xml node.</param>
        public void Serialize(XmlElement node)
        {
            // Writes through the getter, so a downsample value that does not apply is saved as 0.
            node.AddNode(nameof(Downsample), Downsample);
            node.AddNode(nameof(ToGrayscale), ToGrayscale);
        }
    }
}
