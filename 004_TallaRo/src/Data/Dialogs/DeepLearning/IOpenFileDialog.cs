/*
 * Open-file dialog that adds multi-selection, a check that files exist, and all selected file
 * names.
 */
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IOpenFileDialog : IFileDialog
    {
        bool Multiselect { get; set; }
        bool CheckFileExists { get; set; }
        IEnumerable<string> FileNames { get; }
    }
}
