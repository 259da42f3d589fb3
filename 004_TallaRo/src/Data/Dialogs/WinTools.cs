using System;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace TallaRo.Data.Dialogs
{
    // Turns a control's redrawing off and on around bulk changes (WM_SETREDRAW, a user32 call
    // made only on Windows; elsewhere the control is just redrawn on resume).
    internal static class WinTools
    {
        private const int WM_SETREDRAW = 0x000B;

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static void SuspendDrawing(this Control control)
        {
            if (IsWindows)
                Win32Wrappers.SendMessage(control.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(this Control control)
        {
            if (IsWindows)
                Win32Wrappers.SendMessage(control.Handle, WM_SETREDRAW, true, 0);
            control.Refresh();
        }
    }
}
