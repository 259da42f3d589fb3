using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    /// <summary>
    /// Stops and restarts the painting of a control while many of its children change.
    /// </summary>
    internal static class WinTools
    {
        private const int WM_SETREDRAW = 0x000B;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static void SuspendDrawing(Control control)
        {
            SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ResumeDrawing(Control control)
        {
            SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            control.Refresh();
        }
    }
}
