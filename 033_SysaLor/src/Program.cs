/*
 * Tray application entry point that runs one help server per product version. The first instance
 * claims a command channel named after the version, starts the HTTP help provider, publishes its
 * URI on the channel and opens the requested page. Later instances ask the running instance for
 * its URI and only open the page. A "-exit" argument asks the running instance to quit and waits
 * for its process. Exit requests from the channel or the tray menu are moved to the UI thread,
 * where they end the message loop.
 */
using SysaLor.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SysaLor
{
    static class Program
    {
        const string ResourceFileName = "Documentation.zip";
        const string HelpShareName = "avhelp";
        const string ProductName = "studio";

        [STAThread]
        static int Main(string[] args)
        {
            // get app version:
            Version version = Assembly.GetEntryAssembly().GetName().Version;
            // Version 3.4.120 gives "studio3.4", and any build number of 1000 or more gives
            // "studioT", so different versions run separate servers.
            string serverApplicationName = string.Format(version.Build >= 1000 ? "{0}T" : "{0}{1}.{2}", ProductName, version.Major, version.Minor);
            // Return codes are 0 for success, 1 when the running instance gave no URI, 2 for a
            // startup error and 3 when the exit request failed.
            if (args.Length > 0 && string.Equals(args[0], "-exit", StringComparison.InvariantCultureIgnoreCase))
            {
                // stop the server:
                try
                {
                    ExitServer(serverApplicationName);
                }
                catch
                {
                    return 3; // most probably the server is not running
                }
                return 0;
            }

            // setup current dir:
            string workingDirectory = Path.GetFullPath(Application.StartupPath);
            // Relative paths, such as the archive name, then resolve against the executable's
            // folder.
            Directory.SetCurrentDirectory(workingDirectory);
            // create single instance checker
            CommandServer cmdServer = null;
            HTTPHelpProvider helpServer = null;
            NotifyIcon notifyIcon = null;
            // The first argument is a page path relative to the server root; an empty string opens
            // the start page.
            string helpFile = args.Length > 0 ? args[0] : string.Empty;
            try
            {
                cmdServer = new CommandServer(serverApplicationName);
                // is this server process the first instance of app?
                if (!cmdServer.Start())
                {
                    // Reached when Start returned false, which means another instance already owns
                    // the channel.
                    string hostUri;
                    try
                    {
                        hostUri = cmdServer.ClientTransactCommand("get-uri");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(null, "Unable to show help document. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return 1;
                    }
                    // show/updte help file from server:
                    ShowHelpFromServer(hostUri, helpFile);
                    return 0;
                }
                // this is server process:
                string cssFilePath = Path.Combine(workingDirectory, ResourceFileName);
                // setup GUI helper:
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // start the help server
                helpServer = new HTTPHelpProvider();
                // The share path becomes, for example, "avhelp/studio3.4/", with the trailing
                // slash that the listener prefix needs.
                helpServer.Start(cssFilePath, string.Format("{0}/{1}/", HelpShareName, serverApplicationName));
                // Other instances' get-uri requests are answered with this URI.
                string hostUri_ = helpServer.ServerUri;
                // update server handler process uri:
                cmdServer.SetUriParameter(hostUri_);
                // handle exit events
                cmdServer.Exit += Exit_Click;
                // create notification icon:
                notifyIcon = new NotifyIcon();
                notifyIcon.Icon = Resources.avs;
                notifyIcon.Text = string.Format("SysaLor ({0})", serverApplicationName);
                notifyIcon.ContextMenuStrip = new ContextMenuStrip();
                // Captured on the UI thread so Exit_Click can post back to it from the command
                // thread.
                uiContext = SynchronizationContext.Current;
                notifyIcon.ContextMenuStrip.Items.Add(
                    "Show Help",
                    null,
                    (_s, _e) => ShowHelpFromServer(hostUri_, string.Empty)
                    );
                notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                notifyIcon.ContextMenuStrip.Items.Add("Exit", null, Exit_Click);
                notifyIcon.Visible = true;
                // show called url:
                ShowHelpFromServer(hostUri_, helpFile);
                // run GUI application:
                if (!exiting)
                    Application.Run();
                notifyIcon.Visible = false;
                helpServer.Stop();
                cmdServer.Stop();
            }
            catch (Exception ex)
            {
                // Each part is stopped only if it was created before the failure.
                if (helpServer != null)
                {
                    helpServer.Stop();
                }
                if (cmdServer != null)
                {
                    cmdServer.Stop();
                }
                if (notifyIcon != null)
                {
                    notifyIcon.Visible = false;
                }
                MessageBox.Show(null, "SysaLor error. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 2;
            }
            return 0;
        }

        static SynchronizationContext uiContext;
        static bool exiting;

        static void Exit_Click(object sender, EventArgs e)
        {
            // An exit command comes on the command thread: Mono cannot close an open message box
            // from there, so the exit runs on the UI thread, and a box it closes skips the loop.
            if (uiContext != null && SynchronizationContext.Current != uiContext)
            {
                uiContext.Post(_ => Exit_Click(sender, e), null);
                return;
            }
            // Set before Application.Exit, so Main skips Application.Run when an exit arrives
            // before the loop starts.
            exiting = true;
            // this will stop the application main loop
            Application.Exit();
        }

        /// <summary>
        /// Resolves the page against the server URI and refuses any result that is not a loopback
        /// address. It then opens the URI with the shell's default handler. Failures show a message
        /// box instead of propagating.
        /// </summary>
        static void ShowHelpFromServer(string hostUri, string helpFile)
        {
            try
            {
                Uri uri = new Uri(new Uri(hostUri, UriKind.Absolute), helpFile);
                if (!uri.IsLoopback)
                {
                    throw new Exception("Invalid non-local host URI specified.");
                }
                var proc = Process.Start(uri.AbsoluteUri);
                if (proc != null)
                    proc.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(null, "Unable to show help document. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends "exit" through the command channel and treats a numeric reply as the server's
        /// process id, waiting up to two seconds for that process to end. If the wait fails, it
        /// sleeps briefly instead. A failed send propagates to Main, which returns 3.
        /// </summary>
        static void ExitServer(string productName)
        {
            var client = new CommandServer(productName);

            string cmdResult = client.ClientTransactCommand("exit");
            int pid;
            if (!string.IsNullOrEmpty(cmdResult) && int.TryParse(cmdResult, out pid))
            {
                // wait for the server to stop:
                try
                {
                    using (Process proc = Process.GetProcessById(pid))
                    {
                        proc.WaitForExit(2000);
                    }
                }
                catch
                {
                    // error or wait timeout
                    Thread.Sleep(150); 
                }
            }
        }
    }
}
