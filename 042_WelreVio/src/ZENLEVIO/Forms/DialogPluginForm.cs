/*
 * Modal host that places a plugin control above an OK and Cancel row. GetDialog sizes the form
 * from the control. SetPluginControl wires the control's optional validator and close-blocker
 * roles to the OK button and to closing. When the form loads, it is clamped to the screen's
 * working area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data.Dialogs;


namespace ZENLEVIO.Forms
{
	public class DialogPluginForm : Form
	{
		private Button buttonCancel;
		private Button buttonOK;
		protected Panel panel1;
		protected Panel clientPanel1;
		protected Panel panel;

		public Control View { get { return view; } }

		public DialogPluginForm()
		{
			InitializeComponent();
            Text = "ZenvaTec";
		}

		/// <summary>
		/// The form takes the control's size plus 5 pixels of width and 45 of height for the frame
		/// and button row, so a 300×200 control gives a 305×245 form.
		/// </summary>
		public static DialogPluginForm GetDialog(Control view, string displayValue)
		{
			DialogPluginForm form = new DialogPluginForm()
			{
				Size = view.Size,
			};
            form.Width = form.Width + 5;
            form.Height = form.Height + 45;
			form.Text = displayValue;
			form.StartPosition = FormStartPosition.CenterParent;
			form.SetPluginControl(view);

            view.BringToFront();
            view.Focus();
            view.Location = new Point(0, 0);

			return form;
		}

		private void DialogPluginForm_AcceptButtonEnabledChanged(object sender, EventArgs e)
		{
            IDialogValidator validator = view as IDialogValidator;
			if (validator != null)
			{
				buttonOK.Enabled = validator.AcceptButtonEnabled;
			}
		}

        private Control view;
		protected void SetPluginControl(Control viewControl)
		{
			panel.Controls.Add(viewControl);

			// Only undocked controls drive the form size; docked ones follow the panel instead.
			if (viewControl.Dock == DockStyle.None)
				viewControl.SizeChanged += ControlSizeChanged;
			view = viewControl;
			// The minimum size adds the control's own minimum to the frame borders, panel margins,
			// caption and button row, so the control cannot be squeezed below its minimum.
			this.MinimumSize = new Size(
				viewControl.MinimumSize.Width + SystemInformation.Border3DSize.Width * 2 + panel.Margin.Horizontal,
				viewControl.MinimumSize.Height + panel1.Height + SystemInformation.CaptionHeight + SystemInformation.Border3DSize.Height * 2 + panel.Margin.Vertical
			);
			if (this.MinimumSize.IsEmpty)
				this.MinimumSize = new Size(200, 160);

            IDialogValidator validator = viewControl as IDialogValidator;
			if (validator != null)
			{
				// Keeps the OK button in step with the plugin's validity from now on, after
				// copying its current state.
				validator.AcceptButtonEnabledChanged += DialogPluginForm_AcceptButtonEnabledChanged;
				buttonOK.Enabled = validator.AcceptButtonEnabled;
			}
		}

		private void ControlSizeChanged(object sender, EventArgs e)
		{
			var control = (Control)sender;

            this.Size = control.Size;
            this.Height = this.Height + 45;
            this.Width = this.Width + 5;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
            IDialogCloseBlocker closeBlocker = view as IDialogCloseBlocker;
            if (closeBlocker != null)
            {
                // A plugin that refuses closing cancels the close, whether it came from OK, Cancel
                // or the title bar.
                e.Cancel = !closeBlocker.AllowClosing();
            }
        }

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+Enter sets the OK result directly and reports the key as handled. The
			// close-blocker check in OnClosing still applies.
			if (keyData == (Keys.Control | Keys.Enter))
			{
                this.DialogResult = DialogResult.OK;
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			SuspendLayout();
			Rectangle workingArea = Screen.GetWorkingArea(this);
			if (Height > workingArea.Height)
				Height = workingArea.Height;
			if (Width > workingArea.Width)
				Width = workingArea.Width;
			ResumeLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPluginForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.clientPanel1 = new System.Windows.Forms.Panel();
            this.panel = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.clientPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 319);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(5);
            this.panel1.Size = new System.Drawing.Size(393, 34);
            this.panel1.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonOK.Location = new System.Drawing.Point(207, 5);
            this.buttonOK.MinimumSize = new System.Drawing.Size(30, 15);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(94, 24);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonCancel.Location = new System.Drawing.Point(301, 5);
            this.buttonCancel.MinimumSize = new System.Drawing.Size(30, 15);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(87, 24);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // clientPanel1
            // 
            this.clientPanel1.Controls.Add(this.panel);
            this.clientPanel1.Controls.Add(this.panel1);
            this.clientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clientPanel1.Location = new System.Drawing.Point(0, 0);
            this.clientPanel1.Name = "clientPanel1";
            this.clientPanel1.Size = new System.Drawing.Size(393, 353);
            this.clientPanel1.TabIndex = 1;
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.Transparent;
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(393, 319);
            this.panel.TabIndex = 1;
            // 
            // DialogPluginForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(393, 353);
            this.Controls.Add(this.clientPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogPluginForm";
            this.panel1.ResumeLayout(false);
            this.clientPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	}
}
