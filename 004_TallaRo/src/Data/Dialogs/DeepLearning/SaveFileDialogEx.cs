using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	/// <summary>
	/// Owns one SaveFileDialog for its lifetime; Dispose releases it.
	/// </summary>
	public class SaveFileDialogEx : ISaveFileDialog
	{
		private readonly SaveFileDialog dialog;

		public SaveFileDialogEx()
		{
			dialog = new SaveFileDialog();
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
