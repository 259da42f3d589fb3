/*
 * A button whose Value port reports a single true after a click and false otherwise. Text and
 * Enabled are re-exposed only to carry HMI port attributes, with their values kept in the base
 * control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
    [HMITranslatedDescription("Generates an impulse of boolean value when the user clicks it.")]
    [ToolboxBitmap(typeof(Button))]
    public class ImpulseButton : Button
    {
        /// <summary>
        /// Set by OnClick and cleared by the first read of Value, so several clicks between two
        /// reads collapse into one true.
        /// </summary>
        private bool impulseValue;

        protected override Size DefaultSize
        {
            get
            {
                return new Size(120, 28);
            }
        }

        /// <summary>
        /// Returns true once per pending click and resets the flag in the same read, so a second
        /// read returns false.
        /// </summary>
        [Browsable(false)]
        [HMIPortProperty(HMIPortDirection.OutputValue)]
        [Category("Data")]
        [HMITranslatedDescription("Logic value that emits impulse of 'true' after button click.")]
        public bool Value
        {
            get
            {
                if (this.impulseValue)
                {
                    this.impulseValue = false;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The flag is set before base.OnClick raises Click, so a Click handler that reads Value
        /// sees true and consumes it.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            this.impulseValue = true;
            base.OnClick(e);
        }

        [HMIBrowsable(true)]
        [HMIPortProperty(HMIPortDirection.InputOutput)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [HMIBrowsable(true)]
        [HMIPortProperty(HMIPortDirection.InputOutput)]
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
    }
}
