/*
 * A text box that holds an integer between Min and Max. It accepts digits, control keys and one
 * leading minus sign when Min is negative. Value parses Text on every read and clamps the result.
 * ValueChanged fires only when the user presses Enter or leaves the box, after any out-of-range
 * text has been rewritten to the nearest bound; setting Value or Text raises nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace TallaRo.Data.Dialogs {
    class IntegerTextBox : TextBox {
        public IntegerTextBox() {
            Text = "0";
        }

        [DefaultValue(int.MinValue)]
        [Category("Behavior")]
        public int Min {
            get { return min; }
            set {
                min = value;
                validateValue();
            }
        }

        [DefaultValue(int.MaxValue)]
        [Category("Behavior")]
        public int Max {
            get { return max; }
            set {
                max = value;
                validateValue();
            }
        }

        [DefaultValue(0)]
        [Category("Behavior")]
        public int Value {
            // Example with Min 0 and Max 255: "300" reads as 255. Empty text, or text int cannot
            // hold such as "99999999999", reads as 0.
            get { return Math.Max(min, Math.Min(max, getValue())); }
            set { Text = value.ToString(); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text {
            get { return base.Text; }
            set {
                base.Text = value;
            }
        }

        /// <summary>
        /// The fallback is 0, or Min when Min is above 0.
        /// </summary>
        int getValue() {
            int v;
            if(Text.Trim() == string.Empty)
                v = Math.Max(0, min);
            else if(!int.TryParse(Text, out v))
                v = Math.Max(0, min);
            return v;
        }

        /// <summary>
        /// With Max 255, the text "300" becomes "255". Text that is in range or unparseable is left
        /// as it is.
        /// </summary>
        void validateValue() {
            int v = getValue();
            if(v < min) {
                Text = min.ToString();
                return;
            }
            if(v > max) {
                Text = max.ToString();
                return;
            }
        }

        protected virtual void OnValueChanged() {
            validateValue();
            if(ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Enter is swallowed rather than inserted, and it commits the value.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) {
            if(e.KeyChar == '\r') {
                e.Handled = true;
                OnValueChanged();
            } else if(e.KeyChar == '-') {
                // A minus sign is allowed only at the start, only when Min is negative, and only
                // if the text does not already begin with one.
                if(SelectionStart == 0 && min < 0)
                    if(Text.Length == 0 || Text[0] != '-') {
                        base.OnKeyPress(e);
                        return;
                    }
                e.Handled = true;
            } else if(char.IsNumber(e.KeyChar) || char.IsControl(e.KeyChar)) {
                base.OnKeyPress(e);
            } else {
                e.Handled = true;
            }
        }

        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);
            OnValueChanged();
        }

        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            SelectAll();
        }

        public event EventHandler ValueChanged;
        int min = int.MinValue;
        int max = int.MaxValue;
    }
}
