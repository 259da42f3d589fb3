
/*
 * Holds a per-image record: the image path fixed at construction, an optional region shape, an
 * optional set assignment and three Zillin identifier strings. Disposing it disposes the region
 * shape if one is set.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [System.Diagnostics.DebuggerDisplay("{ImagePath}, {TypeOfSet}")]
    public class CommonElementData : IImageWithElementData, System.IDisposable
    {
        public CommonElementData(string imagePath)
        {
            ImagePath = imagePath;
        }

        public string ImagePath { get; }

        public RoiShape Roi { get; set; }

        public TypeOfSet? TypeOfSet { get; set; }


        public string ZillinDataSetName { get; set; }

        public string ZillinFileName { get; set; }

        public string ZillinImageId { get; set; }

        public virtual void Dispose()
        {
            Roi?.Dispose();
        }
    }
}
