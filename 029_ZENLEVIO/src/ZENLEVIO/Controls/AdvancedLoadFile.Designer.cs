namespace ZENLEVIO.Controls
{
    partial class AdvancedLoadFile
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button absolutizeButton;
        private System.Windows.Forms.Button relativizeButton;
        private System.Windows.Forms.Label pathLabel;
        private LoadFile loadFileControl;
        private System.Windows.Forms.FlowLayoutPanel bottomFlowLayoutPanel;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.absolutizeButton = new System.Windows.Forms.Button();
            this.relativizeButton = new System.Windows.Forms.Button();
            this.pathLabel = new System.Windows.Forms.Label();
            this.bottomFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.loadFileControl = new LoadFile();
            this.bottomFlowLayoutPanel.SuspendLayout();
            this.loadFileControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // absolutizeButton
            // 
            this.absolutizeButton.AutoSize = true;
            this.absolutizeButton.Location = new System.Drawing.Point(92, 1);
            this.absolutizeButton.Name = "absolutizeButton";
            this.absolutizeButton.Size = new System.Drawing.Size(65, 23);
            this.absolutizeButton.TabIndex = 3;
            this.absolutizeButton.Text = "Absolute";
            this.absolutizeButton.UseVisualStyleBackColor = true;
            this.absolutizeButton.Click += new System.EventHandler(this.absolutizeButton_Click);
            // 
            // relativizeButton
            // 
            this.relativizeButton.AutoSize = true;
            this.relativizeButton.Location = new System.Drawing.Point(163, 1);
            this.relativizeButton.Name = "relativizeButton";
            this.relativizeButton.Size = new System.Drawing.Size(65, 23);
            this.relativizeButton.TabIndex = 4;
            this.relativizeButton.Text = "Relative";
            this.relativizeButton.UseVisualStyleBackColor = true;
            this.relativizeButton.Click += new System.EventHandler(this.relativizeButton_Click);
            // 
            // pathLabel
            // 
            this.pathLabel.AutoSize = true;
            this.pathLabel.Location = new System.Drawing.Point(3, 8);
            this.pathLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.Size = new System.Drawing.Size(83, 13);
            this.pathLabel.TabIndex = 7;
            this.pathLabel.Text = "Convert path to:";
            // 
            // bottomFlowLayoutPanel
            // 
            this.bottomFlowLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.bottomFlowLayoutPanel.Controls.Add(this.pathLabel);
            this.bottomFlowLayoutPanel.Controls.Add(this.absolutizeButton);
            this.bottomFlowLayoutPanel.Controls.Add(this.relativizeButton);
            this.bottomFlowLayoutPanel.Location = new System.Drawing.Point(0, 25);
            this.bottomFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.bottomFlowLayoutPanel.Name = "bottomFlowLayoutPanel";
            this.bottomFlowLayoutPanel.Size = new System.Drawing.Size(440, 30);
            this.bottomFlowLayoutPanel.TabIndex = 1;
            // 
            // loadFileControl
            // 
            this.loadFileControl.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.loadFileControl.BackColor = System.Drawing.Color.Transparent;
            this.loadFileControl.BrowseButtonEnabled = true;
            this.loadFileControl.BrowseDialogDescription = "";
            this.loadFileControl.FileName = "";
            this.loadFileControl.Filter = "";
            this.loadFileControl.LoaderMode = LoadFile.Mode.FileMode;
            this.loadFileControl.Location = new System.Drawing.Point(0, 0);
            this.loadFileControl.Name = "loadFileControl";
            this.loadFileControl.ReadOnly = false;
            this.loadFileControl.Size = new System.Drawing.Size(439, 25);
            this.loadFileControl.TabIndex = 0;
            // 
            // AdvancedLoadFile
            // 
            this.Controls.Add(this.bottomFlowLayoutPanel);
            this.Controls.Add(this.loadFileControl);
            this.Name = "AdvancedLoadFile";
            this.Size = new System.Drawing.Size(439, 55);
            this.bottomFlowLayoutPanel.ResumeLayout(false);
            this.loadFileControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
