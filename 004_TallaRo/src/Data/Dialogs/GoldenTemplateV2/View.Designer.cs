using TallaRo.Data.Dialogs.GoldenTemplateV2.Controls;
using TallaRo.Data.Dialogs.RegionEditor;
using TallaRo.Studio;
using ZENLEVIO.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    partial class View
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel buttonsPanel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.PictureBox helpIcon;
        private TableLayoutPanel rightPanel;
        private Panel propertiesPanel;
        private SerializingPropertiesControl propertiesControl;

        private ElementsPresenter_GoldenTemplateV2 elementsPresenter;
        private System.Windows.Forms.Panel mainPanel;

        private RegionEditorControl regionEditorControl;
        private Label usertipLabel;
        private Label usertip2Label;
        private Label usertip3Label;
        private CheckBox regionVisibleCheckBox;
        private Button averageButton;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ElementFactory_GoldenTemplateV2 imageElementFactory = new ElementFactory_GoldenTemplateV2();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(View));
            this.buttonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.helpIcon = new System.Windows.Forms.PictureBox();
            this.rightPanel = new System.Windows.Forms.TableLayoutPanel();
            this.propertiesPanel = new System.Windows.Forms.Panel();
            this.propertiesControl = new TallaRo.Data.Dialogs.SerializingPropertiesControl();
            this.elementsPresenter = new TallaRo.Data.Dialogs.GoldenTemplateV2.Controls.ElementsPresenter_GoldenTemplateV2();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.regionEditorControl = new RegionEditorControl();
            this.usertipLabel = new System.Windows.Forms.Label();
            this.usertip2Label = new System.Windows.Forms.Label();
            this.usertip3Label = new System.Windows.Forms.Label();
            this.regionVisibleCheckBox = new System.Windows.Forms.CheckBox();
            this.averageButton = new System.Windows.Forms.Button();
            this.buttonsPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.propertiesPanel.SuspendLayout();
            this.propertiesControl.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.regionEditorControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonsPanel.AutoSize = true;
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Controls.Add(this.okButton);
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
            this.okButton.Location = new System.Drawing.Point(182, 3);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(81, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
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
            this.helpIcon.BackgroundImage = ((System.Drawing.Image)(TallaRo.Data.Dialogs.Properties.Resources.help_16px));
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
            // rightPanel
            // 
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightPanel.Location = new System.Drawing.Point(0, 700);
            this.rightPanel.ColumnCount = 1;
            this.rightPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rightPanel.RowCount = 6;
            this.rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(310, 600);
            this.rightPanel.Controls.Add(this.usertip2Label, 0, 0);
            this.rightPanel.Controls.Add(this.elementsPresenter, 0, 1);
            this.rightPanel.Controls.Add(this.usertip3Label, 0, 2);
            this.rightPanel.Controls.Add(this.propertiesPanel, 0, 3);
            this.rightPanel.Controls.Add(this.regionVisibleCheckBox, 0, 4);
            this.rightPanel.Controls.Add(this.averageButton, 0, 5);
            this.rightPanel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);

            // 
            // usertip2Label
            // 
            this.usertip2Label.AutoSize = false;
            this.usertip2Label.Size = new System.Drawing.Size(200, 30);
            this.usertip2Label.Dock = System.Windows.Forms.DockStyle.Top;
            this.usertip2Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.usertip2Label.Font = new Font(Font, System.Drawing.FontStyle.Bold);
            // 
            // elementsPresenter
            // 
            this.elementsPresenter.Name = "elementsPresenter";
            this.elementsPresenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementsPresenter.ViewElementFactory = imageElementFactory;
            this.elementsPresenter.Location = new System.Drawing.Point(0, 0);
            this.elementsPresenter.Size = new System.Drawing.Size(300, 500);
            // 
            // usertip3Label
            // 
            this.usertip3Label.AutoSize = false;
            this.usertip3Label.Size = new System.Drawing.Size(200, 30);
            this.usertip3Label.Dock = System.Windows.Forms.DockStyle.Top;
            this.usertip3Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.usertip3Label.Font = new Font(Font, System.Drawing.FontStyle.Bold);
            // 
            // propertiesPanel
            // 
            this.propertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesPanel.Size = new System.Drawing.Size(300, 150);
            this.propertiesPanel.Location = new System.Drawing.Point(0, 0);
            this.propertiesPanel.BorderStyle = BorderStyle.FixedSingle;
            this.propertiesPanel.Name = "propertiesPanel";

            this.propertiesPanel.Controls.Add(this.propertiesControl);

            this.propertiesControl.AllowDrop = true;
            this.propertiesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesControl.Location = new System.Drawing.Point(0, 0);
            this.propertiesControl.SimpleTooltips = false;
            this.propertiesControl.HelpButtonVisible = false;
            this.propertiesControl.ContextHelpVisible = false;
            this.propertiesControl.DisabledHeaderMenu = true;
            this.propertiesControl.HidingDisabled = true;
            this.propertiesControl.Name = "propertiesControl";
            this.propertiesControl.Text = "propertiesControl";
            this.propertiesControl.Size = new System.Drawing.Size(300, 150);

            this.propertiesControl.HideColumn(ZENLEVIO.Controls.ColumnName.Type);
            this.propertiesControl.SetColumnWidth(ZENLEVIO.Controls.ColumnName.Name, 200);
            // 
            // regionVisibleCheckBox
            // 
            this.regionVisibleCheckBox.Location = new System.Drawing.Point(0, 100);
            this.regionVisibleCheckBox.Name = "regionVisibleCheckBox";
            this.regionVisibleCheckBox.Size = new System.Drawing.Size(300, 30);
            this.regionVisibleCheckBox.Checked = true;
            this.regionVisibleCheckBox.Dock = System.Windows.Forms.DockStyle.Top;

            this.regionVisibleCheckBox.CheckedChanged += regionVisibleCheckBox_CheckedChanged;

            // 
            // averageButton
            // 
            this.averageButton.Location = new System.Drawing.Point(0, 100);
            this.averageButton.Name = "averageButton";
            this.averageButton.Size = new System.Drawing.Size(300, 30);
            this.averageButton.TabIndex = 2;
            this.averageButton.UseVisualStyleBackColor = true;
            this.averageButton.Dock = System.Windows.Forms.DockStyle.Top;

            this.averageButton.Click += AverageButton_Click;

            // 
            // usertipLabel
            // 
            this.usertipLabel.AutoSize = false;
            this.usertipLabel.Size = new System.Drawing.Size(200, 30);
            this.usertipLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.usertipLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.usertipLabel.Font = new Font(Font, System.Drawing.FontStyle.Bold);
            // 
            // regionEditorControl
            // 
            this.regionEditorControl.Name = "regionEditorControl";
            this.regionEditorControl.Dock = DockStyle.Fill;
            this.regionEditorControl.IsRegionFrameEditable = false;

            this.mainPanel.Controls.Add(this.regionEditorControl);
            this.mainPanel.Controls.Add(this.usertipLabel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 703);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(300, 600);

            // 
            // View
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 650);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.bottomPanel);
            this.MinimumSize = new System.Drawing.Size(1000, 650);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += View_FormClosing;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "View";
            this.Text = "View";
            this.buttonsPanel.ResumeLayout(false);
            this.buttonsPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.propertiesPanel.ResumeLayout(false);
            this.propertiesPanel.PerformLayout();
            this.propertiesControl.ResumeLayout(false);
            this.propertiesControl.PerformLayout();
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            this.regionEditorControl.ResumeLayout(false);
            this.regionEditorControl.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
