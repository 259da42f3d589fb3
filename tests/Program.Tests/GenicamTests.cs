using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// GigEDeviceManager.exe run through its own Main, and the GenICam description viewer it opens
    /// for the example description.
    /// </summary>
    public class GenicamTests
    {
        static string ExamplePath()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "build", "GigEDeviceManager", "example.xml")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "build", "GigEDeviceManager", "example.xml");
        }

        /// <summary>
        /// Runs a job on its own STA thread; a timer closes the first window the job shows and
        /// reports what it showed: a message box's text, or the window's class and top tree nodes.
        /// </summary>
        static string RunShown(Action job, Func<Form, string> describe = null)
        {
            string shown = null;
            Exception error = null;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (sender, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !f.InvokeRequired);
                    if (form == null)
                        return;
                    timer.Stop();
                    shown = (describe ?? Describe)(form);
                    form.Close();
                };
                timer.Start();
                try
                {
                    job();
                }
                catch (Exception e)
                {
                    error = e;
                }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "the window did not close");
            if (error != null)
                throw new Exception("job failed", error);
            return shown;
        }

        static string Describe(Form form)
        {
            // Mono's message box keeps its text in this field.
            FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            if (message != null)
                return (string)message.GetValue(form);
            TreeView tree = Controls(form).OfType<TreeView>().FirstOrDefault();
            return form.GetType().Name + (tree == null ? "" : ": " + string.Join(", ", tree.Nodes.Cast<TreeNode>().Select(n => n.Text)));
        }

        static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }

        static string RunProgram(params string[] args)
        {
            MethodInfo main = Assembly.Load("GigEDeviceManager").GetType("GigEDeviceManager.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            return RunShown(() => main.Invoke(null, new object[] { args }));
        }

        [Theory]
        [InlineData(new string[0], "GigEDeviceManager")]
        [InlineData(new[] { " " }, "GigEDeviceManager")]
        [InlineData(new[] { "/gigevision" }, "GigEDeviceManager")]
        [InlineData(new[] { "/GenTL" }, "GenTLDeviceManager: ")]
        [InlineData(new[] { "/Other" }, "Invalid command line.")]
        [InlineData(new[] { "/GenTL", "/GigEVision" }, "Invalid command line.")]
        [InlineData(new[] { "missing.xml" }, "Invalid command line.")]
        public void CommandLineChoosesTheJob(string[] args, string shown)
        {
            Assert.Equal(shown, RunProgram(args));
        }

        [Fact]
        public void DescriptionFileOpensInTheViewerAndABrokenOneIsReported()
        {
            Assert.Equal("GenicamTree: Device Control, Image Format Control, Acquisition Control", RunProgram(ExamplePath()));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                File.WriteAllText(path, "<Project/>");
                Assert.Contains("not a GenICam device description", RunProgram(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The studio's Tools menu opens the manager owned by the main window; hosted, it asks the
        /// firewall whether UDP comes in (on Windows only) before it searches the network.
        /// </summary>
        [Fact]
        public void StudioOpensTheGigEManager()
        {
            string shown = RunShown(() =>
            {
                // The device search reports back on this window thread, as on the studio's UI thread.
                using (new WindowThreadContext())
                {
                    var mainWindow = new Form();
                    mainWindow.Shown += (s, e) => ZENLEVIO.Common.GenicamManager.ShowGigEManager(mainWindow);
                    Application.Run(mainWindow);
                }
            }, form =>
            {
                Form manager = form.OwnedForms.Single();
                Label empty = Controls(manager).OfType<Label>().Single(label => label.Name == "lbEmptyText");
                for (int i = 0; i < 100 && (!empty.Visible || empty.Text == "Refreshing..."); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                return manager.GetType().Name + ": " + empty.Text;
            });
            Assert.Equal("GigEDeviceManager: No device found in network", shown);
        }

        [Fact]
        public void FindWalksTheTreeAndWrapsAround()
        {
            string found = RunShown(() => GenicamKit.UI.Tools.GenicamTree.ShowFloatingNodeSetDialog("File:///" + ExamplePath()), form =>
            {
                var viewer = (GenicamKit.UI.Tools.GenicamTree)form;
                TreeView tree = Controls(form).OfType<TreeView>().First();
                var steps = new System.Collections.Generic.List<string>();
                for (int i = 0; i < 3; i++)
                    steps.Add(viewer.FindNext("gain", true, false, false, false) ? tree.SelectedNode.Text : "-");
                steps.Add(viewer.FindNext("GAIN", true, true, false, true) ? tree.SelectedNode.Text : "-");
                steps.Add(viewer.FindNext("steps of 16", false, false, true, false) ? tree.SelectedNode.Text : "-");
                return string.Join(", ", steps);
            });
            Assert.Equal("Gain Selector, Gain, Gain Selector, -, Width", found);
        }
    }
}
