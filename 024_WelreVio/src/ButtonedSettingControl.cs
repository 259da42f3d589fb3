using System;
using System.Windows.Forms;
using System.Drawing;
using TallaRo.Controls;

namespace WelreVio
{
    /// <summary>
    /// CheckBox with the Button on its right.
    /// </summary>
    class ButtonedSettingControl : Panel, ISettingsControl
    {
        private CheckBox checkbox;
        private Button button;

        public event EventHandler ValueChanged;

        /// <summary>
        /// Default constructor, initializes all fields.
        /// </summary>
        public ButtonedSettingControl()
        {
            // Layout stays suspended while both children are created and docked, so the panel
            // measures itself once, at ResumeLayout.
            this.SuspendLayout();
            {
                checkbox = new CheckBox();
                button = new Button();

                checkbox.Dock = DockStyle.Left;
                checkbox.Parent = this;
                checkbox.TextAlign = ContentAlignment.MiddleLeft;
                checkbox.AutoSize = true;
                checkbox.CheckedChanged += Checkbox_CheckedChanged;

                button.Dock = DockStyle.Left;
                button.Parent = this;
                button.Margin = new Padding(20, 0, 0, 0);
                // The button starts disabled. Only attaching a ButtonClicked handler enables it,
                // so a control with no handler shows an inert button.
                button.Enabled = false;
                button.AutoSize = true;
                {
                    // Both children dock Left, so the order of these two Add calls sets which one
                    // sits leftmost. Swapping them swaps the sides.
                    Controls.Add(button);
                    Controls.Add(checkbox);

                    AutoSize = true;
                    AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    // Both the minimum width and the minimum height scale with RelativeDPI. For
                    // example, at 1.5 the width is (int)(300 * 1.5) = 450, and the height is the
                    // scaled checkbox height plus 6.
                    MinimumSize = new Size((int)(300f * HighDPIHelper.RelativeDPI), (int)(checkbox.Height * HighDPIHelper.RelativeDPI) + 6);
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// The event which is transposed to the inner button. Adding event handler to this event enables the Button.
        /// </summary>
        public event EventHandler ButtonClicked
        {
            // Adding a handler enables the button, but removing one never disables it again, even
            // when the last handler is gone.
            add
            {
                button.Click += value;
                button.Enabled = true;
            }
            remove
            {
                button.Click -= value;
            }
        }

        /// <summary>
        /// The caption of the Button (the right side).
        /// </summary>
        public string ButtonCaption
        {
            get { return button.Text; }
            set { button.Text = value; }
        }

        /// <summary>
        /// The caption of the CheckBox (the left side).
        /// </summary>
        public string CheckboxCaption
        {
            get { return checkbox.Text; }
            set { checkbox.Text = value; }
        }

        /// <summary>
        /// The value of the control (the state of the CheckBox).
        /// </summary>
        public object Value
        {
            get { return checkbox.Checked; }
            set
            {
                // The value must be a boxed bool: null or any other type throws on the cast.
                // Assigning only on a difference means ValueChanged follows real state changes.
                if(checkbox.Checked != (bool)value)
                {
                    checkbox.Checked = (bool)value;
                }
            }
        }

        /// <summary>
        /// Not used by ButtonedSettingControl. Left to implement ISettingsControl.
        /// </summary>
        public int LabelColumnWidth
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Relays the checkbox change with this panel as sender, so listeners see the setting
        /// control rather than the inner CheckBox.
        /// </summary>
        private void Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The panel's Text is mirrored into the checkbox caption, so setting Text and setting
        /// CheckboxCaption have the same effect.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            checkbox.Text = Text;
        }

        /// <summary>
        /// The tooltip is attached to the checkbox only; hovering the button shows nothing.
        /// </summary>
        public void SetToolTip(ToolTip toolTip, string text)
        {
            toolTip.SetToolTip(checkbox, text);
        }
    }
}
