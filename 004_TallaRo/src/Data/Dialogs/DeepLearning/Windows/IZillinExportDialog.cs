/*
 * Export options read after ShowDialog: the target file, whether images are included, the dataset
 * and annotator names, and whether to navigate to the file.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    public interface IZillinExportDialog : IDisposable
    {
        DialogResult ShowDialog(IWin32Window parent);
        string FileName { get; }
        bool ExportImages { get; }
        string DatasetName { get; }
        string AnnotatorName { get; }
        bool NavigateToFile { get; }
    }
}
