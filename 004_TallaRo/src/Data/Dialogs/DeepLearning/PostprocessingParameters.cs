namespace TallaRo.Data.Dialogs.DeepLearning
{
    using System.Xml;
    using Common;

    /// <summary>
    /// Parameters of model postprocessing.
    /// </summary>
    public class PostprocessingParameters
    {
        /// <summary>
        /// Serializes parameter values.
        /// </summary>
        /// <param name="node">Xml node.</param>
        public void Serialize(XmlElement node)
        {
            // The nodes are named after the property names, so renaming a property changes the
            // XML.
            node.AddNode(nameof(Threshold), Threshold);
            node.AddNode(nameof(Blur), Blur);
            node.AddNode(nameof(Opening), Opening);
        }

        /// <summary>
        /// Gets or sets a threshold value for ModelOutputImageToBlobs operator.
        /// </summary>
        public int Threshold { get; set; } = 64;

        /// <summary>
        /// Gets or sets a blur value for ModelOutputImageToBlobs operator.
        /// </summary>
        public float Blur { get; set; } = 0.75f;

        /// <summary>
        /// Gets or sets an opening value for ModelOutputImageToBlobs operator.
        /// </summary>
        public int Opening { get; set; } = 5;
    }
}
