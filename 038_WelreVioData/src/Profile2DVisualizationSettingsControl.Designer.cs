#pragma warning disable 1591

namespace WelreVio.Data
{
	partial class Profile2DVisualizationSettingsControl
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
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelChannel = new System.Windows.Forms.Label();
            this.panelColors = new System.Windows.Forms.Panel();
            this.radioButtonColorPredefined = new System.Windows.Forms.RadioButton();
            this.radioButtonColorFromImage = new System.Windows.Forms.RadioButton();
            this.comboBoxChannel = new System.Windows.Forms.ComboBox();
            this.labelTransparency = new System.Windows.Forms.Label();
            this.checkBoxUseNagatedImage = new System.Windows.Forms.CheckBox();
            this.trackBarRotation = new System.Windows.Forms.TrackBar();
            this.labelRotation = new System.Windows.Forms.Label();
            this.trackBarTransparency = new System.Windows.Forms.TrackBar();
            this.panelColors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).BeginInit();
            this.SuspendLayout();
            // 
            // labelChannel
            // 
            this.labelChannel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelChannel.AutoSize = true;
            this.labelChannel.Location = new System.Drawing.Point(547, 38);
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.Size = new System.Drawing.Size(49, 13);
            this.labelChannel.TabIndex = 29;
            this.labelChannel.Text = "Channel:";
            // 
            // panelColors
            // 
            this.panelColors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelColors.Controls.Add(this.radioButtonColorPredefined);
            this.panelColors.Controls.Add(this.radioButtonColorFromImage);
            this.panelColors.Location = new System.Drawing.Point(3, 33);
            this.panelColors.Name = "panelColors";
            this.panelColors.Size = new System.Drawing.Size(255, 23);
            this.panelColors.TabIndex = 4;
            // 
            // radioButtonColorPredefined
            // 
            this.radioButtonColorPredefined.AutoSize = true;
            this.radioButtonColorPredefined.Checked = true;
            this.radioButtonColorPredefined.Location = new System.Drawing.Point(3, 3);
            this.radioButtonColorPredefined.Name = "radioButtonColorPredefined";
            this.radioButtonColorPredefined.Size = new System.Drawing.Size(107, 17);
            this.radioButtonColorPredefined.TabIndex = 0;
            this.radioButtonColorPredefined.TabStop = true;
            this.radioButtonColorPredefined.Text = "Predefined colors";
            this.radioButtonColorPredefined.UseVisualStyleBackColor = true;
            // 
            // radioButtonColorFromImage
            // 
            this.radioButtonColorFromImage.AutoSize = true;
            this.radioButtonColorFromImage.Location = new System.Drawing.Point(134, 3);
            this.radioButtonColorFromImage.Name = "radioButtonColorFromImage";
            this.radioButtonColorFromImage.Size = new System.Drawing.Size(108, 17);
            this.radioButtonColorFromImage.TabIndex = 1;
            this.radioButtonColorFromImage.Text = "Colors from image";
            this.radioButtonColorFromImage.UseVisualStyleBackColor = true;
            this.radioButtonColorFromImage.CheckedChanged += new System.EventHandler(this.radioButtonColorFromImage_CheckedChanged);
            // 
            // comboBoxChannel
            // 
            this.comboBoxChannel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxChannel.FormattingEnabled = true;
            this.comboBoxChannel.ItemHeight = 13;
            this.comboBoxChannel.Location = new System.Drawing.Point(639, 35);
            this.comboBoxChannel.Name = "comboBoxChannel";
            this.comboBoxChannel.Size = new System.Drawing.Size(138, 21);
            this.comboBoxChannel.TabIndex = 30;
            this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
            // 
            // labelTransparency
            // 
            this.labelTransparency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTransparency.AutoSize = true;
            this.labelTransparency.Location = new System.Drawing.Point(547, 7);
            this.labelTransparency.Name = "labelTransparency";
            this.labelTransparency.Size = new System.Drawing.Size(75, 13);
            this.labelTransparency.TabIndex = 2;
            this.labelTransparency.Text = "Transparency:";
            // 
            // checkBoxUseNagatedImage
            // 
            this.checkBoxUseNagatedImage.AutoSize = true;
            this.checkBoxUseNagatedImage.Location = new System.Drawing.Point(304, 37);
            this.checkBoxUseNagatedImage.Name = "checkBoxUseNagatedImage";
            this.checkBoxUseNagatedImage.Size = new System.Drawing.Size(118, 17);
            this.checkBoxUseNagatedImage.TabIndex = 8;
            this.checkBoxUseNagatedImage.Text = "Use negated image";
            this.checkBoxUseNagatedImage.UseVisualStyleBackColor = true;
            this.checkBoxUseNagatedImage.CheckedChanged += new System.EventHandler(this.checkBoxUseNagatedImage_CheckedChanged);
            // 
            // trackBarRotation
            // 
            this.trackBarRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBarRotation.Location = new System.Drawing.Point(78, 0);
            this.trackBarRotation.Maximum = 90;
            this.trackBarRotation.Name = "trackBarRotation";
            this.trackBarRotation.Size = new System.Drawing.Size(453, 45);
            this.trackBarRotation.TabIndex = 1;
            this.trackBarRotation.Value = 15;
            this.trackBarRotation.Scroll += new System.EventHandler(this.trackBarRotation_Scroll);
            this.trackBarRotation.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarRotation_MouseUp);
            // 
            // labelRotation
            // 
            this.labelRotation.AutoSize = true;
            this.labelRotation.Location = new System.Drawing.Point(3, 7);
            this.labelRotation.Name = "labelRotation";
            this.labelRotation.Size = new System.Drawing.Size(50, 13);
            this.labelRotation.TabIndex = 0;
            this.labelRotation.Text = "Rotation:";
            // 
            // trackBarTransparency
            // 
            this.trackBarTransparency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBarTransparency.LargeChange = 1;
            this.trackBarTransparency.Location = new System.Drawing.Point(628, 0);
            this.trackBarTransparency.Maximum = 6;
            this.trackBarTransparency.Name = "trackBarTransparency";
            this.trackBarTransparency.Size = new System.Drawing.Size(152, 45);
            this.trackBarTransparency.TabIndex = 3;
            this.trackBarTransparency.Value = 3;
            this.trackBarTransparency.ValueChanged += new System.EventHandler(this.trackBarTransparency_ValueChanged);
            // 
            // Profile2DVisualizationSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxUseNagatedImage);
            this.Controls.Add(this.comboBoxChannel);
            this.Controls.Add(this.labelChannel);
            this.Controls.Add(this.panelColors);
            this.Controls.Add(this.trackBarTransparency);
            this.Controls.Add(this.labelRotation);
            this.Controls.Add(this.labelTransparency);
            this.Controls.Add(this.trackBarRotation);
            this.MinimumSize = new System.Drawing.Size(780, 60);
            this.Name = "Profile2DVisualizationSettingsControl";
            this.Size = new System.Drawing.Size(780, 60);
            this.panelColors.ResumeLayout(false);
            this.panelColors.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        private System.Windows.Forms.Label labelChannel;
        private System.Windows.Forms.Panel panelColors;
        private System.Windows.Forms.RadioButton radioButtonColorPredefined;
        private System.Windows.Forms.RadioButton radioButtonColorFromImage;
        private System.Windows.Forms.ComboBox comboBoxChannel;
        private System.Windows.Forms.Label labelTransparency;
        private System.Windows.Forms.CheckBox checkBoxUseNagatedImage;
        private System.Windows.Forms.TrackBar trackBarRotation;
        private System.Windows.Forms.Label labelRotation;
        private System.Windows.Forms.TrackBar trackBarTransparency;

    }
}
