namespace WelreVio {

	partial class EditUserFiltersLibraryDlg {

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.labelDllPath32 = new System.Windows.Forms.Label();
			this.labelSolutionPath = new System.Windows.Forms.Label();
			this.buttonMakeDll32PathAbsolute = new System.Windows.Forms.Button();
			this.buttonMakeDll32PathRelative = new System.Windows.Forms.Button();
			this.buttonMakeSolutionPathRelative = new System.Windows.Forms.Button();
			this.buttonMakeSolutionPathAbsolute = new System.Windows.Forms.Button();
			this.infoBox1 = new System.Windows.Forms.PictureBox();
			this.infoBox2 = new System.Windows.Forms.PictureBox();
			this.infoBox3 = new System.Windows.Forms.PictureBox();
			this.buttonMakeDll64PathRelative = new System.Windows.Forms.Button();
			this.buttonMakeDll64PathAbsolute = new System.Windows.Forms.Button();
			this.labelDllPath64 = new System.Windows.Forms.Label();
			this.labelNote = new System.Windows.Forms.Label();
			this.panelDll32 = new System.Windows.Forms.Panel();
			this.panelDll64 = new System.Windows.Forms.Panel();
			this.panelSolution = new System.Windows.Forms.Panel();
			this.panelBottomButtons = new System.Windows.Forms.Panel();
			this.advancedButton = new System.Windows.Forms.Button();
			this.panelNote = new System.Windows.Forms.Panel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.loadFileDll32Path = new ZENLEVIO.Controls.LoadFile();
			this.loadFileDll64Path = new ZENLEVIO.Controls.LoadFile();
			this.loadFileSolutionPath = new ZENLEVIO.Controls.LoadFile();
			((System.ComponentModel.ISupportInitialize)(this.infoBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.infoBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.infoBox3)).BeginInit();
			this.panelDll32.SuspendLayout();
			this.panelDll64.SuspendLayout();
			this.panelSolution.SuspendLayout();
			this.panelBottomButtons.SuspendLayout();
			this.panelNote.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(534, 25);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(453, 25);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// labelDllPath32
			// 
			this.labelDllPath32.AutoSize = true;
			this.labelDllPath32.BackColor = System.Drawing.Color.Transparent;
			this.labelDllPath32.Location = new System.Drawing.Point(15, 13);
			this.labelDllPath32.Name = "labelDllPath32";
			this.labelDllPath32.Size = new System.Drawing.Size(119, 13);
			this.labelDllPath32.TabIndex = 0;
			this.labelDllPath32.Text = "Filters DLL path (32-bit):";
			// 
			// labelSolutionPath
			// 
			this.labelSolutionPath.AutoSize = true;
			this.labelSolutionPath.BackColor = System.Drawing.Color.Transparent;
			this.labelSolutionPath.Location = new System.Drawing.Point(15, 13);
			this.labelSolutionPath.Name = "labelSolutionPath";
			this.labelSolutionPath.Size = new System.Drawing.Size(134, 13);
			this.labelSolutionPath.TabIndex = 0;
			this.labelSolutionPath.Text = "Visual Studio solution path:";
			// 
			// buttonMakeDll32PathAbsolute
			// 
			this.buttonMakeDll32PathAbsolute.Enabled = false;
			this.buttonMakeDll32PathAbsolute.Location = new System.Drawing.Point(177, 37);
			this.buttonMakeDll32PathAbsolute.Name = "buttonMakeDll32PathAbsolute";
			this.buttonMakeDll32PathAbsolute.Size = new System.Drawing.Size(118, 23);
			this.buttonMakeDll32PathAbsolute.TabIndex = 2;
			this.buttonMakeDll32PathAbsolute.Text = "Make Path Absolute";
			this.buttonMakeDll32PathAbsolute.UseVisualStyleBackColor = true;
			this.buttonMakeDll32PathAbsolute.Click += new System.EventHandler(this.buttonMakeDll32PathAbsolute_Click);
			// 
			// buttonMakeDll32PathRelative
			// 
			this.buttonMakeDll32PathRelative.Enabled = false;
			this.buttonMakeDll32PathRelative.Location = new System.Drawing.Point(301, 37);
			this.buttonMakeDll32PathRelative.Name = "buttonMakeDll32PathRelative";
			this.buttonMakeDll32PathRelative.Size = new System.Drawing.Size(118, 23);
			this.buttonMakeDll32PathRelative.TabIndex = 3;
			this.buttonMakeDll32PathRelative.Text = "Make Path Relative";
			this.buttonMakeDll32PathRelative.UseVisualStyleBackColor = true;
			this.buttonMakeDll32PathRelative.Click += new System.EventHandler(this.buttonMakeDll32PathRelative_Click);
			// 
			// buttonMakeSolutionPathRelative
			// 
			this.buttonMakeSolutionPathRelative.Enabled = false;
			this.buttonMakeSolutionPathRelative.Location = new System.Drawing.Point(301, 37);
			this.buttonMakeSolutionPathRelative.Name = "buttonMakeSolutionPathRelative";
			this.buttonMakeSolutionPathRelative.Size = new System.Drawing.Size(118, 23);
			this.buttonMakeSolutionPathRelative.TabIndex = 3;
			this.buttonMakeSolutionPathRelative.Text = "Make Path Relative";
			this.buttonMakeSolutionPathRelative.UseVisualStyleBackColor = true;
			this.buttonMakeSolutionPathRelative.Click += new System.EventHandler(this.buttonMakeSolutionPathRelative_Click);
			// 
			// buttonMakeSolutionPathAbsolute
			// 
			this.buttonMakeSolutionPathAbsolute.Enabled = false;
			this.buttonMakeSolutionPathAbsolute.Location = new System.Drawing.Point(177, 37);
			this.buttonMakeSolutionPathAbsolute.Name = "buttonMakeSolutionPathAbsolute";
			this.buttonMakeSolutionPathAbsolute.Size = new System.Drawing.Size(118, 23);
			this.buttonMakeSolutionPathAbsolute.TabIndex = 2;
			this.buttonMakeSolutionPathAbsolute.Text = "Make Path Absolute";
			this.buttonMakeSolutionPathAbsolute.UseVisualStyleBackColor = true;
			this.buttonMakeSolutionPathAbsolute.Click += new System.EventHandler(this.buttonMakeSolutionPathAbsolute_Click);
			// 
			// infoBox1
			// 
			this.infoBox1.Image = global::WelreVio.Properties.Resources.help_16px;
			this.infoBox1.Location = new System.Drawing.Point(421, 37);
			this.infoBox1.Name = "infoBox1";
			this.infoBox1.Size = new System.Drawing.Size(23, 22);
			this.infoBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.infoBox1.TabIndex = 24;
			this.infoBox1.TabStop = false;
			this.infoBox1.Visible = false;
			// 
			// infoBox2
			// 
			this.infoBox2.Image = global::WelreVio.Properties.Resources.help_16px;
			this.infoBox2.Location = new System.Drawing.Point(421, 37);
			this.infoBox2.Name = "infoBox2";
			this.infoBox2.Size = new System.Drawing.Size(23, 22);
			this.infoBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.infoBox2.TabIndex = 25;
			this.infoBox2.TabStop = false;
			this.infoBox2.Visible = false;
			// 
			// infoBox3
			// 
			this.infoBox3.Image = global::WelreVio.Properties.Resources.help_16px;
			this.infoBox3.Location = new System.Drawing.Point(421, 37);
			this.infoBox3.Name = "infoBox3";
			this.infoBox3.Size = new System.Drawing.Size(23, 22);
			this.infoBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.infoBox3.TabIndex = 30;
			this.infoBox3.TabStop = false;
			this.infoBox3.Visible = false;
			// 
			// buttonMakeDll64PathRelative
			// 
			this.buttonMakeDll64PathRelative.Enabled = false;
			this.buttonMakeDll64PathRelative.Location = new System.Drawing.Point(301, 37);
			this.buttonMakeDll64PathRelative.Name = "buttonMakeDll64PathRelative";
			this.buttonMakeDll64PathRelative.Size = new System.Drawing.Size(118, 23);
			this.buttonMakeDll64PathRelative.TabIndex = 3;
			this.buttonMakeDll64PathRelative.Text = "Make Path Relative";
			this.buttonMakeDll64PathRelative.UseVisualStyleBackColor = true;
			this.buttonMakeDll64PathRelative.Click += new System.EventHandler(this.buttonMakeDll64PathRelative_Click);
			// 
			// buttonMakeDll64PathAbsolute
			// 
			this.buttonMakeDll64PathAbsolute.Enabled = false;
			this.buttonMakeDll64PathAbsolute.Location = new System.Drawing.Point(177, 37);
			this.buttonMakeDll64PathAbsolute.Name = "buttonMakeDll64PathAbsolute";
			this.buttonMakeDll64PathAbsolute.Size = new System.Drawing.Size(118, 23);
			this.buttonMakeDll64PathAbsolute.TabIndex = 2;
			this.buttonMakeDll64PathAbsolute.Text = "Make Path Absolute";
			this.buttonMakeDll64PathAbsolute.UseVisualStyleBackColor = true;
			this.buttonMakeDll64PathAbsolute.Click += new System.EventHandler(this.buttonMakeDll64PathAbsolute_Click);
			// 
			// labelDllPath64
			// 
			this.labelDllPath64.AutoSize = true;
			this.labelDllPath64.BackColor = System.Drawing.Color.Transparent;
			this.labelDllPath64.Location = new System.Drawing.Point(15, 13);
			this.labelDllPath64.Name = "labelDllPath64";
			this.labelDllPath64.Size = new System.Drawing.Size(119, 13);
			this.labelDllPath64.TabIndex = 0;
			this.labelDllPath64.Text = "Filters DLL path (64-bit):";
			// 
			// labelNote
			// 
			this.labelNote.Location = new System.Drawing.Point(15, 13);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(590, 54);
			this.labelNote.TabIndex = 0;
			this.labelNote.Text = "NOTE:";
			// 
			// panelDll32
			// 
			this.panelDll32.Controls.Add(this.labelDllPath32);
			this.panelDll32.Controls.Add(this.loadFileDll32Path);
			this.panelDll32.Controls.Add(this.buttonMakeDll32PathAbsolute);
			this.panelDll32.Controls.Add(this.buttonMakeDll32PathRelative);
			this.panelDll32.Controls.Add(this.infoBox1);
			this.panelDll32.Location = new System.Drawing.Point(0, 0);
			this.panelDll32.Margin = new System.Windows.Forms.Padding(0);
			this.panelDll32.Name = "panelDll32";
			this.panelDll32.Size = new System.Drawing.Size(621, 77);
			this.panelDll32.TabIndex = 0;
			// 
			// panelDll64
			// 
			this.panelDll64.Controls.Add(this.loadFileDll64Path);
			this.panelDll64.Controls.Add(this.labelDllPath64);
			this.panelDll64.Controls.Add(this.buttonMakeDll64PathAbsolute);
			this.panelDll64.Controls.Add(this.infoBox3);
			this.panelDll64.Controls.Add(this.buttonMakeDll64PathRelative);
			this.panelDll64.Location = new System.Drawing.Point(0, 77);
			this.panelDll64.Margin = new System.Windows.Forms.Padding(0);
			this.panelDll64.Name = "panelDll64";
			this.panelDll64.Size = new System.Drawing.Size(621, 77);
			this.panelDll64.TabIndex = 1;
			// 
			// panelSolution
			// 
			this.panelSolution.Controls.Add(this.loadFileSolutionPath);
			this.panelSolution.Controls.Add(this.labelSolutionPath);
			this.panelSolution.Controls.Add(this.buttonMakeSolutionPathAbsolute);
			this.panelSolution.Controls.Add(this.buttonMakeSolutionPathRelative);
			this.panelSolution.Controls.Add(this.infoBox2);
			this.panelSolution.Location = new System.Drawing.Point(0, 154);
			this.panelSolution.Margin = new System.Windows.Forms.Padding(0);
			this.panelSolution.Name = "panelSolution";
			this.panelSolution.Size = new System.Drawing.Size(621, 77);
			this.panelSolution.TabIndex = 2;
			// 
			// panelBottomButtons
			// 
			this.panelBottomButtons.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelBottomButtons.Controls.Add(this.advancedButton);
			this.panelBottomButtons.Controls.Add(this.okButton);
			this.panelBottomButtons.Controls.Add(this.cancelButton);
			this.panelBottomButtons.Location = new System.Drawing.Point(0, 308);
			this.panelBottomButtons.Margin = new System.Windows.Forms.Padding(0);
			this.panelBottomButtons.Name = "panelBottomButtons";
			this.panelBottomButtons.Size = new System.Drawing.Size(621, 58);
			this.panelBottomButtons.TabIndex = 5;
			// 
			// advancedButton
			// 
			this.advancedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.advancedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.advancedButton.Location = new System.Drawing.Point(13, 25);
			this.advancedButton.Name = "advancedButton";
			this.advancedButton.Size = new System.Drawing.Size(144, 23);
			this.advancedButton.TabIndex = 0;
			this.advancedButton.Text = "Advanced options >>";
			this.advancedButton.UseVisualStyleBackColor = true;
			this.advancedButton.Click += new System.EventHandler(this.advancedButton_Click);
			// 
			// panelNote
			// 
			this.panelNote.Controls.Add(this.labelNote);
			this.panelNote.Location = new System.Drawing.Point(0, 231);
			this.panelNote.Margin = new System.Windows.Forms.Padding(0);
			this.panelNote.Name = "panelNote";
			this.panelNote.Size = new System.Drawing.Size(621, 77);
			this.panelNote.TabIndex = 3;
			this.panelNote.Visible = false;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.panelDll32);
			this.flowLayoutPanel1.Controls.Add(this.panelDll64);
			this.flowLayoutPanel1.Controls.Add(this.panelSolution);
			this.flowLayoutPanel1.Controls.Add(this.panelNote);
			this.flowLayoutPanel1.Controls.Add(this.panelBottomButtons);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(621, 356);
			this.flowLayoutPanel1.TabIndex = 0;
			// 
			// loadFileDll32Path
			// 
			this.loadFileDll32Path.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.loadFileDll32Path.BackColor = System.Drawing.Color.Transparent;
			this.loadFileDll32Path.BrowseButtonEnabled = true;
			this.loadFileDll32Path.BrowseDialogDescription = "";
			this.loadFileDll32Path.FileName = "";
			this.loadFileDll32Path.Filter = "";
			this.loadFileDll32Path.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.FileMode;
			this.loadFileDll32Path.Location = new System.Drawing.Point(177, 10);
			this.loadFileDll32Path.Name = "loadFileDll32Path";
			this.loadFileDll32Path.ReadOnly = false;
			this.loadFileDll32Path.Size = new System.Drawing.Size(432, 23);
			this.loadFileDll32Path.TabIndex = 1;
			this.loadFileDll32Path.FileNameChanged += new System.EventHandler(this.loadFileDll32Path_FileNameChanged);
			// 
			// loadFileDll64Path
			// 
			this.loadFileDll64Path.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.loadFileDll64Path.BackColor = System.Drawing.Color.Transparent;
			this.loadFileDll64Path.BrowseButtonEnabled = true;
			this.loadFileDll64Path.BrowseDialogDescription = "";
			this.loadFileDll64Path.FileName = "";
			this.loadFileDll64Path.Filter = "";
			this.loadFileDll64Path.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.FileMode;
			this.loadFileDll64Path.Location = new System.Drawing.Point(177, 10);
			this.loadFileDll64Path.Name = "loadFileDll64Path";
			this.loadFileDll64Path.ReadOnly = false;
			this.loadFileDll64Path.Size = new System.Drawing.Size(432, 23);
			this.loadFileDll64Path.TabIndex = 1;
			this.loadFileDll64Path.FileNameChanged += new System.EventHandler(this.loadFileDll64Path_FileNameChanged);
			// 
			// loadFileSolutionPath
			// 
			this.loadFileSolutionPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.loadFileSolutionPath.BackColor = System.Drawing.Color.Transparent;
			this.loadFileSolutionPath.BrowseButtonEnabled = true;
			this.loadFileSolutionPath.BrowseDialogDescription = "";
			this.loadFileSolutionPath.FileName = "";
			this.loadFileSolutionPath.Filter = "";
			this.loadFileSolutionPath.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.FileMode;
			this.loadFileSolutionPath.Location = new System.Drawing.Point(177, 10);
			this.loadFileSolutionPath.Name = "loadFileSolutionPath";
			this.loadFileSolutionPath.ReadOnly = false;
			this.loadFileSolutionPath.Size = new System.Drawing.Size(432, 23);
			this.loadFileSolutionPath.TabIndex = 1;
			this.loadFileSolutionPath.FileNameChanged += new System.EventHandler(this.loadFileSolutionPath_FileNameChanged);
			// 
			// EditUserFiltersLibraryDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(621, 366);
			this.Controls.Add(this.flowLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditUserFiltersLibraryDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "User Filter Library";
			((System.ComponentModel.ISupportInitialize)(this.infoBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.infoBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.infoBox3)).EndInit();
			this.panelDll32.ResumeLayout(false);
			this.panelDll32.PerformLayout();
			this.panelDll64.ResumeLayout(false);
			this.panelDll64.PerformLayout();
			this.panelSolution.ResumeLayout(false);
			this.panelSolution.PerformLayout();
			this.panelBottomButtons.ResumeLayout(false);
			this.panelNote.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label labelDllPath32;
		private System.Windows.Forms.Label labelSolutionPath;
		private ZENLEVIO.Controls.LoadFile loadFileDll32Path;
		private ZENLEVIO.Controls.LoadFile loadFileSolutionPath;
		private System.Windows.Forms.Button buttonMakeDll32PathAbsolute;
		private System.Windows.Forms.Button buttonMakeDll32PathRelative;
		private System.Windows.Forms.Button buttonMakeSolutionPathRelative;
		private System.Windows.Forms.Button buttonMakeSolutionPathAbsolute;
		private System.Windows.Forms.PictureBox infoBox1;
		private System.Windows.Forms.PictureBox infoBox2;
		private System.Windows.Forms.PictureBox infoBox3;
		private System.Windows.Forms.Button buttonMakeDll64PathRelative;
		private System.Windows.Forms.Button buttonMakeDll64PathAbsolute;
		private ZENLEVIO.Controls.LoadFile loadFileDll64Path;
		private System.Windows.Forms.Label labelDllPath64;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.Panel panelDll32;
		private System.Windows.Forms.Panel panelDll64;
		private System.Windows.Forms.Panel panelSolution;
		private System.Windows.Forms.Panel panelBottomButtons;
		private System.Windows.Forms.Panel panelNote;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Button advancedButton;
	}
}
