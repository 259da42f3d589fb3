using System.Windows.Forms;
using ZENLEVIO.Controls;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    partial class PageControl
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.parametersPage = new System.Windows.Forms.TabPage();
            this.resetButton = new System.Windows.Forms.Button();
            this.bottomTable = new System.Windows.Forms.TableLayoutPanel();
            this.imgBottom = new System.Windows.Forms.PictureBox();
            this.imgTop = new System.Windows.Forms.PictureBox();
            this.statusDown = new System.Windows.Forms.Label();
            this.statusTop = new System.Windows.Forms.Label();
            this.generateButton = new System.Windows.Forms.Button();
            this.statisticsTab = new System.Windows.Forms.TabPage();
            this.panel = new System.Windows.Forms.Panel();
            this.canvas = new ViewPanel();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.arrowToolButton = new System.Windows.Forms.ToolStripButton();
            this.handToolButton = new System.Windows.Forms.ToolStripButton();
            this.measureToolButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomInButton = new System.Windows.Forms.ToolStripButton();
            this.zoomOutButton = new System.Windows.Forms.ToolStripButton();
            this.scaleLabel = new System.Windows.Forms.ToolStripLabel();
            this.scaleComboBox = new TallaRo.Data.Dialogs.ScaleComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.adjustToImageButton = new System.Windows.Forms.ToolStripButton();
            this.postProcessingSelector = new PostProcessingMethodSelectorToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.showDetails = new System.Windows.Forms.ToolStripButton();
            this.errorSegmentsButton = new System.Windows.Forms.ToolStripSplitButton();
            this.x25ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.noneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.rightcontainer = new System.Windows.Forms.SplitContainer();
            this.tip = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl1.SuspendLayout();
            this.parametersPage.SuspendLayout();
            this.bottomTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgTop)).BeginInit();
            this.panel.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rightcontainer)).BeginInit();
            this.rightcontainer.Panel2.SuspendLayout();
            this.rightcontainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.parametersPage);
            this.tabControl1.Controls.Add(this.statisticsTab);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(260, 481);
            this.tabControl1.TabIndex = 0;
            // 
            // parametersPage
            // 
            this.parametersPage.Controls.Add(this.resetButton);
            this.parametersPage.Controls.Add(this.bottomTable);
            this.parametersPage.Controls.Add(this.generateButton);
            this.parametersPage.Location = new System.Drawing.Point(4, 22);
            this.parametersPage.Name = "parametersPage";
            this.parametersPage.Padding = new System.Windows.Forms.Padding(3);
            this.parametersPage.Size = new System.Drawing.Size(252, 455);
            this.parametersPage.TabIndex = 0;
            this.parametersPage.Text = "Parameters";
            this.parametersPage.UseVisualStyleBackColor = true;
            // 
            // resetButton
            // 
            this.resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.resetButton.BackgroundImage = global::TallaRo.Data.Dialogs.Properties.Resources.del_image;
            this.resetButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.resetButton.Location = new System.Drawing.Point(206, 436);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(23, 23);
            this.resetButton.TabIndex = 2;
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // bottomTable
            // 
            this.bottomTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bottomTable.ColumnCount = 2;
            this.bottomTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.39286F));
            this.bottomTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 86.60714F));
            this.bottomTable.Controls.Add(this.imgBottom, 0, 1);
            this.bottomTable.Controls.Add(this.imgTop, 0, 0);
            this.bottomTable.Controls.Add(this.statusDown, 1, 1);
            this.bottomTable.Controls.Add(this.statusTop, 1, 0);
            this.bottomTable.Location = new System.Drawing.Point(6, 340);
            this.bottomTable.Name = "bottomTable";
            this.bottomTable.RowCount = 2;
            this.bottomTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.bottomTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.bottomTable.Size = new System.Drawing.Size(240, 90);
            this.bottomTable.TabIndex = 0;
            // 
            // imgBottom
            // 
            this.imgBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgBottom.Image = global::TallaRo.Data.Dialogs.Properties.Resources.not_set;
            this.imgBottom.Location = new System.Drawing.Point(3, 48);
            this.imgBottom.Name = "imgBottom";
            this.imgBottom.Size = new System.Drawing.Size(26, 39);
            this.imgBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgBottom.TabIndex = 7;
            this.imgBottom.TabStop = false;
            // 
            // imgTop
            // 
            this.imgTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgTop.Image = global::TallaRo.Data.Dialogs.Properties.Resources.not_set;
            this.imgTop.Location = new System.Drawing.Point(3, 3);
            this.imgTop.Name = "imgTop";
            this.imgTop.Size = new System.Drawing.Size(26, 39);
            this.imgTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgTop.TabIndex = 7;
            this.imgTop.TabStop = false;
            // 
            // statusDown
            // 
            this.statusDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusDown.Location = new System.Drawing.Point(35, 45);
            this.statusDown.Name = "statusDown";
            this.statusDown.Size = new System.Drawing.Size(202, 45);
            this.statusDown.TabIndex = 1;
            this.statusDown.Text = "Camera calibration model is not computed\r\nand it will not be used in further calib" +
    "ration steps.";
            this.statusDown.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusTop
            // 
            this.statusTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusTop.Location = new System.Drawing.Point(35, 0);
            this.statusTop.Name = "statusTop";
            this.statusTop.Size = new System.Drawing.Size(202, 45);
            this.statusTop.TabIndex = 0;
            this.statusTop.Text = "Camera calibration model is not computed\r\nand it will not be used in further calib" +
    "ration steps.";
            this.statusTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // generateButton
            // 
            this.generateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.generateButton.Location = new System.Drawing.Point(6, 436);
            this.generateButton.Name = "generateButton";
            this.generateButton.Size = new System.Drawing.Size(194, 23);
            this.generateButton.TabIndex = 1;
            this.generateButton.Text = "computeButton";
            this.generateButton.UseVisualStyleBackColor = true;
            this.generateButton.Click += new System.EventHandler(this.generateButton_Click);
            // 
            // statisticsTab
            // 
            this.statisticsTab.Location = new System.Drawing.Point(4, 22);
            this.statisticsTab.Name = "statisticsTab";
            this.statisticsTab.Padding = new System.Windows.Forms.Padding(3);
            this.statisticsTab.Size = new System.Drawing.Size(252, 455);
            this.statisticsTab.TabIndex = 1;
            this.statisticsTab.Text = "Statistics";
            this.statisticsTab.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.Controls.Add(this.canvas);
            this.panel.Controls.Add(this.toolStrip);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(852, 749);
            this.panel.TabIndex = 8;
            // 
            // canvas
            // 
            this.canvas.BackColor = System.Drawing.Color.Black;
            this.canvas.ContextMenuStrip = this.contextMenu;
            this.canvas.CoordinateSystemVisible = false;
            this.canvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.canvas.GridEnabled = false;
            this.canvas.Location = new System.Drawing.Point(0, 40);
            this.canvas.Name = "canvas";
            this.canvas.RegionFrameSize = new System.Drawing.Size(0, 0);
            this.canvas.Scale = 1F;
            this.canvas.Size = new System.Drawing.Size(852, 709);
            this.canvas.TabIndex = 1;
            this.canvas.Tag = "XC";
            this.canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseMove);
            // 
            // contextMenu
            // 
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(61, 4);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arrowToolButton,
            this.handToolButton,
            this.measureToolButton,
            this.toolStripSeparator3,
            this.zoomInButton,
            this.zoomOutButton,
            this.scaleLabel,
            this.scaleComboBox,
            this.toolStripSeparator1,
            this.adjustToImageButton,
            this.postProcessingSelector,
            this.toolStripSeparator2,
            this.errorSegmentsButton,
            this.showDetails,
            this.toolStripSeparator4});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(852, 40);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // arrowToolButton
            // 
            this.arrowToolButton.Checked = true;
            this.arrowToolButton.CheckOnClick = true;
            this.arrowToolButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.arrowToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arrowToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.Arrow;
            this.arrowToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.arrowToolButton.Name = "arrowToolButton";
            this.arrowToolButton.Size = new System.Drawing.Size(30, 37);
            this.arrowToolButton.Text = "arrowTool";
            this.arrowToolButton.Click += new System.EventHandler(this.toolClicked);
            // 
            // handToolButton
            // 
            this.handToolButton.CheckOnClick = true;
            this.handToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.handToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.openedHand;
            this.handToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.handToolButton.Name = "handToolButton";
            this.handToolButton.Size = new System.Drawing.Size(30, 37);
            this.handToolButton.Text = "arrowTool";
            this.handToolButton.Click += new System.EventHandler(this.toolClicked);
            // 
            // measureToolButton
            // 
            this.measureToolButton.CheckOnClick = true;
            this.measureToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.measureToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.length_tool;
            this.measureToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.measureToolButton.Name = "measureToolButton";
            this.measureToolButton.Size = new System.Drawing.Size(30, 37);
            this.measureToolButton.Text = "arrowTool";
            this.measureToolButton.Click += new System.EventHandler(this.toolClicked);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 40);
            // 
            // zoomInButton
            // 
            this.zoomInButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomInButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.zoomInIcon;
            this.zoomInButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomInButton.Name = "zoomInButton";
            this.zoomInButton.Size = new System.Drawing.Size(30, 37);
            this.zoomInButton.Text = "toolStripButton1";
            this.zoomInButton.Click += new System.EventHandler(this.zoomIn_Click);
            // 
            // zoomOutButton
            // 
            this.zoomOutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.zoomOutButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.zoomOutIcon;
            this.zoomOutButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zoomOutButton.Name = "zoomOutButton";
            this.zoomOutButton.Size = new System.Drawing.Size(30, 37);
            this.zoomOutButton.Text = "toolStripButton2";
            this.zoomOutButton.Click += new System.EventHandler(this.zoomOut_Click);
            // 
            // scaleLabel
            // 
            this.scaleLabel.Name = "scaleLabel";
            this.scaleLabel.Size = new System.Drawing.Size(37, 37);
            this.scaleLabel.Text = "Scale:";
            // 
            // scaleComboBox
            // 
            this.scaleComboBox.Name = "scaleComboBox";
            this.scaleComboBox.Size = new System.Drawing.Size(121, 40);
            this.scaleComboBox.ValueChanged += new System.EventHandler(this.scaleComboBox_ValueChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 40);
            // 
            // adjustToImageButton
            // 
            this.adjustToImageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.adjustToImageButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.adjustToImage;
            this.adjustToImageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.adjustToImageButton.Name = "adjustToImageButton";
            this.adjustToImageButton.Size = new System.Drawing.Size(30, 37);
            this.adjustToImageButton.Text = "toolStripButton1";
            this.adjustToImageButton.Click += new System.EventHandler(this.adjustToImage_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 40);
            // 
            // showDetails
            // 
            this.showDetails.Checked = true;
            this.showDetails.CheckOnClick = true;
            this.showDetails.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showDetails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.showDetails.Image = global::TallaRo.Data.Dialogs.Properties.Resources.description;
            this.showDetails.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showDetails.Name = "showDetails";
            this.showDetails.Size = new System.Drawing.Size(30, 37);
            this.showDetails.Text = "toolStripButton1";
            this.showDetails.Click += new System.EventHandler(this.showDetails_Click);
            // 
            // errorSegmentsButton
            // 
            this.errorSegmentsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.errorSegmentsButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.x25ToolStripMenuItem,
            this.x1ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.noneToolStripMenuItem});
            this.errorSegmentsButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.error_segments_25;
            this.errorSegmentsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.errorSegmentsButton.Name = "errorSegmentsButton";
            this.errorSegmentsButton.Size = new System.Drawing.Size(32, 37);
            this.errorSegmentsButton.Text = "toolStripSplitButton1";
            this.errorSegmentsButton.ButtonClick += new System.EventHandler(this.errorSegmentsButton_ButtonClick);
            // 
            // x25ToolStripMenuItem
            // 
            this.x25ToolStripMenuItem.Checked = true;
            this.x25ToolStripMenuItem.Name = "x25ToolStripMenuItem";
            this.x25ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.x25ToolStripMenuItem.Text = "x25";
            this.x25ToolStripMenuItem.Click += new System.EventHandler(this.ModeClicked);
            this.x25ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.errorVectorModeChanged);
            // 
            // x1ToolStripMenuItem
            // 
            this.x1ToolStripMenuItem.Name = "x1ToolStripMenuItem";
            this.x1ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.x1ToolStripMenuItem.Text = "x1";
            this.x1ToolStripMenuItem.Click += new System.EventHandler(this.ModeClicked);
            this.x1ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.errorVectorModeChanged);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(177, 6);
            // 
            // noneToolStripMenuItem
            // 
            this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            this.noneToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.noneToolStripMenuItem.Text = "None";
            this.noneToolStripMenuItem.Click += new System.EventHandler(this.ModeClicked);
            this.noneToolStripMenuItem.CheckedChanged += new System.EventHandler(this.errorVectorModeChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 40);
            // 
            // rightcontainer
            // 
            this.rightcontainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightcontainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.rightcontainer.Location = new System.Drawing.Point(0, 0);
            this.rightcontainer.Name = "rightcontainer";
            this.rightcontainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // rightcontainer.Panel2
            // 
            this.rightcontainer.Panel2.Controls.Add(this.tabControl1);
            this.rightcontainer.Size = new System.Drawing.Size(260, 749);
            this.rightcontainer.TabIndex = 0;
            this.rightcontainer.TabStop = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.rightcontainer);
            this.splitContainer1.Panel2MinSize = 244;
            this.splitContainer1.Size = new System.Drawing.Size(1116, 749);
            this.splitContainer1.SplitterDistance = 852;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // PageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "PageControl";
            this.Size = new System.Drawing.Size(1116, 749);
            this.tabControl1.ResumeLayout(false);
            this.parametersPage.ResumeLayout(false);
            this.bottomTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgTop)).EndInit();
            this.panel.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.rightcontainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rightcontainer)).EndInit();
            this.rightcontainer.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected Panel panel;
        protected ViewPanel canvas;
        protected System.Windows.Forms.ToolStrip toolStrip;
        protected TabControl tabControl1;
        protected System.Windows.Forms.TabPage parametersPage;
        protected System.Windows.Forms.TabPage statisticsTab;
        protected System.Windows.Forms.ToolStripButton zoomInButton;
        protected System.Windows.Forms.ToolStripButton zoomOutButton;
        protected System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        protected System.Windows.Forms.ToolStripButton adjustToImageButton;
        protected System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        protected System.Windows.Forms.ToolStripButton showDetails;
        protected ScaleComboBox scaleComboBox;
        protected System.Windows.Forms.ToolStripLabel scaleLabel;
        protected System.Windows.Forms.ToolStripButton arrowToolButton;
        protected System.Windows.Forms.ToolStripButton handToolButton;
        protected System.Windows.Forms.ToolStripButton measureToolButton;
        protected System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        protected System.Windows.Forms.SplitContainer rightcontainer;
        protected System.Windows.Forms.Button generateButton;
        protected System.Windows.Forms.TableLayoutPanel bottomTable;
        protected System.Windows.Forms.Label statusDown;
        protected System.Windows.Forms.Label statusTop;
        protected System.Windows.Forms.PictureBox imgBottom;
        protected System.Windows.Forms.PictureBox imgTop;
        protected ToolTip tip;
        #endregion
        private ContextMenuStrip contextMenu;
        protected Button resetButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        protected System.Windows.Forms.ToolStripSplitButton errorSegmentsButton;
        private System.Windows.Forms.ToolStripMenuItem x25ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem x1ToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem noneToolStripMenuItem;
        private PostProcessingMethodSelectorToolStripButton postProcessingSelector;
    }
}
