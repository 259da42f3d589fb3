/*
 * Puts a Windows Forms color picker behind IColorDialog, passing ShowDialog, the chosen Color and
 * disposal to one inner dialog built in the constructor.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public class ColorDialogEx : IColorDialog
	{
		private ColorDialog dialog;

		public ColorDialogEx()
		{
			dialog = new ColorDialog();
		}

		public void Dispose()
		{
			dialog.Dispose();
		}

		public DialogResult ShowDialog()
		{
			return dialog.ShowDialog();
		}

		public System.Drawing.Color Color
		{
			get => dialog.Color;
			set => dialog.Color = value;
		}
	}
}
