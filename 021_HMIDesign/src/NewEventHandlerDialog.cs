using System;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace HMI.Design
{
	/// <summary>
	/// Asks for the name of a new event handler macrofilter and whether its inputs are made from
	/// the event's parameters. OK is accepted only for a name no macrofilter of the program has.
	/// </summary>
	internal class NewEventHandlerDialog : Form
	{
		private readonly ProgramModel program;
		private readonly System.Windows.Forms.TextBox txName;
		private readonly System.Windows.Forms.CheckBox cbParameters;

		public NewEventHandlerDialog(ProgramModel program, string proposedName, bool canCreateParameters)
		{
			this.program = program;
			Text = Translator.Tr("New Event Handler");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(320, 120);

			var lbName = new System.Windows.Forms.Label { Text = Translator.Tr("Macrofilter name") + ":", Location = new Point(12, 12), AutoSize = true };
			txName = new System.Windows.Forms.TextBox { Text = proposedName, Location = new Point(12, 32), Width = 296 };
			cbParameters = new System.Windows.Forms.CheckBox { Text = Translator.Tr("Create inputs for event parameters"), Location = new Point(12, 60), AutoSize = true, Checked = canCreateParameters, Enabled = canCreateParameters };
			var btOk = new Button { Text = Translator.Tr("OK"), Location = new Point(152, 88), DialogResult = DialogResult.OK };
			var btCancel = new Button { Text = Translator.Tr("Cancel"), Location = new Point(233, 88), DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lbName, txName, cbParameters, btOk, btCancel });
			AcceptButton = btOk;
			CancelButton = btCancel;
		}

		public string MacrofilterName { get { return txName.Text.Trim(); } }

		public bool CreateParameters { get { return cbParameters.Checked; } }

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (DialogResult != DialogResult.OK)
				return;
			if (MacrofilterName.Length == 0 || !program.IsMacroNameUnique(MacrofilterName))
			{
				System.Windows.Forms.MessageBox.Show(this, Translator.Tr("A macrofilter of this name already exists or the name is empty."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.Cancel = true;
			}
		}
	}
}
