using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio
{
	/// <summary>
	/// Lists program problems in a ProgramProblemsControl under a header, an explanation and an
	/// icon. "Continue Anyway" and "Run Anyway" close the dialog with DialogResult.Yes, so callers
	/// go on only on Yes; OK, Close and Cancel end it with OK, Cancel and Cancel.
	/// </summary>
	public class ProgramProblemsDlg : Form
	{
		[Flags]
		public enum Buttons
		{
			OK = 0x1,
			Cancel = 0x2,
			Close = 0x4,
			ContinueAnyway = 0x8,
			RunAnyway = 0x10
		}

		/// <summary>
		/// Values match ProgramProblemLevel, so a problem level and a message type compare as numbers.
		/// </summary>
		public enum MessageType
		{
			Info = ProgramProblemLevel.Info,
			Question = ProgramProblemLevel.Question,
			Warning = ProgramProblemLevel.Warning,
			Error = ProgramProblemLevel.Error
		}

		private readonly Label headerLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 24, Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold) };
		private readonly Label informationLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40 };
		private readonly PictureBox pictureBox = new PictureBox { Dock = DockStyle.Left, Width = 56, SizeMode = PictureBoxSizeMode.CenterImage };
		private readonly ProgramProblemsControl problemsControl = new ProgramProblemsControl { Dock = DockStyle.Fill };
		private readonly FlowLayoutPanel buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
		private readonly Button okButton = new Button { DialogResult = DialogResult.OK };
		private readonly Button cancelButton = new Button { DialogResult = DialogResult.Cancel };
		private readonly Button closeButton = new Button { DialogResult = DialogResult.Cancel };
		private readonly Button continueButton = new Button { DialogResult = DialogResult.Yes, AutoSize = true };
		private readonly Button runButton = new Button { DialogResult = DialogResult.Yes, AutoSize = true };
		private Buttons buttonsVisible;
		private MessageType imageType;

		public event ProgramProblemEventHandler ProgramProblemSelected;

		public ProgramProblemsDlg()
		{
			Text = Translator.Tr("Program Issues");
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			Size = new Size(640, 400);
			okButton.Text = Translator.Tr("OK");
			cancelButton.Text = Translator.Tr("Cancel");
			closeButton.Text = Translator.Tr("Close");
			continueButton.Text = Translator.Tr("Continue Anyway");
			runButton.Text = Translator.Tr("Run Anyway");
			problemsControl.Retranslate();
			problemsControl.ProgramProblemSelected += (sender, args) => ProgramProblemSelected?.Invoke(this, args);

			var textPanel = new Panel { Dock = DockStyle.Top, Height = 64 };
			textPanel.Controls.Add(informationLabel);
			textPanel.Controls.Add(headerLabel);
			textPanel.Controls.Add(pictureBox);
			buttonsPanel.Controls.AddRange(new Control[] { cancelButton, closeButton, okButton, continueButton, runButton });
			Controls.Add(problemsControl);
			Controls.Add(textPanel);
			Controls.Add(buttonsPanel);

			ButtonsVisible = Buttons.Close;
			ImageType = MessageType.Warning;
		}

		public string HeaderText
		{
			get { return headerLabel.Text; }
			set { headerLabel.Text = value; }
		}

		public string InformationText
		{
			get { return informationLabel.Text; }
			set { informationLabel.Text = value; }
		}

		/// <summary>
		/// Shows exactly the buttons given; the first of OK, Close and Cancel shown answers Escape.
		/// </summary>
		public Buttons ButtonsVisible
		{
			get { return buttonsVisible; }
			set
			{
				buttonsVisible = value;
				okButton.Visible = (value & Buttons.OK) != 0;
				cancelButton.Visible = (value & Buttons.Cancel) != 0;
				closeButton.Visible = (value & Buttons.Close) != 0;
				continueButton.Visible = (value & Buttons.ContinueAnyway) != 0;
				runButton.Visible = (value & Buttons.RunAnyway) != 0;
				AcceptButton = okButton.Visible ? okButton : null;
				CancelButton = cancelButton.Visible ? cancelButton : closeButton.Visible ? closeButton : okButton.Visible ? okButton : null;
			}
		}

		public MessageType ImageType
		{
			get { return imageType; }
			set
			{
				imageType = value;
				pictureBox.Image = GetImage(value);
			}
		}

		public void SetProblems(IEnumerable<IProgramProblem> problems)
		{
			problemsControl.SetProblems(problems);
		}

		private static Image GetImage(MessageType type)
		{
			switch (type)
			{
				case MessageType.Error:
					return SystemIcons.Error.ToBitmap();
				case MessageType.Question:
					return SystemIcons.Question.ToBitmap();
				case MessageType.Info:
					return Properties.Resources.info_48px;
				default:
					return Properties.Resources.warning_48px;
			}
		}
	}
}
