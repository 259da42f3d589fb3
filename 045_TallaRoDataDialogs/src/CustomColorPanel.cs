/*
 * Lets the user pick a color in three ways that stay in sync: hue and saturation on hsColorPanel,
 * lightness on luminanceColorSlider, or alpha, red, green and blue typed into four IntegerTextBox
 * fields. Each path driven by the user rebuilds the shared color field, repaints the preview
 * panel, pushes the new values into the other inputs and raises ColorChanged. The constructors and
 * the Value setter update the same inputs but raise no event. The child setters they call do not
 * raise their children's change events either, so no feedback loop forms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace TallaRo.Data.Dialogs {
    public class CustomColorPanel : UserControl {

        /// <summary>
        /// Value stays Color.Empty until the user changes something, even though the inputs show
        /// hue 0, full saturation and lightness 0.
        /// </summary>
        public CustomColorPanel() : this(Color.Empty) {
            luminanceColorSlider.H = hsColorPanel.H = 0.0;
            luminanceColorSlider.S = hsColorPanel.S = 1.0;
            luminanceColorSlider.L = 0.0;
        }

        /// <summary>
        /// InitializeComponent must run first because it creates every child control.
        /// Color.GetBrightness returns HSL lightness, so pure red (255,0,0) gives H 0, S 1 and L
        /// 0.5.
        /// </summary>
        public CustomColorPanel(Color color) {
            InitializeComponent();
            if(color != Color.Empty) {
                luminanceColorSlider.H = hsColorPanel.H = color.GetHue();
                luminanceColorSlider.S = hsColorPanel.S = color.GetSaturation();
                luminanceColorSlider.L = color.GetBrightness();
                txAlpha.Value = color.A;
                txRed.Value = color.R;
                txGreen.Value = color.G;
                txBlue.Value = color.B;
            }
            panelColor.BackColor = color;
            this.color = color;
        }

        [DefaultValue(typeof(Color), "Empty")]
        public Color Value {
            get { return color; }
            set {
                color = value;
                txAlpha.Value = color.A;
                txRed.Value = color.R;
                txGreen.Value = color.G;
                txBlue.Value = color.B;

                panelColor.BackColor = color;
                luminanceColorSlider.H = hsColorPanel.H = color.GetHue();
                luminanceColorSlider.S = hsColorPanel.S = color.GetSaturation();
                luminanceColorSlider.L = color.GetBrightness();
            }
        }

        /// <summary>
        /// Writing the text boxes here does not raise their ValueChanged, because that fires only
        /// on Enter or when focus leaves a box.
        /// </summary>
        void updateColorFromPanels() {
            color = ColorHelper.FromHSL(hsColorPanel.H, hsColorPanel.S, luminanceColorSlider.L);
            panelColor.BackColor = color;
            txAlpha.Value = color.A;
            txRed.Value = color.R;
            txGreen.Value = color.G;
            txBlue.Value = color.B;
            OnColorChanged();
        }

        /// <summary>
        /// The slider is given the new hue and saturation so that its gradient shows the lightness
        /// range of the picked color.
        /// </summary>
        void hsColorPanel_ColorChanged(object sender, EventArgs e) {
            luminanceColorSlider.H = hsColorPanel.H;
            luminanceColorSlider.S = hsColorPanel.S;
            updateColorFromPanels();
        }

        void luminanceColorSlider_ColorChanged(object sender, EventArgs e) {
            updateColorFromPanels();
        }

        /// <summary>
        /// Each Value is clamped to the box's 0..255 Min and Max, so FromArgb gets valid components
        /// even when the typed text is out of range.
        /// </summary>
        void textColorValue_ValueChanged(object sender, EventArgs e) {
            color = Color.FromArgb(txAlpha.Value, txRed.Value, txGreen.Value, txBlue.Value);
            panelColor.BackColor = color;
            luminanceColorSlider.H = hsColorPanel.H = color.GetHue();
            luminanceColorSlider.S = hsColorPanel.S = color.GetSaturation();
            luminanceColorSlider.L = color.GetBrightness();
            OnColorChanged();
        }

        public event EventHandler ColorChanged;

        protected virtual void OnColorChanged() {
            if(ColorChanged != null)
                ColorChanged(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls. It also wires the two pickers' ColorChanged and
        /// all four text boxes' ValueChanged to this control's handlers.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomColorPanel));
            this.lbSelectedColor = new System.Windows.Forms.Label();
            this.panelColorTransparent = new System.Windows.Forms.Panel();
            this.panelColor = new System.Windows.Forms.Panel();
            this.lbRed = new System.Windows.Forms.Label();
            this.lbGreen = new System.Windows.Forms.Label();
            this.lbBlue = new System.Windows.Forms.Label();
            this.panelColorBox = new System.Windows.Forms.Panel();
            this.hsColorPanel = new TallaRo.Data.Dialogs.HSColorPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.txBlue = new TallaRo.Data.Dialogs.IntegerTextBox();
            this.txGreen = new TallaRo.Data.Dialogs.IntegerTextBox();
            this.txAlpha = new TallaRo.Data.Dialogs.IntegerTextBox();
            this.txRed = new TallaRo.Data.Dialogs.IntegerTextBox();
            this.luminanceColorSlider = new TallaRo.Data.Dialogs.LuminanceColorSlider();
            this.panelColorTransparent.SuspendLayout();
            this.panelColorBox.SuspendLayout();
            this.SuspendLayout();
            this.lbSelectedColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbSelectedColor.AutoSize = true;
            this.lbSelectedColor.Location = new System.Drawing.Point(0, 308);
            this.lbSelectedColor.Name = "lbSelectedColor";
            this.lbSelectedColor.Size = new System.Drawing.Size(78, 13);
            this.lbSelectedColor.TabIndex = 2;
            this.lbSelectedColor.Text = "Selected color:";
            this.panelColorTransparent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panelColorTransparent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelColorTransparent.BackgroundImage")));
            this.panelColorTransparent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelColorTransparent.Controls.Add(this.panelColor);
            this.panelColorTransparent.Location = new System.Drawing.Point(3, 324);
            this.panelColorTransparent.Name = "panelColorTransparent";
            this.panelColorTransparent.Size = new System.Drawing.Size(150, 65);
            this.panelColorTransparent.TabIndex = 3;
            this.panelColor.BackColor = System.Drawing.Color.Red;
            this.panelColor.Location = new System.Drawing.Point(0, 0);
            this.panelColor.Name = "panelColor";
            this.panelColor.Size = new System.Drawing.Size(146, 61);
            this.panelColor.TabIndex = 12;
            this.lbRed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbRed.AutoSize = true;
            this.lbRed.Location = new System.Drawing.Point(180, 320);
            this.lbRed.Name = "lbRed";
            this.lbRed.Size = new System.Drawing.Size(30, 13);
            this.lbRed.TabIndex = 4;
            this.lbRed.Text = "&Red:";
            this.lbRed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lbGreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbGreen.AutoSize = true;
            this.lbGreen.Location = new System.Drawing.Point(171, 346);
            this.lbGreen.Name = "lbGreen";
            this.lbGreen.Size = new System.Drawing.Size(39, 13);
            this.lbGreen.TabIndex = 6;
            this.lbGreen.Text = "&Green:";
            this.lbGreen.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbBlue.AutoSize = true;
            this.lbBlue.Location = new System.Drawing.Point(179, 372);
            this.lbBlue.Name = "lbBlue";
            this.lbBlue.Size = new System.Drawing.Size(31, 13);
            this.lbBlue.TabIndex = 8;
            this.lbBlue.Text = "&Blue:";
            this.lbBlue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.panelColorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelColorBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelColorBox.Controls.Add(this.hsColorPanel);
            this.panelColorBox.Location = new System.Drawing.Point(3, 13);
            this.panelColorBox.Name = "panelColorBox";
            this.panelColorBox.Size = new System.Drawing.Size(415, 292);
            this.panelColorBox.TabIndex = 0;
            this.hsColorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hsColorPanel.Location = new System.Drawing.Point(0, 0);
            this.hsColorPanel.Name = "hsColorPanel";
            this.hsColorPanel.Size = new System.Drawing.Size(411, 288);
            this.hsColorPanel.TabIndex = 0;
            this.hsColorPanel.ColorChanged += new System.EventHandler(this.hsColorPanel_ColorChanged);
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(300, 346);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "&Alpha:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.txBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txBlue.Location = new System.Drawing.Point(216, 369);
            this.txBlue.Max = 255;
            this.txBlue.MaxLength = 5;
            this.txBlue.Min = 0;
            this.txBlue.Name = "txBlue";
            this.txBlue.Size = new System.Drawing.Size(70, 20);
            this.txBlue.TabIndex = 9;
            this.txBlue.ValueChanged += new System.EventHandler(this.textColorValue_ValueChanged);
            this.txGreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txGreen.Location = new System.Drawing.Point(216, 343);
            this.txGreen.Max = 255;
            this.txGreen.MaxLength = 5;
            this.txGreen.Min = 0;
            this.txGreen.Name = "txGreen";
            this.txGreen.Size = new System.Drawing.Size(70, 20);
            this.txGreen.TabIndex = 7;
            this.txGreen.ValueChanged += new System.EventHandler(this.textColorValue_ValueChanged);
            this.txAlpha.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txAlpha.Location = new System.Drawing.Point(343, 343);
            this.txAlpha.Max = 255;
            this.txAlpha.MaxLength = 5;
            this.txAlpha.Min = 0;
            this.txAlpha.Name = "txAlpha";
            this.txAlpha.Size = new System.Drawing.Size(70, 20);
            this.txAlpha.TabIndex = 11;
            this.txAlpha.ValueChanged += new System.EventHandler(this.textColorValue_ValueChanged);
            this.txRed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txRed.Location = new System.Drawing.Point(216, 317);
            this.txRed.Max = 255;
            this.txRed.MaxLength = 5;
            this.txRed.Min = 0;
            this.txRed.Name = "txRed";
            this.txRed.Size = new System.Drawing.Size(70, 20);
            this.txRed.TabIndex = 5;
            this.txRed.ValueChanged += new System.EventHandler(this.textColorValue_ValueChanged);
            this.luminanceColorSlider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.luminanceColorSlider.BackColor = System.Drawing.Color.Transparent;
            this.luminanceColorSlider.Location = new System.Drawing.Point(424, 3);
            this.luminanceColorSlider.Name = "luminanceColorSlider";
            this.luminanceColorSlider.Size = new System.Drawing.Size(36, 312);
            this.luminanceColorSlider.TabIndex = 1;
            this.luminanceColorSlider.ColorChanged += new System.EventHandler(this.luminanceColorSlider_ColorChanged);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txBlue);
            this.Controls.Add(this.lbBlue);
            this.Controls.Add(this.txGreen);
            this.Controls.Add(this.lbGreen);
            this.Controls.Add(this.txAlpha);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txRed);
            this.Controls.Add(this.lbRed);
            this.Controls.Add(this.panelColorTransparent);
            this.Controls.Add(this.lbSelectedColor);
            this.Controls.Add(this.luminanceColorSlider);
            this.Controls.Add(this.panelColorBox);
            this.Name = "CustomColorPanel";
            this.Size = new System.Drawing.Size(463, 392);
            this.panelColorTransparent.ResumeLayout(false);
            this.panelColorBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The current color, written by every path before the preview and ColorChanged read it.
        /// </summary>
        private System.Drawing.Color color;
        System.ComponentModel.IContainer components;
        private HSColorPanel hsColorPanel;
        private LuminanceColorSlider luminanceColorSlider;
        private System.Windows.Forms.Label lbSelectedColor;
        private System.Windows.Forms.Panel panelColorTransparent;
        private System.Windows.Forms.Label lbRed;
        private IntegerTextBox txRed;
        private IntegerTextBox txGreen;
        private System.Windows.Forms.Label lbGreen;
        private IntegerTextBox txBlue;
        private System.Windows.Forms.Label lbBlue;
        private System.Windows.Forms.Panel panelColorBox;
        private System.Windows.Forms.Label label1;
        private IntegerTextBox txAlpha;
        private System.Windows.Forms.Panel panelColor;
    }
}
