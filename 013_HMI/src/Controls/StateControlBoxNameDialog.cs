/*
 * Asks for a configuration name and returns it through Value after OK closes the form with
 * DialogResult.OK. The constructor translates the captions, fits the text box beside the
 * translated label and looks up an optional virtual keyboard service. If that service is present,
 * the keyboard is shown when the form opens or the box is clicked, and hidden when closing goes
 * ahead. Key filtering and the OK handler both keep file-name-invalid characters out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Media;

using ZENLEVIO.Common;

namespace HMI.Controls
{
	public class StateControlBoxNameDialog : Form
	{
		private char[] invalidCharacters;
		private IVirtualKeyboardService keyboardService;
		private IContainer components;
		private Label lbPrompt;
		private System.Windows.Forms.TextBox txName;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;

		public StateControlBoxNameDialog(IServiceProvider hmiServiceProvider)
		{
			InitializeComponent();
			this.Text = Translator.Tr("Saving configuration");
			lbPrompt.Text = Translator.Tr("New configuration name:");
			btCancel.Text = Translator.Tr("Cancel");
			btOk.Text = Translator.Tr("Ok");
			// Re-fits the box after translation resizes the auto-sized label. With the designer
			// label (right edge 11+129 = 140), Left becomes 143 and Width 403-143 = 260, ending
			// flush with Cancel. The label is then centred on the box: 21 + (20-15)/2 = 23.
			txName.Left = lbPrompt.Right + 3;
			txName.Width = btCancel.Right - txName.Left;
			lbPrompt.Top = txName.Top + (txName.Height - lbPrompt.Height)/2;
			invalidCharacters = Path.GetInvalidFileNameChars();
			// Stays null when no provider is given or no keyboard service is registered; every use
			// checks for null first.
			this.keyboardService = (hmiServiceProvider==null) ?
				null : (IVirtualKeyboardService)hmiServiceProvider.GetService(typeof(IVirtualKeyboardService));
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (keyboardService != null)
				keyboardService.Show(this, VirtualKeyboardType.Alpha, true);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!e.Cancel && keyboardService != null)
				keyboardService.Hide();
		}

		public string Value
		{
			get { return txName.Text; }
			set { txName.Text = value; }
		}

		private void txName_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Backspace is let through so editing still works if that control character is in the
			// invalid set.
			if (Array.IndexOf(invalidCharacters, e.KeyChar)>=0 && e.KeyChar != 8 /* BackSpace */) {
				e.Handled = true;
				SystemSounds.Beep.Play();
			}
		}

		private void txName_TextChanged(object sender, EventArgs e)
		{
			btOk.Enabled = !string.IsNullOrWhiteSpace(txName.Text);
		}

		private void txName_MouseClick(object sender, MouseEventArgs e)
		{
			if (keyboardService != null)
				keyboardService.Show(txName, VirtualKeyboardType.Alpha, false);
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			txName.Text = txName.Text.Trim();
			if (txName.Text == string.Empty)
				return;
			// Text set through Value reaches here without the key filter, so it is checked again;
			// a failed check leaves the dialog open without a message.
			if (txName.Text.IndexOfAny(invalidCharacters) >= 0)
				return;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbPrompt = new Label();
			this.txName = new System.Windows.Forms.TextBox();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbPrompt
			// 
			this.lbPrompt.AutoSize = true;
			this.lbPrompt.Location = new Point(11, 24);
			this.lbPrompt.Margin = new Padding(2, 0, 2, 0);
			this.lbPrompt.Name = "lbPrompt";
			this.lbPrompt.Size = new Size(129, 15);
			this.lbPrompt.TabIndex = 0;
			// 
			// txName
			// 
			this.txName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txName.Location = new Point(144, 21);
			this.txName.Margin = new Padding(2);
			this.txName.MaxLength = 160;
			this.txName.Name = "txName";
			this.txName.Size = new Size(259, 20);
			this.txName.TabIndex = 1;
			this.txName.TextChanged += new EventHandler(this.txName_TextChanged);
			this.txName.KeyPress += new KeyPressEventHandler(this.txName_KeyPress);
			this.txName.MouseClick += new MouseEventHandler(this.txName_MouseClick);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.btCancel.Location = new Point(313, 58);
			this.btCancel.Margin = new Padding(2);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new Size(90, 23);
			this.btCancel.TabIndex = 3;
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new EventHandler(this.btCancel_Click);
			// 
			// btOk
			// 
			this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btOk.Enabled = false;
			this.btOk.Location = new Point(219, 58);
			this.btOk.Margin = new Padding(2);
			this.btOk.Name = "btOk";
			this.btOk.Size = new Size(90, 23);
			this.btOk.TabIndex = 2;
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += new EventHandler(this.btOk_Click);
			// 
			// StateControlBoxNameDialog
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(414, 92);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.txName);
			this.Controls.Add(this.lbPrompt);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Margin = new Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StateControlBoxNameDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
