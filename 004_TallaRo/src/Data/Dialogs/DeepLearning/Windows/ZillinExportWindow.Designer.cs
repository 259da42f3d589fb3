using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
	partial class ZillinExportWindow
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		private Panel panel1;
		private Button okButton;
		private Button cancelButton;
		private TextBox datasetName;
		private Label datasetNameLabel;
		private CheckBox exportImages;
		private Label headerLabel;
		private Panel topPanel;
		private PictureBox pictureBox1;
		private Label label3;
		private Panel jsonPanel;
		private Label jsonFileLocationLabel;
		private CheckBox openExplorer;
		private ErrorProvider errorProvider1;
		private Label annotatorLable;
		private TextBox annotatorEmail;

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
			this.panel1 = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.datasetName = new TextBox();
			this.datasetNameLabel = new Label();
			this.exportImages = new CheckBox();
			this.headerLabel = new Label();
			this.topPanel = new Panel();
			this.pictureBox1 = new PictureBox();
			this.label3 = new Label();
			this.jsonPanel = new Panel();
			this.jsonFileLocationLabel = new Label();
			this.openExplorer = new CheckBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.annotatorLable = new System.Windows.Forms.Label();
			this.annotatorEmail = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = SystemColors.ControlDark;
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(0, 462);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(625, 48);
			this.panel1.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.okButton.DialogResult = DialogResult.Cancel;
			this.okButton.Location = new Point(454, 14);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "Export";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.cancelButton.Location = new Point(535, 14);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// datasetName
			// 
			this.datasetName.Location = new Point(17, 237);
			this.datasetName.Name = "datasetName";
			this.datasetName.Size = new Size(592, 20);
			this.datasetName.TabIndex = 1;
			this.datasetName.Validating += new System.ComponentModel.CancelEventHandler(this.datasetName_Validating);
			// 
			// datasetNameLabel
			// 
			this.datasetNameLabel.AutoSize = true;
			this.datasetNameLabel.Location = new Point(14, 221);
			this.datasetNameLabel.Name = "datasetNameLabel";
			this.datasetNameLabel.Size = new Size(76, 13);
			this.datasetNameLabel.TabIndex = 2;
			this.datasetNameLabel.Text = "Dataset name:";
			// 
			// exportImages
			// 
			this.exportImages.AutoSize = true;
			this.exportImages.Checked = true;
			this.exportImages.CheckState = CheckState.Checked;
			this.exportImages.Location = new Point(18, 374);
			this.exportImages.Name = "exportImages";
			this.exportImages.Size = new Size(180, 17);
			this.exportImages.TabIndex = 3;
			this.exportImages.Text = "Export images to output directory";
			this.exportImages.UseVisualStyleBackColor = true;
			// 
			// headerLabel
			// 
			this.headerLabel.Location = new Point(15, 82);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.Size = new Size(558, 54);
			this.headerLabel.TabIndex = 5;
			// 
			// topPanel
			// 
			this.topPanel.BackColor = SystemColors.ControlLightLight;
			this.topPanel.Controls.Add(this.pictureBox1);
			this.topPanel.Controls.Add(this.label3);
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Location = new Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new Size(625, 60);
			this.topPanel.TabIndex = 6;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = TallaRo.Data.Dialogs.Properties.Resources.logo_signet;
			this.pictureBox1.Location = new Point(3, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(64, 57);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			this.label3.Location = new Point(73, 19);
			this.label3.Name = "label3";
			this.label3.Size = new Size(223, 20);
			this.label3.TabIndex = 0;
			this.label3.Text = "Exporting datasets to Zillin";
			// 
			// jsonPanel
			// 
			this.jsonPanel.Location = new Point(17, 162);
			this.jsonPanel.Name = "jsonPanel";
			this.jsonPanel.Size = new Size(592, 43);
			this.jsonPanel.TabIndex = 7;
			// 
			// jsonFileLocationLabel
			// 
			this.jsonFileLocationLabel.AutoSize = true;
			this.jsonFileLocationLabel.Location = new Point(14, 146);
			this.jsonFileLocationLabel.Name = "jsonFileLocationLabel";
			this.jsonFileLocationLabel.Size = new Size(94, 13);
			this.jsonFileLocationLabel.TabIndex = 8;
			this.jsonFileLocationLabel.Text = "JSON file location:";
			// 
			// openExplorer
			// 
			this.openExplorer.AutoSize = true;
			this.openExplorer.Checked = true;
			this.openExplorer.CheckState = CheckState.Checked;
			this.openExplorer.Location = new Point(18, 402);
			this.openExplorer.Name = "openExplorer";
			this.openExplorer.Size = new Size(159, 17);
			this.openExplorer.TabIndex = 9;
			this.openExplorer.Text = "Open in explorer after export";
			this.openExplorer.UseVisualStyleBackColor = true;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// annotatorLable
			// 
			this.annotatorLable.AutoSize = true;
			this.annotatorLable.Location = new System.Drawing.Point(14, 271);
			this.annotatorLable.Name = "annotatorLable";
			this.annotatorLable.Size = new System.Drawing.Size(83, 13);
			this.annotatorLable.TabIndex = 11;
			this.annotatorLable.Text = "Annotator email:";
			// 
			// annotatorEmail
			// 
			this.annotatorEmail.Location = new System.Drawing.Point(17, 287);
			this.annotatorEmail.Name = "annotatorEmail";
			this.annotatorEmail.Size = new System.Drawing.Size(592, 20);
			this.annotatorEmail.TabIndex = 10;
			// 
			// ZillinExportWindow
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(625, 510);
			this.Controls.Add(this.annotatorLable);
			this.Controls.Add(this.annotatorEmail);
			this.Controls.Add(this.openExplorer);
			this.Controls.Add(this.jsonFileLocationLabel);
			this.Controls.Add(this.jsonPanel);
			this.Controls.Add(this.topPanel);
			this.Controls.Add(this.headerLabel);
			this.Controls.Add(this.exportImages);
			this.Controls.Add(this.datasetNameLabel);
			this.Controls.Add(this.datasetName);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ZillinExportWindow";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "ZillinExportForm";
			this.panel1.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
