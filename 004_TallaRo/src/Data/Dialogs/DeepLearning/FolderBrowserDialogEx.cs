/*
 * Adapts a Windows Forms folder picker to IFolderBrowserDialog, passing each property read, write
 * and ShowDialog call straight to one inner dialog.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public class FolderBrowserDialogEx : IFolderBrowserDialog
	{
		private readonly FolderBrowserDialog dialog;

		public FolderBrowserDialogEx()
		{
			dialog = new FolderBrowserDialog();
		}

		/// <summary>
		/// Title is stored as the dialog's Description, the text shown above the folder tree.
		/// </summary>
		public string Title
		{
			get => dialog.Description;
			set => dialog.Description = value;
		}

		public string SelectedPath
		{
			get => dialog.SelectedPath;
			set => dialog.SelectedPath = value;
		}

		public DialogResult ShowDialog()
		{
			return dialog.ShowDialog();
		}

		public void Dispose()
		{
		}
	}
}
