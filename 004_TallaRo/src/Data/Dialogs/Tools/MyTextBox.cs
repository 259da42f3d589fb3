/*
 * A digits-only text box that turns two keys into Accepted and Canceled events.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.Tools
{
    class MyTextBox : TextBox
    {
        public event EventHandler Accepted;
        public event EventHandler Canceled;

        /// <summary>
        /// On message 0x100, key code 13 raises Accepted and code 27 raises Canceled, and returning
        /// true stops any further handling of that key. On message 0x102, any character that is
        /// neither a digit nor code 8 is swallowed.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == 0x100) // keydown
            {
                if (msg.WParam == (IntPtr)13)
                {
                    if (Accepted != null)
                        Accepted(this, EventArgs.Empty);
                    return true;
                }
                else if (msg.WParam == (IntPtr)27)
                {
                    if (Canceled != null)
                        Canceled(this, EventArgs.Empty);
                    return true;
                }
            }
            else if (msg.Msg == 0x102)
            {
                if (!char.IsDigit((char)msg.WParam) && msg.WParam != (IntPtr)8)
                {
                    return true;
                }
            }
            return base.PreProcessMessage(ref msg);
        }
    }

}
