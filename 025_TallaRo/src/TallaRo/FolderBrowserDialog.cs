using System;
using System.Windows.Forms;

namespace TallaRo
{
    /// <summary>
    /// Folder picker of the studio, over the Windows Forms folder browser. Title is shown as the
    /// text above the folder tree (Description), which is the only caption that dialog has.
    /// </summary>
    public class FolderBrowserDialog : IDisposable
    {
        private readonly System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

        public string Title
        {
            get => dialog.Description;
            set => dialog.Description = value;
        }

        public string Description
        {
            get => dialog.Description;
            set => dialog.Description = value;
        }

        /// <summary>
        /// Set before ShowDialog to preselect a folder; read after OK for the user's choice.
        /// </summary>
        public string SelectedPath
        {
            get => dialog.SelectedPath;
            set => dialog.SelectedPath = value;
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return dialog.ShowDialog(owner);
        }

        public void Dispose()
        {
            dialog.Dispose();
        }
    }
}
