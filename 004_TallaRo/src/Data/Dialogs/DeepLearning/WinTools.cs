using System.Windows.Forms;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    // Turns a control's redrawing off and on around bulk changes (WM_SETREDRAW).
    internal static class WinTools
    {
        private const int WM_SETREDRAW = 0x000B;

        public static void SuspendDrawing(this Control control)
        {
            Win32Wrappers.SendMessage(control.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(this Control control)
        {
            Win32Wrappers.SendMessage(control.Handle, WM_SETREDRAW, true, 0);
            control.Refresh();
        }
    }
}
