using System.Windows.Forms;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.CalibrationV2.Pages
{
	partial class SpatialMapPage
	{
		private enum SourceType
		{
			Default,
			Pixels,
			World
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private TabControl viewTabs;
		private TabPage tabOriginalImage;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.viewTabs = new System.Windows.Forms.TabControl();
			this.tabOriginalImage = new System.Windows.Forms.TabPage();
			this.tabPreviewImage = new System.Windows.Forms.TabPage();
			this.previewPanel = new ViewPanel();
			this.imageCenter = new PointBox();
			this.imageCenterLabel = new System.Windows.Forms.Label();
			this.useDefault = new System.Windows.Forms.RadioButton();
			this.usePixels = new System.Windows.Forms.RadioButton();
			this.customPanel = new System.Windows.Forms.Panel();
			this.defaultLink = new WelreVio.Controls.LinkLabel();
			this.imageScale = new System.Windows.Forms.NumericUpDown();
			this.worldScaleLabel = new System.Windows.Forms.Label();
			this.imageHeight = new System.Windows.Forms.NumericUpDown();
			this.heightLabel = new System.Windows.Forms.Label();
			this.imageWidth = new System.Windows.Forms.NumericUpDown();
			this.widthLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.calibrationImage = new System.Windows.Forms.PictureBox();
			this.calibrationLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.useWorldUnits = new System.Windows.Forms.RadioButton();
			this.realValuesPanel = new System.Windows.Forms.Panel();
			this.bottomLabel = new System.Windows.Forms.Label();
			this.bottomValue = new System.Windows.Forms.NumericUpDown();
			this.topLabel = new System.Windows.Forms.Label();
			this.topValue = new System.Windows.Forms.NumericUpDown();
			this.defaultLink2 = new WelreVio.Controls.LinkLabel();
			this.realImageScale = new System.Windows.Forms.NumericUpDown();
			this.realImageScaleLabel = new System.Windows.Forms.Label();
			this.rightValue = new System.Windows.Forms.NumericUpDown();
			this.rightLabel = new System.Windows.Forms.Label();
			this.leftValue = new System.Windows.Forms.NumericUpDown();
			this.leftLabel = new System.Windows.Forms.Label();
			this.invertYAxisCheckBox = new System.Windows.Forms.CheckBox();
			this.panel.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.parametersPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.rightcontainer)).BeginInit();
			this.rightcontainer.Panel2.SuspendLayout();
			this.rightcontainer.SuspendLayout();
			this.viewTabs.SuspendLayout();
			this.tabPreviewImage.SuspendLayout();
			this.customPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imageScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageWidth)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.calibrationImage)).BeginInit();
			this.realValuesPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bottomValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.topValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.realImageScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rightValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.leftValue)).BeginInit();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Controls.Add(this.viewTabs);
			this.panel.Controls.SetChildIndex(this.canvas, 0);
			this.panel.Controls.SetChildIndex(this.viewTabs, 0);
			// 
			// parametersPage
			// 
			this.parametersPage.Controls.Add(this.realValuesPanel);
			this.parametersPage.Controls.Add(this.useWorldUnits);
			this.parametersPage.Controls.Add(this.titleLabel);
			this.parametersPage.Controls.Add(this.tableLayoutPanel1);
			this.parametersPage.Controls.Add(this.customPanel);
			this.parametersPage.Controls.Add(this.usePixels);
			this.parametersPage.Controls.Add(this.useDefault);
			this.parametersPage.Controls.Add(this.invertYAxisCheckBox);
			this.parametersPage.Size = new System.Drawing.Size(238, 471);
			this.parametersPage.Controls.SetChildIndex(this.invertYAxisCheckBox, 0);
			this.parametersPage.Controls.SetChildIndex(this.useDefault, 0);
			this.parametersPage.Controls.SetChildIndex(this.usePixels, 0);
			this.parametersPage.Controls.SetChildIndex(this.customPanel, 0);
			this.parametersPage.Controls.SetChildIndex(this.resetButton, 0);
			this.parametersPage.Controls.SetChildIndex(this.generateButton, 0);
			this.parametersPage.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
			this.parametersPage.Controls.SetChildIndex(this.titleLabel, 0);
			this.parametersPage.Controls.SetChildIndex(this.useWorldUnits, 0);
			this.parametersPage.Controls.SetChildIndex(this.realValuesPanel, 0);
			// 
			// statisticsTab
			// 
			this.statisticsTab.Size = new System.Drawing.Size(238, 471);
			// 
			// generateButton
			// 
			this.generateButton.TabIndex = 4;
			// 
			// resetButton
			// 
			this.resetButton.TabIndex = 5;
			// 
			// viewTabs
			// 
			this.viewTabs.Controls.Add(this.tabOriginalImage);
			this.viewTabs.Controls.Add(this.tabPreviewImage);
			this.viewTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewTabs.Location = new System.Drawing.Point(0, 40);
			this.viewTabs.Name = "viewTabs";
			this.viewTabs.SelectedIndex = 0;
			this.viewTabs.Size = new System.Drawing.Size(866, 709);
			this.viewTabs.TabIndex = 0;
			// 
			// tabOriginalImage
			// 
			this.tabOriginalImage.Location = new System.Drawing.Point(4, 22);
			this.tabOriginalImage.Name = "tabOriginalImage";
			this.tabOriginalImage.Padding = new System.Windows.Forms.Padding(3);
			this.tabOriginalImage.Size = new System.Drawing.Size(858, 683);
			this.tabOriginalImage.TabIndex = 0;
			this.tabOriginalImage.Text = "Original Image";
			this.tabOriginalImage.UseVisualStyleBackColor = true;
			// 
			// tabPreviewImage
			// 
			this.tabPreviewImage.Controls.Add(this.previewPanel);
			this.tabPreviewImage.Location = new System.Drawing.Point(4, 22);
			this.tabPreviewImage.Name = "tabPreviewImage";
			this.tabPreviewImage.Padding = new System.Windows.Forms.Padding(3);
			this.tabPreviewImage.Size = new System.Drawing.Size(858, 683);
			this.tabPreviewImage.TabIndex = 1;
			this.tabPreviewImage.Text = "Output preview";
			this.tabPreviewImage.UseVisualStyleBackColor = true;
			// 
			// previewPanel
			// 
			this.previewPanel.BackColor = System.Drawing.Color.Black;
			this.previewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewPanel.GridEnabled = true;
			this.previewPanel.Location = new System.Drawing.Point(3, 3);
			this.previewPanel.Name = "previewPanel";
			this.previewPanel.RegionFrameSize = new System.Drawing.Size(0, 0);
			this.previewPanel.Scale = 1F;
			this.previewPanel.Size = new System.Drawing.Size(852, 677);
			this.previewPanel.TabIndex = 0;
			this.previewPanel.Tag = "XC";
			// 
			// imageCenter
			// 
			this.imageCenter.Location = new System.Drawing.Point(122, 3);
			this.imageCenter.Name = "imageCenter";
			this.imageCenter.Size = new System.Drawing.Size(95, 20);
			this.imageCenter.TabIndex = 3;
			this.imageCenter.Text = "(0.0, 0.0)";
			this.imageCenter.PointChanged += new System.Action(this.imageCenter_PointChanged);
			// 
			// imageCenterLabel
			// 
			this.imageCenterLabel.Location = new System.Drawing.Point(7, 3);
			this.imageCenterLabel.Name = "imageCenterLabel";
			this.imageCenterLabel.Size = new System.Drawing.Size(109, 20);
			this.imageCenterLabel.TabIndex = 2;
			this.imageCenterLabel.Text = "Image center:";
			this.imageCenterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// useDefault
			// 
			this.useDefault.AutoSize = true;
			this.useDefault.Checked = true;
			this.useDefault.Location = new System.Drawing.Point(17, 34);
			this.useDefault.Name = "useDefault";
			this.useDefault.Size = new System.Drawing.Size(149, 17);
			this.useDefault.TabIndex = 1;
			this.useDefault.TabStop = true;
			this.useDefault.Text = "Use default image settings";
			this.useDefault.UseVisualStyleBackColor = true;
			this.useDefault.CheckedChanged += new System.EventHandler(this.SourceChanged);
			// 
			// usePixels
			// 
			this.usePixels.AutoSize = true;
			this.usePixels.Location = new System.Drawing.Point(17, 59);
			this.usePixels.Name = "usePixels";
			this.usePixels.Size = new System.Drawing.Size(167, 17);
			this.usePixels.TabIndex = 2;
			this.usePixels.TabStop = true;
			this.usePixels.Text = "Use custom image parameters";
			this.usePixels.UseVisualStyleBackColor = true;
			this.usePixels.CheckedChanged += new System.EventHandler(this.SourceChanged);
			// 
			// customPanel
			// 
			this.customPanel.Controls.Add(this.defaultLink);
			this.customPanel.Controls.Add(this.imageScale);
			this.customPanel.Controls.Add(this.worldScaleLabel);
			this.customPanel.Controls.Add(this.imageHeight);
			this.customPanel.Controls.Add(this.heightLabel);
			this.customPanel.Controls.Add(this.imageWidth);
			this.customPanel.Controls.Add(this.widthLabel);
			this.customPanel.Controls.Add(this.imageCenter);
			this.customPanel.Controls.Add(this.imageCenterLabel);
			this.customPanel.Enabled = false;
			this.customPanel.Location = new System.Drawing.Point(10, 83);
			this.customPanel.Name = "customPanel";
			this.customPanel.Size = new System.Drawing.Size(220, 122);
			this.customPanel.TabIndex = 3;
			// 
			// defaultLink
			// 
			this.defaultLink.Location = new System.Drawing.Point(62, 104);
			this.defaultLink.Name = "defaultLink";
			this.defaultLink.Size = new System.Drawing.Size(154, 13);
			this.defaultLink.TabIndex = 41;
			this.defaultLink.TabStop = true;
			this.defaultLink.Text = "Set default";
			this.defaultLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.defaultLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.defaultLink_LinkClicked);
			// 
			// imageScale
			// 
			this.imageScale.DecimalPlaces = 2;
			this.imageScale.Location = new System.Drawing.Point(122, 82);
			this.imageScale.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.imageScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.imageScale.Name = "imageScale";
			this.imageScale.Size = new System.Drawing.Size(95, 20);
			this.imageScale.TabIndex = 11;
			this.imageScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.imageScale.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// worldScaleLabel
			// 
			this.worldScaleLabel.Location = new System.Drawing.Point(7, 83);
			this.worldScaleLabel.Name = "worldScaleLabel";
			this.worldScaleLabel.Size = new System.Drawing.Size(111, 13);
			this.worldScaleLabel.TabIndex = 10;
			this.worldScaleLabel.Text = "Image scale:";
			this.worldScaleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageHeight
			// 
			this.imageHeight.Location = new System.Drawing.Point(121, 55);
			this.imageHeight.Maximum = new decimal(new int[] {
            80000,
            0,
            0,
            0});
			this.imageHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.imageHeight.Name = "imageHeight";
			this.imageHeight.Size = new System.Drawing.Size(95, 20);
			this.imageHeight.TabIndex = 9;
			this.imageHeight.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.imageHeight.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// heightLabel
			// 
			this.heightLabel.Location = new System.Drawing.Point(4, 55);
			this.heightLabel.Name = "heightLabel";
			this.heightLabel.Size = new System.Drawing.Size(111, 13);
			this.heightLabel.TabIndex = 8;
			this.heightLabel.Text = "Image width:";
			this.heightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageWidth
			// 
			this.imageWidth.Location = new System.Drawing.Point(122, 29);
			this.imageWidth.Maximum = new decimal(new int[] {
            80000,
            0,
            0,
            0});
			this.imageWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.imageWidth.Name = "imageWidth";
			this.imageWidth.Size = new System.Drawing.Size(96, 20);
			this.imageWidth.TabIndex = 7;
			this.imageWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.imageWidth.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// widthLabel
			// 
			this.widthLabel.Location = new System.Drawing.Point(6, 29);
			this.widthLabel.Name = "widthLabel";
			this.widthLabel.Size = new System.Drawing.Size(111, 13);
			this.widthLabel.TabIndex = 6;
			this.widthLabel.Text = "Image width:";
			this.widthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.39286F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 86.60714F));
			this.tableLayoutPanel1.Controls.Add(this.calibrationImage, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.calibrationLabel, 1, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 295);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(230, 45);
			this.tableLayoutPanel1.TabIndex = 32;
			// 
			// calibrationImage
			// 
			this.calibrationImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.calibrationImage.Image = global::TallaRo.Data.Dialogs.Properties.Resources.not_set;
			this.calibrationImage.Location = new System.Drawing.Point(3, 3);
			this.calibrationImage.Name = "calibrationImage";
			this.calibrationImage.Size = new System.Drawing.Size(24, 39);
			this.calibrationImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.calibrationImage.TabIndex = 7;
			this.calibrationImage.TabStop = false;
			// 
			// calibrationLabel
			// 
			this.calibrationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.calibrationLabel.Location = new System.Drawing.Point(33, 0);
			this.calibrationLabel.Name = "calibrationLabel";
			this.calibrationLabel.Size = new System.Drawing.Size(194, 45);
			this.calibrationLabel.TabIndex = 8;
			this.calibrationLabel.Text = "Camera calibration model is not computed\r\nand it will not be used in further cal" +
    "ibration steps.";
			this.calibrationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// titleLabel
			// 
			this.titleLabel.Location = new System.Drawing.Point(10, 13);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(200, 13);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "Output image parameters:";
			// 
			// useWorldUnits
			// 
			this.useWorldUnits.AutoSize = true;
			this.useWorldUnits.Location = new System.Drawing.Point(17, 207);
			this.useWorldUnits.Name = "useWorldUnits";
			this.useWorldUnits.Size = new System.Drawing.Size(107, 17);
			this.useWorldUnits.TabIndex = 33;
			this.useWorldUnits.TabStop = true;
			this.useWorldUnits.Text = "World plane units";
			this.useWorldUnits.UseVisualStyleBackColor = true;
			this.useWorldUnits.CheckedChanged += new System.EventHandler(this.SourceChanged);
			// 
			// realValuesPanel
			// 
			this.realValuesPanel.Controls.Add(this.bottomLabel);
			this.realValuesPanel.Controls.Add(this.bottomValue);
			this.realValuesPanel.Controls.Add(this.topLabel);
			this.realValuesPanel.Controls.Add(this.topValue);
			this.realValuesPanel.Controls.Add(this.defaultLink2);
			this.realValuesPanel.Controls.Add(this.realImageScale);
			this.realValuesPanel.Controls.Add(this.realImageScaleLabel);
			this.realValuesPanel.Controls.Add(this.rightValue);
			this.realValuesPanel.Controls.Add(this.rightLabel);
			this.realValuesPanel.Controls.Add(this.leftValue);
			this.realValuesPanel.Controls.Add(this.leftLabel);
			this.realValuesPanel.Enabled = false;
			this.realValuesPanel.Location = new System.Drawing.Point(13, 229);
			this.realValuesPanel.Name = "realValuesPanel";
			this.realValuesPanel.Size = new System.Drawing.Size(220, 147);
			this.realValuesPanel.TabIndex = 42;
			this.realValuesPanel.Visible = false;
			// 
			// bottomLabel
			// 
			this.bottomLabel.Location = new System.Drawing.Point(2, 75);
			this.bottomLabel.Name = "bottomLabel";
			this.bottomLabel.Size = new System.Drawing.Size(110, 20);
			this.bottomLabel.TabIndex = 45;
			this.bottomLabel.Text = "Bottom:";
			this.bottomLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// bottomValue
			// 
			this.bottomValue.DecimalPlaces = 2;
			this.bottomValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.bottomValue.Location = new System.Drawing.Point(121, 75);
			this.bottomValue.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.bottomValue.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
			this.bottomValue.Name = "bottomValue";
			this.bottomValue.Size = new System.Drawing.Size(95, 20);
			this.bottomValue.TabIndex = 44;
			this.bottomValue.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.bottomValue.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// topLabel
			// 
			this.topLabel.Location = new System.Drawing.Point(2, 51);
			this.topLabel.Name = "topLabel";
			this.topLabel.Size = new System.Drawing.Size(110, 20);
			this.topLabel.TabIndex = 43;
			this.topLabel.Text = "Top:";
			this.topLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// topValue
			// 
			this.topValue.DecimalPlaces = 2;
			this.topValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.topValue.Location = new System.Drawing.Point(121, 51);
			this.topValue.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.topValue.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
			this.topValue.Name = "topValue";
			this.topValue.Size = new System.Drawing.Size(95, 20);
			this.topValue.TabIndex = 42;
			this.topValue.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// defaultLink2
			// 
			this.defaultLink2.Location = new System.Drawing.Point(7, 122);
			this.defaultLink2.Name = "defaultLink2";
			this.defaultLink2.Size = new System.Drawing.Size(206, 20);
			this.defaultLink2.TabIndex = 41;
			this.defaultLink2.TabStop = true;
			this.defaultLink2.Text = "Set default";
			this.defaultLink2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.defaultLink2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.defaultLink_LinkClicked);
			// 
			// realImageScale
			// 
			this.realImageScale.DecimalPlaces = 2;
			this.realImageScale.Location = new System.Drawing.Point(121, 99);
			this.realImageScale.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.realImageScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.realImageScale.Name = "realImageScale";
			this.realImageScale.Size = new System.Drawing.Size(95, 20);
			this.realImageScale.TabIndex = 11;
			this.realImageScale.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.realImageScale.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// realImageScaleLabel
			// 
			this.realImageScaleLabel.Location = new System.Drawing.Point(2, 99);
			this.realImageScaleLabel.Name = "realImageScaleLabel";
			this.realImageScaleLabel.Size = new System.Drawing.Size(110, 20);
			this.realImageScaleLabel.TabIndex = 10;
			this.realImageScaleLabel.Text = "Image scale:";
			this.realImageScaleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// rightValue
			// 
			this.rightValue.DecimalPlaces = 2;
			this.rightValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.rightValue.Location = new System.Drawing.Point(121, 27);
			this.rightValue.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.rightValue.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
			this.rightValue.Name = "rightValue";
			this.rightValue.Size = new System.Drawing.Size(95, 20);
			this.rightValue.TabIndex = 9;
			this.rightValue.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.rightValue.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// rightLabel
			// 
			this.rightLabel.Location = new System.Drawing.Point(2, 27);
			this.rightLabel.Name = "rightLabel";
			this.rightLabel.Size = new System.Drawing.Size(110, 20);
			this.rightLabel.TabIndex = 8;
			this.rightLabel.Text = "Right:";
			this.rightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// leftValue
			// 
			this.leftValue.DecimalPlaces = 2;
			this.leftValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.leftValue.Location = new System.Drawing.Point(121, 3);
			this.leftValue.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.leftValue.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
			this.leftValue.Name = "leftValue";
			this.leftValue.Size = new System.Drawing.Size(96, 20);
			this.leftValue.TabIndex = 7;
			this.leftValue.ValueChanged += new System.EventHandler(this.ParameterChanged);
			// 
			// leftLabel
			// 
			this.leftLabel.Location = new System.Drawing.Point(2, 3);
			this.leftLabel.Name = "leftLabel";
			this.leftLabel.Size = new System.Drawing.Size(110, 20);
			this.leftLabel.TabIndex = 6;
			this.leftLabel.Text = "Left:";
			this.leftLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// invertYAxisCheckBox
			// 
			this.invertYAxisCheckBox.AutoSize = true;
			this.invertYAxisCheckBox.Location = new System.Drawing.Point(8, 256);
			this.invertYAxisCheckBox.Name = "invertYAxis";
			this.invertYAxisCheckBox.Size = new System.Drawing.Size(84, 17);
			this.invertYAxisCheckBox.TabIndex = 43;
			this.invertYAxisCheckBox.Text = "Invert Y axis";
			this.invertYAxisCheckBox.UseVisualStyleBackColor = true;
			this.invertYAxisCheckBox.CheckedChanged += new System.EventHandler(this.invertYAxisCheckBoxeChanged);
			// 
			// SpatialMapPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SpatialMapPage";
			this.panel.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.parametersPage.ResumeLayout(false);
			this.parametersPage.PerformLayout();
			this.rightcontainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.rightcontainer)).EndInit();
			this.rightcontainer.ResumeLayout(false);
			this.viewTabs.ResumeLayout(false);
			this.tabPreviewImage.ResumeLayout(false);
			this.customPanel.ResumeLayout(false);
			this.customPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imageScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageWidth)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.calibrationImage)).EndInit();
			this.realValuesPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bottomValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.topValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.realImageScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rightValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.leftValue)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private TabPage tabPreviewImage;
		private ViewPanel previewPanel;
		private System.Windows.Forms.Panel customPanel;
		private System.Windows.Forms.NumericUpDown imageHeight;
		private System.Windows.Forms.Label heightLabel;
		private System.Windows.Forms.NumericUpDown imageWidth;
		private System.Windows.Forms.Label widthLabel;
		private PointBox imageCenter;
		private System.Windows.Forms.Label imageCenterLabel;
		private System.Windows.Forms.RadioButton usePixels;
		private System.Windows.Forms.RadioButton useDefault;
		private System.Windows.Forms.NumericUpDown imageScale;
		private System.Windows.Forms.Label worldScaleLabel;
		protected TableLayoutPanel tableLayoutPanel1;
		protected PictureBox calibrationImage;
		protected Label calibrationLabel;
		private Label titleLabel;
		private LinkLabel defaultLink;
		private System.Windows.Forms.RadioButton useWorldUnits;
		private System.Windows.Forms.Panel realValuesPanel;
		private LinkLabel defaultLink2;
		private System.Windows.Forms.NumericUpDown realImageScale;
		private System.Windows.Forms.Label realImageScaleLabel;
		private System.Windows.Forms.NumericUpDown rightValue;
		private System.Windows.Forms.Label rightLabel;
		private System.Windows.Forms.NumericUpDown leftValue;
		private System.Windows.Forms.Label leftLabel;
		private Label bottomLabel;
		private System.Windows.Forms.NumericUpDown bottomValue;
		private Label topLabel;
		private System.Windows.Forms.NumericUpDown topValue;
		private CheckBox invertYAxisCheckBox;
	}
}
