using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using WelreVio.Data;
using TallaRo.Data.Dialogs.DeepLearning;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using Xunit;

namespace Program.Tests
{
    public class DeepLearningTests
    {
        // A request sent over a loopback socket, as the client sends it to the training service.
        static string SendOverSocket(IRequest request)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                    using (var server = listener.AcceptSocket())
                    {
                        server.ReceiveTimeout = 5000;
                        request.Process(client.Client);
                        var buffer = new byte[4096];
                        var text = new StringBuilder();
                        while (!text.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
                            text.Append(Encoding.UTF8.GetString(buffer, 0, server.Receive(buffer)));
                        return text.ToString();
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void RequestsAreFramedUtf8AndPathIsEscaped()
        {
            Assert.Equal("<Ping/>ł\r\n\r\n", SendOverSocket(new SendStringRequest("<Ping/>ł")));

            var obtain = (IRequest)Activator.CreateInstance(
                typeof(SendStringRequest).Assembly.GetType("TallaRo.Data.Dialogs.DeepLearning.ObtainResultRequest"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { @"C:\a<b&c" }, null);
            Assert.Equal(@"<ObtainInformation><Path>C:\a&lt;b&amp;c</Path></ObtainInformation>" + "\r\n\r\n", SendOverSocket(obtain));
        }

        [Theory]
        [InlineData(true, "<Monitoring><Enabled>true</Enabled></Monitoring>\r\n\r\n")]
        [InlineData(false, "<Monitoring><Enabled>false</Enabled></Monitoring>\r\n\r\n")]
        public void KeepAliveRequestSwitchesMonitoring(bool active, string expected)
        {
            Assert.Equal(expected, SendOverSocket(new SetKeepAliveRequest(active)));
        }

        // The service closes the connection before the four length bytes of an answer have arrived.
        [Fact]
        public void AnswerCutShortEndsTheRead()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                    using (var server = listener.AcceptSocket())
                        server.Send(new byte[] { 7, 0 });
                    var read = System.Threading.Tasks.Task.Run(() => Record.Exception(() => SocketHelpers.ReadInt(client.Client)));
                    Assert.True(read.Wait(5000));
                    Assert.IsType<EndOfStreamException>(read.Result);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        // Point localization results: a point predicted on an image with no labelled point of its
        // class is a false positive and halves the precision here.
        [Fact]
        public void FalsePositivesOnImagesWithoutLabelsLowerPrecision()
        {
            var cls = new TrainingClass("A", System.Drawing.Color.Red);
            Func<int, float, LocationObject> at = (x, score) => new LocationObject { Point = new BravaRex.Location(x, 10), Class = cls, Score = score };
            var result = new PointLocationStatsUtils(new List<string> { "A" }, 16, 0).ComputeMeanAveragePrecision(new List<PointLocationStatsUtils.ImageObjects>
            {
                new PointLocationStatsUtils.ImageObjects { GroundTruthObjects = new List<LocationObject> { at(10, 0) }, PredictedObjects = new List<LocationObject> { at(10, 0.5f) } },
                new PointLocationStatsUtils.ImageObjects { GroundTruthObjects = new List<LocationObject>(), PredictedObjects = new List<LocationObject> { at(50, 0.9f) } }
            });
            Assert.Equal(0.5, result.MeanAveragePrecision.Value, 3);
        }

        // The model details of an instance segmentation model, whose score is a logarithmic error.
        [Fact]
        public void ModelDetailsShowTheLowestLogarithmicError()
        {
            var response = new XmlDocument();
            response.LoadXml("<Information><Model><Path>m</Path><FileSize>0</FileSize><TimeModificationFile>0</TimeModificationFile>" +
                "<ValidationHistory><Validation>3</Validation><Validation>1</Validation></ValidationHistory>" +
                "<Configuration><NetworkType>instance_segmentation</NetworkType></Configuration></Model></Information>");
            var data = ServiceDetailsParser.Parse(response, ConfigurationFactory.CreateEmptyObject(TrainingMode.InstanceSegmentation));
            Assert.Equal(Math.Log(2).ToString("F3"), data.Items.Single(i => i.Name == "Validation error (logarithmic)").StoredValue);
        }

        // With more than 25 classes the editor's class selector is a combo box; the class picked
        // there gives the drawing colour.
        [Fact]
        public void ClassPickedInTheComboBoxIsSelected()
        {
            using (var panel = new TallaRo.Data.Dialogs.DeepLearning.Controls.ClassSelectorPanel())
            {
                panel.AddClasses(Enumerable.Range(0, 30).Select(i => new TrainingClass("C" + i, System.Drawing.Color.FromArgb(i, 0, 0))));
                ((ComboBox)panel.Controls.Find("classesComboBox", true)[0]).SelectedIndex = 3;
                Assert.Equal(System.Drawing.Color.FromArgb(3, 0, 0), panel.GetSelectedColor());
                Assert.False(panel.CanSelectClass(3));
            }
        }

        // Classes that do not fit the selector row are offered from its "..." button, also when
        // they were added before the window came up.
        [Fact]
        public void ClassesBeyondTheRowAreOfferedFromTheOverflowButton()
        {
            using (var form = new Form { ClientSize = new System.Drawing.Size(500, 100) })
            using (var panel = new TallaRo.Data.Dialogs.DeepLearning.Controls.ClassSelectorPanel { Dock = DockStyle.Fill })
            {
                form.Controls.Add(panel);
                form.PerformLayout();
                panel.AddClasses(Enumerable.Range(0, 10).Select(i => new TrainingClass("C" + i, System.Drawing.Color.FromArgb(i, 0, 0))));
                form.Show();
                System.Func<Control, IEnumerable<Control>> all = null;
                all = c => c.Controls.Cast<Control>().SelectMany(x => all(x).Prepend(x));
                Assert.True(all(panel).Single(c => c is Button && c.Text == "...").Visible);
            }
        }

        // The editors' cyclic selectors step to the next item, also after their items were rebuilt
        // for another class count.
        [Fact]
        public void CyclicSelectorStepsOnAfterItsItemsAreRebuilt()
        {
            var selector = new ZENLEVIO.Controls.CyclicValueSelector<DisplayModes>();
            selector.Add("Single class", null, DisplayModes.SingleClass);
            selector.Add("All classes", null, DisplayModes.AllClasses);
            selector.Add("No classes", null, DisplayModes.NoClasses);
            selector.SetIndex(DisplayModes.SingleClass);
            selector.Clear();
            selector.Add("Single class", null, DisplayModes.SingleClass);
            selector.Add("No classes", null, DisplayModes.NoClasses);
            selector.PerformButtonClick();
            Assert.Equal(DisplayModes.NoClasses, selector.Value);
            selector.Clear();
            selector.Add("Single class", null, DisplayModes.SingleClass);
            selector.PerformButtonClick();
            Assert.Equal(DisplayModes.SingleClass, selector.Value);
        }

        // In the anomaly detection editor G labels the sample good and B bad, each going on to the
        // next sample; the form labels good as TrueClass and bad as FalseClass.
        [Fact]
        public void AnomalyEditorLabelsGoodOnGAndBadOnB()
        {
            // The editor's sample view needs the vision library, a host that does not run here: the
            // keys are sent to an editor without its views.
            var raised = new List<string>();
            var editor = (AnomalyDetectionEditor)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AnomalyDetectionEditor));
            editor.LabelAsGoodAndGoNextRequested += () => raised.Add("good");
            editor.LabelAsBadAndGoNextRequested += () => raised.Add("bad");
            var processKey = typeof(AnomalyDetectionEditor).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var key in new[] { Keys.G, Keys.B })
                processKey.Invoke(editor, new object[] { new Message(), key });
            Assert.Equal(new[] { "good", "bad" }, raised);

            var labels = new List<TrainingClass>();
            using (var form = new DeepLearningForm())
            {
                new DeepLearningController(form);
                form.ElementClassChangeRequested += (elements, @class) => labels.Add(@class);
                foreach (var handler in new[] { "LabelAsGodAndGoNextRequested", "LabelAsBadAndGoNextRequested" })
                    typeof(DeepLearningForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
            }
            Assert.Equal(new[] { TrainingClass.TrueClass, TrainingClass.FalseClass }, labels);
        }

        // Remove on models whose removal the handler declines keeps them in the window's list.
        // Mono's chart control is not implemented: the window is driven without its chart.
        [Fact]
        public void DeclinedModelRemovalKeepsTheModels()
        {
            var window = (ModelSelectorWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ModelSelectorWindow));
            var list = new ModelSelectorWindow.ModelListView();
            var models = new List<ModelDescription> { new ModelDescription { Name = "a" }, new ModelDescription { Name = "b" } };
            typeof(ModelSelectorWindow).GetField("modelListView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, list);
            typeof(ModelSelectorWindow).GetField("models", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, models);
            window.ModelRemoveRequested += (List<string> names, ref bool success) => success = false;
            list.Items.Add(new ModelSelectorWindow.ModelListViewItem(window, models[0]));
            list.CreateControl();
            list.Items[0].Selected = true;
            typeof(ModelSelectorWindow).GetMethod("RemoveMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, EventArgs.Empty });
            Assert.Equal(2, ((List<ModelDescription>)typeof(ModelSelectorWindow).GetField("models", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Count);
        }

        // Annotations of an imported data set are read from well-known text.
        static IList ImportShapes(string text, string shapeType = null)
        {
            var assembly = typeof(SendStringRequest).Assembly;
            var factory = assembly.GetType("TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes.ShapesFactory");
            var type = shapeType == null ? null : Enum.Parse(assembly.GetType("TallaRo.Data.Dialogs.DeepLearning.Importers.ShapeType"), shapeType);
            try
            {
                return (IList)factory.GetMethod("FromString", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { text, type });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static BravaRex.Point2D PointOf(object shape) => (BravaRex.Point2D)shape.GetType().GetMethod("GetPoint").Invoke(shape, null);

        [Fact]
        public void ImportedShapesAreParsed()
        {
            var points = ImportShapes("MULTIPOINT(1 2, 3.5 -4)");
            Assert.Equal(new[] { 1f, 2f, 3.5f, -4f }, points.Cast<object>().SelectMany(p => new[] { PointOf(p).X, PointOf(p).Y }));

            var written = (string)typeof(SendStringRequest).Assembly.GetType("TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes.ShapesFactory")
                .GetMethod("SerializeToString", new[] { typeof(BravaRex.Location) }).Invoke(null, new object[] { new BravaRex.Location(3, 4) });
            Assert.Equal("POINT(3.000 4.000)", written);
            Assert.Equal(4f, PointOf(ImportShapes(written)[0]).Y);

            Assert.Equal("Box", ImportShapes("POLYGON((0 0, 4 0, 4 3, 0 3, 0 0))", "Box")[0].GetType().Name);
            var rings = ImportShapes("MULTIPOLYGON(((0 0, 1 0, 1 1)), ((5 5, 6 5, 6 6), (5.5 5.2, 5.8 5.2, 5.8 5.6)))", "Box");
            Assert.Equal(new[] { "Box", "MultiPolygon" }, rings.Cast<object>().Select(r => r.GetType().Name));
            Assert.Empty(ImportShapes("LINESTRING(1 1, 2 2, 3 3)"));

            Assert.StartsWith("Error during parsing WTK data.", Assert.Throws<Exception>(() => ImportShapes("POINT(1 2")).Message);
            Assert.Throws<Exception>(() => ImportShapes("POINT(a b)"));
        }

        [Fact]
        public void StatusAnswerIsRead()
        {
            var answer = RequestAnswer.Deserialize(
                "<Status><Error></Error><ModelVersion><Major>2</Major><Minor>7</Minor></ModelVersion>" +
                "<Parameters><Postprocessing><Open>TRUE</Open><Blur>yes</Blur><Threshold>0.25</Threshold></Postprocessing>" +
                "<Preprocessing><ToGrayscale>True</ToGrayscale></Preprocessing></Parameters>" +
                "<Roi><X>3</X><Y>4</Y><FrameWidth>640</FrameWidth><FrameHeight>480</FrameHeight></Roi></Status>");

            Assert.Equal("", answer.Error);
            Assert.Null(answer.Ok);
            Assert.Equal(2, answer.ModelVersion.Major);
            Assert.Equal(7, answer.ModelVersion.Minor);
            Assert.True(answer.Parameters.Postprocessing.Open);
            Assert.False(answer.Parameters.Postprocessing.Blur);
            Assert.Equal(0.25f, answer.Parameters.Postprocessing.Threshold);
            Assert.Equal("Preprocessing", answer.Parameters.Preprocessing.LocalName);
            Assert.Equal(640, answer.Roi.FrameWidth);

            Assert.NotNull(RequestAnswer.Deserialize("<Status><Ok/></Status>").Ok);
            Assert.Null(RequestAnswer.Deserialize("<Status><Error>"));
        }

        [Fact]
        public void PreprocessingIsWrittenForTheService()
        {
            var text = new SerializationPreprocessingParameters
            {
                ToGrayscale = true,
                ClearToRoi = false,
                Size = new System.Drawing.Size(32, 16)
            }.Serialize();

            var root = new XmlDocument();
            root.LoadXml(text);
            Assert.Equal("True", root.DocumentElement["ToGrayscale"].InnerText);
            Assert.Equal("False", root.DocumentElement["Clear"].InnerText);
            Assert.Equal("32", root.DocumentElement["Size"]["Width"].InnerText);
        }

        [Fact]
        public void ProgressMessageIsRead()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<Progress><Stage>training</Stage><Phase><Current>3</Current><Total>10</Total>" +
                "<Step><Current>1</Current><Total>4</Total></Step><Validation>0.5</Validation></Phase>" +
                "<Statistics><Loss> 0.125 </Loss></Statistics></Progress>");
            var info = (ProgressInfo)Activator.CreateInstance(typeof(ProgressInfo),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { xml.DocumentElement }, null);

            Assert.Equal(3, info.Phase.Current);
            Assert.Equal(10, info.Phase.Total);
            Assert.Equal(4, info.Step.Value.Total);
            Assert.Equal("0.5", info.Other["Validation"]);
            Assert.Equal("0.125", info.Statistics["Loss"]);
        }

        [Theory]
        [InlineData(1, 9, 2, 0, true)]
        [InlineData(2, 1, 2, 3, true)]
        [InlineData(2, 3, 2, 3, false)]
        [InlineData(3, 0, 2, 9, false)]
        public void ModelVersionComparesMajorFirst(int major1, int minor1, int major2, int minor2, bool older)
        {
            Assert.Equal(older, new ModelVersion(major1, minor1) < new ModelVersion(major2, minor2));
        }

        [Fact]
        public void ClientIsOfflineWhenNoServiceAnswers()
        {
            // A free loopback port with nothing listening stands for the missing training service.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var oldPort = DLSettings.Instance.ServicePort;
            DLSettings.Instance.ServicePort = port;
            var client = new ServerCommunication();
            try
            {
                client.Start(new System.Threading.SynchronizationContext());
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (client.Status != ServerStatus.Offline && watch.ElapsedMilliseconds < 5000)
                    System.Threading.Thread.Sleep(20);
                Assert.Equal(ServerStatus.Offline, client.Status);
            }
            finally
            {
                client.Stop();
                DLSettings.Instance.ServicePort = oldPort;
            }
        }

        // The properties window's dialog editor of a model folder runs the deep-learning editor on that
        // folder: the service is not installed here, and the samples view's region layer is made by
        // the vision library, a host that does not run here.
        [Fact]
        public void ModelFolderEditorRunsTheDeepLearningEditor()
        {
            var manager = DataHandlerManager.Instance;
            manager.TryLoadFromAssembly(typeof(DataHandlerManager).Assembly);
            Assert.Equal("ReadCharactersModelDirectoryPlugin", manager.GetDialogEditor("ReadCharactersModelDirectory").GetType().Name);
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var value = Garmetra.Type.Env.GetType("ClassifyObjectModelDirectory").NewData();
            value.asString().Value = folder;
            string header = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.OfType<ZENLEVIO.Forms.MessageBox>().FirstOrDefault();
                if (box == null)
                    return;
                header = box.Controls.Find("headerLabel", true)[0].Text;
                box.DialogResult = DialogResult.OK;
            };
            try
            {
                using (var dialog = manager.GetDialogEditor("ClassifyObjectModelDirectory"))
                {
                    Assert.Equal("PluginDeepLearning", dialog.GetType().Name);
                    dialog.SetData(value, "inModelDirectory");
                    timer.Start();
                    var error = Record.Exception(() => dialog.ShowDialog(null));
                    Assert.Equal("Deep Learning Service not found", header);
                    Assert.Contains("BravaRex.Region", error.StackTrace);
                }
            }
            finally
            {
                timer.Dispose();
                Directory.Delete(folder, true);
            }
        }

        // The grid search's status column shows a row's state; a failed row trained again and
        // finished is Ok; Show report on the new-row placeholder opens nothing.
        [Fact]
        public void GridSearchShowsRowStatusAndRetrainsAFailedRow()
        {
            var config = TallaRo.Data.Dialogs.DeepLearning.Config.ConfigurationFactory.CreateEmptyObject(TrainingMode.Classification);
            using (var search = new TallaRo.Data.Dialogs.DeepLearning.Windows.GridSearchForm_DL { Mode = TrainingMode.Classification })
            {
                search.Init(new System.Threading.SynchronizationContext(), config);
                var grid = (DataGridView)search.Controls.Find("parametersGrid", true)[0];
                var row = (TallaRo.GridSearch.BaseParameter)Activator.CreateInstance(search.ElementType);
                // Mono's grid fails to add a bound row while its new-row placeholder is shown.
                grid.AllowUserToAddRows = false;
                ((BindingSource)grid.DataSource).Add(row);
                grid.AllowUserToAddRows = true;

                var status = grid.Rows[0].Cells["_status"];
                Assert.IsAssignableFrom<System.Drawing.Image>(status.FormattedValue);
                Assert.StartsWith("Not started.", status.ToolTipText);

                row.Status = TallaRo.GridSearch.Status.Fail;
                row.Message = "Out of memory.";
                typeof(TallaRo.GridSearch.GridSearchForm).GetMethod("Train", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search, new object[] { 0 });
                search.ReportFinish();
                Assert.Equal(TallaRo.GridSearch.Status.Ok, row.Status);
                Assert.Null(row.Message);

                string opened = null;
                search.OpenReportRequested += file => opened = file;
                grid.ClearSelection();
                grid.Rows[grid.NewRowIndex].Cells[0].Selected = true;
                typeof(TallaRo.GridSearch.GridSearchForm).GetMethod("ShowReport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search, null);
                Assert.Null(opened);
            }
        }
    }
}
