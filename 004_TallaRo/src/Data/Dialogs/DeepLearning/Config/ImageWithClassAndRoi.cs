/*
 * Links an image path, which is passed to the base element data, to one training class, and the
 * debugger shows both.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [DebuggerDisplay("{ImagePath}, {Class}")]
    public class ImageWithClassAndRoi : CommonElementData
    {
        public TrainingClass Class { get; set; }

        public ImageWithClassAndRoi(string imagePath) : base(imagePath)
        { }
    }
}
