using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace WelreVio.Source.MainWindow.Deploy
{
    public class PasswordDialog : Form
    {
        private IContainer components = null;
        private Label infoLabel;
        private TextBox textBoxPassword;
        private Button buttonCancel;
        private Button buttonOK;
        private CheckBox buttonShowPassword;
        private FlowLayoutPanel flowLayoutPanel1;

        private Panel passwordPanel;
        private Panel confirmPasswordPanel;
        private TextBox confirmPassword;
        private Label confirmLabel;
        private Panel buttonsPanel;

        private bool creatingNewPassword = false;

        public PasswordDialog()
        {
            InitializeComponent();

            textBoxPassword.UseSystemPasswordChar = true;
            confirmPassword.UseSystemPasswordChar = true;

            confirmPasswordPanel.Visible = false;

            Translate();
        }

        private bool PasswordVisible => buttonShowPassword.Checked;

        public string Password => textBoxPassword.Text;

        public bool CreatingNewPassword
        {
            get { return creatingNewPassword; }
            set
            {
                creatingNewPassword = value;
                if (creatingNewPassword)
                {
                    infoLabel.Text = Translator.Tr("Please enter a new password") + ":";
                    confirmLabel.Text = Translator.Tr("Confirm the password") + ":";
                }
                else
                {
                    infoLabel.Text = Translator.Tr("Please enter the password:");
                }

                confirmPasswordPanel.Visible = creatingNewPassword;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if ((creatingNewPassword) && (!PasswordVisible) && (textBoxPassword.Text != confirmPassword.Text))
            {
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Entered passwords are different"), Translator.Tr("Please enter passwords once again."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonShowPassword_Click(object sender, EventArgs e)
        {
            textBoxPassword.UseSystemPasswordChar = !PasswordVisible;
            textBoxPassword.Focus();
            buttonShowPassword.BackgroundImage = !PasswordVisible ? Properties.Resources.hidden_16 : Properties.Resources.visible_16;

            confirmPasswordPanel.Enabled = !PasswordVisible;
        }

        #region Translations

        private void Translate()
        {
            this.Text = "WelreVio";
            infoLabel.Text = Translator.Tr("Please enter the password:");
            buttonCancel.Text = Translator.Tr("&Cancel");
            buttonOK.Text = Translator.Tr("&OK");
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordDialog));
            this.infoLabel = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.buttonShowPassword = new CheckBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.passwordPanel = new Panel();
            this.confirmPasswordPanel = new Panel();
            this.confirmPassword = new TextBox();
            this.confirmLabel = new Label();
            this.buttonsPanel = new Panel();
            this.flowLayoutPanel1.SuspendLayout();
            this.passwordPanel.SuspendLayout();
            this.confirmPasswordPanel.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.infoLabel.Location = new Point(5, 4);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new Size(135, 13);
            this.infoLabel.TabIndex = 0;
            this.infoLabel.Text = "Please enter the password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(8, 26);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new Size(266, 20);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(223, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.Location = new Point(142, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonShowPassword
            // 
            this.buttonShowPassword.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonShowPassword.Appearance = Appearance.Button;
            this.buttonShowPassword.BackgroundImage = Properties.Resources.hidden_16;
            this.buttonShowPassword.BackgroundImageLayout = ImageLayout.Zoom;
            this.buttonShowPassword.Location = new Point(276, 25);
            this.buttonShowPassword.Name = "buttonShowPassword";
            this.buttonShowPassword.Size = new Size(22, 22);
            this.buttonShowPassword.TabIndex = 2;
            this.buttonShowPassword.UseVisualStyleBackColor = true;
            this.buttonShowPassword.CheckedChanged += new EventHandler(this.buttonShowPassword_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.passwordPanel);
            this.flowLayoutPanel1.Controls.Add(this.confirmPasswordPanel);
            this.flowLayoutPanel1.Controls.Add(this.buttonsPanel);
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new Point(2, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(303, 158);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // passwordPanel
            // 
            this.passwordPanel.Controls.Add(this.buttonShowPassword);
            this.passwordPanel.Controls.Add(this.textBoxPassword);
            this.passwordPanel.Controls.Add(this.infoLabel);
            this.passwordPanel.Location = new Point(0, 0);
            this.passwordPanel.Margin = new Padding(0);
            this.passwordPanel.Name = "passwordPanel";
            this.passwordPanel.Size = new Size(303, 56);
            this.passwordPanel.TabIndex = 5;
            // 
            // confirmPasswordPanel
            // 
            this.confirmPasswordPanel.Controls.Add(this.confirmPassword);
            this.confirmPasswordPanel.Controls.Add(this.confirmLabel);
            this.confirmPasswordPanel.Location = new Point(0, 56);
            this.confirmPasswordPanel.Margin = new Padding(0);
            this.confirmPasswordPanel.Name = "confirmPasswordPanel";
            this.confirmPasswordPanel.Size = new Size(303, 60);
            this.confirmPasswordPanel.TabIndex = 7;
            // 
            // confirmPassword
            // 
            this.confirmPassword.Location = new Point(8, 25);
            this.confirmPassword.Name = "confirmPassword";
            this.confirmPassword.Size = new Size(290, 20);
            this.confirmPassword.TabIndex = 1;
            // 
            // confirmLabel
            // 
            this.confirmLabel.AutoSize = true;
            this.confirmLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.confirmLabel.Location = new Point(5, 4);
            this.confirmLabel.Name = "confirmLabel";
            this.confirmLabel.Size = new Size(93, 13);
            this.confirmLabel.TabIndex = 0;
            this.confirmLabel.Text = "Confirm password:";
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.buttonOK);
            this.buttonsPanel.Controls.Add(this.buttonCancel);
            this.buttonsPanel.Location = new Point(0, 116);
            this.buttonsPanel.Margin = new Padding(0);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new Size(303, 42);
            this.buttonsPanel.TabIndex = 5;
            // 
            // PasswordDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(329, 179);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Password needed";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.passwordPanel.ResumeLayout(false);
            this.passwordPanel.PerformLayout();
            this.confirmPasswordPanel.ResumeLayout(false);
            this.confirmPasswordPanel.PerformLayout();
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
