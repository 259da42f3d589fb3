/*
 * Dialog that lets the user pick one image from the available image sources. SetImages fills the
 * selector and enables OK only when the list has entries. Choosing through OK or a left
 * double-click on an image goes through AcceptSelectionAndClose, which stores SelectedImage. It
 * asks for confirmation when the image's pixel type differs from SupportedImageType and closes
 * with DialogResult.OK, while the designer's cancel button closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TallaRo.Controls;
using BravaRex;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    public class ProgramImageSelectorForm : Form
    {
        public Image SelectedImage { get; private set; }
        /// <summary>
        /// Pixel type accepted without asking; UInt8 unless the caller sets another.
        /// </summary>
        public PlainType SupportedImageType { get; set; } = PlainType.UInt8;

        public ProgramImageSelectorForm()
        {
            InitializeComponent();
            // Overrides the designer styling of the OK button and sets a DPI-scaled minimum size
            // after InitializeComponent.
            okButton.BackColor = System.Drawing.SystemColors.Control;
            okButton.UseVisualStyleBackColor = true;
            MinimumSize = HighDPIHelper.Rescale(new System.Drawing.Size(582, 421));
            // A double-click in the selector can accept an image directly, without pressing OK.
            programImageSelector.DoubleClick += this.SelectImageAndClose;
            Retranslate();
        }

        public void Retranslate()
        {
            Text = Translator.Tr("Select image source");
            descriptionLabel.Text = Translator.Tr("Export and load image from available image sources");
        }

        public void SetImages(List<WelreVio.Data.BackgroundImageResource> images)
        {
            programImageSelector.SetImages(images, false, false);
            okButton.Enabled = !programImageSelector.IsBackgroundListEmpty;
        }

        /// <summary>
        /// Accepts only a left-button double-click that SelectImage reports as landing on an image;
        /// any other click is ignored.
        /// </summary>
        private void SelectImageAndClose(object sender, EventArgs e)
        {
            if (e is MouseEventArgs note
                && note.Button == MouseButtons.Left
                && programImageSelector.SelectImage(note.X, note.Y))
            {
                AcceptSelectionAndClose();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            AcceptSelectionAndClose();
        }

        /// <summary>
        /// SelectedImage is assigned before the type check, so if the warning is declined the
        /// dialog stays open with that value already stored.
        /// </summary>
        private void AcceptSelectionAndClose()
        {
            this.SelectedImage = programImageSelector.SelectedBravaRexImage;
            if (this.SelectedImage.Type != this.SupportedImageType)
            {
                MessageBoxParameters messageBoxParameters = new MessageBoxParameters
                {
                    Header = Translator.Tr("Are you sure to export unsupported image type?"),
                    Message = Translator.Tr("Selected image has an unsupported image pixel type of {0}, exporting this image may cause errors in further work.", this.SelectedImage.Type),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Exclamation,
                    CustomOKText = Translator.Tr("&Export")
                };
                // Any answer other than OK on the warning returns without setting DialogResult,
                // which leaves the dialog open for another choice.
                if (ZENLEVIO.Forms.MessageBox.ShowCustom(messageBoxParameters) != DialogResult.OK)
                    return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(View));
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.imageSelectorPanel = new System.Windows.Forms.Panel();
            this.labelPanel = new System.Windows.Forms.Panel();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.imageSelectorPanel.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.labelPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 405);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(800, 45);
            this.buttonsPanel.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(631, 10);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(712, 10);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // programImageSelector
            // 
            this.programImageSelector = new ProgramImageSelector();
            this.programImageSelector.BackColor = System.Drawing.SystemColors.Window;
            this.programImageSelector.Location = new System.Drawing.Point(8, 24);
            this.programImageSelector.Dock = DockStyle.Fill;
            this.programImageSelector.Name = "programImageSelector";
            this.programImageSelector.Size = new System.Drawing.Size(750, 70);
            this.programImageSelector.TabIndex = 0;
            this.programImageSelector.Text = "programImageSelector";
            // 
            // imageSelectorPanel
            // 
            this.imageSelectorPanel.Controls.Add(this.programImageSelector);
            this.imageSelectorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageSelectorPanel.Location = new System.Drawing.Point(0, 38);
            this.imageSelectorPanel.Name = "imageSelectorPanel";
            this.imageSelectorPanel.Size = new System.Drawing.Size(800, 367);
            this.imageSelectorPanel.TabIndex = 1;
            // 
            // labelPanel
            // 
            this.labelPanel.Controls.Add(this.descriptionLabel);
            this.labelPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPanel.Location = new System.Drawing.Point(0, 0);
            this.labelPanel.Name = "labelPanel";
            this.labelPanel.Size = new System.Drawing.Size(800, 38);
            this.labelPanel.TabIndex = 2;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            this.descriptionLabel.Location = new System.Drawing.Point(12, 9);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(360, 25);
            this.descriptionLabel.TabIndex = 0;
            this.descriptionLabel.Text = "Add image from available images";
            // 
            // ProgramImageSelectorForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.imageSelectorPanel);
            this.Controls.Add(this.labelPanel);
            this.Controls.Add(this.buttonsPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgramImageSelectorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Program Image Selector";
            this.imageSelectorPanel.ResumeLayout(false);
            this.buttonsPanel.ResumeLayout(false);
            this.labelPanel.ResumeLayout(false);
            this.labelPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private Panel buttonsPanel;
        private Button okButton;
        private Button cancelButton;
        private Panel imageSelectorPanel;
        /// <summary>
        /// Image list control; SetImages fills it, and its SelectedBravaRexImage supplies the
        /// chosen image.
        /// </summary>
        private ProgramImageSelector programImageSelector;
        private Panel labelPanel;
        private Label descriptionLabel;
    }
}
