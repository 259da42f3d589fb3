namespace TallaRo.Data.Dialogs.CalibrationV2
{
	partial class View
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.FlowLayoutPanel buttonsPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private TallaRo.Data.Dialogs.CalibrationV2.ElementsPresenter_Calibration elements;
		private TallaRo.Data.Dialogs.CalibrationV2.CalibrationPage calibrationPage;
		private System.Windows.Forms.Panel mainPanel;
		private BreadcrumbsMenu breadcrumbs;
		private System.Windows.Forms.Panel bottomPanel;
		private TallaRo.Data.Dialogs.CalibrationV2.Pages.SpatialMapPage spatialMapPage;
		private TallaRo.Data.Dialogs.CalibrationV2.Pages.WorldTransformPage worldTransformPage;
		private System.Windows.Forms.PictureBox helpIcon;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button previousButton;
		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				worldTransformPage.Dispose();
				calibrationPage.Dispose();
				spatialMapPage.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            TallaRo.Data.Dialogs.CalibrationV2.CalibrationFactory calibrationFactory1 = new TallaRo.Data.Dialogs.CalibrationV2.CalibrationFactory();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TallaRo.Data.Dialogs.CalibrationV2.View));
            this.buttonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.previousButton = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.elements = new TallaRo.Data.Dialogs.CalibrationV2.ElementsPresenter_Calibration();
            this.spatialMapPage = new TallaRo.Data.Dialogs.CalibrationV2.Pages.SpatialMapPage();
            this.worldTransformPage = new TallaRo.Data.Dialogs.CalibrationV2.Pages.WorldTransformPage();
            this.calibrationPage = new TallaRo.Data.Dialogs.CalibrationV2.CalibrationPage();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.helpIcon = new System.Windows.Forms.PictureBox();
            this.breadcrumbs = new TallaRo.Data.Dialogs.CalibrationV2.BreadcrumbsMenu();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonsPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.elements.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.helpIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonsPanel.AutoSize = true;
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.nextButton);
            this.buttonsPanel.Controls.Add(this.previousButton);
            this.buttonsPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonsPanel.Location = new System.Drawing.Point(810, 0);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(353, 29);
            this.buttonsPanel.TabIndex = 0;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(269, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(81, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(182, 3);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(81, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Enabled = false;
            this.nextButton.Location = new System.Drawing.Point(95, 3);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(81, 23);
            this.nextButton.TabIndex = 1;
            this.nextButton.Text = "Next >";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // previousButton
            // 
            this.previousButton.Enabled = false;
            this.previousButton.Location = new System.Drawing.Point(8, 3);
            this.previousButton.Name = "previousButton";
            this.previousButton.Size = new System.Drawing.Size(81, 23);
            this.previousButton.TabIndex = 0;
            this.previousButton.Text = "< Previous";
            this.previousButton.UseVisualStyleBackColor = true;
            this.previousButton.Click += new System.EventHandler(this.previousButton_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.elements);
            this.mainPanel.Controls.Add(this.spatialMapPage);
            this.mainPanel.Controls.Add(this.worldTransformPage);
            this.mainPanel.Controls.Add(this.calibrationPage);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(1168, 703);
            this.mainPanel.TabIndex = 9;
            // 
            // elements
            // 
            this.elements.AllowDrop = true;
            this.elements.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.elements.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.elements.Images = null;
            this.elements.Location = new System.Drawing.Point(922, 0);
            this.elements.Name = "elements";
            this.elements.Size = new System.Drawing.Size(246, 360);
            this.elements.TabIndex = 1;
            this.elements.TabStop = false;
            this.elements.ViewElementFactory = calibrationFactory1;
            this.elements.OpenAddImageDialogRequested += new System.Action(this.elements_OpenAddImageDialogRequested);
            // 
            // spatialMapPage
            // 
            this.spatialMapPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spatialMapPage.Location = new System.Drawing.Point(0, 0);
            this.spatialMapPage.Name = "spatialMapPage";
            this.spatialMapPage.Size = new System.Drawing.Size(1168, 703);
            this.spatialMapPage.StatisticsVisible = false;
            this.spatialMapPage.TabIndex = 0;
            // 
            // worldTransformPage
            // 
            this.worldTransformPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.worldTransformPage.Location = new System.Drawing.Point(0, 0);
            this.worldTransformPage.Name = "worldTransformPage";
            this.worldTransformPage.Size = new System.Drawing.Size(1168, 703);
            this.worldTransformPage.TabIndex = 9;
            // 
            // calibrationPage
            // 
            this.calibrationPage.CameraType = TallaRo.Data.Dialogs.CalibrationV2.CameraType.Pinhole;
            this.calibrationPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.calibrationPage.Location = new System.Drawing.Point(0, 0);
            this.calibrationPage.Name = "calibrationPage";
            this.calibrationPage.Size = new System.Drawing.Size(1168, 703);
            this.calibrationPage.TabIndex = 8;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.helpIcon);
            this.bottomPanel.Controls.Add(this.buttonsPanel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 703);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(1168, 36);
            this.bottomPanel.TabIndex = 0;
            // 
            // helpIcon
            // 
            this.helpIcon.BackgroundImage = global::TallaRo.Data.Dialogs.Properties.Resources.help_16px;
            this.helpIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.helpIcon.Cursor = TallaRo.Studio.Cursors.Hand;
            this.helpIcon.Location = new System.Drawing.Point(7, 6);
            this.helpIcon.Margin = new System.Windows.Forms.Padding(2);
            this.helpIcon.Name = "helpIcon";
            this.helpIcon.Size = new System.Drawing.Size(16, 16);
            this.helpIcon.TabIndex = 29;
            this.helpIcon.TabStop = false;
            this.helpIcon.Click += new System.EventHandler(this.helpIcon_Click);
            // 
            // breadcrumbs
            // 
            this.breadcrumbs.Dock = System.Windows.Forms.DockStyle.Top;
            this.breadcrumbs.Location = new System.Drawing.Point(0, 0);
            this.breadcrumbs.Mode = PluginType.AnyCameraModel;
            this.breadcrumbs.Name = "breadcrumbs";
            this.breadcrumbs.Size = new System.Drawing.Size(1031, 73);
            this.breadcrumbs.TabIndex = 10;
            // 
            // View
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(1168, 739);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.breadcrumbs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1047, 778);
            this.Name = "View";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Calibration Editor";
            this.Load += new System.EventHandler(this.View_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.View_FormClosing);
            this.buttonsPanel.ResumeLayout(false);
            this.elements.ResumeLayout(false);
            this.elements.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.helpIcon)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
