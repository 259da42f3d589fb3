/*
 * A tool strip text box that keeps Return and Escape for itself and swallows some letter keys
 * before the box sees them.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.RegionEditor
{
    internal class EnteredToolStripTextBox : ToolStripTextBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.KeyData == Keys.Return) || (e.KeyData == Keys.Escape))
            {
                // Suppressing the key press stops a matching KeyPress event, so these keys leave
                // no character in the box.
                e.SuppressKeyPress = true;
                e.Handled = true;
            }

            base.OnKeyDown(e);

        }
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {

            if ((keyData == Keys.Return) || (keyData == Keys.Escape))
            {
                KeyEventArgs keyEventArgs = new KeyEventArgs(keyData);
                // OnKeyDown marks these keys handled, so returning Handled stops command
                // processing here.
                OnKeyDown(keyEventArgs);
                return keyEventArgs.Handled;
            }

            if ((!keyData.HasFlag(Keys.Control)))
            {
                // For example, Keys.A casts to 'A', which is below 'a', so the branch below
                // returns true and the key is consumed.
                var key = (char)(int)keyData;
                if (((Char.IsLetterOrDigit(key)) &&
                    (!char.IsDigit(key))))
                {
                    if ((key < 'a') || (key > 'j'))
                        return true;
                }
            }
            return base.ProcessCmdKey(ref m, keyData);
        }
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData == Keys.Return) || (keyData == Keys.Escape))
            {
                // Reporting these as input keys lets the text box receive them as ordinary input.
                return true;
            }

            return base.IsInputKey(keyData);
        }
    }
}
