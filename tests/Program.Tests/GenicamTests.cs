using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GenicamKit;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The GenICam description viewer's node model, read from the example description that
    /// GigEDeviceManager.exe is started with.
    /// </summary>
    public class GenicamTests : IDisposable
    {
        static string ExamplePath()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "build", "GigEDeviceManager", "example.xml")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "build", "GigEDeviceManager", "example.xml");
        }

        readonly GenService service = GenService.CreateService();
        readonly GenNodeSet nodes;

        public GenicamTests()
        {
            nodes = service.CreateFloatingNodeSet("File:///" + ExamplePath(), "Device");
        }

        public void Dispose()
        {
            nodes.Dispose();
            service.Dispose();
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

        [Theory]
        [InlineData("Root", typeof(CategoryNode), NodeAccessMode.RO, "ICategory")]
        [InlineData("Width", typeof(IntegerNode), NodeAccessMode.RW, "IInteger")]
        [InlineData("LineStatusAll", typeof(IntegerNode), NodeAccessMode.RO, "IInteger")]
        [InlineData("ExposureTime", typeof(FloatNode), NodeAccessMode.RW, "IFloat")]
        [InlineData("PixelFormat", typeof(EnumerationNode), NodeAccessMode.RW, "IEnumeration")]
        [InlineData("DeviceUserID", typeof(StringNode), NodeAccessMode.RW, "IString")]
        [InlineData("DeviceVendorName", typeof(StringNode), NodeAccessMode.RO, "IString")]
        [InlineData("DeviceSerialNumber", typeof(StringNode), NodeAccessMode.NA, "IString")]
        [InlineData("ReverseX", typeof(BooleanNode), NodeAccessMode.RW, "IBoolean")]
        [InlineData("AcquisitionStart", typeof(CommandNode), NodeAccessMode.RW, "ICommand")]
        public void NodeHasTypeAndAccessOfItsDescription(string name, Type type, NodeAccessMode access, string interfaceName)
        {
            Node node = nodes.GetNode(name);
            Assert.IsType(type, node);
            Assert.Equal(access, node.GetAccessMode());
            Assert.Equal(interfaceName, node.GetPrimaryInterfaceName());
            Assert.Same(node, nodes.GetNode(name));
        }

        [Fact]
        public void CategoriesListTheirFeaturesWithNamesAndTexts()
        {
            var root = (CategoryNode)nodes.GetNode("Root");
            Assert.Equal(new[] { "DeviceControl", "ImageFormatControl", "AcquisitionControl" }, root.Elements);
            Node device = nodes.GetNode("DeviceControl");
            Assert.Equal("Device Control", device.DisplayName);
            Node width = nodes.GetNode("Width");
            Assert.Equal("Width", width.DisplayName);
            Assert.Equal("Width of the image provided by the device (in pixels).", width.ToolTip);
            Assert.Throws<ApplicationException>(() => nodes.GetNode("NoSuchFeature"));
        }

        [Fact]
        public void IntegerWritesKeepRangeAndIncrement()
        {
            var width = (IntegerNode)nodes.GetNode("Width");
            Assert.Equal(640, width.GetValue());
            Assert.Equal(new long[] { 16, 1280, 16 }, new[] { width.GetMin(), width.GetMax(), width.GetInc() });
            Assert.Equal("px", width.GetUnit());
            Assert.Throws<GenApiException>(() => width.SetValue(650));
            Assert.Throws<GenApiException>(() => width.SetValue(1296));
            width.SetValue(656);
            Assert.Equal(656, width.GetValue());

            var lineStatus = (IntegerNode)nodes.GetNode("LineStatusAll");
            Assert.Equal(5, lineStatus.GetValue());
            Assert.Equal(IntegerRepresentation.HexNumber, lineStatus.GetRepresentation());
            Assert.Throws<GenApiException>(() => lineStatus.SetValue(6));
        }

        [Fact]
        public void FloatAndStringValuesReadAndWrite()
        {
            var exposure = (FloatNode)nodes.GetNode("ExposureTime");
            Assert.Equal(10000.0, exposure.GetValue());
            Assert.True(exposure.HasMin() && exposure.HasMax() && !exposure.HasInc());
            Assert.Equal(1, exposure.GetDisplayPrecision());
            Assert.Throws<GenApiException>(() => exposure.SetValue(10.0));

            var userId = (StringNode)nodes.GetNode("DeviceUserID");
            Assert.Equal("Camera 1", userId.GetValue());
            userId.SetValue("Line camera");
            Assert.Equal("Line camera", userId.GetValue());
            Assert.Throws<GenApiException>(() => ((StringNode)nodes.GetNode("DeviceSerialNumber")).GetValue());
        }

        [Fact]
        public void EnumerationOffersOnlyAvailableEntries()
        {
            var pixelFormat = (EnumerationNode)nodes.GetNode("PixelFormat");
            Assert.Equal(new[] { "Mono8", "Mono16" }, pixelFormat.GetAvailableEntries().Select(e => e.Name));
            Assert.Equal(17301505, pixelFormat.GetIntValue());
            Assert.Throws<GenApiException>(() => pixelFormat.SetIntValue(35127316));
            pixelFormat.SetIntValue(17825799);
            Assert.Equal(17825799, pixelFormat.GetIntValue());
        }

        [Fact]
        public void SelectorsAndVisibilityFollowTheDescription()
        {
            Node gain = nodes.GetNode("Gain");
            Node selector = nodes.GetNode("GainSelector");
            Assert.Equal(new[] { selector }, gain.Selectors);
            Assert.True(gain.IsSelectedBy(selector));
            Assert.Empty(selector.Selectors);

            Node reverseX = nodes.GetNode("ReverseX");
            Assert.False(reverseX.IsVisible(NodeVisibility.Beginner));
            Assert.True(reverseX.IsVisible(NodeVisibility.Expert));
            Assert.False(nodes.GetNode("AcquisitionCommand").IsVisible(NodeVisibility.Guru));
        }

        [Fact]
        public void FileThatIsNoDescriptionIsRefused()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "<Project/>");
                Assert.Throws<GenApiException>(() => service.CreateFloatingNodeSet("File:///" + path, "Device"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
