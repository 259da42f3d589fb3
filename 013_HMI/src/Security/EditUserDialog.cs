/*
 * Runs a modal dialog that collects a user name, an access level from 0 to 255 and a password,
 * where callers can hide the name or the password section. Every text change and every
 * show-password toggle goes through dialogDataChanged to UpdateButtonsState, which enables Ok only
 * while the visible required fields are non-empty. btOk_Click then applies stricter checks and
 * sets DialogResult.OK only if all of them pass. Callers set the visibility properties and preset
 * values before showing the dialog, and read NameValue, AccessLevelValue and PasswordValue after
 * it returns OK.
 */
using System.Windows.Forms;
using System;
using System.ComponentModel;
using ZENLEVIO.Common;

namespace HMI.Security
{
    internal class EditUserDialog : Form
    {
        private IContainer components;
        private Label lbName;
        private TextBox textName;
        private Label lbPassword1;
        private TextBox textPassword1;
        private Panel panelName;
        private Panel panelPassword;
        private Label lbPassword2;
        private TextBox textPassword2;
        private CheckBox checkShowPassword;
        private Button btCancel;
        private Button btOk;
        private NumericUpDown numAccessLevel;
        private Label lbAccessLevel;
        /// <summary>
        /// These flags mirror the visibility of the two panels and start true, matching the
        /// designer layout. They also decide which fields UpdateButtonsState and btOk_Click check.
        /// </summary>
        private bool nameVisible = true;
        private bool passwordVisible = true;

        public EditUserDialog()
        {
            this.InitializeComponent();

            // NumericUpDown.Minimum defaults to 0, so the range is 0 to 255, and the
            // AccessLevelValue setter throws ArgumentOutOfRangeException for values outside it.
            this.numAccessLevel.Maximum = 255;

            this.lbName.Text = Translator.Tr("User Name:");
            this.lbAccessLevel.Text = Translator.Tr("Access Level:");
            this.lbPassword1.Text = Translator.Tr("Password:");
            this.lbPassword2.Text = Translator.Tr("Verify Password:");
            this.checkShowPassword.Text = Translator.Tr("Show Password");
            this.btOk.Text = Translator.Tr("Ok");
            this.btCancel.Text = Translator.Tr("Cancel");
            // Applies the initial unchecked state, which masks the first password box and enables
            // the verification field.
            this.UpdatePasswordDisplayState();
        }

        /// <summary>
        /// While the password is shown in plain text, the verification field is disabled because
        /// the user can read what was typed. While it is masked, the bullet is used and
        /// verification is required again.
        /// </summary>
        private void UpdatePasswordDisplayState()
        {
            if (this.checkShowPassword.Checked)
            {
                // A null PasswordChar turns masking off in a TextBox.
                this.textPassword1.PasswordChar = '\x0000';
                this.textPassword2.Enabled = false;
                this.lbPassword2.Enabled = false;
            }
            else
            {
                this.textPassword1.PasswordChar = '●';
                this.textPassword2.Enabled = true;
                this.lbPassword2.Enabled = true;
            }
        }

        private void UpdateButtonsState()
        {
            // The flag means that some required visible field is empty. The name uses
            // IsNullOrWhiteSpace, but the password uses IsNullOrEmpty, so a password made only of
            // spaces enables Ok here and is rejected later in btOk_Click.
            bool flag = false;
            if (this.nameVisible && string.IsNullOrWhiteSpace(this.textName.Text))
                flag = true;
            if (this.passwordVisible)
            {
                if (string.IsNullOrEmpty(this.textPassword1.Text))
                    flag = true;
                if (!this.checkShowPassword.Checked && string.IsNullOrEmpty(this.textPassword2.Text))
                    flag = true;
            }
            if (this.btOk.Enabled == !flag)
                return;
            this.btOk.Enabled = !flag;
        }

        private void checkShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdatePasswordDisplayState();
            // Toggling changes whether the verification field is required, so the Ok state must be
            // recomputed.
            this.dialogDataChanged(sender, e);
        }

        private void dialogDataChanged(object sender, EventArgs e)
        {
            this.UpdateButtonsState();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The designer creates Ok disabled, so its state is recomputed here after the caller
            // has applied visibility and preset values.
            this.UpdateButtonsState();
        }

        public bool NameEditVisible
        {
            get
            {
                return this.nameVisible;
            }
            set
            {
                // The form height is changed by the panel's height so no gap is left, and the
                // password panel below it moves by the same amount. For example, at the designer
                // height of 66, hiding the name moves the password panel's top from 84 to 18.
                if (this.nameVisible == value)
                    return;
                this.nameVisible = value;
                this.panelName.Visible = value;
                if (this.nameVisible)
                {
                    this.Height += this.panelName.Height;
                    this.panelPassword.Top += this.panelName.Height;
                }
                else
                {
                    this.Height -= this.panelName.Height;
                    this.panelPassword.Top -= this.panelName.Height;
                }
            }
        }

        public bool PasswordEditVisible
        {
            get
            {
                return this.passwordVisible;
            }
            set
            {
                if (this.passwordVisible == value)
                    return;
                this.passwordVisible = value;
                this.panelPassword.Visible = value;
                // The password panel sits lowest, so only the height changes. The buttons are
                // anchored to the bottom and follow it.
                if (this.passwordVisible)
                    this.Height += this.panelPassword.Height;
                else
                    this.Height -= this.panelPassword.Height;
            }
        }

        public string NameValue
        {
            get
            {
                return this.textName.Text;
            }
            set
            {
                this.textName.Text = value;
            }
        }

        public int AccessLevelValue
        {
            get
            {
                return (int)this.numAccessLevel.Value;
            }
            set
            {
                this.numAccessLevel.Value = value;
            }
        }

        public string PasswordValue
        {
            get
            {
                // Only the first box is returned; the verification box is compared only in
                // btOk_Click.
                return this.textPassword1.Text;
            }
            set
            {
                this.textPassword1.Text = value;
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // btCancel is also the form's CancelButton and carries DialogResult.Cancel, so Esc
            // ends the dialog the same way.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            if (this.nameVisible)
            {
                // The trimmed name is written back, so NameValue returns it without surrounding
                // whitespace.
                this.textName.Text = this.textName.Text.Trim();
                if (this.textName.Text == string.Empty)
                {
                    this.textName.Focus();
                    MessageBox.Show(this, Translator.Tr("Please specify non-empty user name."), Translator.Tr("Invalid name"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            if (this.passwordVisible)
            {
                string text = this.textPassword1.Text;
                if (string.IsNullOrEmpty(text))
                {
                    this.textPassword1.Focus();
                    MessageBox.Show(this, Translator.Tr("Please specify non-empty password."), Translator.Tr("Invalid password"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // The text is non-empty at this point, so indices 0 and Length-1 are both valid.
                if (char.IsWhiteSpace(text, 0) || char.IsWhiteSpace(text, text.Length - 1))
                {
                    this.textPassword1.Focus();
                    MessageBox.Show(this, Translator.Tr("Specified password contains whitespace characters at beginning or end. Please retype the password without whitespace characters at its beginning and end."), Translator.Tr("Invalid password"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // For example, "abc" is rejected and "abcd" is accepted.
                if (text.Length < 4)
                {
                    this.textPassword1.Focus();
                    MessageBox.Show(this, Translator.Tr("Specified password is too short."), Translator.Tr("Invalid password"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Verification is skipped while the password is shown, because the second box is
                // disabled then.
                if (!this.checkShowPassword.Checked && this.textPassword2.Text != text)
                {
                    this.textPassword1.Focus();
                    MessageBox.Show(this, Translator.Tr("Password verification is different than specified password. Please retype password and its verification."), Translator.Tr("Invalid password"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbName = new Label();
            this.textName = new TextBox();
            this.lbPassword1 = new Label();
            this.textPassword1 = new TextBox();
            this.panelName = new Panel();
            this.numAccessLevel = new NumericUpDown();
            this.lbAccessLevel = new Label();
            this.panelPassword = new Panel();
            this.checkShowPassword = new CheckBox();
            this.lbPassword2 = new Label();
            this.textPassword2 = new TextBox();
            this.btCancel = new Button();
            this.btOk = new Button();
            this.panelName.SuspendLayout();
            this.numAccessLevel.BeginInit();
            this.panelPassword.SuspendLayout();
            this.SuspendLayout();
            this.lbName.Location = new System.Drawing.Point(3, 9);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(143, 23);
            this.lbName.TabIndex = 0;
            this.lbName.Text = "#";
            this.lbName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.textName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textName.Location = new System.Drawing.Point(152, 6);
            this.textName.MaxLength = 250;
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(283, 22);
            this.textName.TabIndex = 1;
            this.textName.TextChanged += new EventHandler(this.dialogDataChanged);
            this.lbPassword1.Location = new System.Drawing.Point(3, 10);
            this.lbPassword1.Name = "lbPassword1";
            this.lbPassword1.Size = new System.Drawing.Size(143, 23);
            this.lbPassword1.TabIndex = 0;
            this.lbPassword1.Text = "#";
            this.lbPassword1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.textPassword1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textPassword1.Location = new System.Drawing.Point(152, 7);
            this.textPassword1.MaxLength = 250;
            this.textPassword1.Name = "textPassword1";
            this.textPassword1.Size = new System.Drawing.Size(283, 22);
            this.textPassword1.TabIndex = 1;
            this.textPassword1.TextChanged += new EventHandler(this.dialogDataChanged);
            this.panelName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelName.Controls.Add(numAccessLevel);
            this.panelName.Controls.Add(lbAccessLevel);
            this.panelName.Controls.Add(lbName);
            this.panelName.Controls.Add(textName);
            this.panelName.Location = new System.Drawing.Point(3, 12);
            this.panelName.Name = "panelName";
            this.panelName.Size = new System.Drawing.Size(438, 66);
            this.panelName.TabIndex = 0;
            this.numAccessLevel.Location = new System.Drawing.Point(152, 36);
            this.numAccessLevel.Maximum = new Decimal(new int[4]{ byte.MaxValue, 0, 0, 0});
            this.numAccessLevel.Name = "numAccessLevel";
            this.numAccessLevel.Size = new System.Drawing.Size(92, 22);
            this.numAccessLevel.TabIndex = 3;
            this.lbAccessLevel.Location = new System.Drawing.Point(3, 38);
            this.lbAccessLevel.Name = "lbAccessLevel";
            this.lbAccessLevel.Size = new System.Drawing.Size(143, 23);
            this.lbAccessLevel.TabIndex = 2;
            this.lbAccessLevel.Text = "#";
            this.lbAccessLevel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.panelPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelPassword.Controls.Add(checkShowPassword);
            this.panelPassword.Controls.Add(lbPassword2);
            this.panelPassword.Controls.Add(textPassword2);
            this.panelPassword.Controls.Add(lbPassword1);
            this.panelPassword.Controls.Add(textPassword1);
            this.panelPassword.Location = new System.Drawing.Point(3, 84);
            this.panelPassword.Name = "panelPassword";
            this.panelPassword.Size = new System.Drawing.Size(438, 91);
            this.panelPassword.TabIndex = 1;
            this.checkShowPassword.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.checkShowPassword.AutoSize = true;
            this.checkShowPassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkShowPassword.Location = new System.Drawing.Point(397, 63);
            this.checkShowPassword.Name = "checkShowPassword";
            this.checkShowPassword.Size = new System.Drawing.Size(38, 21);
            this.checkShowPassword.TabIndex = 4;
            this.checkShowPassword.Text = "#";
            this.checkShowPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkShowPassword.UseVisualStyleBackColor = true;
            this.checkShowPassword.CheckedChanged += new EventHandler(this.checkShowPassword_CheckedChanged);
            this.lbPassword2.Location = new System.Drawing.Point(3, 38);
            this.lbPassword2.Name = "lbPassword2";
            this.lbPassword2.Size = new System.Drawing.Size(143, 23);
            this.lbPassword2.TabIndex = 2;
            this.lbPassword2.Text = "#";
            this.lbPassword2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.textPassword2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textPassword2.Location = new System.Drawing.Point(152, 35);
            this.textPassword2.MaxLength = 250;
            this.textPassword2.Name = "textPassword2";
            this.textPassword2.PasswordChar = '●';
            this.textPassword2.Size = new System.Drawing.Size(283, 22);
            this.textPassword2.TabIndex = 3;
            this.textPassword2.TextChanged += new EventHandler(this.dialogDataChanged);
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(318, 185);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(120, 28);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "#";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOk.Enabled = false;
            this.btOk.Location = new System.Drawing.Point(192, 185);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(120, 28);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "#";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new EventHandler(this.btOk_Click);
            this.AcceptButton = btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btCancel;
            this.ClientSize = new System.Drawing.Size(451, 225);
            this.Controls.Add(btOk);
            this.Controls.Add(btCancel);
            this.Controls.Add(panelPassword);
            this.Controls.Add(panelName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditUserDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.panelName.ResumeLayout(false);
            this.panelName.PerformLayout();
            this.numAccessLevel.EndInit();
            this.panelPassword.ResumeLayout(false);
            this.panelPassword.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
