namespace WelreVio
{
    partial class GlobalParameterDefinitionDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.clientPanel = new System.Windows.Forms.Panel();
            this.propertiesControl = new ZENLEVIO.Controls.PropertiesControl();
            this.accessComboBox = new System.Windows.Forms.ComboBox();
            this.accessLabel = new System.Windows.Forms.Label();
            this.selectingModuleComboBox = new System.Windows.Forms.ComboBox();
            this.moduleLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.nameWarningPictureBox = new System.Windows.Forms.PictureBox();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.typeLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.basicsPanel = new System.Windows.Forms.Panel();
            this.lblMaxSize = new System.Windows.Forms.Label();
            this.nudMaxQueueSize = new System.Windows.Forms.NumericUpDown();
            this.typeComboBoxWarning1 = new WelreVio.Controls.TypeComboBoxWarning();
            this.typeComboBox = new WelreVio.Controls.TypeComboBox();
            this.typeSelector  = new WelreVio.Controls.TypeSelector ();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nameWarningPictureBox)).BeginInit();
            this.basicsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxQueueSize)).BeginInit();
            this.SuspendLayout();
            // 
            // clientPanel
            // 
            this.clientPanel.Controls.Add(this.propertiesControl);
            this.clientPanel.Controls.Add(this.accessComboBox);
            this.clientPanel.Controls.Add(this.accessLabel);
            this.clientPanel.Controls.Add(this.selectingModuleComboBox);
            this.clientPanel.Controls.Add(this.moduleLabel);
            this.clientPanel.Controls.Add(this.cancelButton);
            this.clientPanel.Controls.Add(this.okButton);
            this.clientPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.clientPanel.Location = new System.Drawing.Point(0, 126);
            this.clientPanel.Name = "clientPanel";
            this.clientPanel.Padding = new System.Windows.Forms.Padding(10);
            this.clientPanel.Size = new System.Drawing.Size(452, 325);
            this.clientPanel.TabIndex = 16;
            this.clientPanel.Click += new System.EventHandler(this.clientPanelClick);
            // 
            // propertiesControl
            // 
            this.propertiesControl.AllowDrop = true;
            this.propertiesControl.BackColor = System.Drawing.SystemColors.Window;
            this.propertiesControl.DrawBorder = true;
            this.propertiesControl.HeaderVisible = false;
            this.propertiesControl.HelpButtonVisible = false;
            this.propertiesControl.HidingDisabled = true;
            this.propertiesControl.HighlightOddRows = false;
            this.propertiesControl.Location = new System.Drawing.Point(82, 61);
            this.propertiesControl.Margin = new System.Windows.Forms.Padding(4);
            this.propertiesControl.MinimumSize = new System.Drawing.Size(316, 2);
            this.propertiesControl.Name = "propertiesControl";
            this.propertiesControl.SimpleTooltips = false;
            this.propertiesControl.Size = new System.Drawing.Size(316, 214);
            this.propertiesControl.TabIndex = 8;
            this.propertiesControl.PropertyChanged += new ZENLEVIO.Controls.PropertyChangedHandler(this.propertiesDataValueChanged);
            this.propertiesControl.RequestResources += new ZENLEVIO.Controls.RequestResourcesEventHandler(this.propertiesRequestPortResources);
            this.propertiesControl.RequestIoOperation += new ZENLEVIO.Controls.RequestIoOperationEventHandler(this.propertiesRequestIoOperations);
            // 
            // accessComboBox
            // 
            this.accessComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.accessComboBox.FormattingEnabled = true;
            this.accessComboBox.Items.AddRange(new object[] {
            "Public",
            "Private"});
            this.accessComboBox.Location = new System.Drawing.Point(82, 33);
            this.accessComboBox.Name = "accessComboBox";
            this.accessComboBox.Size = new System.Drawing.Size(316, 21);
            this.accessComboBox.TabIndex = 7;
            // 
            // accessLabel
            // 
            this.accessLabel.AutoSize = true;
            this.accessLabel.BackColor = System.Drawing.Color.Transparent;
            this.accessLabel.Location = new System.Drawing.Point(22, 36);
            this.accessLabel.Name = "accessLabel";
            this.accessLabel.Size = new System.Drawing.Size(45, 13);
            this.accessLabel.TabIndex = 6;
            this.accessLabel.Text = "Access:";
            // 
            // selectingModuleComboBox
            // 
            this.selectingModuleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectingModuleComboBox.FormattingEnabled = true;
            this.selectingModuleComboBox.Location = new System.Drawing.Point(82, 6);
            this.selectingModuleComboBox.Name = "selectingModuleComboBox";
            this.selectingModuleComboBox.Size = new System.Drawing.Size(316, 21);
            this.selectingModuleComboBox.TabIndex = 5;
            // 
            // moduleLabel
            // 
            this.moduleLabel.AutoSize = true;
            this.moduleLabel.BackColor = System.Drawing.Color.Transparent;
            this.moduleLabel.Location = new System.Drawing.Point(22, 9);
            this.moduleLabel.Name = "moduleLabel";
            this.moduleLabel.Size = new System.Drawing.Size(45, 13);
            this.moduleLabel.TabIndex = 4;
            this.moduleLabel.Text = "Module:";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(335, 283);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(95, 29);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(234, 283);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(95, 29);
            this.okButton.TabIndex = 9;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // nameWarningPictureBox
            // 
            this.nameWarningPictureBox.BackgroundImage = global::WelreVio.Properties.Resources.warningTransparent;
            this.nameWarningPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.nameWarningPictureBox.Location = new System.Drawing.Point(406, 9);
            this.nameWarningPictureBox.Name = "nameWarningPictureBox";
            this.nameWarningPictureBox.Size = new System.Drawing.Size(23, 23);
            this.nameWarningPictureBox.TabIndex = 12;
            this.nameWarningPictureBox.TabStop = false;
            this.nameWarningPictureBox.Visible = false;
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(82, 12);
            this.nameTextBox.MaxLength = 200;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(316, 20);
            this.nameTextBox.TabIndex = 1;
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.BackColor = System.Drawing.Color.Transparent;
            this.typeLabel.Location = new System.Drawing.Point(22, 41);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(34, 13);
            this.typeLabel.TabIndex = 2;
            this.typeLabel.Text = "Type:";
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Location = new System.Drawing.Point(22, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(38, 13);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Name:";
            // 
            // basicsPanel
            // 
            this.basicsPanel.Controls.Add(this.nudMaxQueueSize);
            this.basicsPanel.Controls.Add(this.lblMaxSize);
            this.basicsPanel.Controls.Add(this.nameWarningPictureBox);
            this.basicsPanel.Controls.Add(this.nameTextBox);
            this.basicsPanel.Controls.Add(this.typeComboBoxWarning1);
            this.basicsPanel.Controls.Add(this.typeComboBox);
            this.basicsPanel.Controls.Add(this.nameLabel);
            this.basicsPanel.Controls.Add(this.typeLabel);
            this.basicsPanel.Controls.Add(this.typeSelector );
            this.basicsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.basicsPanel.Location = new System.Drawing.Point(0, 15);
            this.basicsPanel.Name = "basicsPanel";
            this.basicsPanel.Size = new System.Drawing.Size(452, 96);
            this.basicsPanel.TabIndex = 14;
            // 
            // lblMaxSize
            // 
            this.lblMaxSize.AutoSize = true;
            this.lblMaxSize.Location = new System.Drawing.Point(22, 67);
            this.lblMaxSize.Name = "lblMaxSize";
            this.lblMaxSize.Size = new System.Drawing.Size(53, 13);
            this.lblMaxSize.TabIndex = 14;
            this.lblMaxSize.Text = "Max Size:";
            this.lblMaxSize.Visible = false;
            // 
            // nudMaxQueueSize
            // 
            this.nudMaxQueueSize.Location = new System.Drawing.Point(82, 65);
            this.nudMaxQueueSize.Name = "nudMaxQueueSize";
            this.nudMaxQueueSize.Size = new System.Drawing.Size(316, 20);
            this.nudMaxQueueSize.TabIndex = 15;
            this.nudMaxQueueSize.Visible = false;
            this.nudMaxQueueSize.Minimum = 1;
            this.nudMaxQueueSize.Maximum = 1000;
            this.nudMaxQueueSize.ValueChanged += new System.EventHandler(NudMaxQueueSize_ValueChanged);
            // 
            // typeComboBoxWarning1
            // 
            this.typeComboBoxWarning1.Location = new System.Drawing.Point(406, 35);
            this.typeComboBoxWarning1.Name = "typeComboBoxWarning1";
            this.typeComboBoxWarning1.Size = new System.Drawing.Size(23, 23);
            this.typeComboBoxWarning1.TabIndex = 11;
            this.typeComboBoxWarning1.TargetName = null;
            this.typeComboBoxWarning1.Text = "typeComboBoxWarning1";
            this.typeComboBoxWarning1.Visible = false;
            // 
            // typeComboBox
            // 
            this.typeComboBox.AllowDrop = true;
            this.typeComboBox.AllowUnusedTypes = false;
            this.typeComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.typeComboBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.typeComboBoxWarning1.SetHasWarningIcon(this.typeComboBox, true);
            this.typeComboBox.Location = new System.Drawing.Point(82, 38);
            this.typeComboBox.Name = "typeComboBox";
            this.typeComboBox.Padding = new System.Windows.Forms.Padding(2);
            this.typeComboBox.Size = new System.Drawing.Size(316, 21);
            this.typeComboBox.TabIndex = 3;
            this.typeComboBox.TypeChanged += new System.EventHandler(this.typeComboBox_TypeChanged);
            // 
            // typeSelector 
            // 
            this.typeSelector .Location = new System.Drawing.Point(82, 35);
            this.typeSelector .Name = "typeSelector";
            this.typeSelector .Size = new System.Drawing.Size(316, 24);
            this.typeSelector .TabIndex = 13;
            this.typeSelector .Visible = false;
            // 
            // GlobalParameterDefinitionDlg
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(452, 451);
            this.Controls.Add(this.basicsPanel);
            this.Controls.Add(this.clientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(468, 50);
            this.Name = "GlobalParameterDefinitionDlg";
            this.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Creating Global Parameter";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.GlobalParameterDefinitionDlg_HelpRequested);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GlobalParameterDefinitionDlg_FormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.GlobalParameterDefinitionDlg_HelpRequested);
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nameWarningPictureBox)).EndInit();
            this.basicsPanel.ResumeLayout(false);
            this.basicsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxQueueSize)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel clientPanel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Label nameLabel;
        private WelreVio.Controls.TypeComboBox typeComboBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ComboBox selectingModuleComboBox;
        private System.Windows.Forms.Label moduleLabel;
        private System.Windows.Forms.ComboBox accessComboBox;
        private System.Windows.Forms.Label accessLabel;
        private ZENLEVIO.Controls.PropertiesControl propertiesControl;
        private WelreVio.Controls.TypeComboBoxWarning typeComboBoxWarning1;
        private System.Windows.Forms.PictureBox nameWarningPictureBox;
        private WelreVio.Controls.TypeSelector typeSelector ;
        private System.Windows.Forms.Panel basicsPanel;
        private System.Windows.Forms.NumericUpDown nudMaxQueueSize;
        private System.Windows.Forms.Label lblMaxSize;
    }
}
