/*
 * Wraps a NumericUpDown and a caption Label in an auto-sizing Panel so that a settings page can
 * treat the pair as one ISettingsControl. Text set on the panel becomes the label caption and
 * sizes the label to fit. Changes in the inner spin box are raised again as ValueChanged, with the
 * panel as the sender. Value reads and writes the inner number, clamped to the current Minimum and
 * Maximum.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelreVio
{
    class NumericUpDownSettingControl : Panel, ISettingsControl
    {
        private NumericUpDown numericUpDown;
        private Label label;

        public event EventHandler ValueChanged;

        public NumericUpDownSettingControl()
        {
            this.SuspendLayout();
            {
                numericUpDown = new NumericUpDown();
                label = new Label();

                numericUpDown.Dock = DockStyle.Left;
                numericUpDown.Parent = this;
                // The range stays 1 to 10000 until a caller sets Minimum or Maximum.
                numericUpDown.Minimum = 1;
                numericUpDown.Maximum = 10000;
                numericUpDown.ValueChanged += NumericUpDown_ValueChanged;

                label.Dock = DockStyle.Left;
                label.Parent = this;
                label.AutoSize = false;
                label.TextAlign = ContentAlignment.MiddleLeft;
                {
                    Controls.Add(numericUpDown);
                    Controls.Add(label);

                    AutoSize = true;
                    AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    // The height leaves 6 pixels beyond the spin box, and the width is a fixed 300
                    // pixels.
                    MinimumSize = new Size(300, numericUpDown.Height + 6);
                }
            }
            this.ResumeLayout();
        }

        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            label.Text = Text;
            // NoPrefix measures an ampersand as a literal character rather than a mnemonic marker,
            // so the width matches the text shown. LabelColumnWidth can later override this width
            // so that several rows line up.
            label.Width = TextRenderer.MeasureText(Text, label.Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
            base.OnTextChanged(e);
        }

        public void SetToolTip(ToolTip toolTip, string text)
        {
            toolTip.SetToolTip(numericUpDown, text);
        }

        public int Minimum
        {
            get { return (int)numericUpDown.Minimum; }
            set { numericUpDown.Minimum = value; }
        }

        public int Maximum
        {
            get { return (int)numericUpDown.Maximum; }
            set { numericUpDown.Maximum = value; }
        }

        public int Increment
        {
            get { return (int)numericUpDown.Increment; }
            set { numericUpDown.Increment = value; }
        }

        public object Value
        {
            get { return numericUpDown.Value; }
            // The value is clamped before it is assigned: with the default range, 0 stores 1 and
            // 20000 stores 10000. The incoming object must be a boxed decimal, because a boxed int
            // fails the unboxing cast.
            set { numericUpDown.Value = Math.Max(numericUpDown.Minimum, Math.Min(numericUpDown.Maximum, (decimal)value)); }
        }

        public int LabelColumnWidth
        {
            get { return label.Width; }
            set { label.Width = value; }
        }
    }
}
