namespace WelreVio {
	partial class AboutWindow {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.clientPanel1 = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.tabbedDocument1 = new System.Windows.Forms.TabPage();
			this.versionTextBox = new System.Windows.Forms.TextBox();
			this.splash = new ZENLEVIO.Controls.SplashControl();
			this.documentContainer1 = new System.Windows.Forms.TabControl();
			this.tabbedDocument2 = new System.Windows.Forms.TabPage();
			this.filesListView = new ZENLEVIO.Controls.DoubleBufferedListView();
			this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFileVersion = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAssemblyVersion = new System.Windows.Forms.ColumnHeader();
			this.tabbedDocument4 = new System.Windows.Forms.TabPage();
			this.filtersListView = new ZENLEVIO.Controls.DoubleBufferedListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.tabbedDocument3 = new System.Windows.Forms.TabPage();
			this.pluginsListView = new ZENLEVIO.Controls.DoubleBufferedListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.tabbedDocumentHMIControls = new System.Windows.Forms.TabPage();
			this.lbEmptyHMITab = new System.Windows.Forms.Label();
			this.tabbedDocument6 = new System.Windows.Forms.TabPage();
			this.tabbedDocument7 = new System.Windows.Forms.TabPage();
			this.librariesListView = new ZENLEVIO.Controls.DoubleBufferedListView();
			this.addonsListView = new ZENLEVIO.Controls.DoubleBufferedListView();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
			this.clientPanel1.SuspendLayout();
			this.tabbedDocument1.SuspendLayout();
			this.documentContainer1.SuspendLayout();
			this.tabbedDocument2.SuspendLayout();
			this.tabbedDocument4.SuspendLayout();
			this.tabbedDocument3.SuspendLayout();
			this.tabbedDocumentHMIControls.SuspendLayout();
			this.tabbedDocument6.SuspendLayout();
			this.tabbedDocument7.SuspendLayout();
			this.splash.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// clientPanel1
			// 
			this.clientPanel1.Controls.Add(this.okButton);
			this.clientPanel1.Controls.Add(this.versionTextBox);
			this.clientPanel1.Location = new System.Drawing.Point(0, 468);
			this.clientPanel1.Name = "clientPanel1";
			this.clientPanel1.Size = new System.Drawing.Size(640, 40);
			this.clientPanel1.TabIndex = 0;
			// 
			// versionTextBox
			// 
			this.versionTextBox.Location = new System.Drawing.Point(8, 8);
			this.versionTextBox.Size = new System.Drawing.Size(350, 8);
			this.versionTextBox.ReadOnly = true;
			this.versionTextBox.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			// 
			// okButton
			// 
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.okButton.AutoSize = true;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.okButton.Location = new System.Drawing.Point(555, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "File Name";
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Version";
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "File Name";
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Version";
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "File Name";
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Version";
			// 
			// tabbedDocument1
			// 
			this.tabbedDocument1.Controls.Add(this.splash);
			this.tabbedDocument1.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocument1.Name = "tabbedDocument1";
			this.tabbedDocument1.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocument1.TabIndex = 0;
			this.tabbedDocument1.Text = "General Info";
			this.tabbedDocument1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// splash
			// 
			this.splash.Location = new System.Drawing.Point(0, 0);
			this.splash.Name = "splash";
			this.splash.ProgressText = "";
			this.splash.RegistrationText = "";
			this.splash.Size = new System.Drawing.Size(640, 468);
			this.splash.TabIndex = 0;
			this.splash.VersionText = "";
			// 
			// documentContainer1
			// 
			this.documentContainer1.Controls.Add(this.tabbedDocument1);
			this.documentContainer1.Controls.Add(this.tabbedDocument2);
			this.documentContainer1.Controls.Add(this.tabbedDocument4);
			this.documentContainer1.Controls.Add(this.tabbedDocument3);
			this.documentContainer1.Controls.Add(this.tabbedDocumentHMIControls);
			this.documentContainer1.Controls.Add(this.tabbedDocument6);
			this.documentContainer1.Controls.Add(this.tabbedDocument7);
			this.documentContainer1.Location = new System.Drawing.Point(0, 0);
			this.documentContainer1.Name = "documentContainer1";
			this.documentContainer1.SelectedIndex = 0;
			this.documentContainer1.Size = new System.Drawing.Size(640, 470);
			this.documentContainer1.TabIndex = 1;
			this.documentContainer1.SelectedIndexChanged += new System.EventHandler(this.DocumentContainer1_SelectedIndexChanged);
			// 
			// tabbedDocument2
			// 
			this.tabbedDocument2.Controls.Add(this.filesListView);
			this.tabbedDocument2.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocument2.Name = "tabbedDocument2";
			this.tabbedDocument2.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocument2.TabIndex = 1;
			this.tabbedDocument2.Text = "Application Files";
			// 
			// filesListView
			// 
			this.filesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderTitle,
				this.columnHeaderFileVersion,
				this.columnHeaderAssemblyVersion});
			this.filesListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filesListView.FullRowSelect = true;
			this.filesListView.GridLines = true;
			this.filesListView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.filesListView.LabelWrap = false;
			this.filesListView.Location = new System.Drawing.Point(0, 0);
			this.filesListView.MultiSelect = false;
			this.filesListView.Name = "filesListView";
			this.filesListView.Size = new System.Drawing.Size(632, 444);
			this.filesListView.SmallImageList = this.imageList;
			this.filesListView.TabIndex = 1;
			this.filesListView.UseCompatibleStateImageBehavior = false;
			this.filesListView.View = System.Windows.Forms.View.Details;
			this.filesListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.filesListView_ColumnWidthChanged);
			this.filesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// columnHeaderTitle
			// 
			this.columnHeaderTitle.Text = "File Name";
			// 
			// columnHeaderFileVersion
			// 
			this.columnHeaderFileVersion.Text = "File Version";
			// 
			// columnHeaderAssemblyVersion
			// 
			this.columnHeaderAssemblyVersion.Text = "Loaded Assembly Version";
			// 
			// tabbedDocument4
			// 
			this.tabbedDocument4.Controls.Add(this.filtersListView);
			this.tabbedDocument4.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocument4.Name = "tabbedDocument4";
			this.tabbedDocument4.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocument4.TabIndex = 3;
			this.tabbedDocument4.Text = "Filters";
			// 
			// filtersListView
			// 
			this.filtersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader3});
			this.filtersListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filtersListView.FullRowSelect = true;
			this.filtersListView.GridLines = true;
			this.filtersListView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.filtersListView.Location = new System.Drawing.Point(0, 0);
			this.filtersListView.Name = "filtersListView";
			this.filtersListView.Size = new System.Drawing.Size(632, 444);
			this.filtersListView.SmallImageList = this.imageList;
			this.filtersListView.TabIndex = 2;
			this.filtersListView.UseCompatibleStateImageBehavior = false;
			this.filtersListView.View = System.Windows.Forms.View.Details;
			this.filtersListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.filesListView_ColumnWidthChanged);
			this.filtersListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Filter Name";
			// 
			// tabbedDocument3
			// 
			this.tabbedDocument3.Controls.Add(this.pluginsListView);
			this.tabbedDocument3.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocument3.Name = "tabbedDocument3";
			this.tabbedDocument3.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocument3.TabIndex = 2;
			this.tabbedDocument3.Text = "Plugins";
			this.tabbedDocument3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// pluginsListView
			// 
			this.pluginsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2});
			this.pluginsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pluginsListView.FullRowSelect = true;
			this.pluginsListView.GridLines = true;
			this.pluginsListView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pluginsListView.Location = new System.Drawing.Point(0, 0);
			this.pluginsListView.Name = "pluginsListView";
			this.pluginsListView.Size = new System.Drawing.Size(632, 444);
			this.pluginsListView.SmallImageList = this.imageList;
			this.pluginsListView.TabIndex = 2;
			this.pluginsListView.UseCompatibleStateImageBehavior = false;
			this.pluginsListView.View = System.Windows.Forms.View.Details;
			this.pluginsListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.filesListView_ColumnWidthChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "File Name";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Version";
			// 
			// tabbedDocumentHMIControls
			// 
			this.tabbedDocumentHMIControls.Controls.Add(this.lbEmptyHMITab);
			this.tabbedDocumentHMIControls.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocumentHMIControls.Name = "tabbedDocumentHMIControls";
			this.tabbedDocumentHMIControls.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocumentHMIControls.TabIndex = 6;
			this.tabbedDocumentHMIControls.Text = "HMI Controls";
			// 
			// lbEmptyHMITab
			// 
			this.lbEmptyHMITab.BackColor = System.Drawing.SystemColors.Window;
			this.lbEmptyHMITab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbEmptyHMITab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lbEmptyHMITab.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lbEmptyHMITab.Location = new System.Drawing.Point(0, 0);
			this.lbEmptyHMITab.Name = "lbEmptyHMITab";
			this.lbEmptyHMITab.Size = new System.Drawing.Size(632, 444);
			this.lbEmptyHMITab.TabIndex = 0;
			this.lbEmptyHMITab.Text = "HMI subsystem not initialized";
			this.lbEmptyHMITab.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tabbedDocument6
			// 
			this.tabbedDocument6.Controls.Add(this.librariesListView);
			this.tabbedDocument6.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocument6.Name = "tabbedDocument6";
			this.tabbedDocument6.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocument6.TabIndex = 5;
			this.tabbedDocument6.Text = "Used libraries";
			// 
			// tabbedDocument7
			// 
			this.tabbedDocument7.Controls.Add(this.addonsListView);
			this.tabbedDocument7.Location = new System.Drawing.Point(4, 22);
			this.tabbedDocument7.Name = "tabbedDocument7";
			this.tabbedDocument7.Size = new System.Drawing.Size(632, 444);
			this.tabbedDocument7.TabIndex = 5;
			this.tabbedDocument7.Text = "Addons";
			// 
			// librariesListView
			// 
			this.librariesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader11,
				this.columnHeader12});
			this.librariesListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.librariesListView.FullRowSelect = true;
			this.librariesListView.GridLines = true;
			this.librariesListView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.librariesListView.Location = new System.Drawing.Point(0, 0);
			this.librariesListView.Name = "librariesListView";
			this.librariesListView.Size = new System.Drawing.Size(632, 444);
			this.librariesListView.SmallImageList = this.imageList;
			this.librariesListView.TabIndex = 3;
			this.librariesListView.UseCompatibleStateImageBehavior = false;
			this.librariesListView.View = System.Windows.Forms.View.Details;
			this.librariesListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.filesListView_ColumnWidthChanged);
			this.librariesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "Libraries Name";
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = "Version";
			// 
			// addonsListView
			// 
			this.addonsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader13,
				this.columnHeader14});
			this.addonsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.addonsListView.FullRowSelect = true;
			this.addonsListView.GridLines = true;
			this.addonsListView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.addonsListView.Location = new System.Drawing.Point(0, 0);
			this.addonsListView.Name = "addonsListView";
			this.addonsListView.Size = new System.Drawing.Size(632, 444);
			this.addonsListView.TabIndex = 3;
			this.addonsListView.UseCompatibleStateImageBehavior = false;
			this.addonsListView.View = System.Windows.Forms.View.Details;
			this.addonsListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.filesListView_ColumnWidthChanged);
			this.addonsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// columnHeader13
			// 
			this.columnHeader13.Text = "Addon Name";
			// 
			// columnHeader14
			// 
			this.columnHeader14.Text = "Version";
			// 
			// AboutWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(890, 577);
			this.Controls.Add(this.documentContainer1);
			this.Controls.Add(this.clientPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Shown += new System.EventHandler(this.AboutWindow_Shown);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "WelreVio  - About";
			this.splash.ResumeLayout(false);
			this.splash.PerformLayout();
			this.clientPanel1.ResumeLayout(false);
			this.clientPanel1.PerformLayout();
			this.tabbedDocument1.ResumeLayout(false);
			this.tabbedDocument1.PerformLayout();
			this.documentContainer1.ResumeLayout(false);
			this.tabbedDocument2.ResumeLayout(false);
			this.tabbedDocument4.ResumeLayout(false);
			this.tabbedDocument3.ResumeLayout(false);
			this.tabbedDocumentHMIControls.ResumeLayout(false);
			this.tabbedDocument6.ResumeLayout(false);
			this.tabbedDocument7.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Panel clientPanel1;
		private ZENLEVIO.Controls.DoubleBufferedListView filesListView;
		private System.Windows.Forms.ColumnHeader columnHeaderTitle;
		private System.Windows.Forms.ColumnHeader columnHeaderFileVersion;
		private ZENLEVIO.Controls.DoubleBufferedListView pluginsListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private ZENLEVIO.Controls.DoubleBufferedListView filtersListView;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.TabControl documentContainer1;
		private System.Windows.Forms.TabPage tabbedDocument1;
		private System.Windows.Forms.TabPage tabbedDocument2;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.TabPage tabbedDocument3;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.TabPage tabbedDocument4;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.TabPage tabbedDocument6;
		private System.Windows.Forms.TabPage tabbedDocument7;
		private ZENLEVIO.Controls.DoubleBufferedListView librariesListView;
		private ZENLEVIO.Controls.DoubleBufferedListView addonsListView;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader13;
		private System.Windows.Forms.ColumnHeader columnHeader14;
		private System.Windows.Forms.TabPage tabbedDocumentHMIControls;
		private System.Windows.Forms.Label lbEmptyHMITab;
		private System.Windows.Forms.ColumnHeader columnHeaderAssemblyVersion;
		private System.Windows.Forms.Button okButton;
		private ZENLEVIO.Controls.SplashControl splash;
		private System.Windows.Forms.TextBox versionTextBox;
	}
}
