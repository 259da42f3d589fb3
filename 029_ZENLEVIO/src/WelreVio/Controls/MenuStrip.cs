/*
 * A menu strip that takes focus on a mouse activation message while its form holds no focus, and
 * then lets the default handling run.
 */
using System.Windows.Forms;

namespace WelreVio.Controls
{
    public class MenuStrip : System.Windows.Forms.MenuStrip
    {
        private const int WM_MOUSEACTIVATE = 0x0021;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE && this.CanFocus && !this.Focused)
            {
                Form owner = this.FindForm();
                if (owner != null && !owner.ContainsFocus)
                {
                    this.Focus();
                }
            }

            base.WndProc(ref m);
        }
    }
}
