/*
 * Modal dialog given classes, directories and allowed files before it is shown; Paths reads back
 * the chosen image and mask pairs afterwards.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IImagesWithMasksSelectorDialog : IDialog
    {
        List<string> Classes { get; set; }
        List<string> SelectedDirectories { get; set; }
        List<string> AllowedImageFiles { get; set; }
        List<ImageWithMaskPaths> Paths { get; }
    }
}
