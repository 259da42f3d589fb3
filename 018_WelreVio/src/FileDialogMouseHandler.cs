using System.Windows.Forms;

namespace WelreVio
{
    /// <summary>
    /// Swallows the mouse button release left over from a double click that closed a file dialog,
    /// so it does not reach the control under the cursor. It removes itself at the first mouse
    /// button message it sees.
    /// </summary>
    internal class FileDialogMouseHandler : IMessageFilter
    {
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_LBUTTONUP = 0x0202;
        const int WM_MBUTTONDBLCLK = 0x0209;

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg < WM_LBUTTONDOWN || m.Msg > WM_MBUTTONDBLCLK)
                return false;

            Application.RemoveMessageFilter(this);
            return m.Msg == WM_LBUTTONUP;
        }
    }
}
