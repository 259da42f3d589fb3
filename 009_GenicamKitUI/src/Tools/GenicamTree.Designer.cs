namespace GenicamKit.UI.Tools
{
    partial class GenicamTree
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer treeSplitContainer;
        private System.Windows.Forms.TreeView treeSettings;
        private System.Windows.Forms.Panel panelItemProperties;
        private System.Windows.Forms.Label labelItemName;
        private System.Windows.Forms.GroupBox groupDescription;
        private System.Windows.Forms.TextBox textDescription;
        private System.Windows.Forms.ImageList treeImages;
        private System.Windows.Forms.Panel panelProperties;
        private System.Windows.Forms.ComboBox comboVisiblity;
        private System.Windows.Forms.TabControl tabItemTools;
        private System.Windows.Forms.TabPage tabPageEdit;
        private System.Windows.Forms.TabPage tabPageSelect;
        private System.Windows.Forms.TextBox txParameterSelectionInfo;
        private System.Windows.Forms.Button btSelectParameter;
        private System.Windows.Forms.Button buttonFind;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label lbVisiblity;
        private System.Windows.Forms.Button btClose;
        private System.ComponentModel.ComponentResourceManager resources;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.resources = new System.ComponentModel.ComponentResourceManager(typeof(GenicamTree));
            this.lbVisiblity = new System.Windows.Forms.Label();
            this.comboVisiblity = new System.Windows.Forms.ComboBox();
            this.treeSplitContainer = new System.Windows.Forms.SplitContainer();
            this.buttonFind = new System.Windows.Forms.Button();
            this.treeSettings = new System.Windows.Forms.TreeView();
            this.treeImages = new System.Windows.Forms.ImageList(this.components);
            this.panelItemProperties = new System.Windows.Forms.Panel();
            this.tabItemTools = new System.Windows.Forms.TabControl();
            this.tabPageEdit = new System.Windows.Forms.TabPage();
            this.panelProperties = new System.Windows.Forms.Panel();
            this.tabPageSelect = new System.Windows.Forms.TabPage();
            this.txParameterSelectionInfo = new System.Windows.Forms.TextBox();
            this.groupDescription = new System.Windows.Forms.GroupBox();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.labelItemName = new System.Windows.Forms.Label();
            this.btSelectParameter = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.treeSplitContainer)).BeginInit();
            this.treeSplitContainer.Panel1.SuspendLayout();
            this.treeSplitContainer.Panel2.SuspendLayout();
            this.treeSplitContainer.SuspendLayout();
            this.panelItemProperties.SuspendLayout();
            this.tabItemTools.SuspendLayout();
            this.tabPageEdit.SuspendLayout();
            this.tabPageSelect.SuspendLayout();
            this.groupDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbVisiblity
            // 
            this.lbVisiblity.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbVisiblity.AutoSize = true;
            this.lbVisiblity.Location = new System.Drawing.Point(5, 513);
            this.lbVisiblity.Name = "lbVisiblity";
            this.lbVisiblity.Size = new System.Drawing.Size(14, 13);
            this.lbVisiblity.TabIndex = 1;
            this.lbVisiblity.Text = "#";
            // 
            // comboVisiblity
            // 
            this.comboVisiblity.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboVisiblity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVisiblity.FormattingEnabled = true;
            this.comboVisiblity.Location = new System.Drawing.Point(25, 510);
            this.comboVisiblity.Name = "comboVisiblity";
            this.comboVisiblity.Size = new System.Drawing.Size(193, 21);
            this.comboVisiblity.TabIndex = 2;
            this.comboVisiblity.SelectedIndexChanged += new System.EventHandler(this.comboVisiblity_SelectedIndexChanged);
            // 
            // treeSplitContainer
            // 
            this.treeSplitContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.treeSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.treeSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.treeSplitContainer.Name = "treeSplitContainer";
            this.treeSplitContainer.Panel1.Controls.Add(this.buttonFind);
            this.treeSplitContainer.Panel1.Controls.Add(this.comboVisiblity);
            this.treeSplitContainer.Panel1.Controls.Add(this.lbVisiblity);
            this.treeSplitContainer.Panel1.Controls.Add(this.treeSettings);
            this.treeSplitContainer.Panel1MinSize = 160;
            this.treeSplitContainer.Panel2.Controls.Add(this.panelItemProperties);
            this.treeSplitContainer.Size = new System.Drawing.Size(599, 538);
            this.treeSplitContainer.SplitterDistance = 269;
            this.treeSplitContainer.TabIndex = 0;
            // 
            // buttonFind
            // 
            this.buttonFind.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonFind.Location = new System.Drawing.Point(224, 509);
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Size = new System.Drawing.Size(42, 23);
            this.buttonFind.TabIndex = 3;
            this.buttonFind.UseVisualStyleBackColor = true;
            this.buttonFind.Click += new System.EventHandler(this.FindRequest);
            // 
            // treeSettings
            // 
            this.treeSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.treeSettings.FullRowSelect = true;
            this.treeSettings.HideSelection = false;
            this.treeSettings.ImageIndex = 0;
            this.treeSettings.ImageList = this.treeImages;
            this.treeSettings.ItemHeight = 18;
            this.treeSettings.Location = new System.Drawing.Point(3, 3);
            this.treeSettings.Name = "treeSettings";
            this.treeSettings.SelectedImageIndex = 0;
            this.treeSettings.Size = new System.Drawing.Size(263, 501);
            this.treeSettings.TabIndex = 0;
            this.treeSettings.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeSettings_AfterSelect);
            this.treeSettings.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeSettings_KeyDown);
            this.treeSettings.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeSettings_MouseClick);
            this.treeSettings.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeSettings_DoubleClick);
            // 
            // treeImages
            // 
            this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(this.resources.GetObject("treeImages.ImageStream")));
            this.treeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.treeImages.Images.SetKeyName(0, "category.png");
            this.treeImages.Images.SetKeyName(1, "command.png");
            this.treeImages.Images.SetKeyName(2, "object1.png");
            this.treeImages.Images.SetKeyName(3, "object2.png");
            this.treeImages.Images.SetKeyName(4, "object3.png");
            // 
            // panelItemProperties
            // 
            this.panelItemProperties.Controls.Add(this.tabItemTools);
            this.panelItemProperties.Controls.Add(this.groupDescription);
            this.panelItemProperties.Controls.Add(this.labelItemName);
            this.panelItemProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelItemProperties.Location = new System.Drawing.Point(0, 0);
            this.panelItemProperties.MinimumSize = new System.Drawing.Size(180, 0);
            this.panelItemProperties.Name = "panelItemProperties";
            this.panelItemProperties.Size = new System.Drawing.Size(326, 538);
            this.panelItemProperties.TabIndex = 0;
            this.panelItemProperties.Visible = false;
            // 
            // tabItemTools
            // 
            this.tabItemTools.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabItemTools.Controls.Add(this.tabPageEdit);
            this.tabItemTools.Controls.Add(this.tabPageSelect);
            this.tabItemTools.Location = new System.Drawing.Point(6, 130);
            this.tabItemTools.Name = "tabItemTools";
            this.tabItemTools.SelectedIndex = 0;
            this.tabItemTools.Size = new System.Drawing.Size(308, 401);
            this.tabItemTools.TabIndex = 2;
            // 
            // tabPageEdit
            // 
            this.tabPageEdit.Controls.Add(this.panelProperties);
            this.tabPageEdit.Location = new System.Drawing.Point(4, 22);
            this.tabPageEdit.Name = "tabPageEdit";
            this.tabPageEdit.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEdit.Size = new System.Drawing.Size(300, 375);
            this.tabPageEdit.TabIndex = 0;
            this.tabPageEdit.Text = "#";
            this.tabPageEdit.UseVisualStyleBackColor = true;
            // 
            // panelProperties
            // 
            this.panelProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelProperties.AutoScroll = true;
            this.panelProperties.Location = new System.Drawing.Point(6, 6);
            this.panelProperties.Name = "panelProperties";
            this.panelProperties.Size = new System.Drawing.Size(291, 363);
            this.panelProperties.TabIndex = 0;
            // 
            // tabPageSelect
            // 
            this.tabPageSelect.Controls.Add(this.txParameterSelectionInfo);
            this.tabPageSelect.Location = new System.Drawing.Point(4, 22);
            this.tabPageSelect.Name = "tabPageSelect";
            this.tabPageSelect.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSelect.Size = new System.Drawing.Size(325, 418);
            this.tabPageSelect.TabIndex = 1;
            this.tabPageSelect.Text = "#";
            this.tabPageSelect.UseVisualStyleBackColor = true;
            // 
            // txParameterSelectionInfo
            // 
            this.txParameterSelectionInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txParameterSelectionInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txParameterSelectionInfo.Location = new System.Drawing.Point(12, 11);
            this.txParameterSelectionInfo.Multiline = true;
            this.txParameterSelectionInfo.Name = "txParameterSelectionInfo";
            this.txParameterSelectionInfo.ReadOnly = true;
            this.txParameterSelectionInfo.Size = new System.Drawing.Size(301, 392);
            this.txParameterSelectionInfo.TabIndex = 0;
            this.txParameterSelectionInfo.WordWrap = false;
            // 
            // groupDescription
            // 
            this.groupDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupDescription.Controls.Add(this.textDescription);
            this.groupDescription.Location = new System.Drawing.Point(6, 31);
            this.groupDescription.Name = "groupDescription";
            this.groupDescription.Size = new System.Drawing.Size(308, 93);
            this.groupDescription.TabIndex = 1;
            this.groupDescription.TabStop = false;
            // 
            // textDescription
            // 
            this.textDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textDescription.Location = new System.Drawing.Point(6, 19);
            this.textDescription.Multiline = true;
            this.textDescription.Name = "textDescription";
            this.textDescription.ReadOnly = true;
            this.textDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textDescription.Size = new System.Drawing.Size(296, 68);
            this.textDescription.TabIndex = 0;
            // 
            // labelItemName
            // 
            this.labelItemName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelItemName.Location = new System.Drawing.Point(3, 9);
            this.labelItemName.Name = "labelItemName";
            this.labelItemName.Size = new System.Drawing.Size(320, 19);
            this.labelItemName.TabIndex = 0;
            this.labelItemName.Text = "#name";
            this.labelItemName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btSelectParameter
            // 
            this.btSelectParameter.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btSelectParameter.Enabled = false;
            this.btSelectParameter.Location = new System.Drawing.Point(361, 544);
            this.btSelectParameter.Name = "btSelectParameter";
            this.btSelectParameter.Size = new System.Drawing.Size(110, 26);
            this.btSelectParameter.TabIndex = 1;
            this.btSelectParameter.Text = "#";
            this.btSelectParameter.UseVisualStyleBackColor = true;
            this.btSelectParameter.Visible = false;
            this.btSelectParameter.Click += new System.EventHandler(this.btSelectParameter_Click);
            // 
            // btClose
            // 
            this.btClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btClose.Location = new System.Drawing.Point(477, 544);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(110, 26);
            this.btClose.TabIndex = 2;
            this.btClose.Text = "#";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // GenicamTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(599, 582);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.treeSplitContainer);
            this.Controls.Add(this.btSelectParameter);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "GenicamTree";
            this.ShowIcon = false;
            this.Text = "#";
            this.treeSplitContainer.Panel1.ResumeLayout(false);
            this.treeSplitContainer.Panel1.PerformLayout();
            this.treeSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeSplitContainer)).EndInit();
            this.treeSplitContainer.ResumeLayout(false);
            this.panelItemProperties.ResumeLayout(false);
            this.tabItemTools.ResumeLayout(false);
            this.tabPageEdit.ResumeLayout(false);
            this.tabPageSelect.ResumeLayout(false);
            this.tabPageSelect.PerformLayout();
            this.groupDescription.ResumeLayout(false);
            this.groupDescription.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
