using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class DeepLearningForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel buttonsPanel;
        private ElementsPresenterControl_DL elementsPresenterControl;
        private System.Windows.Forms.Panel samplesEditorPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button trainButton;
        private System.Windows.Forms.PictureBox helpIcon;
        private System.Windows.Forms.FlowLayoutPanel serviceStatusPanel;
        private System.Windows.Forms.PictureBox serviceStatusImage;
        private System.Windows.Forms.Label serviceStatusLabel;
        private System.Windows.Forms.Panel propertiesWrapperPanel;
        private System.Windows.Forms.Panel modelManagementPanel;
        private SerializingPropertiesControl modelProperties;
        private System.Windows.Forms.Label parametersLabel;
        private System.Windows.Forms.SplitContainer rightSplitContainer;
        private System.Windows.Forms.Panel rightSplitContainerPanel;
        private System.Windows.Forms.Panel editorPanel;
        private WelreVio.Controls.LinkLabel startServiceLabel;
        private WelreVio.Controls.LinkLabel showModelDetailsLink;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Button resumeButton;
        private WelreVio.Controls.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel imagesLabel;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Label modelPathTextBox;
        private System.Windows.Forms.Label modelPathLabel;
        private System.Windows.Forms.Button changeLocation;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem copyModelPath;
        private System.Windows.Forms.ToolStripMenuItem navigateToModelDirectory;
        private TallaRo.Data.Dialogs.DeepLearning.Controls.ModelManagerControl modelManagerControl;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeepLearningForm));
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyModelPath = new System.Windows.Forms.ToolStripMenuItem();
            this.navigateToModelDirectory = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.applyButton = new System.Windows.Forms.Button();
            this.trainButton = new System.Windows.Forms.Button();
            this.serviceStatusPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.serviceStatusLabel = new System.Windows.Forms.Label();
            this.startServiceLabel = new WelreVio.Controls.LinkLabel();
            this.buttonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.resumeButton = new System.Windows.Forms.Button();
            this.propertiesWrapperPanel = new System.Windows.Forms.Panel();
            this.modelManagementPanel = new System.Windows.Forms.Panel();
            this.modelManagerControl = new TallaRo.Data.Dialogs.DeepLearning.Controls.ModelManagerControl();
            this.parametersLabel = new System.Windows.Forms.Label();
            this.rightSplitContainer = new System.Windows.Forms.SplitContainer();
            this.rightSplitContainerPanel = new System.Windows.Forms.Panel();
            this.toolStrip1 = new WelreVio.Controls.ToolStrip();
            this.imagesLabel = new System.Windows.Forms.ToolStripLabel();
            this.showModelDetailsLink = new WelreVio.Controls.LinkLabel();
            this.editorPanel = new System.Windows.Forms.Panel();
            this.samplesEditorPanel = new System.Windows.Forms.Panel();
            this.topPanel = new System.Windows.Forms.Panel();
            this.changeLocation = new System.Windows.Forms.Button();
            this.modelPathLabel = new System.Windows.Forms.Label();
            this.modelPathTextBox = new System.Windows.Forms.Label();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.serviceStatusImage = new System.Windows.Forms.PictureBox();
            this.helpIcon = new System.Windows.Forms.PictureBox();
            this.elementsPresenterControl = new ElementsPresenterControl_DL();
            this.modelProperties = new SerializingPropertiesControl();
            this.contextMenu.SuspendLayout();
            this.serviceStatusPanel.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.propertiesWrapperPanel.SuspendLayout();
            this.modelManagementPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rightSplitContainer)).BeginInit();
            this.rightSplitContainer.Panel1.SuspendLayout();
            this.rightSplitContainer.Panel2.SuspendLayout();
            this.rightSplitContainer.SuspendLayout();
            this.rightSplitContainerPanel.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.editorPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serviceStatusImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyModelPath,
            this.navigateToModelDirectory});
            this.contextMenu.Name = "contectMenu";
            this.contextMenu.Size = new System.Drawing.Size(200, 148);
            // 
            // copyModelPath
            // 
            this.copyModelPath.Name = "copyModelPath";
            this.copyModelPath.Size = new System.Drawing.Size(199, 22);
            this.copyModelPath.Text = "Copy model path";
            this.copyModelPath.Click += new System.EventHandler(this.copyModelPath_Click);
            // 
            // navigateToModelDirectory
            // 
            this.navigateToModelDirectory.Name = "navigateToModelDirectory";
            this.navigateToModelDirectory.Size = new System.Drawing.Size(199, 22);
            this.navigateToModelDirectory.Text = "Open model directory";
            this.navigateToModelDirectory.Click += new System.EventHandler(this.navigateToModelDirectory_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(177, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(110, 23);
            this.cancelButton.TabIndex = 22;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(90, 3);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(81, 23);
            this.okButton.TabIndex = 23;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.applyButton.Location = new System.Drawing.Point(3, 3);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(81, 23);
            this.applyButton.TabIndex = 24;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // trainButton
            // 
            this.trainButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.trainButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.trainButton.Location = new System.Drawing.Point(532, 4);
            this.trainButton.Name = "trainButton";
            this.trainButton.Size = new System.Drawing.Size(81, 25);
            this.trainButton.TabIndex = 25;
            this.trainButton.Text = "Train";
            this.trainButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.trainButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.trainButton.UseVisualStyleBackColor = true;
            this.trainButton.Click += new System.EventHandler(this.trainButton_Click);
            // 
            // serviceStatusPanel
            // 
            this.serviceStatusPanel.AutoSize = true;
            this.serviceStatusPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.serviceStatusPanel.Controls.Add(this.serviceStatusLabel);
            this.serviceStatusPanel.Controls.Add(this.startServiceLabel);
            this.serviceStatusPanel.Location = new System.Drawing.Point(62, 10);
            this.serviceStatusPanel.Name = "serviceStatusPanel";
            this.serviceStatusPanel.Size = new System.Drawing.Size(162, 13);
            this.serviceStatusPanel.TabIndex = 29;
            // 
            // serviceStatusLabel
            // 
            this.serviceStatusLabel.AutoSize = true;
            this.serviceStatusLabel.ForeColor = System.Drawing.Color.Black;
            this.serviceStatusLabel.Location = new System.Drawing.Point(3, 0);
            this.serviceStatusLabel.Name = "serviceStatusLabel";
            this.serviceStatusLabel.Size = new System.Drawing.Size(84, 13);
            this.serviceStatusLabel.TabIndex = 30;
            this.serviceStatusLabel.Text = "Service is offline";
            this.serviceStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // startServiceLabel
            // 
            this.startServiceLabel.AutoSize = true;
            this.startServiceLabel.Location = new System.Drawing.Point(93, 0);
            this.startServiceLabel.Name = "startServiceLabel";
            this.startServiceLabel.Size = new System.Drawing.Size(66, 13);
            this.startServiceLabel.TabIndex = 31;
            this.startServiceLabel.TabStop = true;
            this.startServiceLabel.Text = "Start service";
            this.startServiceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.startServiceLabel.Visible = false;
            this.startServiceLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.startServerLabel_LinkClicked);
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonsPanel.AutoSize = true;
            this.buttonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonsPanel.Controls.Add(this.applyButton);
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Location = new System.Drawing.Point(705, 3);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(290, 29);
            this.buttonsPanel.TabIndex = 29;
            // 
            // resumeButton
            // 
            this.resumeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.resumeButton.Enabled = false;
            this.resumeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.resumeButton.Location = new System.Drawing.Point(618, 4);
            this.resumeButton.Name = "resumeButton";
            this.resumeButton.Size = new System.Drawing.Size(81, 25);
            this.resumeButton.TabIndex = 40;
            this.resumeButton.Text = "Resume";
            this.resumeButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.resumeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.resumeButton.UseVisualStyleBackColor = true;
            this.resumeButton.Click += new System.EventHandler(this.resumeTraining_Click);
            // 
            // propertiesWrapperPanel
            // 
            this.propertiesWrapperPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.propertiesWrapperPanel.Controls.Add(this.modelProperties);
            this.propertiesWrapperPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesWrapperPanel.Location = new System.Drawing.Point(0, 24);
            this.propertiesWrapperPanel.Name = "propertiesWrapperPanel";
            this.propertiesWrapperPanel.Size = new System.Drawing.Size(290, 296);
            this.propertiesWrapperPanel.TabIndex = 30;
            // 
            // modelManagerControl
            // 
            this.modelManagerControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.modelManagerControl.Location = new System.Drawing.Point(0, 0);
            this.modelManagerControl.Name = "modelManagerControl";
            this.modelManagerControl.Size = new System.Drawing.Size(290, 50);
            this.modelManagerControl.TabIndex = 30;
            // 
            // modelManagementPanel
            // 
            this.modelManagementPanel.AutoSize = true;
            this.modelManagementPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.modelManagementPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.modelManagementPanel.Controls.Add(this.modelManagerControl);
            this.modelManagementPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.modelManagementPanel.Location = new System.Drawing.Point(0, 24);
            this.modelManagementPanel.Name = "modelManagementPanel";
            this.modelManagementPanel.Size = new System.Drawing.Size(290, 17);
            this.modelManagementPanel.TabIndex = 30;
            // 
            // parametersLabel
            // 
            this.parametersLabel.AutoSize = true;
            this.parametersLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.parametersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.parametersLabel.Location = new System.Drawing.Point(0, 0);
            this.parametersLabel.Name = "parametersLabel";
            this.parametersLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 5);
            this.parametersLabel.Size = new System.Drawing.Size(132, 24);
            this.parametersLabel.TabIndex = 31;
            this.parametersLabel.Text = "Training parameters:";
            // 
            // rightSplitContainerPanel
            // 
            this.rightSplitContainerPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.rightSplitContainerPanel.Location = new System.Drawing.Point(0, 0);
            this.rightSplitContainerPanel.Controls.Add(this.rightSplitContainer);
            this.rightSplitContainerPanel.Controls.Add(this.modelManagementPanel);
            this.rightSplitContainerPanel.Name = "rightSplitContainerPanel";
            this.rightSplitContainerPanel.Size = new System.Drawing.Size(290, 656);
            // 
            // rightSplitContainer
            // 
            this.rightSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.rightSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.rightSplitContainer.Name = "rightSplitContainer";
            this.rightSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // rightSplitContainer.Panel1
            // 
            this.rightSplitContainer.Panel1.Controls.Add(this.elementsPresenterControl);
            this.rightSplitContainer.Panel1.Controls.Add(this.toolStrip1);
            // 
            // rightSplitContainer.Panel2
            // 
            this.rightSplitContainer.Panel2.Controls.Add(this.propertiesWrapperPanel);
            this.rightSplitContainer.Panel2.Controls.Add(this.parametersLabel);
            this.rightSplitContainer.Size = new System.Drawing.Size(290, 656);
            this.rightSplitContainer.SplitterDistance = 332;
            this.rightSplitContainer.TabIndex = 33;
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.imagesLabel});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(290, 40);
            this.toolStrip1.TabIndex = 33;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // imagesLabel
            // 
            this.imagesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.imagesLabel.Name = "imagesLabel";
            this.imagesLabel.Size = new System.Drawing.Size(53, 37);
            this.imagesLabel.Text = "Images";
            // 
            // showModelDetailsLink
            // 
            this.showModelDetailsLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.showModelDetailsLink.AutoSize = true;
            this.showModelDetailsLink.Location = new System.Drawing.Point(295, 13);
            this.showModelDetailsLink.Name = "showModelDetailsLink";
            this.showModelDetailsLink.Size = new System.Drawing.Size(107, 13);
            this.showModelDetailsLink.TabIndex = 39;
            this.showModelDetailsLink.TabStop = true;
            this.showModelDetailsLink.Text = "Show model details...";
            this.showModelDetailsLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.showModelDetailsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.showModelDetailsLink_LinkClicked);
            // 
            // editorPanel
            // 
            this.editorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editorPanel.Controls.Add(this.samplesEditorPanel);
            this.editorPanel.Controls.Add(this.topPanel);
            this.editorPanel.Location = new System.Drawing.Point(292, 0);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new System.Drawing.Size(700, 656);
            this.editorPanel.TabIndex = 37;
            // 
            // samplesEditorPanel
            // 
            this.samplesEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.samplesEditorPanel.Location = new System.Drawing.Point(0, 0);
            this.samplesEditorPanel.Margin = new System.Windows.Forms.Padding(4);
            this.samplesEditorPanel.Name = "samplesEditorPanel";
            this.samplesEditorPanel.Size = new System.Drawing.Size(700, 622);
            this.samplesEditorPanel.TabIndex = 17;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.showModelDetailsLink);
            this.topPanel.Controls.Add(this.changeLocation);
            this.topPanel.Controls.Add(this.modelPathLabel);
            this.topPanel.Controls.Add(this.modelPathTextBox);
            this.topPanel.Controls.Add(this.trainButton);
            this.topPanel.Controls.Add(this.resumeButton);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.topPanel.Location = new System.Drawing.Point(0, 622);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(700, 34);
            this.topPanel.TabIndex = 0;
            // 
            // changeLocation
            // 
            this.changeLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.changeLocation.BackgroundImage = Properties.Resources.open_32;
            this.changeLocation.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.changeLocation.Location = new System.Drawing.Point(263, 8);
            this.changeLocation.Name = "changeLocation";
            this.changeLocation.Size = new System.Drawing.Size(22, 22);
            this.changeLocation.TabIndex = 44;
            this.changeLocation.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.changeLocation.UseVisualStyleBackColor = true;
            this.changeLocation.Click += new System.EventHandler(this.ChangeLocation_Click);
            // 
            // modelPathLabel
            // 
            this.modelPathLabel.AutoSize = true;
            this.modelPathLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.modelPathLabel.Location = new System.Drawing.Point(4, 11);
            this.modelPathLabel.Name = "modelPath";
            this.modelPathLabel.Size = new System.Drawing.Size(94, 16);
            this.modelPathLabel.TabIndex = 42;
            this.modelPathLabel.Text = "Path:";
            // 
            // modelPathTextBox
            // 
            this.modelPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.modelPathTextBox.AutoSize = false;
            this.modelPathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.modelPathTextBox.ContextMenuStrip = this.contextMenu;
            this.modelPathTextBox.Location = new System.Drawing.Point(70, 9);
            this.modelPathTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.modelPathTextBox.Name = "modelPathTextBox";
            this.modelPathTextBox.Size = new System.Drawing.Size(192, 20);
            this.modelPathTextBox.TabIndex = 41;
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.rightSplitContainerPanel);
            this.mainPanel.Controls.Add(this.editorPanel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(999, 695);
            this.mainPanel.TabIndex = 1;
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomPanel.Controls.Add(this.serviceStatusImage);
            this.bottomPanel.Controls.Add(this.serviceStatusPanel);
            this.bottomPanel.Controls.Add(this.helpIcon);
            this.bottomPanel.Controls.Add(this.buttonsPanel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 659);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(999, 36);
            this.bottomPanel.TabIndex = 40;
            // 
            // serviceStatusImage
            // 
            this.serviceStatusImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.serviceStatusImage.BackgroundImage = Properties.Resources.help_16px;
            this.serviceStatusImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.serviceStatusImage.Image = Properties.Resources.statusMissing;
            this.serviceStatusImage.Location = new System.Drawing.Point(37, 6);
            this.serviceStatusImage.Margin = new System.Windows.Forms.Padding(2);
            this.serviceStatusImage.Name = "serviceStatusImage";
            this.serviceStatusImage.Size = new System.Drawing.Size(16, 16);
            this.serviceStatusImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.serviceStatusImage.TabIndex = 29;
            this.serviceStatusImage.TabStop = false;
            // 
            // helpIcon
            // 
            this.helpIcon.BackgroundImage = Properties.Resources.help_16px;
            this.helpIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.helpIcon.Location = new System.Drawing.Point(6, 5);
            this.helpIcon.Margin = new System.Windows.Forms.Padding(2);
            this.helpIcon.Name = "helpIcon";
            this.helpIcon.Size = new System.Drawing.Size(16, 16);
            this.helpIcon.TabIndex = 28;
            this.helpIcon.TabStop = false;
            this.helpIcon.Click += new System.EventHandler(this.helpIcon_Click);
            // 
            // elementsPresenterControl
            // 
            this.elementsPresenterControl.AllowDrop = true;
            this.elementsPresenterControl.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.elementsPresenterControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.elementsPresenterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementsPresenterControl.Location = new System.Drawing.Point(0, 40);
            this.elementsPresenterControl.Name = "elementsPresenterControl";
            this.elementsPresenterControl.Size = new System.Drawing.Size(290, 292);
            this.elementsPresenterControl.TabIndex = 18;
            // 
            // modelProperties
            // 
            this.modelProperties.AllowDrop = true;
            this.modelProperties.BackColor = System.Drawing.SystemColors.Window;
            this.modelProperties.ContextHelpVisible = true;
            this.modelProperties.DisabledHeaderMenu = true;
            this.modelProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.modelProperties.DrawBorder = true;
            this.modelProperties.HelpButtonVisible = false;
            this.modelProperties.Location = new System.Drawing.Point(0, 0);
            this.modelProperties.Name = "modelProperties";
            this.modelProperties.SimpleTooltips = false;
            this.modelProperties.Size = new System.Drawing.Size(288, 294);
            this.modelProperties.TabIndex = 25;
            this.modelProperties.Text = "serializingPropertiesControl1";
            // 
            // DeepLearningForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(999, 695);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.mainPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(600, 350);
            this.Name = "DeepLearningForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Deep Learning Editor";
            this.Load += new System.EventHandler(this.DeepLearningForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeepLearningForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DeepLearningForm_FormClosed);
            this.contextMenu.ResumeLayout(false);
            this.serviceStatusPanel.ResumeLayout(false);
            this.serviceStatusPanel.PerformLayout();
            this.buttonsPanel.ResumeLayout(false);
            this.buttonsPanel.PerformLayout();
            this.propertiesWrapperPanel.ResumeLayout(false);
            this.modelManagementPanel.ResumeLayout(false);
            this.elementsPresenterControl.ResumeLayout(false);
            this.elementsPresenterControl.PerformLayout();
            this.rightSplitContainer.Panel1.ResumeLayout(false);
            this.rightSplitContainer.Panel1.PerformLayout();
            this.rightSplitContainer.Panel2.ResumeLayout(false);
            this.rightSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rightSplitContainer)).EndInit();
            this.rightSplitContainer.ResumeLayout(false);
            this.rightSplitContainerPanel.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.editorPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serviceStatusImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
