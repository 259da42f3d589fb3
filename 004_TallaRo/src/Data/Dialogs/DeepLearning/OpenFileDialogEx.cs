/*
 * Adapts a Windows Forms open-file dialog to IOpenFileDialog, forwarding filter, file name,
 * multi-selection and file-existence settings to one inner dialog built in the constructor.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public class OpenFileDialogEx : IOpenFileDialog
	{
		private readonly OpenFileDialog dialog;

		public OpenFileDialogEx()
		{
			dialog = new OpenFileDialog();
		}

		public string Filter
		{
			get => dialog.Filter;
			set => dialog.Filter = value;
		}

		public string FileName
		{
			get => dialog.FileName;
			set => dialog.FileName = value;
		}

		public bool Multiselect
		{
			get => dialog.Multiselect;
			set => dialog.Multiselect = value;
		}

		public bool CheckFileExists
		{
			get => dialog.CheckFileExists;
			set => dialog.CheckFileExists = value;
		}

		/// <summary>
		/// Exposes the dialog's selected paths as a sequence; with Multiselect off it holds at most
		/// one file.
		/// </summary>
		public IEnumerable<string> FileNames => dialog.FileNames;

		public DialogResult ShowDialog()
		{
			return dialog.ShowDialog();
		}

		public void Dispose()
		{
			dialog?.Dispose();
		}
	}
}
