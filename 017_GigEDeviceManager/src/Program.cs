/*
 * Chooses one action from at most one command-line argument: no argument or /GigEVision opens the
 * GigE Vision device manager, /GenTL opens the GenTL device manager, and an existing .xml file is
 * opened in a node-set dialog. Any other input shows an error box and exits.
 */
using System;
using System.Windows.Forms;
using System.IO;
using GenicamKit.UI;

namespace GigEDeviceManager
{
    static class Program
    {
        /// <summary>
        /// Errors from the dialog are shown in a message box rather than escaping to Main.
        /// </summary>
        private static void OpenGenicamDescriptionFile(string filePath)
        {
            // The path is made absolute so the URI is anchored to the working directory, as
            // File.Exists in Main resolves relative paths itself.
            string uriPath = string.Format("File:///{0}", Path.GetFullPath(filePath));

            try
            {
                GenicamKit.UI.Tools.GenicamTree.ShowFloatingNodeSetDialog(uriPath);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] argv)
        {
            // These must run before any window is created, since SetCompatibleTextRenderingDefault
            // throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string command;

            // A single whitespace-only argument counts as none, so "  " opens the GigE Vision
            // manager, while two or more arguments are rejected.
            if (argv.Length == 0)
                command = null;
            else if (argv.Length == 1)
            {
                command = argv[0].Trim();

                if (command == string.Empty)
                    command = null;
            } 
            else
            {
                MessageBox.Show("Invalid command line.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Form window;

            // Switches match in any case, so "/gentl" also selects the GenTL manager.
            if (string.IsNullOrEmpty(command) || string.Equals(command, "/GigEVision", StringComparison.InvariantCultureIgnoreCase))
                window = new GenicamKit.UI.GigEDeviceManager(true);
            else if (string.Equals(command, "/GenTL", StringComparison.InvariantCultureIgnoreCase))
                window = new GenicamKit.UI.GenTLDeviceManager();
            else if ((string.Equals(Path.GetExtension(command), ".xml", StringComparison.InvariantCultureIgnoreCase)) && (File.Exists(command)))
            {
                // Returns without Application.Run, so no message loop starts here.
                OpenGenicamDescriptionFile(command);
                return;
            }
            else
            {
                MessageBox.Show("Invalid command line.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // These settings apply to either manager before Application.Run shows it.
            window.StartPosition = FormStartPosition.CenterParent;
            window.ShowInTaskbar = true;
            window.MinimizeBox = true;

            Application.Run(window);
        }
    }
}
