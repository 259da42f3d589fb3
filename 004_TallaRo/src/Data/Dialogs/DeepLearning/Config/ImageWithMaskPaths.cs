/*
 * Pairs an image path, which goes to the base data class, with a list of mask file paths that
 * stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [System.Diagnostics.DebuggerDisplay("{ImagePath}, {MaskPaths?.Count} masks")]
    public class ImageWithMaskPaths : CommonElementData
    {
        public List<string> MaskPaths;

        public ImageWithMaskPaths(string imagePath) : base(imagePath)
        {
        }
    }
}
