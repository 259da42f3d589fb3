/*
 * Shows a preview of a thresholded heatmap drawn in red over a background image, and lets the user
 * tune the threshold level and region opening before confirming. Moving either slider updates its
 * value label at once and starts a timer; the timer tick then redraws the preview through
 * UpdateImage. Callers set Heatmap and BackgroundPath before the form loads, and read Threshold
 * and Open back after an OK result. The form owns both the preview bitmap and the cached
 * background image, and disposes them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BravaRex;
using BravaRexKit;
using Y = BravaRex;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    public class AutoMarkThresholdSelector : Form
    {
        /// <summary>
        /// Read straight from the slider, whose range is 0 to 254 with a starting value of 128;
        /// setting it outside that range is rejected by the TrackBar.
        /// </summary>
        public int Threshold
        {
            get { return thresholdTrackBar.Value; }
            set { thresholdTrackBar.Value = value; }
        }

        /// <summary>
        /// Opening size in pixels, taken from a slider with a range of 0 to 500.
        /// </summary>
        public int Open
        {
            get { return openTrackBar.Value; }
            set { openTrackBar.Value = value; }
        }

        public BravaRex.Image Heatmap { get; internal set; }

        public string BackgroundPath { get; internal set; }

        /// <summary>
        /// Loaded from BackgroundPath on the first redraw that has both inputs, then reused by
        /// every later redraw.
        /// </summary>
        private BravaRex.Image background = null;

        public AutoMarkThresholdSelector()
        {
            InitializeComponent();
            UpdateLabels();
            Retranslate();
        }

        /// <summary>
        /// Runs after InitializeComponent so that these translated texts replace the designer's
        /// defaults; "&amp;&amp;" shows as one literal ampersand on the button.
        /// </summary>
        private void Retranslate()
        {
            Text = Translator.Tr("Automatic Labeling Options");
            openRegionLabel.Text = Translator.Tr("Region opening") + ":";
            thresholdLevelLabel.Text = Translator.Tr("Threshold level") + ":";
            cancelBtn.Text = Translator.Tr("Cancel");
            okBtn.Text = Translator.Tr("Save && Label");
            defaultButton.Text = Translator.Tr("Default");
        }


        /// <summary>
        /// Returns without drawing until both BackgroundPath and Heatmap are set. The background is
        /// converted to three channels so a red overlay can be drawn on it, even if it is
        /// grayscale.
        /// </summary>
        public void UpdateImage()
        {
            try
            {
                if (String.IsNullOrEmpty(BackgroundPath)) return;
                if (Heatmap == null) return;
                if (background == null)
                {
                    background = new BravaRex.Image();
                    AVL.LoadImage(BackgroundPath, false, background);
                }
                using (BravaRex.Image bmp = new BravaRex.Image())
                using (Y.Region reg = new Y.Region())
                using (Y.Region regOpen = new Y.Region())
                {
                    AVL.ConvertToMultichannel(background, 3, bmp);
                    AVL.ThresholdToRegion(Heatmap, Threshold, null, 0, reg);
                    AVL.OpenRegion(reg, KernelShape.Cross, Open, regOpen);
                    AVL.DrawRegion(bmp, regOpen, Y.Pixel.Red, 0.7f);
                    // The previous bitmap is disposed before it is replaced, so repeated redraws
                    // do not pile up GDI bitmaps.
                    if (picture.Image != null)
                        picture.Image.Dispose();
                    picture.Image = bmp.CreateBitmap();
                }

            }
            catch
            {
                // Any failure while loading or processing clears the preview rather than leaving a
                // stale overlay on screen.
                if (picture.Image != null)
                    picture.Image.Dispose();
                picture.Image = null;
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateImage();
        }

        private void trackBar_ValueChanged(object sender, EventArgs e)
        {
            // The redraw is deferred to the next timer tick instead of running on every slider
            // step during a drag.
            timer.Start();
            UpdateLabels();
            
        }


        private void UpdateLabels()
        {
            openLabel.Text = Open.ToString() + " px";
            thresholdLabel.Text = Threshold.ToString();
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Stopping the timer first makes each burst of slider changes produce a single redraw.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            UpdateImage();
        }

        /// <summary>
        /// Setting both properties raises ValueChanged only for values that actually change; for
        /// example, resetting a Threshold that is already 128 redraws nothing for that slider.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Threshold = 128;
            Open = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Releases the preview bitmap and the cached background, which are created outside the
            // designer's components container.
            if (disposing)
            {
                if (picture.Image != null)
                    picture.Image.Dispose();
                background?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoMarkThresholdSelector));
            this.picture = new System.Windows.Forms.PictureBox();
            this.thresholdTrackBar = new System.Windows.Forms.TrackBar();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.thresholdLevelLabel = new System.Windows.Forms.Label();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.openRegionLabel = new System.Windows.Forms.Label();
            this.openTrackBar = new System.Windows.Forms.TrackBar();
            this.openLabel = new System.Windows.Forms.Label();
            this.defaultButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.openTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // picture
            // 
            this.picture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picture.Location = new System.Drawing.Point(13, 13);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(515, 318);
            this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture.TabIndex = 0;
            this.picture.TabStop = false;
            // 
            // thresholdTrackBar
            // 
            this.thresholdTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.thresholdTrackBar.Location = new System.Drawing.Point(12, 352);
            this.thresholdTrackBar.Maximum = 254;
            this.thresholdTrackBar.Name = "thresholdTrackBar";
            this.thresholdTrackBar.Size = new System.Drawing.Size(469, 45);
            this.thresholdTrackBar.TabIndex = 1;
            this.thresholdTrackBar.Value = 128;
            this.thresholdTrackBar.ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.Location = new System.Drawing.Point(453, 497);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.Location = new System.Drawing.Point(346, 497);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(101, 23);
            this.okBtn.TabIndex = 3;
            this.okBtn.Text = "Save && Mark";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // thresholdLevelLabel
            // 
            this.thresholdLevelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.thresholdLevelLabel.AutoSize = true;
            this.thresholdLevelLabel.Location = new System.Drawing.Point(12, 334);
            this.thresholdLevelLabel.Name = "label1";
            this.thresholdLevelLabel.Size = new System.Drawing.Size(111, 13);
            this.thresholdLevelLabel.TabIndex = 4;
            this.thresholdLevelLabel.Text = "Select threshold level:";
            // 
            // thresholdLabel
            // 
            this.thresholdLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.thresholdLabel.AutoSize = true;
            this.thresholdLabel.Location = new System.Drawing.Point(495, 356);
            this.thresholdLabel.Name = "thresholdLabel";
            this.thresholdLabel.Size = new System.Drawing.Size(13, 13);
            this.thresholdLabel.TabIndex = 5;
            this.thresholdLabel.Text = "0";
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // openRegionLabel
            // 
            this.openRegionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.openRegionLabel.AutoSize = true;
            this.openRegionLabel.Location = new System.Drawing.Point(13, 398);
            this.openRegionLabel.Name = "label4";
            this.openRegionLabel.Size = new System.Drawing.Size(50, 13);
            this.openRegionLabel.TabIndex = 11;
            this.openRegionLabel.Text = "Opening:";
            // 
            // openTrackBar
            // 
            this.openTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.openTrackBar.Location = new System.Drawing.Point(13, 416);
            this.openTrackBar.Maximum = 500;
            this.openTrackBar.Name = "openTrackBar";
            this.openTrackBar.Size = new System.Drawing.Size(468, 45);
            this.openTrackBar.TabIndex = 10;
            this.openTrackBar.ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
            // 
            // openLabel
            // 
            this.openLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.openLabel.AutoSize = true;
            this.openLabel.Location = new System.Drawing.Point(494, 420);
            this.openLabel.Name = "openLabel";
            this.openLabel.Size = new System.Drawing.Size(13, 13);
            this.openLabel.TabIndex = 12;
            this.openLabel.Text = "0";
            // 
            // defaultButton
            // 
            this.defaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.defaultButton.Location = new System.Drawing.Point(16, 497);
            this.defaultButton.Name = "button1";
            this.defaultButton.Size = new System.Drawing.Size(75, 23);
            this.defaultButton.TabIndex = 13;
            this.defaultButton.Text = "Default";
            this.defaultButton.UseVisualStyleBackColor = true;
            this.defaultButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // AutoMarkThresholdSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 533);
            this.Controls.Add(this.defaultButton);
            this.Controls.Add(this.openLabel);
            this.Controls.Add(this.openRegionLabel);
            this.Controls.Add(this.openTrackBar);
            this.Controls.Add(this.thresholdLabel);
            this.Controls.Add(this.thresholdLevelLabel);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.thresholdTrackBar);
            this.Controls.Add(this.picture);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AutoMarkThresholdSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Automatic Marking";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.openTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.TrackBar thresholdTrackBar;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Label thresholdLevelLabel;
        private System.Windows.Forms.Label thresholdLabel;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Label openRegionLabel;
        private System.Windows.Forms.TrackBar openTrackBar;
        private System.Windows.Forms.Label openLabel;
        private System.Windows.Forms.Button defaultButton;
    }
}
