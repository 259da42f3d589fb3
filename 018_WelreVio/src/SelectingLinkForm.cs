using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio
{
	/// <summary>
	/// Dialog that picks the AVDATA file a link parameter reads for an input. The link gets the
	/// input's data type; OK is accepted only for a path to an existing file.
	/// </summary>
	public class SelectingLinkForm : Form
	{
		private readonly TextBox fileTextBox = new TextBox { Width = 360 };
		private readonly Button browseButton = new Button { AutoSize = true };
		private readonly Button okButton = new Button { DialogResult = DialogResult.OK };
		private readonly Button cancelButton = new Button { DialogResult = DialogResult.Cancel };

		/// <summary>
		/// The path shown first is the current link's path, or empty for a new link.
		/// </summary>
		public SelectingLinkForm(InputPort input, string path)
		{
			if (input == null)
				throw new ArgumentNullException(nameof(input));
			DataType = input.DataType.GetNonRangedType();
			Text = Translator.Tr("Link From File");
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			fileTextBox.Text = path ?? string.Empty;
			browseButton.Text = Translator.Tr("Browse...");
			okButton.Text = Translator.Tr("OK");
			cancelButton.Text = Translator.Tr("Cancel");
			browseButton.Click += (s, e) => Browse();
			AcceptButton = okButton;
			CancelButton = cancelButton;

			var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
			layout.Controls.Add(new Label { Text = Translator.Tr("Data type") + ": " + DataType.GetTypeName(), AutoSize = true }, 0, 0);
			layout.Controls.Add(new Label { Text = Translator.Tr("File") + ":", AutoSize = true }, 0, 1);
			layout.Controls.Add(fileTextBox, 0, 2);
			layout.Controls.Add(browseButton, 1, 2);
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);
			layout.Controls.Add(buttons, 0, 3);
			layout.SetColumnSpan(buttons, 2);
			Controls.Add(layout);
		}

		public string FileName => fileTextBox.Text;

		public PinDataType DataType { get; }

		private void Browse()
		{
			using (var dlg = new OpenFileDialog { Filter = Translator.Tr("AVDATA Files (*.avdata)|*.avdata|All Files (*.*)|*.*"), FileName = FileName })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
					fileTextBox.Text = dlg.FileName;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK && !File.Exists(FileName))
			{
				ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Invalid file"), Translator.Tr("The selected file does not exist."), MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}
	}
}
