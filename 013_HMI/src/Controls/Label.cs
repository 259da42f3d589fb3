/*
 * A WinForms label that can mirror another control's value. When AutoValueSource is set, it
 * subscribes to the source's ValueChanged event and rewrites Text from the source's GetValue,
 * optionally through AutoValueFormat. While a source is attached, writes to Text are ignored and
 * Text is left out of designer serialization. Updates wait until the window handle exists, and
 * OnHandleCreated performs the first one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace HMI.Controls
{
    [ToolboxBitmap(typeof(Label))]
    public class Label : System.Windows.Forms.Label
    {
        private IValueSourceControl autoSource;
        private string autoFormat;


        /// <summary>
        /// Clearing AutoValueSource detaches the ValueChanged handler, so the source no longer
        /// holds a reference to this label.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.AutoValueSource = null;

            base.Dispose(disposing);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            UpdateAutoText();
        }

        /// <summary>
        /// Switching sources unsubscribes the old one before subscribing the new one. Setting null
        /// stops updates but leaves the last displayed text.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue(null)]
        [Category("Behavior")]
        [HMIComponentAssociationProperty]
        [HMITranslatedDescription("Can be set to point on other editing control causing this label to automatically display its value.")]
        public IValueSourceControl AutoValueSource
        {
            get { return this.autoSource; }
            set
            {
                if (this.autoSource == value)
                    return;
                if (this.autoSource != null)
                    this.autoSource.ValueChanged -= autoSource_ValueChanged;
                this.autoSource = value;
                if (autoSource != null)
                {
                    this.autoSource.ValueChanged += autoSource_ValueChanged;
                    UpdateAutoText();
                }
            }
        }

        /// <summary>
        /// Null, empty or whitespace input is stored as null, which makes the label show the raw
        /// value; the getter reports that case as an empty string.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue("")]
        [Category("Behavior")]
        [HMIPortProperty(HMIPortDirection.Input)]
        [HMITranslatedDescription("When AutoValueSource is used this property specifies formatting string for resulting Text by replacing character '%' into source value.")]
        public string AutoValueFormat
        {
            get { return this.autoFormat ?? string.Empty; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (value != this.autoFormat)
                {
                    this.autoFormat = value;
                    UpdateAutoText();
                }
            }
        }

        private void autoSource_ValueChanged(object sender, EventArgs e)
        {
            UpdateAutoText();
        }

        /// <summary>
        /// Does nothing without a source or before the handle exists. In the format, '%' is
        /// replaced by the value and '%%' gives a literal '%'. A backslash before r, n or t gives
        /// that control character, before a quote, apostrophe or '%' gives that character, and
        /// before anything else is kept along with it. Example: format T=%\t%% with value 21 gives
        /// T=21, a tab, then %.
        /// </summary>
        private void UpdateAutoText()
        {
            if (this.autoSource == null || !this.IsHandleCreated)
                return;
            if (this.autoFormat == null)
            {
                base.Text = this.autoSource.GetValue();
                return;
            }
            string value = this.autoSource.GetValue();
            StringBuilder text = new StringBuilder(this.autoFormat.Length + value.Length);
            // Parsing...
            for (int i = 0; i < this.autoFormat.Length; i++)
            {
                char c = this.autoFormat[i];
                if (c == '%')
                {
                    // A '%' at the end of the format has no following character and is replaced by
                    // the value.
                    if (i < this.autoFormat.Length - 1 && this.autoFormat[i + 1] == '%')
                    {
                        text.Append('%');
                        i++;
                    }
                    else
                        text.Append(value);
                }
                else if (c == '\\' && i < this.autoFormat.Length - 1)
                {
                    // Some commonly used escape sequences:
                    switch (this.autoFormat[i + 1])
                    {
                        case 'r': text.Append('\r'); break;
                        case 'n': text.Append('\n'); break;
                        case 't': text.Append('\t'); break;
                        case '"': case '%': case '\'':
                            text.Append(this.autoFormat[i + 1]); break;
                        default:
                            text.Append('\\');
                            text.Append(this.autoFormat[i + 1]);
                            break;
                    }
                    // Skips the character the escape consumed. A backslash that is the last
                    // character falls through to the plain branch and is kept.
                    i++;
                }
                else
                    text.Append(c);
            }
            base.Text = text.ToString();
        }

        /// <summary>
        /// Writes are dropped while a source is attached, so only UpdateAutoText can change the
        /// text then.
        /// </summary>
        [HMIBrowsable(true)]
        [HMIPortProperty(HMIPortDirection.InputOutput)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (this.autoSource == null)
                    base.Text = value;
            }
        }

        /// <summary>
        /// By WinForms designer convention, Text is serialized only when no source is driving it.
        /// </summary>
        private bool ShouldSerializeText()
        {
            return this.autoSource == null;
        }

        /// <summary>
        /// Re-exposes Enabled with HMI port attributes; the value stays in the base control.
        /// </summary>
        [HMIBrowsable(true)]
        [HMIPortProperty(HMIPortDirection.InputOutput)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }
    }
}
