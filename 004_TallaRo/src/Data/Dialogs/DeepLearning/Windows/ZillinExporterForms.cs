/*
 * Adapts ZillinExportWindow to IZillinExportDialog, with each property reading straight from the
 * window. ShowDialog first asks for a JSON save path. If that prompt is cancelled it returns
 * Cancel without showing the window; otherwise it hands the path over and returns the window's
 * modal result.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    /// <inheritdoc />
    public class ZillinExporterForms : IZillinExportDialog
    {
        /// <inheritdoc />
        public string FileName => dialog.FileName;
        /// <inheritdoc />
        public bool ExportImages => dialog.ExportImages;

        /// <inheritdoc />
        public string DatasetName => dialog.DatasetName;

        /// <inheritdoc />
        public bool NavigateToFile => dialog.NavigateToFile;

        /// <inheritdoc />
        public string AnnotatorName => dialog.AnnotatorName;

        ZillinExportWindow dialog = new ZillinExportWindow();
		
        /// <inheritdoc />
        public void Dispose()
        {
            dialog?.Dispose();
        }

        /// <inheritdoc />
        public DialogResult ShowDialog(IWin32Window parent)
        {
            using (var sfd = new SaveFileDialog())
            {                
                sfd.Filter = Translator.Tr("JSON file") + "(*.json)|*.json";
                if (sfd.ShowDialog(parent) != DialogResult.OK)
                {
                    return DialogResult.Cancel;
                }
                // The window's FileName setter unchecks explorer navigation when the file exists,
                // and unchecks image export when a "datasets" folder sits beside it.
                dialog.FileName = sfd.FileName;
            }

            return dialog.ShowDialog(parent);
        }
    }
}
