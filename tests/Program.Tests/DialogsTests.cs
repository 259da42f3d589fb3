using System.Collections.Generic;
using System.Linq;
using TallaRo.Data.Dialogs;
using TallaRo.Data.InlineEditors;
using WelreVio.Data;
using TallaRo.GridSearch;
using Xunit;

namespace Program.Tests
{
    public class DialogsTests
    {
        // Grid search: per-property constraints, checked all together, messages under the mapped name.
        public class GridParameters
        {
            [InRange(1, 64), IsDividable(8)]
            public int BatchSize { get; set; }
        }

        [Theory]
        [InlineData(64, true, 0)]
        [InlineData(0, false, 1)]
        [InlineData(12, false, 1)]
        [InlineData(70, false, 2)]
        public void GridParameterConstraints(int value, bool valid, int errorCount)
        {
            var names = new Dictionary<string, FieldDescription> { ["BatchSize"] = new FieldDescription { Name = "Batch size" } };
            Assert.Equal(valid, BaseParameter.IsPropertyValid(typeof(GridParameters), "BatchSize", names, value, out var errors));
            Assert.Equal(errorCount, errors.Count);
            Assert.All(errors, e => Assert.StartsWith("Batch size: ", e));
        }

        [Fact]
        public void GridParameterUnknownPropertyIsInvalidWithoutErrors()
        {
            Assert.False(BaseParameter.IsPropertyValid(typeof(GridParameters), "Missing", null, 1, out var errors));
            Assert.Empty(errors);
        }

        // A properties source whose disabled hook names a property.
        public class SourceWithDisabledProperty
        {
            public int Shown { get; set; }
            public int Locked { get; set; }
            public bool IsPropertyDisabled(string name) => name == "Locked";
        }

        [Fact]
        public void DisabledPropertyOfTheSourceIsFrozen()
        {
            using (var control = new SerializingPropertiesControl { DataSource = new SourceWithDisabledProperty() })
            {
                var rows = (List<SerializingPropertiesControl.PropertyNamePair>)typeof(SerializingPropertiesControl)
                    .GetField("controls", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(control);
                Assert.Equal(new[] { false, true }, rows.Select(r => r.Property.IsFrozen));
            }
        }

        // Inline list selector: element 0 is the current value, the rest are the choices; editing
        // writes the value back into element 0 of the same list.
        [Fact]
        public void ListSelectorEditsElementZeroInPlace()
        {
            var list = new Garmetra.List("String");
            foreach (var text in new[] { "b", "a", "b", "c" })
                list.Add(new Garmetra.String(text));
            using (var selector = new PluginListSelector())
            {
                selector.SetData(list);
                Assert.Equal("b", selector.Text);
                Assert.Equal(new object[] { "a", "b", "c" }, new List<object>(System.Linq.Enumerable.Cast<object>(selector.Items)));

                selector.Text = "c";
                var result = selector.GetData().asList();
                Assert.Same(list, result);
                Assert.Equal(4, result.Count);
                Assert.Equal("c", result[0].asString().Value);
            }
        }

        // Dialogs and inline editors are found by the data type of a port, from the studio's own
        // assembly.
        [Theory]
        [InlineData("Font", typeof(PluginDialogFont), null)]
        [InlineData("UiColor", typeof(PluginDialogUiColor), null)]
        [InlineData("VideoEncoderName", null, typeof(PluginVideoEncoderSelector))]
        public void EditorsAreReachableByDataType(string typeName, System.Type dialog, System.Type inline)
        {
            var manager = DataHandlerManager.Instance;
            manager.TryLoadEditorsFromAssembly(typeof(PluginDialogFont).Assembly);
            Assert.Equal(dialog, manager.GetDialogEditor(typeName)?.GetType());
            Assert.Equal(inline, manager.GetInlineEditor(typeName)?.GetType());
        }

        // The region editor is found from a Region port the way the studio loads its handlers;
        // building it needs the vision library, so only the lookup is checked.
        [Fact]
        public void RegionEditorIsReachableByDataType()
        {
            var manager = DataHandlerManager.Instance;
            manager.TryLoadFromAssembly(typeof(DataHandlerManager).Assembly);
            Assert.True(manager.GetTypeEditUsage("Region").HasFlag(DataHandlerUsage.Dialog));
        }

        // Data dialogs of other parts are found, by type name, from a port of their data type.
        [Theory]
        [InlineData("RectificationMap", "TallaRo.Data.Dialogs.CalibrationV2.Plugin")]
        [InlineData("OcrModel", "TallaRo.Data.Dialogs.OcrEditors.PluginOcrTrain")]
        [InlineData("TextSegmentation", "TallaRo.Data.Dialogs.OcrEditors.PluginTextSegmentation")]
        public void DataDialogIsFoundForItsPortType(string typeName, string dialog)
        {
            var manager = DataHandlerManager.Instance;
            manager.TryLoadFromAssembly(typeof(DataHandlerManager).Assembly);
            var found = manager.LoadedHandlers.OfType<DataDialogDescription>().First(d => d.IsTypeSupported(typeName));
            Assert.Equal(dialog, found.HandlerType.FullName);
        }

        // Spatial map output: a warning is asked for once the output holds four times the input's
        // pixels; the size reported is the output's.
        [Theory]
        [InlineData(1280, 960, true)]
        [InlineData(1279, 960, false)]
        public void SpatialMapWarnsForOutputsFourTimesTheInput(int width, int height, bool warn)
        {
            var generator = new TallaRo.Data.Dialogs.CalibrationV2.SpatialMapGenerator
            {
                Parameters = new TallaRo.Data.Dialogs.CalibrationV2.SpatialMapGenerator.PixelsOutputConfiguration { OutputWidth = width, OutputHeight = height }
            };
            var element = new TallaRo.Data.Dialogs.CalibrationV2.CalibrationElement { ImageFormat = new BravaRex.ImageFormat(640, 480, BravaRex.PlainType.UInt8, 3, 1) };
            Assert.Equal(warn, generator.IsNotificationAboutTooLargeImageNeeded(element, out var size));
            Assert.Equal(width, size.Width);
            Assert.Equal(height, size.Height);
        }

        // Region editor canvas: image points under the cursor, zoom about a point, fitting.
        [Theory]
        [InlineData(51, 51, false, false, 10f, 20f)]
        [InlineData(51, 51, true, false, 10.5f, 20.5f)]
        [InlineData(-500, 50, false, false, 0f, 20f)]
        [InlineData(-500, 50, false, true, -265f, 20f)]
        public void CanvasMapsControlPointsToImagePixels(int x, int y, bool subpixel, bool outside, float expectedX, float expectedY)
        {
            using (var canvas = new TallaRo.Controls.ViewPanel { Size = new System.Drawing.Size(100, 100) })
            {
                canvas.RegionFrameSize = new System.Drawing.Size(40, 40);
                canvas.Scale = 2;
                canvas.Center = new System.Drawing.PointF(10, 20);
                Assert.Equal(new System.Drawing.PointF(expectedX, expectedY), canvas.GetNativePoint(new System.Drawing.Point(x, y), subpixel, outside));
                Assert.Equal(new System.Drawing.PointF(50, 50), canvas.ShapeToControl(10, 20));
            }
        }

        [Fact]
        public void CanvasZoomKeepsThePointUnderTheCursorAndFitsRectangles()
        {
            using (var canvas = new TallaRo.Controls.ViewPanel { Size = new System.Drawing.Size(200, 100) })
            {
                var cursor = new System.Drawing.Point(30, 70);
                var before = canvas.GetNativePoint(cursor, true, true);
                canvas.ZoomToPoint(cursor, TallaRo.Data.Dialogs.ZoomDirection.In, 1f);
                Assert.Equal(1.25f, canvas.Scale, 3);
                var after = canvas.GetNativePoint(cursor, true, true);
                Assert.Equal(before.X, after.X, 3);
                Assert.Equal(before.Y, after.Y, 3);

                canvas.AdjustToRect(new System.Drawing.RectangleF(0, 0, 400, 100), 0f);
                Assert.Equal(0.5f, canvas.Scale, 3);
                Assert.Equal(new System.Drawing.PointF(200, 50), canvas.Center);
            }
        }

        // Zoom box of the editors' toolbars: the mouse wheel steps to the next listed zoom.
        [Theory]
        [InlineData(120, 2f)]
        [InlineData(-120, 0.5f)]
        public void ZoomBoxWheelStepsToTheNextListedZoom(int delta, float expected)
        {
            using (var box = new ScaleComboBox { Value = 1 })
            {
                typeof(ScaleComboBox).GetMethod("ComboBox_MouseWheel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(box, new object[] { box.ComboBox, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, 0, 0, delta) });
                Assert.Equal(expected, box.Value);
            }
        }

        // Shape editor, open path: a joint is added only on a segment the path has, and a delete
        // click on the path away from its joints removes nothing.
        [Fact]
        public void ShapeEditorChangesAnOpenPathOnlyAtItsSegmentsAndJoints()
        {
            using (var canvas = new TallaRo.Controls.ViewPanel { Size = new System.Drawing.Size(100, 100) })
            {
                var path = new TallaRo.Shapes.Path(canvas, false);
                path.Unmap(new[] { new System.Drawing.PointF(0, 0), new System.Drawing.PointF(20, 0), new System.Drawing.PointF(20, 20) });
                var joints = (TallaRo.Shapes.IJointsContainer)path;
                joints.InsertJoint(new System.Drawing.PointF(10, 10));
                Assert.Equal(3, joints.JointCount);
                joints.InsertJoint(new System.Drawing.PointF(10, 1));
                Assert.Equal(new System.Drawing.PointF(10, 0), joints.Joints[1]);

                path.Unmap(new[] { new System.Drawing.PointF(0, 0), new System.Drawing.PointF(20, 0) });
                var modifier = new TallaRo.Shapes.JointsModifier(canvas, new TallaRo.Shapes.ShapesManager(canvas)) { Shape = path };
                var destroyed = 0;
                modifier.ShapeDestroyed += (sender, e) => destroyed++;
                // The joint mode is shared by all joint editors, so it is set back to moving.
                modifier.GetToolStripItems().Single(b => b.Text == "RemoveButton").PerformClick();
                modifier.Click(System.Drawing.Point.Round(canvas.ShapeToControl(10, 0)));
                modifier.GetToolStripItems().Single(b => b.Text == "MoveButton").PerformClick();
                Assert.Equal(0, destroyed);
                Assert.Equal(2, joints.JointCount);
            }
        }

        // OCR samples are listed in groups by character, also a sample whose region cannot be
        // drawn (here every one: the vision library is not present).
        [Fact]
        public void OcrSamplesAreListedByCharacterAlsoWhenTheirImageCannotBeDrawn()
        {
            var samples = new List<TallaRo.Data.Dialogs.OcrEditors.OcrTrainerForm.CharacterSample>
            {
                new TallaRo.Data.Dialogs.OcrEditors.OcrTrainerForm.CharacterSample(new BravaRex.Region(), 'b', ""),
                new TallaRo.Data.Dialogs.OcrEditors.OcrTrainerForm.CharacterSample(new BravaRex.Region(), 'a', ""),
            };
            using (var selector = new TallaRo.Data.Dialogs.OcrEditors.CharacterSelector { Size = new System.Drawing.Size(200, 200) })
            using (var bitmap = new System.Drawing.Bitmap(200, 200))
            {
                selector.SetData(samples);
                selector.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 200, 200));
                selector.SelectFirstElement();
                Assert.Equal(new[] { 1 }, selector.SelectedItems);
            }
        }

        // Canvas undo history: steps are states after a change; undo and redo restore the
        // neighbouring state, a new push drops the redo branch, suspended pushes are not kept.
        class RecordedStep : IExternalUndoStep
        {
            public readonly List<string> Log;
            public readonly string Name;
            public RecordedStep(List<string> log, string name) { Log = log; Name = name; }
            public void Execute(object parent) => Log.Add(Name);
        }

        [Fact]
        public void CanvasUndoRestoresNeighbouringStates()
        {
            var log = new List<string>();
            using (var canvas = new TallaRo.Controls.ViewPanel())
            {
                int undoChanges = 0;
                canvas.CanUndoChanged += (s, e) => undoChanges++;
                canvas.ResetUndo();
                canvas.PushUndoableChange(new RecordedStep(log, "a"));
                canvas.PushUndoableChange(new RecordedStep(log, "b"));
                canvas.SuspendUndoChanges();
                canvas.PushUndoableChange(new RecordedStep(log, "ignored"));
                canvas.ResumeUndoChanges(false);
                Assert.True(canvas.CanUndo);
                Assert.Equal(1, undoChanges);

                canvas.Undo();
                canvas.Redo();
                canvas.Undo();
                Assert.Equal(new[] { "a", "b", "a" }, log);
                Assert.True(canvas.CanRedo);

                canvas.PushUndoableChange(new RecordedStep(log, "c"));
                Assert.False(canvas.CanRedo);
                canvas.Undo();
                Assert.Equal("a", log[log.Count - 1]);
            }
        }

        // Calibration point tables: rows are points in order; world points may be missing; deleted
        // rows are reported from the last to the first, or as all rows gone.
        class Grid : TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridHandler { }

        static TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint CalibrationPoint(float x, float y, float? wx = null, float? wy = null)
        {
            return new TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView.GridPoint
            {
                ImagePoint = new BravaRex.Point2D(x, y),
                WorldPoint = wx.HasValue ? new BravaRex.Point2D(wx.Value, wy.Value) : (BravaRex.Point2D?)null
            };
        }

        [Fact]
        public void CalibrationGridKeepsPointsAndErrorsByRow()
        {
            using (var view = new TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView())
            {
                var grid = new Grid();
                view.CreateGrid(grid);
                Assert.Equal(0, grid.AddNewPoint(CalibrationPoint(1, 2, 0, 0)));
                Assert.Equal(1, grid.AddNewPoint(CalibrationPoint(3, 4)));
                Assert.Equal(2, grid.AddNewPoint(CalibrationPoint(5, 6, 10, 0)));

                Assert.Equal(3, grid.GetGridPoints(false).Count);
                Assert.Equal(new[] { 1f, 5f }, grid.GetGridPoints(true).Select(p => p.ImagePoint.X));
                Assert.True(grid.ContainsPoint(new System.Drawing.PointF(3.2f, 4f)));
                Assert.False(grid.ContainsPoint(new System.Drawing.PointF(3.6f, 4f)));

                grid.UpdateImagePoint(1, new BravaRex.Point2D(7, 8));
                Assert.Equal(7f, grid.GetGridPoints(false)[1].ImagePoint.X);
                Assert.False(view.ContainsInvalidEntries());
            }
        }

        [Fact]
        public void CalibrationGridReportsDeletedRows()
        {
            using (var view = new TallaRo.Data.Dialogs.CalibrationV2.Controls.MultiTabGridView())
            {
                var grid = new Grid();
                view.CreateGrid(grid);
                for (int i = 0; i < 4; i++)
                    grid.AddNewPoint(CalibrationPoint(i, i));
                List<int> deleted = null;
                int allDeleted = 0;
                view.RowsDeleted += (g, indexes) => deleted = indexes.ToList();
                view.AllRowsDeleted += g => allDeleted++;

                grid.SelectGridRows(new List<bool> { false, true, false, true });
                grid.DeleteSelectedRows();
                Assert.Equal(new[] { 3, 1 }, deleted);
                Assert.Equal(new[] { 0f, 2f }, grid.GetGridPoints(false).Select(p => p.ImagePoint.X));

                grid.SelectGridRows(new List<bool> { true, true });
                grid.DeleteSelectedRows();
                Assert.Equal(1, allDeleted);
                Assert.Equal(0, grid.PointsCount);
            }
        }

        // Offgrid origin: the default X axis runs from the world origin to the farthest point of
        // the origin's own row, also when the origin lies mid-grid after a row of negative Y.
        [Fact]
        public void CalibrationDefaultAxisStaysOnTheOriginsRow()
        {
            var points = (from y in new[] { -1, 0, 1 }
                          from x in new[] { -1, 0, 1 }
                          select new TallaRo.Data.Dialogs.CalibrationV2.TransformEstimationPoint(
                              new BravaRex.Point2D(10 * x + 10, 10 * y + 10), new BravaRex.Point2D(x, y))).ToArray();
            var estimation = new TallaRo.Data.Dialogs.CalibrationV2.TransformEstimation
            {
                Grids = new List<TallaRo.Data.Dialogs.CalibrationV2.TransformEstimationGrid>
                {
                    new TallaRo.Data.Dialogs.CalibrationV2.TransformEstimationGrid { TransformPoints = points }
                }
            };
            var axis = default(BravaRex.Segment2D);
            estimation.CalculateDefaultOrigin(0, ref axis);
            Assert.Equal(new[] { 10f, 10f, 20f, 10f }, new[] { axis.Point1.X, axis.Point1.Y, axis.Point2.X, axis.Point2.Y });
        }

        // Progress window of the calibration and OCR editors: a finished operation is polled once
        // and closes the window with OK, at once or after the minimal time.
        [Theory]
        [InlineData(1)]
        [InlineData(500)]
        public void ProgressWindowClosesWithOkOnceTheOperationFinishes(int minimalTime)
        {
            using (var dialog = new ProgressbarDialog("Calibration Editor", "Finding calibration boards", "Canceling...", true) { MinimalTime = minimalTime })
            {
                int polls = 0;
                dialog.Finished += (s, e) => { polls++; e.Finished = true; };
                Assert.Equal(System.Windows.Forms.DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(1, polls);
            }
        }

        // Program problems list: problems set again, as after revalidation, replace the rows shown.
        [Fact]
        public void ProblemsListShowsOnlyTheLatestProblems()
        {
            using (var control = new WelreVio.ProgramProblemsControl())
            {
                var latest = new WelreVio.Program.Problems.DescribedProgramProblem("Input not set", WelreVio.Program.ProgramProblemLevel.Error);
                control.SetProblems(new[] { new WelreVio.Program.Problems.DescribedProgramProblem("Output not used", WelreVio.Program.ProgramProblemLevel.Warning), latest });
                control.SetProblems(new[] { latest });
                var rows = control.Controls.OfType<System.Windows.Forms.DataGridView>().Single().Rows;
                Assert.Equal(new object[] { latest }, rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => r.Tag).ToArray());
            }
        }

        // Image browser: a width below one miniature still lays the images out in one column.
        [Fact]
        public void ImageBrowserNarrowerThanOneMiniatureKeepsOneColumn()
        {
            using (var selector = new ProgramImageSelector())
            {
                selector.Width = 50;
                Assert.False(selector.SelectImage(10, 10));
            }
        }

        // Text form of stored vision values: short data is plain Base64, long data is deflated
        // and marked with '@'; both read back to the same bytes.
        public class Bytes : System.IDisposable
        {
            public byte[] Data = new byte[0];
            public void Dispose() { }
        }

        public class BytesTextSerializer : AvlTextSerializer<Bytes>
        {
            protected override Bytes FromBytes(byte[] bytes) => new Bytes { Data = bytes };
            protected override byte[] ToBytes() => Value.Data;
        }

        [Theory]
        [InlineData(10, false)]
        [InlineData(2000, true)]
        public void TextSerializerRoundTrip(int length, bool compressed)
        {
            var data = Enumerable.Range(0, length).Select(i => (byte)(i % 7)).ToArray();
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(BytesTextSerializer));
            var text = new System.IO.StringWriter();
            serializer.Serialize(text, new BytesTextSerializer { Value = new Bytes { Data = data } });
            var body = System.Xml.Linq.XElement.Parse(text.ToString()).Value;
            Assert.Equal(compressed, body.StartsWith("@"));
            if (compressed)
                Assert.True(body.Length < length);

            var read = (BytesTextSerializer)serializer.Deserialize(new System.IO.StringReader(text.ToString()));
            Assert.Equal(data, read.Value.Data);
        }

        // Matrix editor: after the grid scrolls under an open cell edit, the next cell is edited
        // and its value reaches the matrix.
        [Fact]
        public void MatrixEditorEditsACellAfterScrollingUnderAnOpenEdit()
        {
            var data = Garmetra.Type.Env.GetType("Matrix").NewData();
            data.asStruct()["RowCount"].asInt().Value = 30;
            data.asStruct()["ColCount"].asInt().Value = 3;
            var editor = new PluginDialogEditMatrix();
            editor.SetData(data, "inMatrix");
            using (var form = new System.Windows.Forms.Form { Size = new System.Drawing.Size(400, 300), Controls = { editor } })
            {
                form.Show();
                var grid = (WelreVio.Controls.Grid)editor.Controls.Find("garmetraGridView", true)[0];
                System.Action<int> click = y => typeof(WelreVio.Controls.Grid).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(grid, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 5, y, 0) });
                click(5);
                click(5);
                grid.Controls.OfType<System.Windows.Forms.VScrollBar>().Single().Value = 5;
                click(5);
                click(5);
                grid.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text = "7";
                click(grid.RowsHeight + 5);
                Assert.Equal(7f, System.BitConverter.ToSingle(((Garmetra.Data)editor.GetData()).asStruct()["Data"].asBlob().Data, 5 * 3 * 4));
            }
        }

        // Model settings file: a saved range loads back; a legacy PyramidHeight sets the max level.
        [Fact]
        public void ModelParametersSaveAndLoad()
        {
            var saved = new ParametersManager(ModelType.PatModel2D);
            var loaded = new ParametersManager(ModelType.GrayModel);
            loaded.Deserialize(saved.Serialize());
            Assert.Equal(-180, loaded.CurrentParameters.MinAngle);
            Assert.Equal(180, loaded.CurrentParameters.MaxAngle);
            Assert.True(loaded.CurrentParameters.ShowEdges);

            loaded.Deserialize(System.Text.Encoding.UTF8.GetBytes("<ModelParameters><PyramidHeight>4</PyramidHeight></ModelParameters>"));
            Assert.Equal(4, loaded.CurrentParameters.MaxPyramidLevel);
            Assert.Equal(1, loaded.CurrentParameters.EdgeCompleteness);
        }

        // Program problems list: once problems with a location follow problems without one, the
        // location column and the headers are shown again.
        [Fact]
        public void ProblemsListShowsLocationsAgainAfterProblemsWithoutThem()
        {
            var program = new WelreVio.Program.ProgramModel(WelreVio.Repository.NativeFiltersRepository.Instance);
            using (var control = new WelreVio.ProgramProblemsControl())
            {
                control.SetProblems(new[] { new WelreVio.Program.Problems.DescribedProgramProblem("Output not used", WelreVio.Program.ProgramProblemLevel.Warning) });
                control.SetProblems(new[] { new WelreVio.Program.Problems.DescribedProgramProblem("Input not set", WelreVio.Program.ProgramProblemLevel.Error,
                    new ZENLEVIO.Common.ConsoleSelectionObject(program.StartMacrofilter)) });
                var grid = control.Controls.OfType<System.Windows.Forms.DataGridView>().Single();
                Assert.True(grid.Columns[3].Visible);
                Assert.True(grid.ColumnHeadersVisible);
            }
        }

        // Macrofilter properties of a Variant macrofilter loaded without a fork: OK with no fork
        // port selected accepts the dialog and leaves the fork unset.
        [Fact]
        public void VariantMacrofilterWithoutAForkIsAcceptedWithNoForkSelected()
        {
            var program = new WelreVio.Program.ProgramModel(WelreVio.Repository.NativeFiltersRepository.Instance);
            var integer = new WelreVio.PinDataType("Integer");
            var macro = program.AddEmptyVariantMacrofilter("SortPart", program.MainModule, "inKind", integer, WelreVio.Repository.MacroAccess.Public, new[] { new WelreVio.Program.VariantLabel("1", integer) });
            macro.SetFork(null);
            var window = (WelreVio.MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(WelreVio.MainWindow));
            using (var dialog = new WelreVio.MacrofilterDlg(macro, window))
            {
                typeof(WelreVio.MacrofilterDlg).GetMethod("okButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, System.EventArgs.Empty });
                Assert.Equal(System.Windows.Forms.DialogResult.OK, dialog.DialogResult);
                Assert.Null(dialog.ForkPort);
            }
        }
    }
}
