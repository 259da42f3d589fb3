namespace TallaRo.GridSearch
{
    partial class GridSearchForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridSearchForm));
            this.parametersGrid = new ZENLEVIO.Controls.DoubleBufferedDataGridView();
            this.rowContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.showReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.loadModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openModelDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.maxIterationsSelector = new System.Windows.Forms.NumericUpDown();
            this.maxIterationsSelectorCheck = new System.Windows.Forms.CheckBox();
            this.maxTimerSelectorCheck = new System.Windows.Forms.CheckBox();
            this.maxTimerSelector = new System.Windows.Forms.NumericUpDown();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.progressLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusBar = new System.Windows.Forms.ToolStripProgressBar();
            this.progressValueLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.estimatedLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.modelsLocation = new ZENLEVIO.Controls.LoadFile();
            this.parametersLink = new System.Windows.Forms.LinkLabel();
            this.endConditionGroupBox = new System.Windows.Forms.GroupBox();
            this.validationScoreCheck = new System.Windows.Forms.CheckBox();
            this.validationScoreSelector = new System.Windows.Forms.NumericUpDown();
            this.noIterWithProgressCheck = new System.Windows.Forms.CheckBox();
            this.noIterWithProgressSelector = new System.Windows.Forms.NumericUpDown();
            this.parametersGroupBox = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.generateGridLinkLabel = new System.Windows.Forms.LinkLabel();
            this.duplicateLink = new System.Windows.Forms.LinkLabel();
            this.importLink = new System.Windows.Forms.LinkLabel();
            this.showReportLinkLabel = new System.Windows.Forms.LinkLabel();
            this.additionalOptions = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.clearButton = new System.Windows.Forms.Button();
            this.removeRowButton = new System.Windows.Forms.Button();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.locationLabel = new System.Windows.Forms.Label();
            this.saveReportsCheck = new System.Windows.Forms.CheckBox();
            this.saveModelsCheck = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportGridToCSVFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importGridFromCSVFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopButton = new System.Windows.Forms.Button();
            this.startButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.continueButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.timeUpdater = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.statisticsLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.parametersGrid)).BeginInit();
            this.rowContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxIterationsSelector)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxTimerSelector)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.endConditionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.validationScoreSelector)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.noIterWithProgressSelector)).BeginInit();
            this.parametersGroupBox.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.optionsGroupBox.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // parametersGrid
            // 
            this.parametersGrid.AllowUserToResizeRows = false;
            this.parametersGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parametersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.parametersGrid.Location = new System.Drawing.Point(9, 48);
            this.parametersGrid.Name = "parametersGrid";
            this.parametersGrid.Size = new System.Drawing.Size(775, 396);
            this.parametersGrid.TabIndex = 0;
            // 
            // rowContextMenu
            // 
            this.rowContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeToolStripMenuItem,
            this.duplicateToolStripMenuItem,
            this.toolStripMenuItem1,
            this.showReportToolStripMenuItem,
            this.toolStripMenuItem2,
            this.loadModelToolStripMenuItem,
            this.openModelDirectoryToolStripMenuItem});
            this.rowContextMenu.Name = "rowContextMenu";
            this.rowContextMenu.Size = new System.Drawing.Size(200, 126);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Image = global::WelreVio.GridSearch.Properties.Resources.del_16;
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // duplicateToolStripMenuItem
            // 
            this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            this.duplicateToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.duplicateToolStripMenuItem.Text = "Duplicate";
            this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.duplicateToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(196, 6);
            // 
            // showReportToolStripMenuItem
            // 
            this.showReportToolStripMenuItem.Name = "showReportToolStripMenuItem";
            this.showReportToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.showReportToolStripMenuItem.Text = "Show report...";
            this.showReportToolStripMenuItem.Click += new System.EventHandler(this.showReportToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(196, 6);
            // 
            // loadModelToolStripMenuItem
            // 
            this.loadModelToolStripMenuItem.Name = "loadModelToolStripMenuItem";
            this.loadModelToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.loadModelToolStripMenuItem.Text = "Load model...";
            this.loadModelToolStripMenuItem.Click += new System.EventHandler(this.loadModelToolStripMenuItem_Click);
            // 
            // openModelDirectoryToolStripMenuItem
            // 
            this.openModelDirectoryToolStripMenuItem.Name = "openModelDirectoryToolStripMenuItem";
            this.openModelDirectoryToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
            this.openModelDirectoryToolStripMenuItem.Text = "Open model directory...";
            this.openModelDirectoryToolStripMenuItem.Click += new System.EventHandler(this.openModelDirectoryToolStripMenuItem_Click);
            // 
            // maxIterationsSelector
            // 
            this.maxIterationsSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maxIterationsSelector.Location = new System.Drawing.Point(210, 22);
            this.maxIterationsSelector.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.maxIterationsSelector.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.maxIterationsSelector.Name = "maxIterationsSelector";
            this.maxIterationsSelector.Size = new System.Drawing.Size(60, 20);
            this.maxIterationsSelector.TabIndex = 17;
            this.maxIterationsSelector.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // maxIterationsSelectorCheck
            // 
            this.maxIterationsSelectorCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maxIterationsSelectorCheck.Checked = true;
            this.maxIterationsSelectorCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.maxIterationsSelectorCheck.Location = new System.Drawing.Point(9, 24);
            this.maxIterationsSelectorCheck.Name = "maxIterationsSelectorCheck";
            this.maxIterationsSelectorCheck.Size = new System.Drawing.Size(195, 17);
            this.maxIterationsSelectorCheck.TabIndex = 18;
            this.maxIterationsSelectorCheck.Text = "Maximal iteration count:";
            this.toolTip1.SetToolTip(this.maxIterationsSelectorCheck, "Number of iterations if no iterations count was specified in parameters grid.");
            this.maxIterationsSelectorCheck.CheckedChanged += new System.EventHandler(this.maxIterationsSelectorCheck_CheckedChanged);
            // 
            // maxTimerSelectorCheck
            // 
            this.maxTimerSelectorCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maxTimerSelectorCheck.Checked = true;
            this.maxTimerSelectorCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.maxTimerSelectorCheck.Location = new System.Drawing.Point(9, 50);
            this.maxTimerSelectorCheck.Name = "maxTimerSelectorCheck";
            this.maxTimerSelectorCheck.Size = new System.Drawing.Size(195, 17);
            this.maxTimerSelectorCheck.TabIndex = 20;
            this.maxTimerSelectorCheck.Text = "Maximal iteration time [min]:";
            this.maxTimerSelectorCheck.CheckedChanged += new System.EventHandler(this.maxTimerSelectorCheck_CheckedChanged);
            // 
            // maxTimerSelector
            // 
            this.maxTimerSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maxTimerSelector.Location = new System.Drawing.Point(210, 48);
            this.maxTimerSelector.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.maxTimerSelector.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.maxTimerSelector.Name = "maxTimerSelector";
            this.maxTimerSelector.Size = new System.Drawing.Size(60, 20);
            this.maxTimerSelector.TabIndex = 19;
            this.maxTimerSelector.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressLabel,
            this.statusBar,
            this.progressValueLabel,
            this.estimatedLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 524);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1097, 22);
            this.statusStrip1.TabIndex = 25;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // progressLabel
            // 
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(55, 17);
            this.progressLabel.Text = "Progress:";
            this.progressLabel.Visible = false;
            // 
            // statusBar
            // 
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(150, 16);
            this.statusBar.Visible = false;
            // 
            // progressValueLabel
            // 
            this.progressValueLabel.Name = "progressValueLabel";
            this.progressValueLabel.Size = new System.Drawing.Size(32, 17);
            this.progressValueLabel.Text = "(0/0)";
            this.progressValueLabel.Visible = false;
            // 
            // estimatedLabel
            // 
            this.estimatedLabel.Margin = new System.Windows.Forms.Padding(10, 3, 0, 2);
            this.estimatedLabel.Name = "estimatedLabel";
            this.estimatedLabel.Size = new System.Drawing.Size(89, 17);
            this.estimatedLabel.Text = "Estimated time:";
            this.estimatedLabel.Visible = false;
            // 
            // modelsLocation
            // 
            this.modelsLocation.AllowDrop = true;
            this.modelsLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.modelsLocation.BackColor = System.Drawing.Color.Transparent;
            this.modelsLocation.BrowseButtonEnabled = true;
            this.modelsLocation.BrowseDialogDescription = "";
            this.modelsLocation.FileName = "";
            this.modelsLocation.Filter = "";
            this.modelsLocation.InitialDirectory = "";
            this.modelsLocation.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.FileMode;
            this.modelsLocation.Location = new System.Drawing.Point(12, 74);
            this.modelsLocation.Name = "modelsLocation";
            this.modelsLocation.ReadOnly = false;
            this.modelsLocation.RecentFiles = ((System.Collections.Generic.List<string>)(resources.GetObject("modelsLocation.RecentFiles")));
            this.modelsLocation.Size = new System.Drawing.Size(259, 22);
            this.modelsLocation.TabIndex = 5;
            this.toolTip1.SetToolTip(this.modelsLocation, "Select directory where ready models should be saved.");
            // 
            // parametersLink
            // 
            this.parametersLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.parametersLink.Location = new System.Drawing.Point(599, 24);
            this.parametersLink.Name = "parametersLink";
            this.parametersLink.Size = new System.Drawing.Size(185, 13);
            this.parametersLink.TabIndex = 24;
            this.parametersLink.TabStop = true;
            this.parametersLink.Text = "Select parameters...";
            this.parametersLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.toolTip1.SetToolTip(this.parametersLink, "Show/hide additional parameters for automatic training.");
            this.parametersLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // endConditionGroupBox
            // 
            this.endConditionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.endConditionGroupBox.Controls.Add(this.validationScoreCheck);
            this.endConditionGroupBox.Controls.Add(this.validationScoreSelector);
            this.endConditionGroupBox.Controls.Add(this.noIterWithProgressCheck);
            this.endConditionGroupBox.Controls.Add(this.noIterWithProgressSelector);
            this.endConditionGroupBox.Controls.Add(this.maxTimerSelectorCheck);
            this.endConditionGroupBox.Controls.Add(this.maxTimerSelector);
            this.endConditionGroupBox.Controls.Add(this.maxIterationsSelectorCheck);
            this.endConditionGroupBox.Controls.Add(this.maxIterationsSelector);
            this.endConditionGroupBox.Location = new System.Drawing.Point(808, 11);
            this.endConditionGroupBox.Name = "endConditionGroupBox";
            this.endConditionGroupBox.Size = new System.Drawing.Size(277, 130);
            this.endConditionGroupBox.TabIndex = 28;
            this.endConditionGroupBox.TabStop = false;
            this.endConditionGroupBox.Text = "End condition of single training";
            // 
            // validationScoreCheck
            // 
            this.validationScoreCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.validationScoreCheck.Location = new System.Drawing.Point(9, 102);
            this.validationScoreCheck.Name = "validationScoreCheck";
            this.validationScoreCheck.Size = new System.Drawing.Size(195, 17);
            this.validationScoreCheck.TabIndex = 24;
            this.validationScoreCheck.Text = "Validation score:";
            this.validationScoreCheck.CheckedChanged += new System.EventHandler(this.validationScoreCheck_CheckedChanged);
            // 
            // validationScoreSelector
            // 
            this.validationScoreSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.validationScoreSelector.DecimalPlaces = 1;
            this.validationScoreSelector.Enabled = false;
            this.validationScoreSelector.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.validationScoreSelector.Location = new System.Drawing.Point(210, 100);
            this.validationScoreSelector.Name = "validationScoreSelector";
            this.validationScoreSelector.Size = new System.Drawing.Size(60, 20);
            this.validationScoreSelector.TabIndex = 23;
            this.validationScoreSelector.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // noIterWithProgressCheck
            // 
            this.noIterWithProgressCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.noIterWithProgressCheck.Location = new System.Drawing.Point(9, 76);
            this.noIterWithProgressCheck.Name = "noIterWithProgressCheck";
            this.noIterWithProgressCheck.Size = new System.Drawing.Size(195, 17);
            this.noIterWithProgressCheck.TabIndex = 22;
            this.noIterWithProgressCheck.Text = "No iteration with progress:";
            this.noIterWithProgressCheck.CheckedChanged += new System.EventHandler(this.noIterWithProgressCheck_CheckedChanged);
            // 
            // noIterWithProgressSelector
            // 
            this.noIterWithProgressSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.noIterWithProgressSelector.Enabled = false;
            this.noIterWithProgressSelector.Location = new System.Drawing.Point(210, 74);
            this.noIterWithProgressSelector.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.noIterWithProgressSelector.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.noIterWithProgressSelector.Name = "noIterWithProgressSelector";
            this.noIterWithProgressSelector.Size = new System.Drawing.Size(60, 20);
            this.noIterWithProgressSelector.TabIndex = 21;
            this.noIterWithProgressSelector.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // parametersGroupBox
            // 
            this.parametersGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parametersGroupBox.Controls.Add(this.flowLayoutPanel1);
            this.parametersGroupBox.Controls.Add(this.additionalOptions);
            this.parametersGroupBox.Controls.Add(this.label1);
            this.parametersGroupBox.Controls.Add(this.parametersLink);
            this.parametersGroupBox.Controls.Add(this.clearButton);
            this.parametersGroupBox.Controls.Add(this.removeRowButton);
            this.parametersGroupBox.Controls.Add(this.parametersGrid);
            this.parametersGroupBox.Location = new System.Drawing.Point(12, 11);
            this.parametersGroupBox.Name = "parametersGroupBox";
            this.parametersGroupBox.Size = new System.Drawing.Size(790, 510);
            this.parametersGroupBox.TabIndex = 29;
            this.parametersGroupBox.TabStop = false;
            this.parametersGroupBox.Text = "Training parameters";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.generateGridLinkLabel);
            this.flowLayoutPanel1.Controls.Add(this.duplicateLink);
            this.flowLayoutPanel1.Controls.Add(this.importLink);
            this.flowLayoutPanel1.Controls.Add(this.showReportLinkLabel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(9, 451);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(672, 25);
            this.flowLayoutPanel1.TabIndex = 31;
            // 
            // generateGridLinkLabel
            // 
            this.generateGridLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.generateGridLinkLabel.AutoSize = true;
            this.generateGridLinkLabel.Location = new System.Drawing.Point(3, 0);
            this.generateGridLinkLabel.Name = "generateGridLinkLabel";
            this.generateGridLinkLabel.Size = new System.Drawing.Size(103, 13);
            this.generateGridLinkLabel.TabIndex = 28;
            this.generateGridLinkLabel.TabStop = true;
            this.generateGridLinkLabel.Text = "Generate new grid...";
            this.generateGridLinkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.toolTip1.SetToolTip(this.generateGridLinkLabel, "Create a new grid by permuting user parameters.");
            this.generateGridLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.generateGridLinkLabel_LinkClicked);
            // 
            // duplicateLink
            // 
            this.duplicateLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.duplicateLink.AutoSize = true;
            this.duplicateLink.Location = new System.Drawing.Point(112, 0);
            this.duplicateLink.Name = "duplicateLink";
            this.duplicateLink.Size = new System.Drawing.Size(78, 13);
            this.duplicateLink.TabIndex = 31;
            this.duplicateLink.TabStop = true;
            this.duplicateLink.Text = "Duplicate row..";
            this.duplicateLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.toolTip1.SetToolTip(this.duplicateLink, "Create new rows based on selected rows.");
            this.duplicateLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.duplicateLink_LinkClicked);
            // 
            // importLink
            // 
            this.importLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.importLink.AutoSize = true;
            this.importLink.Location = new System.Drawing.Point(196, 0);
            this.importLink.Name = "importLink";
            this.importLink.Size = new System.Drawing.Size(94, 13);
            this.importLink.TabIndex = 32;
            this.importLink.TabStop = true;
            this.importLink.Text = "Import from editor..";
            this.importLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.toolTip1.SetToolTip(this.importLink, "Create new rows based on selected rows.");
            this.importLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.importLink_LinkClicked);
            // 
            // showReportLinkLabel
            // 
            this.showReportLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.showReportLinkLabel.AutoSize = true;
            this.showReportLinkLabel.Enabled = false;
            this.showReportLinkLabel.Location = new System.Drawing.Point(303, 0);
            this.showReportLinkLabel.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.showReportLinkLabel.Name = "showReportLinkLabel";
            this.showReportLinkLabel.Size = new System.Drawing.Size(70, 13);
            this.showReportLinkLabel.TabIndex = 30;
            this.showReportLinkLabel.TabStop = true;
            this.showReportLinkLabel.Text = "Show report..";
            this.showReportLinkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.toolTip1.SetToolTip(this.showReportLinkLabel, "Show training report for selected row.");
            this.showReportLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.showReportLinkLabel_LinkClicked);
            // 
            // additionalOptions
            // 
            this.additionalOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.additionalOptions.Location = new System.Drawing.Point(602, 451);
            this.additionalOptions.Name = "additionalOptions";
            this.additionalOptions.Size = new System.Drawing.Size(182, 13);
            this.additionalOptions.TabIndex = 26;
            this.additionalOptions.TabStop = true;
            this.additionalOptions.Text = "Additional options..";
            this.additionalOptions.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.additionalOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.additionalOptions_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(265, 13);
            this.label1.TabIndex = 25;
            this.label1.Text = "Specify training parameters for each automatic training:";
            // 
            // clearButton
            // 
            this.clearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clearButton.Image = global::WelreVio.GridSearch.Properties.Resources.del_all_24;
            this.clearButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.clearButton.Location = new System.Drawing.Point(98, 479);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(86, 25);
            this.clearButton.TabIndex = 16;
            this.clearButton.Text = "Clear";
            this.clearButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.clearButton, "Remove all rows from the grid.");
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // removeRowButton
            // 
            this.removeRowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.removeRowButton.Image = global::WelreVio.GridSearch.Properties.Resources.del_24;
            this.removeRowButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.removeRowButton.Location = new System.Drawing.Point(6, 479);
            this.removeRowButton.Name = "removeRowButton";
            this.removeRowButton.Size = new System.Drawing.Size(86, 25);
            this.removeRowButton.TabIndex = 14;
            this.removeRowButton.Text = "Remove";
            this.removeRowButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.removeRowButton, "Remove selected rows from the grid.");
            this.removeRowButton.UseVisualStyleBackColor = true;
            this.removeRowButton.Click += new System.EventHandler(this.removeRowButton_Click);
            // 
            // optionsGroupBox
            // 
            this.optionsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsGroupBox.Controls.Add(this.locationLabel);
            this.optionsGroupBox.Controls.Add(this.saveReportsCheck);
            this.optionsGroupBox.Controls.Add(this.saveModelsCheck);
            this.optionsGroupBox.Controls.Add(this.modelsLocation);
            this.optionsGroupBox.Location = new System.Drawing.Point(808, 147);
            this.optionsGroupBox.Name = "optionsGroupBox";
            this.optionsGroupBox.Size = new System.Drawing.Size(277, 148);
            this.optionsGroupBox.TabIndex = 30;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = "Options";
            // 
            // locationLabel
            // 
            this.locationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.locationLabel.AutoSize = true;
            this.locationLabel.Location = new System.Drawing.Point(9, 58);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(84, 13);
            this.locationLabel.TabIndex = 21;
            this.locationLabel.Text = "Models location:";
            // 
            // saveReportsCheck
            // 
            this.saveReportsCheck.AutoSize = true;
            this.saveReportsCheck.Checked = true;
            this.saveReportsCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.saveReportsCheck.Location = new System.Drawing.Point(12, 118);
            this.saveReportsCheck.Name = "saveReportsCheck";
            this.saveReportsCheck.Size = new System.Drawing.Size(86, 17);
            this.saveReportsCheck.TabIndex = 7;
            this.saveReportsCheck.Text = "Save reports";
            this.toolTip1.SetToolTip(this.saveReportsCheck, "Turn on/off saving reports after training.");
            this.saveReportsCheck.UseVisualStyleBackColor = true;
            // 
            // saveModelsCheck
            // 
            this.saveModelsCheck.AutoSize = true;
            this.saveModelsCheck.Checked = false;
            this.saveModelsCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.saveModelsCheck.Location = new System.Drawing.Point(12, 28);
            this.saveModelsCheck.Name = "saveModelsCheck";
            this.saveModelsCheck.Size = new System.Drawing.Size(87, 17);
            this.saveModelsCheck.TabIndex = 6;
            this.saveModelsCheck.Text = "Save models";
            this.toolTip1.SetToolTip(this.saveModelsCheck, "Turn on/off saving models on hard drive.");
            this.saveModelsCheck.UseVisualStyleBackColor = true;
            this.saveModelsCheck.CheckedChanged += new System.EventHandler(this.saveModelsCheck_CheckedChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportGridToCSVFileToolStripMenuItem,
            this.importGridFromCSVFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(209, 48);
            // 
            // exportGridToCSVFileToolStripMenuItem
            // 
            this.exportGridToCSVFileToolStripMenuItem.Name = "exportGridToCSVFileToolStripMenuItem";
            this.exportGridToCSVFileToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.exportGridToCSVFileToolStripMenuItem.Text = "Export grid to CSV file";
            this.exportGridToCSVFileToolStripMenuItem.Click += new System.EventHandler(this.exportGridToCSVFileToolStripMenuItem_Click);
            // 
            // importGridFromCSVFileToolStripMenuItem
            // 
            this.importGridFromCSVFileToolStripMenuItem.Name = "importGridFromCSVFileToolStripMenuItem";
            this.importGridFromCSVFileToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.importGridFromCSVFileToolStripMenuItem.Text = "Import grid from CSV File";
            this.importGridFromCSVFileToolStripMenuItem.Click += new System.EventHandler(this.importGridFromCSVFileToolStripMenuItem_Click);
            // 
            // stopButton
            // 
            this.stopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.stopButton.Enabled = false;
            this.stopButton.Image = global::WelreVio.GridSearch.Properties.Resources.program_stop_small;
            this.stopButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stopButton.Location = new System.Drawing.Point(948, 423);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(134, 25);
            this.stopButton.TabIndex = 32;
            this.stopButton.Text = "Stop";
            this.stopButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // startButton
            // 
            this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.startButton.Image = global::WelreVio.GridSearch.Properties.Resources.training_start_small;
            this.startButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.startButton.Location = new System.Drawing.Point(808, 423);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(134, 25);
            this.startButton.TabIndex = 28;
            this.startButton.Text = "Start";
            this.startButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // continueButton
            // 
            this.continueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.continueButton.Image = global::WelreVio.GridSearch.Properties.Resources.training_resume_small;
            this.continueButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.continueButton.Location = new System.Drawing.Point(808, 454);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(134, 25);
            this.continueButton.TabIndex = 33;
            this.continueButton.Text = "Continue";
            this.continueButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(1010, 490);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 34;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // timeUpdater
            // 
            this.timeUpdater.Interval = 500;
            this.timeUpdater.Tick += new System.EventHandler(this.timeUpdater_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.statisticsLabel);
            this.groupBox1.Location = new System.Drawing.Point(809, 302);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(276, 100);
            this.groupBox1.TabIndex = 35;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Statistics";
            // 
            // statisticsLabel
            // 
            this.statisticsLabel.Location = new System.Drawing.Point(8, 26);
            this.statisticsLabel.Name = "statisticsLabel";
            this.statisticsLabel.Size = new System.Drawing.Size(261, 62);
            this.statisticsLabel.TabIndex = 0;
            // 
            // GridSearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1097, 546);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.optionsGroupBox);
            this.Controls.Add(this.parametersGroupBox);
            this.Controls.Add(this.endConditionGroupBox);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(650, 540);
            this.Name = "GridSearchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Automatic Training";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GridSearchForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.parametersGrid)).EndInit();
            this.rowContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.maxIterationsSelector)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxTimerSelector)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.endConditionGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.validationScoreSelector)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.noIterWithProgressSelector)).EndInit();
            this.parametersGroupBox.ResumeLayout(false);
            this.parametersGroupBox.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected ZENLEVIO.Controls.DoubleBufferedDataGridView parametersGrid;
        protected ZENLEVIO.Controls.LoadFile modelsLocation;
        protected System.Windows.Forms.Button removeRowButton;
        protected System.Windows.Forms.Button clearButton;
        protected System.Windows.Forms.NumericUpDown maxIterationsSelector;
        protected System.Windows.Forms.CheckBox maxIterationsSelectorCheck;
        protected System.Windows.Forms.CheckBox maxTimerSelectorCheck;
        protected System.Windows.Forms.NumericUpDown maxTimerSelector;
        private System.Windows.Forms.LinkLabel parametersLink;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.GroupBox endConditionGroupBox;
        private System.Windows.Forms.GroupBox parametersGroupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox optionsGroupBox;
        private System.Windows.Forms.CheckBox saveModelsCheck;
        protected System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.CheckBox saveReportsCheck;
        private System.Windows.Forms.ToolStripStatusLabel progressLabel;
        private System.Windows.Forms.ToolStripProgressBar statusBar;
        private System.Windows.Forms.ToolStripStatusLabel progressValueLabel;
        private System.Windows.Forms.LinkLabel additionalOptions;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exportGridToCSVFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importGridFromCSVFileToolStripMenuItem;
        protected System.Windows.Forms.Button startButton;
        protected System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.LinkLabel showReportLinkLabel;
        private System.Windows.Forms.LinkLabel generateGridLinkLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.LinkLabel duplicateLink;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip rowContextMenu;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem showReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openModelDirectoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem loadModelToolStripMenuItem;
        protected System.Windows.Forms.CheckBox validationScoreCheck;
        protected System.Windows.Forms.NumericUpDown validationScoreSelector;
        protected System.Windows.Forms.CheckBox noIterWithProgressCheck;
        protected System.Windows.Forms.NumericUpDown noIterWithProgressSelector;
        protected System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.ToolStripStatusLabel estimatedLabel;
        private System.Windows.Forms.Timer timeUpdater;
        private System.Windows.Forms.LinkLabel importLink;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label statisticsLabel;
    }
}
