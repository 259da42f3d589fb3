namespace TallaRo.Data.Dialogs
{
    partial class PluginDialogEditRegions
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			this.infoMessage = new InfoMessage();
            this.backgroundSelectorHolder = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.referenceImageLabel = new System.Windows.Forms.Label();
            this.backgroundSelector = new BackgroundSelector();
			this.infoHolder = new System.Windows.Forms.Panel();
			this.regionEditorControl = new TallaRo.Data.Dialogs.RegionEditor.RegionEditorControl();
            this.coordinateSystemPanel = new System.Windows.Forms.Panel();
			this.coordinateSystemComboBox = new TallaRo.Controls.CoordinateSystemSelector();
            this.coordinateSystemLabel = new System.Windows.Forms.Label();
            this.backgroundSelectorHolder.SuspendLayout();
			this.infoHolder.SuspendLayout();
            this.panel1.SuspendLayout();
            this.coordinateSystemPanel.SuspendLayout();
            this.SuspendLayout();
			// 
			// backgroundSelectorHolder
			// 
			this.backgroundSelectorHolder.Controls.Add(this.panel1);
			this.backgroundSelectorHolder.Controls.Add(this.coordinateSystemPanel);
			this.backgroundSelectorHolder.Dock = System.Windows.Forms.DockStyle.Top;
			this.backgroundSelectorHolder.Location = new System.Drawing.Point(0, 0);
			this.backgroundSelectorHolder.Name = "backgroundSelectorHolder";
			this.backgroundSelectorHolder.Padding = new System.Windows.Forms.Padding(5);
			this.backgroundSelectorHolder.Size = new System.Drawing.Size(880, 102);
			this.backgroundSelectorHolder.TabIndex = 0;
			// 
			// backgroundSelector
			// 
			this.backgroundSelector.BackColor = System.Drawing.SystemColors.Window;
			this.backgroundSelector.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.backgroundSelector.Location = new System.Drawing.Point(3, 19);
			this.backgroundSelector.Name = "backgroundSelector";
			this.backgroundSelector.Size = new System.Drawing.Size(516, 70);
			this.backgroundSelector.TabIndex = 7;
			this.backgroundSelector.Text = "backgroundSelector1";
			this.backgroundSelector.SelectedBackgroundChanged += new System.EventHandler(this.backgroundSelector_SelectedBackgroundChanged);
			//  coordinateSystemPanel
			// 
			this.coordinateSystemPanel.Controls.Add(this.coordinateSystemComboBox);
			this.coordinateSystemPanel.Controls.Add(this.coordinateSystemLabel);
            this.coordinateSystemPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.coordinateSystemPanel.Enabled = false;
            this.coordinateSystemPanel.Location = new System.Drawing.Point(527, 5);
            this.coordinateSystemPanel.Name = "coordinateSystemPanel";
            this.coordinateSystemPanel.Padding = new System.Windows.Forms.Padding(3);
            this.coordinateSystemPanel.Size = new System.Drawing.Size(348, 92);
            this.coordinateSystemPanel.TabIndex = 11;
            this.coordinateSystemPanel.Visible = false;
			// 
			// coordinateSystemComboBox
			// 
			this.coordinateSystemComboBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.coordinateSystemComboBox.Font = new System.Drawing.Font("Tahoma", 7.25F, System.Drawing.FontStyle.Bold);
			this.coordinateSystemComboBox.Location = new System.Drawing.Point(3, 19);
			this.coordinateSystemComboBox.MinimumSize = new System.Drawing.Size(200, 0);
			this.coordinateSystemComboBox.Name = "coordinateSystemComboBox";
			this.coordinateSystemComboBox.SelectedItem = null;
			this.coordinateSystemComboBox.SelectedSystem = null;
			this.coordinateSystemComboBox.Size = new System.Drawing.Size(342, 70);
			this.coordinateSystemComboBox.TabIndex = 0;
            // 
            // coordinateSystemLabel
            // 
            this.coordinateSystemLabel.AutoSize = true;
			this.coordinateSystemLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.coordinateSystemLabel.Location = new System.Drawing.Point(3, 3);
            this.coordinateSystemLabel.Name = "coordinateSystemLabel";
            this.coordinateSystemLabel.Size = new System.Drawing.Size(96, 13);
            this.coordinateSystemLabel.TabIndex = 0;
            this.coordinateSystemLabel.Text = "Coordinate system:";
			// 
			// infoMessage
			// 
			this.infoMessage.AutoScroll = true;
			this.infoMessage.AutoSize = true;
			this.infoMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoMessage.Name = "infoMessage";
			this.infoMessage.Size = new System.Drawing.Size(996, 21);
			this.infoMessage.TabIndex = 0;        
			// 
			// infoHolder
			// 
			this.infoHolder.Dock = System.Windows.Forms.DockStyle.Top;
			this.infoHolder.Location = new System.Drawing.Point(4, 4);
			this.infoHolder.Name = "infoHolder";
			this.infoHolder.AutoSize = true;
			this.infoHolder.Tag = "XC";
			this.infoHolder.Visible = false;
			this.infoHolder.Controls.Add(this.infoMessage);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.referenceImageLabel);
            this.panel1.Controls.Add(this.backgroundSelector);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3);
            this.panel1.Size = new System.Drawing.Size(522, 92);
            this.panel1.TabIndex = 10;
            // 
            // referenceImageLabel
            // 
            this.referenceImageLabel.AutoSize = true;
            this.referenceImageLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.referenceImageLabel.Location = new System.Drawing.Point(3, 3);
            this.referenceImageLabel.Name = "referenceImageLabel";
            this.referenceImageLabel.Size = new System.Drawing.Size(91, 13);
            this.referenceImageLabel.TabIndex = 8;
            this.referenceImageLabel.Text = "Reference image:";
			// 
			// regionEditorControl
			// 
			this.regionEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.regionEditorControl.Name = "regionEditorControl";
			this.regionEditorControl.AutoSize = true;

			// 
			// PluginDialogEditRegions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.regionEditorControl);
			this.Controls.Add(this.infoHolder);
			this.Controls.Add(this.backgroundSelectorHolder);
			this.MinimumSize = new System.Drawing.Size(830, 690);
			this.Name = "PluginDialogEditRegions";
			this.Size = new System.Drawing.Size(840, 690);
			this.infoHolder.ResumeLayout(false);
            this.infoHolder.PerformLayout();
            this.backgroundSelectorHolder.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.coordinateSystemPanel.ResumeLayout(false);
            this.coordinateSystemPanel.PerformLayout();
			this.ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.Panel infoHolder;
		private System.Windows.Forms.Panel backgroundSelectorHolder;
		protected BackgroundSelector backgroundSelector;
		private InfoMessage infoMessage;
		protected RegionEditor.RegionEditorControl regionEditorControl;
        private System.Windows.Forms.Panel coordinateSystemPanel;
        private System.Windows.Forms.Label coordinateSystemLabel;
        private TallaRo.Controls.CoordinateSystemSelector coordinateSystemComboBox;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label referenceImageLabel;
    }
}
