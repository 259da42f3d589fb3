using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
	partial class MultiplePathSelectorWindow
	{
		private System.ComponentModel.IContainer components = null;

		private Panel bottomPanel;
		private Button cancelButton;
		private Button okButton;
		private Panel directoriesPanel;
		private Panel topPanel;
		private Label description2Label;
		private Label descriptionLabel;
		private ToolTip toolTip;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoMarkThresholdSelector));
			this.toolTip = new ToolTip(this.components);
			this.bottomPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.directoriesPanel = new Panel();
			this.topPanel = new Panel();
			this.descriptionLabel = new Label();
			this.description2Label = new Label();
			this.bottomPanel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// bottomPanel
			// 
			this.bottomPanel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Dock = DockStyle.Bottom;
			this.bottomPanel.Location = new Point(0, 410);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new Size(570, 40);
			this.bottomPanel.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.okButton.Location = new Point(410, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.cancelButton.Location = new Point(491, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// directoriesPanel
			// 
			this.directoriesPanel.AutoScroll = true;
			this.directoriesPanel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.directoriesPanel.Dock = DockStyle.Fill;
			this.directoriesPanel.Location = new Point(0, 57);
			this.directoriesPanel.Name = "directoriesPanel";
			this.directoriesPanel.Size = new Size(570, 353);
			this.directoriesPanel.TabIndex = 1;
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.description2Label);
			this.topPanel.Controls.Add(this.descriptionLabel);
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Location = new Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new Size(570, 57);
			this.topPanel.TabIndex = 2;
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AutoSize = true;
			this.descriptionLabel.Location = new Point(12, 9);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new Size(125, 13);
			this.descriptionLabel.TabIndex = 0;
			this.descriptionLabel.Text = "Select missing directories";
			// 
			// description2Label
			// 
			this.description2Label.AutoSize = true;
			this.description2Label.Location = new Point(12, 33);
			this.description2Label.Name = "description2Label";
			this.description2Label.Size = new Size(394, 13);
			this.description2Label.TabIndex = 1;
			this.description2Label.Text = "To fix missing files in editor please select directories withich contains following files:";
			// 
			// MultiplePathSelectorWindow
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(570, 450);
			this.Controls.Add(this.directoriesPanel);
			this.Controls.Add(this.topPanel);
			this.Controls.Add(this.bottomPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new Size(500, 400);
			this.Name = "MultiplePathSelectorWindow";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select missing files";
			this.bottomPanel.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
