/*
 * Holds an image path with its annotated regions and class names, and both lists start empty.
 * Disposing the object disposes the base data first and then every region in the list.
 */
using BravaRex;
using BravaRexKit;
using Common;
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [System.Diagnostics.DebuggerDisplay("{ImagePath}, {MaskPaths?.Count} masks")]
    public class ImageWithRegions : CommonElementData
    {
        public List<Region> Regions = new List<Region>();
        public List<string> Classes = new List<string>();
        public ImageWithRegions(string imagePath) : base(imagePath)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (Region region in Regions)
            {
                region.Dispose();
            }
        }
    }
}
