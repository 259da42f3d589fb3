namespace TallaRo.Data.Dialogs
{
	partial class InfoMessage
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
			if (disposing && components != null)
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
			this.mainPanel = new System.Windows.Forms.Panel();
			this.textPanel = new System.Windows.Forms.Panel();
			this.InfoLabel = new System.Windows.Forms.Label();
			this.panelInfoImage = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.mainPanel.SuspendLayout();
			this.textPanel.SuspendLayout();
			this.panelInfoImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			this.mainPanel.AutoSize = true;
			this.mainPanel.Controls.Add(this.textPanel);
			this.mainPanel.Controls.Add(this.panelInfoImage);
			this.mainPanel.Controls.Add(this.panel2);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point(0, 0);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.mainPanel.Size = new System.Drawing.Size(993, 49);
			this.mainPanel.TabIndex = 0;
			this.mainPanel.SizeChanged += new System.EventHandler(this.mainPanel_SizeChanged);
			// 
			// textPanel
			// 
			this.textPanel.AutoSize = true;
			this.textPanel.Controls.Add(this.InfoLabel);
			this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textPanel.Location = new System.Drawing.Point(32, 3);
			this.textPanel.Name = "textPanel";
			this.textPanel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 5);
			this.textPanel.Size = new System.Drawing.Size(961, 36);
			this.textPanel.TabIndex = 5;
			// 
			// InfoLabel
			// 
			this.InfoLabel.AutoSize = true;
			this.InfoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.InfoLabel.Location = new System.Drawing.Point(0, 4);
			this.InfoLabel.Name = "InfoLabel";
			this.InfoLabel.Size = new System.Drawing.Size(911, 15);
			this.InfoLabel.TabIndex = 0;
			this.InfoLabel.Text = "Step 1/2: Select a region containing characteristic edges of the object. For maxim" +
    "um performance this region should be as small as possible.";
			this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panelInfoImage
			// 
			this.panelInfoImage.AutoSize = true;
			this.panelInfoImage.Controls.Add(this.pictureBox1);
			this.panelInfoImage.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelInfoImage.Location = new System.Drawing.Point(0, 3);
			this.panelInfoImage.Margin = new System.Windows.Forms.Padding(0);
			this.panelInfoImage.MinimumSize = new System.Drawing.Size(20, 16);
			this.panelInfoImage.Name = "panelInfoImage";
			this.panelInfoImage.Padding = new System.Windows.Forms.Padding(5, 0, 3, 0);
			this.panelInfoImage.Size = new System.Drawing.Size(32, 36);
			this.panelInfoImage.TabIndex = 3;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBox1.Image = global::TallaRo.Data.Dialogs.Properties.Resources.info_48px;
			this.pictureBox1.Location = new System.Drawing.Point(5, 0);
			this.pictureBox1.MaximumSize = new System.Drawing.Size(24, 24);
			this.pictureBox1.MinimumSize = new System.Drawing.Size(24, 24);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(24, 24);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 39);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(993, 10);
			this.panel2.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.label1.Location = new System.Drawing.Point(0, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(993, 2);
			this.label1.TabIndex = 2;
			// 
			// InfoMessage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoSize = true;
			this.Controls.Add(this.mainPanel);
			this.Name = "InfoMessage";
			this.Size = new System.Drawing.Size(993, 49);
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			this.textPanel.ResumeLayout(false);
			this.textPanel.PerformLayout();
			this.panelInfoImage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.Panel panelInfoImage;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel textPanel;
	}
}
