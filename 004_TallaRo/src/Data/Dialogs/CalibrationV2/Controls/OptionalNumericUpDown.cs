/*
 * Provides a captioned numeric field that can be switched off. A checkbox decides whether the
 * control holds a number or shows an (Auto) placeholder, and Value reports null in the off state.
 * Clamping extension methods keep programmatic writes inside the NumericUpDown's Minimum..Maximum.
 * Toggling the checkbox swaps which right-docked widget is visible, relays out to recenter the
 * number and raises ValueChanged, as edits of the number do.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.CalibrationV2.Controls
{
    public static class NumericUpDownExtensions
    {
        /// <summary>
        /// Clamps into Minimum..Maximum before assigning, because NumericUpDown.Value throws on
        /// out-of-range values; with Minimum 0.01 and Maximum 10000, 20000 becomes 10000 and 0
        /// becomes 0.01.
        /// </summary>
        public static void SetValueWithClamp(this NumericUpDown control, decimal value)
        {
            control.Value = Math.Max(Math.Min(control.Maximum, value), control.Minimum);
        }

        /// <summary>
        /// The cast to decimal runs before clamping, so NaN, infinity or a magnitude beyond
        /// decimal's range throws OverflowException.
        /// </summary>
        public static void SetValueWithClamp(this NumericUpDown control, float value)
        {
            control.SetValueWithClamp((decimal)value);
        }

        public static void SetValueWithClamp(this NumericUpDown control, int value)
        {
            control.SetValueWithClamp((decimal)value);
        }
    }

    public class OptionalNumericUpDown : UserControl
    {
        public event Action ValueChanged;

        [DefaultValue("")]
        [Browsable(false)]
        public string WarningText
        {
            set { this.tip.SetToolTip(this.pictureBox1, value); }
        }

        /// <summary>
        /// Null exactly when the checkbox is unchecked. Setting it writes both the number and the
        /// checkbox, so one write can raise ValueChanged up to twice: once from the number and once
        /// from the checkbox.
        /// </summary>
        public float? Value
        {
            get
            {
                if (!this.checkBox.Checked)
                    return null;
                else
                    return (float)this.numericUpDown.Value;
            }
            set
            {
                if (value == null)
                {
                    // Resets the hidden number to InitalValue, clamped, so re-checking the box
                    // starts from it rather than from the last value.
                    this.numericUpDown.SetValueWithClamp(this.InitalValue);
                    this.checkBox.Checked = false;
                    return;
                }
                else
                {
                    // Clamped like the null branch, so a value outside Minimum..Maximum is
                    // brought into range.
                    this.numericUpDown.SetValueWithClamp((decimal)value);
                    this.checkBox.Checked = true;
                }
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool NumericEnabled
        {
            get => checkBox.Checked;
            set => checkBox.Checked = value;
        }

        [DefaultValue(true)]
        [Browsable(false)]
        public bool CheckboxEnabled
        {
            set => checkBox.Enabled = value;
        }

        public override string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        public float InitalValue { get; set; } = 0.01f;

        [DefaultValue(2)]
        [Browsable(false)]
        public int NumericDecimalPlaces
        {
            get => numericUpDown.DecimalPlaces;
            set => numericUpDown.DecimalPlaces = value;
        }

        [DefaultValue(0.01)]
        [Browsable(false)]
        public decimal NumericMinimum
        {
            get => numericUpDown.Minimum;
            set => numericUpDown.Minimum = value;
        }

        [DefaultValue(10000)]
        [Browsable(false)]
        public decimal NumericMaximum
        {
            get => numericUpDown.Maximum;
            set => numericUpDown.Maximum = value;
        }

        [DefaultValue(0.1)]
        [Browsable(false)]
        public decimal NumericIncrement
        {
            get => numericUpDown.Increment;
            set => numericUpDown.Increment = value;
        }

        /// <summary>
        /// Keeps the number and the placeholder label equally wide, so swapping them does not shift
        /// the row.
        /// </summary>
        [Browsable(false)]
        public int NumericWidth
        {
            get => numericUpDown.Width;
            set
            {
                numericUpDown.Width = value;
                textBox.Width = value;
            }
        }

        public OptionalNumericUpDown()
        {
            InitializeComponent();

            // Forwards edits of the number through the parameterless ValueChanged event.
            numericUpDown.ValueChanged += (s, e) => ValueChanged?.Invoke();

            // Keeps the warning tooltip open for 15000 ms.
            tip.AutoPopDelay = 15000;
        }

        /// <summary>
        /// Layout is suspended while visibility flips and then performed once, which runs OnLayout
        /// to recenter the number. ValueChanged follows because Value switches between null and a
        /// number.
        /// </summary>
        private void CheckBoxOnCheckedChanged(object sender, EventArgs e)
        {
            this.SuspendLayout();

            if (checkBox.Checked)
            {
                numericUpDown.Enabled = true;
                textBox.Visible = false;
                numericUpDown.Visible = true;
            }
            else
            {
                textBox.Visible = true;
                numericUpDown.Visible = false;
                numericUpDown.Enabled = false;
            }

            this.ResumeLayout(performLayout: false);
            this.PerformLayout();

            this.ValueChanged?.Invoke();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Centers the number vertically in its parent, centeringPanel: a parent height of 26
            // and a control height of 20 give a top of 3. This needs numericUpDown to already sit
            // in that panel.
            numericUpDown.Location = new Point(
                numericUpDown.Left,
                numericUpDown.Parent.Height / 2 - numericUpDown.Height / 2);
        }

        #region designer

        /// <summary>
        /// Owns the tooltip, which is created with it, so Dispose releases the tooltip too.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CheckBox checkBox;
        private NumericUpDown numericUpDown;
        /// <summary>
        /// A Label, not a text box, showing (Auto) while the checkbox is unchecked.
        /// </summary>
        private Label textBox;
        private PictureBox pictureBox1;
        private ToolTip tip;
        private Label label;
        private Panel centeringPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The add order fixes the row, because later-added controls dock first. From the right
        /// come centeringPanel, the placeholder, the checkbox and the help icon, and the caption
        /// label fills the rest. The control starts unchecked with the number hidden and disabled,
        /// so Value begins as null.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.checkBox = new System.Windows.Forms.CheckBox();
            this.textBox = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tip = new System.Windows.Forms.ToolTip(this.components);
            this.label = new System.Windows.Forms.Label();
            this.centeringPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // centeringPanel
            // 
            this.centeringPanel.AutoSize = true;
            this.centeringPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.centeringPanel.Controls.Add(this.numericUpDown);
            this.centeringPanel.Dock = System.Windows.Forms.DockStyle.Right;
            // 
            // numericUpDown
            // 
            this.numericUpDown.DecimalPlaces = 2;
            this.numericUpDown.Enabled = false;
            this.numericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown.Location = new System.Drawing.Point(0, 0);
            this.numericUpDown.Margin = new System.Windows.Forms.Padding(0);
            this.numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDown.Name = "numericUpDown";
            this.numericUpDown.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown.TabIndex = 10;
            this.numericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDown.Visible = false;
            // 
            // checkBox
            // 
            this.checkBox.AutoSize = true;
            this.checkBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkBox.Location = new System.Drawing.Point(344, 0);
            this.checkBox.Margin = new System.Windows.Forms.Padding(2);
            this.checkBox.Name = "checkBox";
            this.checkBox.Size = new System.Drawing.Size(15, 20);
            this.checkBox.TabIndex = 1;
            this.checkBox.UseVisualStyleBackColor = true;
            this.checkBox.CheckedChanged += new System.EventHandler(this.CheckBoxOnCheckedChanged);
            // 
            // textBox
            // 
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.textBox.Location = new System.Drawing.Point(359, 0);
            this.textBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.textBox.Name = "textBox";
            this.textBox.Padding = new System.Windows.Forms.Padding(2);
            this.textBox.Size = new System.Drawing.Size(55, 20);
            this.textBox.TabIndex = 2;
            this.textBox.Text = "(Auto)";
            this.textBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = global::TallaRo.Data.Dialogs.Properties.Resources.help_16px;
            this.pictureBox1.Location = new System.Drawing.Point(324, 0);
            this.pictureBox1.MinimumSize = new System.Drawing.Size(16, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Padding = new System.Windows.Forms.Padding(3);
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = true;
            // 
            // label
            // 
            this.label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label.Location = new System.Drawing.Point(0, 0);
            this.label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(324, 20);
            this.label.TabIndex = 14;
            this.label.Text = "Text:";
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // OptionalNumericUpDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.checkBox);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.centeringPanel);
            this.MaximumSize = new System.Drawing.Size(500, 20);
            this.Name = "OptionalNumericUpDown";
            this.Size = new System.Drawing.Size(469, 20);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
