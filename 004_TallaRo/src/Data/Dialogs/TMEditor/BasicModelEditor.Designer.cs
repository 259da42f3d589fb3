namespace TallaRo.Data.Dialogs.TMEditor
{
    partial class BasicModelEditor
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
            if (editTool != null) editTool.Image.Dispose();
            if (zoomToolButton != null) zoomToolButton.Image.Dispose();
            if (rectToolButton != null) rectToolButton.Image.Dispose();
            if (panToolButton != null) panToolButton.Image.Dispose();
            if (canvas != null && canvas.Image != null) canvas.Image.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.backgroundSelectorHolder = new System.Windows.Forms.Panel();
            this.backgroundSelector = new TallaRo.Data.Dialogs.BackgroundSelector();
            this.referenceImageLabel = new System.Windows.Forms.Label();
            this.InfoHolder = new System.Windows.Forms.Panel();
            this.infoMessage = new TallaRo.Data.Dialogs.InfoMessage();
            this.LeftPanel = new System.Windows.Forms.Panel();
            this.editTool = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.zoomToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.rectToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.panToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.toolStrip = new WelreVio.Controls.ToolStrip();
            this.undoButton = new System.Windows.Forms.ToolStripButton();
            this.redoButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.clearButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelScale = new System.Windows.Forms.ToolStripLabel();
            this.scaleComboBox = new TallaRo.Data.Dialogs.ScaleComboBox();
            this.adjustToDataButton = new System.Windows.Forms.ToolStripButton();
            this.adjustToImageButton = new System.Windows.Forms.ToolStripButton();
            this.postProcessingSelector = new ZENLEVIO.Controls.PostProcessingMethodSelectorToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.loadImageBtn = new System.Windows.Forms.ToolStripButton();
            this.rightEditProperties = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxShowEdges = new System.Windows.Forms.CheckBox();
            this.checkBoxShowPoint = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelTemplateRotation = new System.Windows.Forms.Label();
            this.trackBarMinPyrLevel = new System.Windows.Forms.TrackBar();
            this.trackBarTemplateRotation = new System.Windows.Forms.TrackBar();
            this.labelMinPyrLevel = new System.Windows.Forms.Label();
            this.labelEdgeMagnitude = new System.Windows.Forms.Label();
            this.trackBarEdgeMagnitude = new System.Windows.Forms.TrackBar();
            this.panelEditRegion = new System.Windows.Forms.Panel();
            this.canvas = new TallaRo.Controls.ViewPanel();
            this.viewPanelContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.backgroundSelectorHolder.SuspendLayout();
            this.InfoHolder.SuspendLayout();
            this.LeftPanel.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.rightEditProperties.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMinPyrLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTemplateRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarEdgeMagnitude)).BeginInit();
            this.panelEditRegion.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundSelectorHolder
            // 
            this.backgroundSelectorHolder.Controls.Add(this.backgroundSelector);
            this.backgroundSelectorHolder.Controls.Add(this.referenceImageLabel);
            this.backgroundSelectorHolder.Dock = System.Windows.Forms.DockStyle.Top;
            this.backgroundSelectorHolder.Location = new System.Drawing.Point(0, 0);
            this.backgroundSelectorHolder.Name = "backgroundSelectorHolder";
            this.backgroundSelectorHolder.Padding = new System.Windows.Forms.Padding(8, 3, 8, 8);
            this.backgroundSelectorHolder.Size = new System.Drawing.Size(1000, 102);
            this.backgroundSelectorHolder.TabIndex = 0;
            // 
            // backgroundSelector
            // 
            this.backgroundSelector.BackColor = System.Drawing.SystemColors.Window;
            this.backgroundSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundSelector.Location = new System.Drawing.Point(8, 24);
            this.backgroundSelector.Name = "backgroundSelector";
            this.backgroundSelector.Size = new System.Drawing.Size(984, 70);
            this.backgroundSelector.TabIndex = 0;
            this.backgroundSelector.Text = "backgroundSelector";
            this.backgroundSelector.SelectedBackgroundChanged += new System.EventHandler(this.backgroundSelector_SelectedBackgroundChanged);
            // 
            // referenceImageLabel
            // 
            this.referenceImageLabel.AutoSize = true;
            this.referenceImageLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.referenceImageLabel.Location = new System.Drawing.Point(8, 3);
            this.referenceImageLabel.Name = "referenceImageLabel";
            this.referenceImageLabel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 3);
            this.referenceImageLabel.Size = new System.Drawing.Size(91, 21);
            this.referenceImageLabel.TabIndex = 8;
            this.referenceImageLabel.Text = "Reference image:";
            // 
            // InfoHolder
            // 
            this.InfoHolder.AutoSize = true;
            this.InfoHolder.Controls.Add(this.infoMessage);
            this.InfoHolder.Dock = System.Windows.Forms.DockStyle.Top;
            this.InfoHolder.Location = new System.Drawing.Point(0, 102);
            this.InfoHolder.Margin = new System.Windows.Forms.Padding(0);
            this.InfoHolder.Name = "InfoHolder";
            this.InfoHolder.Size = new System.Drawing.Size(1000, 37);
            this.InfoHolder.TabIndex = 4;
            // 
            // infoMessage
            // 
            this.infoMessage.AutoScroll = true;
            this.infoMessage.AutoSize = true;
            this.infoMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoMessage.Location = new System.Drawing.Point(0, 0);
            this.infoMessage.Message = "Select a template rectangle. It should be small, but unique.";
            this.infoMessage.Name = "infoMessage";
            this.infoMessage.Size = new System.Drawing.Size(1000, 37);
            this.infoMessage.TabIndex = 2;
            // 
            // LeftPanel
            // 
            this.LeftPanel.Controls.Add(this.editTool);
            this.LeftPanel.Controls.Add(this.zoomToolButton);
            this.LeftPanel.Controls.Add(this.rectToolButton);
            this.LeftPanel.Controls.Add(this.panToolButton);
            this.LeftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.LeftPanel.Location = new System.Drawing.Point(0, 139);
            this.LeftPanel.Name = "LeftPanel";
            this.LeftPanel.Size = new System.Drawing.Size(54, 537);
            this.LeftPanel.TabIndex = 2;
            // 
            // editTool
            // 
            this.editTool.Appearance = System.Windows.Forms.Appearance.Button;
            this.editTool.Location = new System.Drawing.Point(13, 52);
            this.editTool.Name = "editTool";
            this.editTool.Size = new System.Drawing.Size(29, 29);
            this.editTool.TabIndex = 0;
            this.editTool.TipLabel = null;
            this.editTool.Tool = null;
            this.editTool.UseVisualStyleBackColor = true;
            this.editTool.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
            // 
            // zoomToolButton
            // 
            this.zoomToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.zoomToolButton.Location = new System.Drawing.Point(12, 122);
            this.zoomToolButton.Name = "zoomToolButton";
            this.zoomToolButton.Size = new System.Drawing.Size(29, 29);
            this.zoomToolButton.TabIndex = 2;
            this.zoomToolButton.TipLabel = null;
            this.zoomToolButton.Tool = null;
            this.zoomToolButton.UseVisualStyleBackColor = true;
            this.zoomToolButton.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
            // 
            // rectToolButton
            // 
            this.rectToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.rectToolButton.Location = new System.Drawing.Point(12, 170);
            this.rectToolButton.Name = "rectToolButton";
            this.rectToolButton.Size = new System.Drawing.Size(29, 29);
            this.rectToolButton.TabIndex = 3;
            this.rectToolButton.TipLabel = null;
            this.rectToolButton.Tool = null;
            this.rectToolButton.UseVisualStyleBackColor = true;
            this.rectToolButton.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
            // 
            // panToolButton
            // 
            this.panToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.panToolButton.Location = new System.Drawing.Point(12, 87);
            this.panToolButton.Name = "panToolButton";
            this.panToolButton.Size = new System.Drawing.Size(29, 29);
            this.panToolButton.TabIndex = 1;
            this.panToolButton.TipLabel = null;
            this.panToolButton.Tool = null;
            this.panToolButton.UseVisualStyleBackColor = true;
            this.panToolButton.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoButton,
            this.redoButton,
            this.toolStripSeparator1,
            this.clearButton,
            this.toolStripSeparator2,
            this.toolStripLabelScale,
            this.scaleComboBox,
            this.adjustToDataButton,
            this.adjustToImageButton,
            this.postProcessingSelector,
            this.toolStripSeparator3,
            this.loadImageBtn});
            this.toolStrip.Location = new System.Drawing.Point(54, 139);
            this.toolStrip.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(946, 42);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            // 
            // undoButton
            // 
            this.undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.undoButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.undo;
            this.undoButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.undoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoButton.Margin = new System.Windows.Forms.Padding(10, 1, 2, 2);
            this.undoButton.Name = "undoButton";
            this.undoButton.Size = new System.Drawing.Size(23, 39);
            this.undoButton.Tag = "Root";
            this.undoButton.Text = "toolStripButton1";
            this.undoButton.Click += new System.EventHandler(this.undoButton_Click);
            // 
            // redoButton
            // 
            this.redoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.redoButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.redo;
            this.redoButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.redoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoButton.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.redoButton.Name = "redoButton";
            this.redoButton.Size = new System.Drawing.Size(23, 39);
            this.redoButton.Tag = "Root";
            this.redoButton.Text = "toolStripButton2";
            this.redoButton.Click += new System.EventHandler(this.redoButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            this.toolStripSeparator1.Tag = "Root";
            // 
            // clearButton
            // 
            this.clearButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.clearButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.clear;
            this.clearButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.clearButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearButton.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(23, 39);
            this.clearButton.Tag = "Root";
            this.clearButton.Text = "toolStripButton3";
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            this.toolStripSeparator2.Tag = "Root";
            // 
            // toolStripLabelScale
            // 
            this.toolStripLabelScale.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripLabelScale.Name = "toolStripLabelScale";
            this.toolStripLabelScale.Size = new System.Drawing.Size(37, 39);
            this.toolStripLabelScale.Tag = "Root";
            this.toolStripLabelScale.Text = "Scale:";
            // 
            // scaleComboBox
            // 
            this.scaleComboBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.scaleComboBox.Name = "scaleComboBox";
            this.scaleComboBox.Size = new System.Drawing.Size(95, 39);
            this.scaleComboBox.Tag = "Root";
            this.scaleComboBox.ValueChanged += new System.EventHandler(this.scaleComboBox_ValueChanged);
            // 
            // adjustToDataButton
            // 
            this.adjustToDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.adjustToDataButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.adjustToImage;
            this.adjustToDataButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.adjustToDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.adjustToDataButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.adjustToDataButton.Name = "adjustToDataButton";
            this.adjustToDataButton.Size = new System.Drawing.Size(23, 39);
            this.adjustToDataButton.Tag = "Root";
            this.adjustToDataButton.Text = "toolStripButton4";
            this.adjustToDataButton.Click += new System.EventHandler(this.adjustToDataButton_Click);
            // 
            // adjustToImageButton
            // 
            this.adjustToImageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.adjustToImageButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.adjustToContent;
            this.adjustToImageButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.adjustToImageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.adjustToImageButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.adjustToImageButton.Name = "adjustToImageButton";
            this.adjustToImageButton.Size = new System.Drawing.Size(23, 39);
            this.adjustToImageButton.Tag = "Root";
            this.adjustToImageButton.Text = "toolStripButton5";
            this.adjustToImageButton.Click += new System.EventHandler(this.adjustToImageButton_Click);
            // 
            // postProcessingSelector
            // 
            this.postProcessingSelector.Tag = "Root";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 42);
            this.toolStripSeparator3.Tag = "Root";
            // 
            // loadImageBtn
            // 
            this.loadImageBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.loadImageBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.loadImageBtn.Name = "loadImageBtn";
            this.loadImageBtn.Size = new System.Drawing.Size(82, 39);
            this.loadImageBtn.Tag = "Root";
            this.loadImageBtn.Text = "Load Image...";
            this.loadImageBtn.Click += new System.EventHandler(this.loadImageBtn_Click);
            // 
            // rightEditProperties
            // 
            this.rightEditProperties.AutoSize = true;
            this.rightEditProperties.Controls.Add(this.tableLayoutPanel2);
            this.rightEditProperties.Controls.Add(this.tableLayoutPanel1);
            this.rightEditProperties.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightEditProperties.Location = new System.Drawing.Point(719, 181);
            this.rightEditProperties.MaximumSize = new System.Drawing.Size(281, 530);
            this.rightEditProperties.MinimumSize = new System.Drawing.Size(281, 0);
            this.rightEditProperties.Name = "rightEditProperties";
            this.rightEditProperties.Size = new System.Drawing.Size(281, 495);
            this.rightEditProperties.TabIndex = 18;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.checkBoxShowEdges, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.checkBoxShowPoint, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 242);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(281, 66);
            this.tableLayoutPanel2.TabIndex = 6;
            // 
            // checkBoxShowEdges
            // 
            this.checkBoxShowEdges.AutoSize = true;
            this.checkBoxShowEdges.Checked = true;
            this.checkBoxShowEdges.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowEdges.Location = new System.Drawing.Point(3, 23);
            this.checkBoxShowEdges.Name = "checkBoxShowEdges";
            this.checkBoxShowEdges.Size = new System.Drawing.Size(85, 17);
            this.checkBoxShowEdges.TabIndex = 33;
            this.checkBoxShowEdges.Text = "Show edges";
            this.checkBoxShowEdges.UseVisualStyleBackColor = true;
            this.checkBoxShowEdges.CheckedChanged += new System.EventHandler(this.checkBoxShowEdges_CheckedChanged);
            // 
            // checkBoxShowPoint
            // 
            this.checkBoxShowPoint.AutoSize = true;
            this.checkBoxShowPoint.Checked = true;
            this.checkBoxShowPoint.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowPoint.Location = new System.Drawing.Point(3, 46);
            this.checkBoxShowPoint.Name = "checkBoxShowPoint";
            this.checkBoxShowPoint.Size = new System.Drawing.Size(118, 17);
            this.checkBoxShowPoint.TabIndex = 32;
            this.checkBoxShowPoint.Text = "Show object center";
            this.checkBoxShowPoint.UseVisualStyleBackColor = true;
            this.checkBoxShowPoint.CheckedChanged += new System.EventHandler(this.checkBoxShowPoint_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelTemplateRotation, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.trackBarMinPyrLevel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.trackBarTemplateRotation, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelMinPyrLevel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelEdgeMagnitude, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.trackBarEdgeMagnitude, 0, 4);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(281, 242);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // labelTemplateRotation
            // 
            this.labelTemplateRotation.AutoSize = true;
            this.labelTemplateRotation.Location = new System.Drawing.Point(3, 25);
            this.labelTemplateRotation.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.labelTemplateRotation.Name = "labelTemplateRotation";
            this.labelTemplateRotation.Size = new System.Drawing.Size(101, 13);
            this.labelTemplateRotation.TabIndex = 2;
            this.labelTemplateRotation.Text = "Rotation Tolerance:";
            // 
            // trackBarMinPyrLevel
            // 
            this.trackBarMinPyrLevel.LargeChange = 1;
            this.trackBarMinPyrLevel.Location = new System.Drawing.Point(3, 194);
            this.trackBarMinPyrLevel.Maximum = 3;
            this.trackBarMinPyrLevel.Name = "trackBarMinPyrLevel";
            this.trackBarMinPyrLevel.Size = new System.Drawing.Size(258, 45);
            this.trackBarMinPyrLevel.TabIndex = 2;
            this.trackBarMinPyrLevel.ValueChanged += new System.EventHandler(this.trackBarMinPyrLevel_ValueChanged);
            // 
            // trackBarTemplateRotation
            // 
            this.trackBarTemplateRotation.Location = new System.Drawing.Point(3, 46);
            this.trackBarTemplateRotation.Maximum = 180;
            this.trackBarTemplateRotation.Name = "trackBarTemplateRotation";
            this.trackBarTemplateRotation.Size = new System.Drawing.Size(261, 45);
            this.trackBarTemplateRotation.TabIndex = 0;
            this.trackBarTemplateRotation.ValueChanged += new System.EventHandler(this.trackBarTemplateRotation_ValueChanged);
            // 
            // labelMinPyrLevel
            // 
            this.labelMinPyrLevel.AutoSize = true;
            this.labelMinPyrLevel.Location = new System.Drawing.Point(3, 173);
            this.labelMinPyrLevel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.labelMinPyrLevel.Name = "labelMinPyrLevel";
            this.labelMinPyrLevel.Size = new System.Drawing.Size(114, 13);
            this.labelMinPyrLevel.TabIndex = 4;
            this.labelMinPyrLevel.Text = "Minimal Pyramid Level:";
            // 
            // labelEdgeMagnitude
            // 
            this.labelEdgeMagnitude.AutoSize = true;
            this.labelEdgeMagnitude.Location = new System.Drawing.Point(3, 99);
            this.labelEdgeMagnitude.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.labelEdgeMagnitude.Name = "labelEdgeMagnitude";
            this.labelEdgeMagnitude.Size = new System.Drawing.Size(85, 13);
            this.labelEdgeMagnitude.TabIndex = 0;
            this.labelEdgeMagnitude.Text = "Edge Threshold:";
            // 
            // trackBarEdgeMagnitude
            // 
            this.trackBarEdgeMagnitude.Location = new System.Drawing.Point(3, 120);
            this.trackBarEdgeMagnitude.Maximum = 85;
            this.trackBarEdgeMagnitude.Name = "trackBarEdgeMagnitude";
            this.trackBarEdgeMagnitude.Size = new System.Drawing.Size(258, 45);
            this.trackBarEdgeMagnitude.TabIndex = 1;
            this.trackBarEdgeMagnitude.ValueChanged += new System.EventHandler(this.trackBarEdgeMagnitude_ValueChanged);
            // 
            // panelEditRegion
            // 
            this.panelEditRegion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelEditRegion.Controls.Add(this.canvas);
            this.panelEditRegion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEditRegion.Location = new System.Drawing.Point(54, 181);
            this.panelEditRegion.Name = "panelEditRegion";
            this.panelEditRegion.Padding = new System.Windows.Forms.Padding(4);
            this.panelEditRegion.Size = new System.Drawing.Size(665, 495);
            this.panelEditRegion.TabIndex = 19;
            // 
            // canvas
            // 
            this.canvas.BackColor = System.Drawing.Color.Black;
            this.canvas.ContextMenuStrip = this.viewPanelContextMenu;
            this.canvas.CoordinateSystemVisible = false;
            this.canvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.canvas.GridEnabled = true;
            this.canvas.Location = new System.Drawing.Point(4, 4);
            this.canvas.Name = "canvas";
            this.canvas.Scale = 1F;
            this.canvas.Size = new System.Drawing.Size(655, 485);
            this.canvas.TabIndex = 0;
            this.canvas.Tag = "XC";
            this.canvas.ScaleChanged += new System.EventHandler(this.canvas_ScaleChanged);
            this.canvas.Paint += new System.Windows.Forms.PaintEventHandler(this.canvas_Paint);
            this.canvas.MouseLeave += new System.EventHandler(this.canvas_MouseLeave);
            this.canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseMove);
            // 
            // viewPanelContextMenu
            // 
            this.viewPanelContextMenu.Name = "viewPanelContextMenu";
            this.viewPanelContextMenu.Size = new System.Drawing.Size(61, 4);
            this.viewPanelContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.viewPanelContextMenu_Opening);
            // 
            // BasicModelEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEditRegion);
            this.Controls.Add(this.rightEditProperties);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.LeftPanel);
            this.Controls.Add(this.InfoHolder);
            this.Controls.Add(this.backgroundSelectorHolder);
            this.Name = "BasicModelEditor";
            this.Size = new System.Drawing.Size(1000, 676);
            this.backgroundSelectorHolder.ResumeLayout(false);
            this.backgroundSelectorHolder.PerformLayout();
            this.InfoHolder.ResumeLayout(false);
            this.InfoHolder.PerformLayout();
            this.LeftPanel.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.rightEditProperties.ResumeLayout(false);
            this.rightEditProperties.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMinPyrLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTemplateRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarEdgeMagnitude)).EndInit();
            this.panelEditRegion.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel backgroundSelectorHolder;
        internal BackgroundSelector backgroundSelector;
        private System.Windows.Forms.Panel LeftPanel;
        private System.Windows.Forms.Panel InfoHolder;
        private Data.Dialogs.Tools.ToolButton editTool;
        private Data.Dialogs.Tools.ToolButton zoomToolButton;
        private Data.Dialogs.Tools.ToolButton rectToolButton;
        private Data.Dialogs.Tools.ToolButton panToolButton;
        private WelreVio.Controls.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton undoButton;
        private System.Windows.Forms.ToolStripButton redoButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton clearButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabelScale;
        private ScaleComboBox scaleComboBox;
        private System.Windows.Forms.ToolStripButton adjustToDataButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton loadImageBtn;
        private InfoMessage infoMessage;
        private System.Windows.Forms.Panel rightEditProperties;
        private System.Windows.Forms.Panel panelEditRegion;
        private TallaRo.Controls.ViewPanel canvas;
        private System.Windows.Forms.TrackBar trackBarTemplateRotation;
        private System.Windows.Forms.Label labelTemplateRotation;
        private System.Windows.Forms.TrackBar trackBarEdgeMagnitude;
        private System.Windows.Forms.Label labelEdgeMagnitude;
        private System.Windows.Forms.TrackBar trackBarMinPyrLevel;
        private System.Windows.Forms.Label labelMinPyrLevel;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ContextMenuStrip viewPanelContextMenu;
        private System.Windows.Forms.ToolStripButton adjustToImageButton;
        private ZENLEVIO.Controls.PostProcessingMethodSelectorToolStripButton postProcessingSelector;
        private System.Windows.Forms.Label referenceImageLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.CheckBox checkBoxShowPoint;
        private System.Windows.Forms.CheckBox checkBoxShowEdges;

    }
}
