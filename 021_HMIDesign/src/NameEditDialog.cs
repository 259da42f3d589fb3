/*
 * Modal dialog that asks for a name with a prompt label and a text box. OK is enabled only when
 * empty names are allowed or the text is not whitespace. On OK the ValidateName event lets the
 * caller veto the value through Cancel, which keeps the dialog open. The caller sets Prompt, Value
 * and AllowEmptyName, shows the dialog and reads Value when the result is OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Design
{
	internal class NameEditDialog : Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbPrompt;
        private System.Windows.Forms.TextBox textBox;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Panel bottomPanel;

        public event ValidateNameEventHandler ValidateName;

        public NameEditDialog()
        {
            InitializeComponent();

            buttonOk.Text = ZENLEVIO.Common.Translator.Tr("OK");
            buttonCancel.Text = ZENLEVIO.Common.Translator.Tr("Cancel");
        }

        /// <summary>
        /// Setting this re-evaluates the OK button at once, so changing it while text is present
        /// takes effect immediately.
        /// </summary>
        public bool AllowEmptyName
        {
            get { return allowEmptyName; }
            set
            {
                allowEmptyName = value;
                UpdateButtonState();
            }
        }
        public String Prompt
        {
            get { return lbPrompt.Text; }
            set { lbPrompt.Text = value; }
        }

        public String Value
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        private void lbPrompt_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the text box 3 pixels right of the auto-sized label and keeps its right edge,
            // so a longer prompt narrows the box.
            int x = lbPrompt.Right + 3;
            textBox.Bounds = new Rectangle(x, textBox.Top,
                    textBox.Right - x, textBox.Height);
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            UpdateButtonState();
        }

        protected override void OnShown(EventArgs e)
        {
            // Selecting the whole text on show lets the user overwrite an initial Value by typing.
            textBox.Focus();
            textBox.SelectAll();

            base.OnShown(e);
        }

        private void UpdateButtonState()
        {
            buttonOk.Enabled = allowEmptyName || !String.IsNullOrWhiteSpace(textBox.Text);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Repeats the rule from UpdateButtonState so the empty-name check also applies when
            // this handler runs.
            if (!(allowEmptyName || !String.IsNullOrWhiteSpace(Value)))
                return;

            if (ValidateName != null)
            {
                ValidateNameEventArgs args = new ValidateNameEventArgs(Value);
                ValidateName(this, args);
                // A handler that sets Cancel keeps the dialog open with the typed text; the dialog
                // itself shows no message.
                if (args.Cancel)
                    return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbPrompt = new System.Windows.Forms.Label();
            this.textBox = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbPrompt
            // 
            this.lbPrompt.AutoSize = true;
            this.lbPrompt.Location = new System.Drawing.Point(15, 26);
            this.lbPrompt.Name = "lbPrompt";
            this.lbPrompt.Size = new System.Drawing.Size(0, 17);
            this.lbPrompt.TabIndex = 0;
                        this.lbPrompt.SizeChanged += new System.EventHandler(this.lbPrompt_SizeChanged);
            // 
            // textBox
            // 
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox.Location = new System.Drawing.Point(44, 22);
            this.textBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox.MaxLength = 80;
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(382, 22);
            this.textBox.TabIndex = 1;
                        this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(320, 15);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(110, 28);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "#";
            this.buttonCancel.UseVisualStyleBackColor = true;
                        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(194, 15);
            this.buttonOk.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(110, 28);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "#";
            this.buttonOk.UseVisualStyleBackColor = true;
                        this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomPanel.Controls.Add(this.buttonCancel);
            this.bottomPanel.Controls.Add(this.buttonOk);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 66);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(442, 54);
            this.bottomPanel.TabIndex = 4;
            // 
            // NameEditDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(442, 120);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.lbPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(460, 125);
            this.Name = "NameEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Name";
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Carries the proposed name to ValidateName handlers; Cancel starts false and any handler
        /// may set it.
        /// </summary>
        public class ValidateNameEventArgs : EventArgs
        {
            public string Name { get; }

            public bool Cancel { get; set; }

            public ValidateNameEventArgs(String name)
            {
                Name = name;
                Cancel = false;
            }
        }

        public delegate void ValidateNameEventHandler(object sender, ValidateNameEventArgs e);

        /// <summary>
        /// Empty names are accepted by default, so OK starts enabled even with an empty text box.
        /// </summary>
        private bool allowEmptyName = true;
    }
}
