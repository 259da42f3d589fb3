/*
 * Keeps at most one window each for the GenTL and GigE device managers, shown modeless over a
 * caller-supplied parent. Each Show method brings the cached window to the front if it is still
 * alive; otherwise it creates a new one and opens it through ShowToolWindow. ShowToolWindow hooks
 * FormClosed to ManagerWindowClosed, which clears the matching field, so the next call builds a
 * fresh window.
 */
namespace ZENLEVIO.Common
{
    using GenicamKit.UI;
    using System;
    using System.Windows.Forms;

    internal static class GenicamManager
    {
        private static Form gigeManagerWindow;
        private static Form genTLManagerWindow;

        static GenicamManager()
        {
        }

        /// <summary>
        /// The sender is compared by reference, so only the window currently cached in a field
        /// clears that field.
        /// </summary>
        private static void ManagerWindowClosed(object sender, EventArgs e)
        {
            if (sender == gigeManagerWindow)
            {
                gigeManagerWindow = null;
            }
            else if (sender == genTLManagerWindow)
            {
                genTLManagerWindow = null;
            }
        }

        private static void ShowToolWindow(Form toolWindow, Form parent)
        {
            // The handler is attached once per new window, because every window goes through this
            // method exactly once.
            toolWindow.FormClosed += new FormClosedEventHandler(ManagerWindowClosed);
            toolWindow.StartPosition = FormStartPosition.CenterParent;
            toolWindow.ShowInTaskbar = false;
            // Show with an owner is modeless: it returns at once, and the tool window stays above
            // the parent.
            toolWindow.Show(parent);
        }

        public static void ShowGenTLManager(Form parent)
        {
            // Together with the FormClosed handler, the IsDisposed check keeps a closed window
            // from being reactivated.
            if ((genTLManagerWindow != null) && !genTLManagerWindow.IsDisposed)
            {
                genTLManagerWindow.Activate();
            }
            else
            {
                genTLManagerWindow = new GenTLDeviceManager();
                ShowToolWindow(genTLManagerWindow, parent);
            }
        }

        public static void ShowGigEManager(Form parent)
        {
            if ((gigeManagerWindow != null) && !gigeManagerWindow.IsDisposed)
            {
                gigeManagerWindow.Activate();
            }
            else
            {
                gigeManagerWindow = new GigEDeviceManager(false);
                ShowToolWindow(gigeManagerWindow, parent);
            }
        }
    }
}
