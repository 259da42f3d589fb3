namespace ZENLEVIO.Forms
{
    partial class AddAttachmentForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.clientPanel1 = new System.Windows.Forms.Panel();
            this.AttachmentSelection = new System.Windows.Forms.Panel();
            this.attachmentName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.attachmentType = new System.Windows.Forms.GroupBox();
            this.infoBox1 = new System.Windows.Forms.PictureBox();
            this.fileLocationTextBox = new System.Windows.Forms.TextBox();
            this.showOnStartup = new System.Windows.Forms.CheckBox();
            this.urlSelection = new System.Windows.Forms.TextBox();
            this.lbUrl = new System.Windows.Forms.Label();
            this.websiteSelected = new System.Windows.Forms.RadioButton();
            this.fileSelected = new System.Windows.Forms.RadioButton();
            this.buttonMakePathAbsolute = new System.Windows.Forms.Button();
            this.buttonMakePathRelative = new System.Windows.Forms.Button();
            this.openFileBtn = new System.Windows.Forms.Button();
            this.lbAvDataLocation = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.clientPanel1.SuspendLayout();
            this.AttachmentSelection.SuspendLayout();
            this.attachmentType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // clientPanel1
            // 
            this.clientPanel1.Controls.Add(this.AttachmentSelection);
            this.clientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clientPanel1.Location = new System.Drawing.Point(0, 0);
            this.clientPanel1.Name = "clientPanel1";
            this.clientPanel1.Size = new System.Drawing.Size(487, 291);
            this.clientPanel1.TabIndex = 1;
            // 
            // AttachmentSelection
            // 
            this.AttachmentSelection.Controls.Add(this.attachmentName);
            this.AttachmentSelection.Controls.Add(this.label1);
            this.AttachmentSelection.Controls.Add(this.attachmentType);
            this.AttachmentSelection.Controls.Add(this.btnCancel);
            this.AttachmentSelection.Controls.Add(this.btnOK);
            this.AttachmentSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AttachmentSelection.Location = new System.Drawing.Point(0, 0);
            this.AttachmentSelection.Name = "AttachmentSelection";
            this.AttachmentSelection.Size = new System.Drawing.Size(487, 291);
            this.AttachmentSelection.TabIndex = 0;
            // 
            // attachmentName
            // 
            this.attachmentName.Location = new System.Drawing.Point(102, 18);
            this.attachmentName.Name = "attachmentName";
            this.attachmentName.Size = new System.Drawing.Size(350, 20);
            this.attachmentName.TabIndex = 0;
            this.attachmentName.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 87;
            this.label1.Text = "Name:";
            // 
            // attachmentType
            // 
            this.attachmentType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentType.Controls.Add(this.infoBox1);
            this.attachmentType.Controls.Add(this.fileLocationTextBox);
            this.attachmentType.Controls.Add(this.showOnStartup);
            this.attachmentType.Controls.Add(this.urlSelection);
            this.attachmentType.Controls.Add(this.lbUrl);
            this.attachmentType.Controls.Add(this.websiteSelected);
            this.attachmentType.Controls.Add(this.fileSelected);
            this.attachmentType.Controls.Add(this.buttonMakePathAbsolute);
            this.attachmentType.Controls.Add(this.buttonMakePathRelative);
            this.attachmentType.Controls.Add(this.openFileBtn);
            this.attachmentType.Controls.Add(this.lbAvDataLocation);
            this.attachmentType.Location = new System.Drawing.Point(12, 56);
            this.attachmentType.Name = "attachmentType";
            this.attachmentType.Size = new System.Drawing.Size(465, 191);
            this.attachmentType.TabIndex = 1;
            this.attachmentType.TabStop = false;
            this.attachmentType.Text = "Type";
            // 
            // infoBox1
            // 
            this.infoBox1.Image = global::WelreVio.Properties.Resources.help_16px;
            this.infoBox1.Location = new System.Drawing.Point(394, 81);
            this.infoBox1.Name = "infoBox1";
            this.infoBox1.Size = new System.Drawing.Size(16, 16);
            this.infoBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.infoBox1.TabIndex = 82;
            this.infoBox1.TabStop = false;
            this.infoBox1.Visible = false;
            // 
            // fileLocationTextBox
            // 
            this.fileLocationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileLocationTextBox.Location = new System.Drawing.Point(146, 52);
            this.fileLocationTextBox.Name = "fileLocationTextBox";
            this.fileLocationTextBox.Size = new System.Drawing.Size(260, 20);
            this.fileLocationTextBox.TabIndex = 1;
            this.fileLocationTextBox.TextChanged += new System.EventHandler(this.textChanged);
            this.fileLocationTextBox.Enter += new System.EventHandler(this.fileLocationTextBox_Enter);
            // 
            // showOnStartup
            // 
            this.showOnStartup.AutoSize = true;
            this.showOnStartup.Location = new System.Drawing.Point(146, 163);
            this.showOnStartup.Name = "showOnStartup";
            this.showOnStartup.Size = new System.Drawing.Size(103, 17);
            this.showOnStartup.TabIndex = 7;
            this.showOnStartup.Text = "Show on startup";
            this.showOnStartup.UseVisualStyleBackColor = true;
            // 
            // urlSelection
            // 
            this.urlSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.urlSelection.Location = new System.Drawing.Point(146, 137);
            this.urlSelection.Name = "urlSelection";
            this.urlSelection.Size = new System.Drawing.Size(292, 20);
            this.urlSelection.TabIndex = 6;
            this.urlSelection.TextChanged += new System.EventHandler(this.textChanged);
            this.urlSelection.Enter += new System.EventHandler(this.urlSelection_Enter);
            // 
            // lbUrl
            // 
            this.lbUrl.AutoSize = true;
            this.lbUrl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbUrl.Location = new System.Drawing.Point(39, 144);
            this.lbUrl.Name = "lbUrl";
            this.lbUrl.Size = new System.Drawing.Size(32, 13);
            this.lbUrl.TabIndex = 81;
            this.lbUrl.Text = "URL:";
            // 
            // websiteSelected
            // 
            this.websiteSelected.AutoSize = true;
            this.websiteSelected.Location = new System.Drawing.Point(10, 114);
            this.websiteSelected.Name = "websiteSelected";
            this.websiteSelected.Size = new System.Drawing.Size(99, 17);
            this.websiteSelected.TabIndex = 5;
            this.websiteSelected.Text = "Link to website:";
            this.websiteSelected.UseVisualStyleBackColor = true;
            this.websiteSelected.CheckedChanged += new System.EventHandler(this.typeChanged);
            // 
            // fileSelected
            // 
            this.fileSelected.AutoSize = true;
            this.fileSelected.Checked = true;
            this.fileSelected.Location = new System.Drawing.Point(10, 27);
            this.fileSelected.Name = "fileSelected";
            this.fileSelected.Size = new System.Drawing.Size(67, 17);
            this.fileSelected.TabIndex = 0;
            this.fileSelected.TabStop = true;
            this.fileSelected.Text = "From file:";
            this.fileSelected.UseVisualStyleBackColor = true;
            this.fileSelected.CheckedChanged += new System.EventHandler(this.typeChanged);
            // 
            // buttonMakePathAbsolute
            // 
            this.buttonMakePathAbsolute.Location = new System.Drawing.Point(146, 78);
            this.buttonMakePathAbsolute.Name = "buttonMakePathAbsolute";
            this.buttonMakePathAbsolute.Size = new System.Drawing.Size(118, 23);
            this.buttonMakePathAbsolute.TabIndex = 3;
            this.buttonMakePathAbsolute.Text = "Make Path Absolute";
            this.buttonMakePathAbsolute.UseVisualStyleBackColor = true;
            this.buttonMakePathAbsolute.Click += new System.EventHandler(this.buttonMakeDllPathAbsolute_Click);
            // 
            // buttonMakePathRelative
            // 
            this.buttonMakePathRelative.Location = new System.Drawing.Point(270, 78);
            this.buttonMakePathRelative.Name = "buttonMakePathRelative";
            this.buttonMakePathRelative.Size = new System.Drawing.Size(118, 23);
            this.buttonMakePathRelative.TabIndex = 4;
            this.buttonMakePathRelative.Text = "Make Path Relative";
            this.buttonMakePathRelative.UseVisualStyleBackColor = true;
            this.buttonMakePathRelative.Click += new System.EventHandler(this.buttonMakePathRelative_Click);
            // 
            // openFileBtn
            // 
            this.openFileBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.openFileBtn.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.openFileBtn.Image = global::TallaRo.Controls.HighDPIHelper.ScaleImage(global::WelreVio.Properties.Resources.file_open_16px, null);
            this.openFileBtn.Location = new System.Drawing.Point(411, 51);
            this.openFileBtn.Name = "openFileBtn";
            this.openFileBtn.Size = new System.Drawing.Size(29, 22);
            this.openFileBtn.TabIndex = 2;
            this.openFileBtn.UseVisualStyleBackColor = false;
            this.openFileBtn.Click += new System.EventHandler(this.openFileBtn_Click);
            // 
            // lbAvDataLocation
            // 
            this.lbAvDataLocation.AutoSize = true;
            this.lbAvDataLocation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbAvDataLocation.Location = new System.Drawing.Point(39, 55);
            this.lbAvDataLocation.Name = "lbAvDataLocation";
            this.lbAvDataLocation.Size = new System.Drawing.Size(66, 13);
            this.lbAvDataLocation.TabIndex = 74;
            this.lbAvDataLocation.Text = "File location:";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(386, 253);
            this.btnCancel.MinimumSize = new System.Drawing.Size(30, 15);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 26);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnOK.Location = new System.Drawing.Point(292, 253);
            this.btnOK.MinimumSize = new System.Drawing.Size(30, 15);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 26);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // AddAttachmentForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(487, 291);
            this.Controls.Add(this.clientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddAttachmentForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Attachment";
            this.clientPanel1.ResumeLayout(false);
            this.AttachmentSelection.ResumeLayout(false);
            this.AttachmentSelection.PerformLayout();
            this.attachmentType.ResumeLayout(false);
            this.attachmentType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel clientPanel1;
        private System.Windows.Forms.Panel AttachmentSelection;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox attachmentType;
        private System.Windows.Forms.TextBox urlSelection;
        private System.Windows.Forms.Label lbUrl;
        private System.Windows.Forms.RadioButton websiteSelected;
        private System.Windows.Forms.RadioButton fileSelected;
        private System.Windows.Forms.Button buttonMakePathAbsolute;
        private System.Windows.Forms.Button buttonMakePathRelative;
        private System.Windows.Forms.Button openFileBtn;
        private System.Windows.Forms.Label lbAvDataLocation;
        private System.Windows.Forms.CheckBox showOnStartup;
        private System.Windows.Forms.TextBox fileLocationTextBox;
        private System.Windows.Forms.TextBox attachmentName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox infoBox1;
    }
}
