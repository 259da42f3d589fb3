namespace ZENLEVIO.Forms
{
    partial class AddingFilterForm
    {
        /// <summary>
        /// Mandatory designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Main client panel
        /// </summary>
        private System.Windows.Forms.Panel clientPanel1;

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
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
            this.components = new System.ComponentModel.Container();
            this.clientPanel1 = new System.Windows.Forms.Panel();
            this.lfSolutionDirectory = new ZENLEVIO.Controls.AdvancedLoadFile();
            this.labelPathInfo = new System.Windows.Forms.Label();
            this.panelBottomButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chbAddExampleFilters = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbLocalLibrary = new System.Windows.Forms.RadioButton();
            this.rbGlobalLibrary = new System.Windows.Forms.RadioButton();
            this.tbFilterName = new System.Windows.Forms.TextBox();
            this.lbFilterName = new System.Windows.Forms.Label();
            this.lbSolutionLocation = new System.Windows.Forms.Label();
            this.lbLibraryKind = new System.Windows.Forms.Label();
            this.lbVsVersion = new System.Windows.Forms.Label();
            this.chbAutoVS = new System.Windows.Forms.CheckBox();
            this.vsTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.solutionComboBox = new System.Windows.Forms.ComboBox();
            this.solutionWarningPicture = new System.Windows.Forms.PictureBox();
            this.clientPanel1.SuspendLayout();
            this.panelBottomButtons.SuspendLayout();
            this.panel1.SuspendLayout();
            this.lfSolutionDirectory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.solutionWarningPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // clientPanel1
            // 
            this.clientPanel1.Controls.Add(this.solutionWarningPicture);
            this.clientPanel1.Controls.Add(this.solutionComboBox);
            this.clientPanel1.Controls.Add(this.labelPathInfo);
            this.clientPanel1.Controls.Add(this.lfSolutionDirectory);
            this.clientPanel1.Controls.Add(this.panelBottomButtons);
            this.clientPanel1.Controls.Add(this.chbAddExampleFilters);
            this.clientPanel1.Controls.Add(this.panel1);
            this.clientPanel1.Controls.Add(this.tbFilterName);
            this.clientPanel1.Controls.Add(this.lbFilterName);
            this.clientPanel1.Controls.Add(this.lbSolutionLocation);
            this.clientPanel1.Controls.Add(this.lbLibraryKind);
            this.clientPanel1.Controls.Add(this.lbVsVersion);
            this.clientPanel1.Controls.Add(this.chbAutoVS);            
            this.clientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clientPanel1.Location = new System.Drawing.Point(0, 0);
            this.clientPanel1.Name = "clientPanel1";
            this.clientPanel1.Size = new System.Drawing.Size(616, 393);
            this.clientPanel1.TabIndex = 0;
            // 
            // lfSolutionDirectory
            // 
            this.lfSolutionDirectory.BrowseButtonEnabled = true;
            this.lfSolutionDirectory.BrowseDialogDescription = "Select the folder for solution";
            this.lfSolutionDirectory.FileName = "";
            this.lfSolutionDirectory.Filter = "";
            this.lfSolutionDirectory.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.DirectoryMode;
            this.lfSolutionDirectory.Location = new System.Drawing.Point(151, 147);
            this.lfSolutionDirectory.Name = "lfSolutionDirectory";
            this.lfSolutionDirectory.PathButtonsEnabled = false;
            this.lfSolutionDirectory.ReadOnly = false;
            this.lfSolutionDirectory.RootDirectory = null;
            this.lfSolutionDirectory.Size = new System.Drawing.Size(444, 55);
            this.lfSolutionDirectory.TabIndex = 6;
            // 
            // labelPathInfo
            // 
            this.labelPathInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelPathInfo.Location = new System.Drawing.Point(151, 204);
            this.labelPathInfo.Name = "labelPathInfo";
            this.labelPathInfo.Size = new System.Drawing.Size(444, 22);
            this.labelPathInfo.TabIndex = 7;
            this.labelPathInfo.Text = "labelPathInfo";
            this.labelPathInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelBottomButtons
            // 
            this.panelBottomButtons.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelBottomButtons.Controls.Add(this.btnOK);
            this.panelBottomButtons.Controls.Add(this.btnCancel);
            this.panelBottomButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottomButtons.Location = new System.Drawing.Point(0, 335);
            this.panelBottomButtons.Name = "panelBottomButtons";
            this.panelBottomButtons.Size = new System.Drawing.Size(616, 58);
            this.panelBottomButtons.TabIndex = 13;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.SystemColors.ButtonFace;            
            this.btnOK.Location = new System.Drawing.Point(446, 22);
            this.btnOK.MinimumSize = new System.Drawing.Size(30, 15);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.ButtonFace;            
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(527, 22);
            this.btnCancel.MinimumSize = new System.Drawing.Size(30, 15);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // chbAddExampleFilters
            // 
            this.chbAddExampleFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbAddExampleFilters.AutoSize = true;
            this.chbAddExampleFilters.Checked = true;
            this.chbAddExampleFilters.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbAddExampleFilters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chbAddExampleFilters.Location = new System.Drawing.Point(17, 301);
            this.chbAddExampleFilters.Name = "chbAddExampleFilters";
            this.chbAddExampleFilters.Size = new System.Drawing.Size(239, 17);
            this.chbAddExampleFilters.TabIndex = 11;
            this.chbAddExampleFilters.Text = "Add source code of example filters to solution";
            this.chbAddExampleFilters.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.rbLocalLibrary);
            this.panel1.Controls.Add(this.rbGlobalLibrary);
            this.panel1.Location = new System.Drawing.Point(151, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(444, 60);
            this.panel1.TabIndex = 4;
            // 
            // rbLocalLibrary
            // 
            this.rbLocalLibrary.AutoSize = true;
            this.rbLocalLibrary.Location = new System.Drawing.Point(3, 3);
            this.rbLocalLibrary.Name = "rbLocalLibrary";
            this.rbLocalLibrary.Size = new System.Drawing.Size(178, 17);
            this.rbLocalLibrary.TabIndex = 0;
            this.rbLocalLibrary.Text = "Local library (for this project only)";
            this.rbLocalLibrary.UseVisualStyleBackColor = true;
            this.rbLocalLibrary.CheckedChanged += new System.EventHandler(this.rbLocalLibrary_CheckedChanged);
            // 
            // rbGlobalLibrary
            // 
            this.rbGlobalLibrary.AutoSize = true;
            this.rbGlobalLibrary.Location = new System.Drawing.Point(3, 26);
            this.rbGlobalLibrary.Name = "rbGlobalLibrary";
            this.rbGlobalLibrary.Size = new System.Drawing.Size(159, 17);
            this.rbGlobalLibrary.TabIndex = 1;
            this.rbGlobalLibrary.Text = "Global library (for all projects)";
            this.rbGlobalLibrary.UseVisualStyleBackColor = true;
            this.rbGlobalLibrary.CheckedChanged += new System.EventHandler(this.rbGlobalLibrary_CheckedChanged);
            // 
            // tbFilterName
            // 
            this.tbFilterName.Location = new System.Drawing.Point(151, 18);
            this.tbFilterName.Name = "tbFilterName";
            this.tbFilterName.Size = new System.Drawing.Size(244, 20);
            this.tbFilterName.TabIndex = 1;
            this.tbFilterName.Text = "MyOwnFilter";
            // 
            // lbFilterName
            // 
            this.lbFilterName.AutoSize = true;
            this.lbFilterName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbFilterName.Location = new System.Drawing.Point(14, 21);
            this.lbFilterName.Name = "lbFilterName";
            this.lbFilterName.Size = new System.Drawing.Size(70, 13);
            this.lbFilterName.TabIndex = 0;
            this.lbFilterName.Text = "Library name:";
            // 
            // lbSolutionLocation
            // 
            this.lbSolutionLocation.AutoSize = true;
            this.lbSolutionLocation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbSolutionLocation.Location = new System.Drawing.Point(14, 147);
            this.lbSolutionLocation.Name = "lbSolutionLocation";
            this.lbSolutionLocation.Size = new System.Drawing.Size(88, 13);
            this.lbSolutionLocation.TabIndex = 5;
            this.lbSolutionLocation.Text = "Solution location:";
            // 
            // lbLibraryKind
            // 
            this.lbLibraryKind.AutoSize = true;
            this.lbLibraryKind.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbLibraryKind.Location = new System.Drawing.Point(14, 69);
            this.lbLibraryKind.Name = "lbLibraryKind";
            this.lbLibraryKind.Size = new System.Drawing.Size(64, 13);
            this.lbLibraryKind.TabIndex = 2;
            this.lbLibraryKind.Text = "Library type:";
            // 
            // lbVsVersion
            // 
            this.lbVsVersion.AutoSize = true;
            this.lbVsVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbVsVersion.Location = new System.Drawing.Point(14, 225);
            this.lbVsVersion.Name = "lbVsVersion";
            this.lbVsVersion.Size = new System.Drawing.Size(85, 13);
            this.lbVsVersion.TabIndex = 8;
            this.lbVsVersion.Text = "Solution version:";
            // 
            // chbAutoVS
            // 
            this.chbAutoVS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbAutoVS.AutoSize = true;
            this.chbAutoVS.Checked = true;
            this.chbAutoVS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbAutoVS.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chbAutoVS.Location = new System.Drawing.Point(17, 278);
            this.chbAutoVS.Name = "chbAutoVS";
            this.chbAutoVS.Size = new System.Drawing.Size(281, 17);
            this.chbAutoVS.TabIndex = 10;
            this.chbAutoVS.Text = "Automatically open new filter\'s solution in Visual Studio";
            vsTooltip.SetToolTip(this.chbAutoVS, "An appropriate Visual Studio was found.");
            this.chbAutoVS.UseVisualStyleBackColor = true;
            // 
            // solutionComboBox
            // 
            this.solutionComboBox.FormattingEnabled = true;
            this.solutionComboBox.Location = new System.Drawing.Point(151, 222);
            this.solutionComboBox.Name = "solutionComboBox";
            this.solutionComboBox.Size = new System.Drawing.Size(244, 21);
            this.solutionComboBox.TabIndex = 14;
            this.solutionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.solutionComboBox.SelectedIndexChanged += new System.EventHandler(SolutionComboBox_SelectedIndexChanged);
            this.solutionComboBox.Format += new System.Windows.Forms.ListControlConvertEventHandler(SolutionComboBox_Format);
            // 
            // solutionWarningPicture
            // 
            this.solutionWarningPicture.BackgroundImage = global::WelreVio.Properties.Resources.warning_16px;
            this.solutionWarningPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.solutionWarningPicture.Location = new System.Drawing.Point(401, 222);
            this.solutionWarningPicture.Name = "solutionWarningPicture";
            this.solutionWarningPicture.Size = new System.Drawing.Size(26, 21);
            this.solutionWarningPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.solutionWarningPicture.TabIndex = 15;
            this.solutionWarningPicture.TabStop = false;
            this.solutionWarningPicture.Visible = false;
            // 
            // AddingFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(616, 393);
            this.Controls.Add(this.clientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;            
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddingFilterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.AddingFilterForm_HelpRequested);
            this.Load += new System.EventHandler(AddingFilterForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AddingFilterForm_HelpRequested);
            this.lfSolutionDirectory.ResumeLayout(false);
            this.lfSolutionDirectory.PerformLayout();
            this.clientPanel1.ResumeLayout(false);
            this.clientPanel1.PerformLayout();
            this.panelBottomButtons.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.solutionWarningPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lbFilterName;
        private System.Windows.Forms.TextBox tbFilterName;
        private System.Windows.Forms.CheckBox chbAutoVS;
        private System.Windows.Forms.Label lbVsVersion;
        private System.Windows.Forms.ToolTip vsTooltip;
        private System.Windows.Forms.Label lbLibraryKind;
        private System.Windows.Forms.RadioButton rbLocalLibrary;
        private System.Windows.Forms.RadioButton rbGlobalLibrary;      
        private System.Windows.Forms.Label lbSolutionLocation;
        private System.Windows.Forms.Label labelPathInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chbAddExampleFilters;
        private System.Windows.Forms.Panel panelBottomButtons;
        private ZENLEVIO.Controls.AdvancedLoadFile lfSolutionDirectory;
        private System.Windows.Forms.ComboBox solutionComboBox;
        private System.Windows.Forms.PictureBox solutionWarningPicture;
    }
}
