namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class ModelLocationCreator
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelLocationCreator));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.infoIcon = new System.Windows.Forms.PictureBox();
            this.noticeLabel = new System.Windows.Forms.Label();
            this.directorySelector = new ZENLEVIO.Controls.AdvancedLoadFile();
            this.title = new System.Windows.Forms.Label();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).BeginInit();
            this.directorySelector.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(314, 16);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 21);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(395, 16);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 21);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.DarkGray;
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 206);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(490, 49);
            this.bottomPanel.TabIndex = 7;
            // 
            // infoIcon
            // 
            this.infoIcon.Image = Properties.Resources.info_48px;
            this.infoIcon.Location = new System.Drawing.Point(18, 132);
            this.infoIcon.Name = "infoIcon";
            this.infoIcon.Size = new System.Drawing.Size(24, 34);
            this.infoIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.infoIcon.TabIndex = 9;
            this.infoIcon.TabStop = false;
            // 
            // noticeLabel
            // 
            this.noticeLabel.Location = new System.Drawing.Point(49, 127);
            this.noticeLabel.Name = "noticeLabel";
            this.noticeLabel.Size = new System.Drawing.Size(421, 69);
            this.noticeLabel.TabIndex = 8;
            this.noticeLabel.Text = "notice label text";
            this.noticeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // directorySelector
            // 
            this.directorySelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.directorySelector.BrowseButtonEnabled = true;
            this.directorySelector.BrowseDialogDescription = "";
            this.directorySelector.FileName = "";
            this.directorySelector.Filter = "";
            this.directorySelector.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.DirectoryMode;
            this.directorySelector.Location = new System.Drawing.Point(17, 68);
            this.directorySelector.Name = "directorySelector";
            this.directorySelector.PathButtonsEnabled = false;
            this.directorySelector.ReadOnly = false;
            this.directorySelector.RecentFiles = ((System.Collections.Generic.List<string>)(resources.GetObject("directorySelector.RecentFiles")));
            this.directorySelector.RootDirectory = null;
            this.directorySelector.Size = new System.Drawing.Size(461, 55);
            this.directorySelector.TabIndex = 6;
            // 
            // title
            // 
            this.title.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.title.ForeColor = System.Drawing.Color.DimGray;
            this.title.Location = new System.Drawing.Point(0, -2);
            this.title.Name = "title";
            this.title.Padding = new System.Windows.Forms.Padding(16, 0, 20, 5);
            this.title.Size = new System.Drawing.Size(490, 54);
            this.title.TabIndex = 1;
            this.title.Text = "Model location:";
            this.title.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // ModelLocationCreator
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(490, 255);
            this.Controls.Add(this.title);
            this.Controls.Add(this.directorySelector);
            this.Controls.Add(this.infoIcon);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.noticeLabel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelLocationCreator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Creating Deep Learning model";
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).EndInit();
            this.directorySelector.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.PictureBox infoIcon;
        private System.Windows.Forms.Label noticeLabel;
        private ZENLEVIO.Controls.AdvancedLoadFile directorySelector;
        private System.Windows.Forms.Label title;
    }
}
