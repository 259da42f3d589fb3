using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Drawing;
using TallaRo.Results;
using WelreVio;
using ConnectionArrowRenderer = WelreVio.Controls.ConnectionArrowRenderer;
using WelreVio.Program;
using WelreVio.Repository;
using Xunit;
using ZENLEVIO.Common;
using FormsMessageBox = ZENLEVIO.Forms.MessageBox;
using ZENLEVIO.Forms;

namespace Program.Tests
{
    public class MessageBoxTests
    {
        /// <summary>
        /// Shows the message box and, once it is up, runs <paramref name="act"/> on it.
        /// </summary>
        private static DialogResult ShowAndAct(MessageBoxParameters parameters, Action<FormsMessageBox> act)
        {
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    var box = System.Windows.Forms.Application.OpenForms.OfType<FormsMessageBox>().FirstOrDefault(b => b.Parameters == parameters);
                    if (box != null && box.Visible)
                    {
                        timer.Stop();
                        act(box);
                    }
                };
                timer.Start();
                return FormsMessageBox.ShowCustom(parameters);
            }
        }

        [Theory]
        [InlineData(MessageBoxButtons.OK, DialogResult.None, DialogResult.OK)]
        [InlineData(MessageBoxButtons.OKCancel, DialogResult.None, DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.YesNo, DialogResult.None, DialogResult.No)]
        [InlineData(MessageBoxButtons.YesNoCancel, DialogResult.None, DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, DialogResult.None, DialogResult.None)]
        [InlineData(MessageBoxButtons.YesNo, DialogResult.Yes, DialogResult.Yes)]
        public void ClosingWithoutAButtonGivesTheCancelButtonsResult(MessageBoxButtons buttons, DialogResult cancelling, DialogResult expected)
        {
            var parameters = new MessageBoxParameters { Header = "Header", Message = "Message", Buttons = buttons, CancellingButton = cancelling };
            bool controlBox = true;
            var result = ShowAndAct(parameters, box =>
            {
                controlBox = box.ControlBox;
                box.Close();
            });
            Assert.Equal(expected, result);
            // Without a cancel button the dialog cannot be closed from its title bar.
            Assert.Equal(expected != DialogResult.None, controlBox);
        }

        [Theory]
        [InlineData(MessageBoxButtons.YesNoCancel, DialogResult.None, DialogResult.Yes)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, DialogResult.None, DialogResult.Retry)]
        [InlineData(MessageBoxButtons.YesNoCancel, DialogResult.No, DialogResult.No)]
        public void TheAcceptButtonGivesItsResult(MessageBoxButtons buttons, DialogResult accepting, DialogResult expected)
        {
            var parameters = new MessageBoxParameters { Header = "Header", Buttons = buttons, AcceptingButton = accepting };
            var result = ShowAndAct(parameters, box => box.AcceptButton.PerformClick());
            Assert.Equal(expected, result);
        }

        [Fact]
        public void InputAndCheckboxAreWrittenBackToTheParameters()
        {
            var parameters = new MessageBoxParameters
            {
                Header = "Name",
                Buttons = MessageBoxButtons.OKCancel,
                InputText = "old",
                CheckboxText = "Remember",
                CheckboxChecked = false,
            };
            var result = ShowAndAct(parameters, box =>
            {
                foreach (var input in AllControls(box).OfType<TextBox>().Where(t => t.Visible && t.Text == "old"))
                    input.Text = "new";
                foreach (var check in AllControls(box).OfType<CheckBox>().Where(c => c.Visible && c.Text == "Remember"))
                    check.Checked = true;
                box.AcceptButton.PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("new", parameters.InputText);
            Assert.True(parameters.CheckboxChecked);
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }

    public class SkinTests
    {
        private class Listener : IThemeChangeListener
        {
            public int Count;
            public void ThemeChanged() => Count++;
        }

        private static MemoryStream Skin(string parts)
        {
            using (var bitmap = new Bitmap(4, 8))
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                string xml = "<Skin>" + parts + "<Image Name=\"thumb.png\"><Data>" + Convert.ToBase64String(png.ToArray()) + "</Data></Image></Skin>";
                return new MemoryStream(Encoding.UTF8.GetBytes(xml));
            }
        }

        [Fact]
        public void ThemeChangesLoadSkinPartsAndTellListeners()
        {
            var listener = new Listener();
            GlobalVisualThemesHelper.RegisterThemeChangeListener(listener);
            try
            {
                GlobalVisualThemesHelper.ChangeTheme("Blue", Skin("<Part Name=\"ScrollBar.ThumbBtnVert\" Image=\"thumb.png\" States=\"4\" Margins=\"1,1,1,1\"/><Part Image=\"thumb.png\"/>"));
                Assert.True(GlobalVisualThemesHelper.IsDRAMEVANThemeEnabled);
                // Part names are looked up without regard to case; a part without a name is left out.
                var part = GlobalVisualThemesHelper.GetThemePart("scrollbar.thumbbtnvert");
                Assert.NotNull(part);
                Assert.Null(GlobalVisualThemesHelper.GetThemePart("scrollbar.lowertrackvert"));
                using (var target = new Bitmap(10, 10))
                using (var g = Graphics.FromImage(target))
                    part.DrawBackground(g, new Rectangle(0, 0, 10, 10), SkinPartState.Disabled);

                // A skin that does not parse falls back to the system theme.
                GlobalVisualThemesHelper.ChangeTheme("Broken", new MemoryStream(Encoding.UTF8.GetBytes("<Skin><Part")));
                Assert.False(GlobalVisualThemesHelper.IsDRAMEVANThemeEnabled);
                Assert.Null(GlobalVisualThemesHelper.GetThemePart("scrollbar.thumbbtnvert"));

                GlobalVisualThemesHelper.UnregisterThemeChangeListener(listener);
                GlobalVisualThemesHelper.ChangeTheme(null, null);
                Assert.Equal(2, listener.Count);
            }
            finally
            {
                GlobalVisualThemesHelper.UnregisterThemeChangeListener(listener);
                GlobalVisualThemesHelper.ChangeTheme(null, null);
            }
        }
    }

    public class GeometryTests
    {
        [Fact]
        public void LinesIntersectOnceCoincideOrNever()
        {
            var diagonal = Geometry.GetTwoPointsLine(new PointF(0, 0), new PointF(1, 1));
            var horizontal = Geometry.GetTwoPointsLine(new PointF(0, 2), new PointF(5, 2));
            Assert.Equal(Geometry.LinesIntersectionResult.Point, Geometry.GetLinesIntersection(diagonal, horizontal, out PointF point));
            Assert.Equal(new PointF(2, 2), point);

            var same = Geometry.GetTwoPointsLine(new PointF(3, 3), new PointF(4, 4));
            Assert.Equal(Geometry.LinesIntersectionResult.Unknown, Geometry.GetLinesIntersection(diagonal, same, out _));
            var parallel = Geometry.GetTwoPointsLine(new PointF(0, 1), new PointF(1, 2));
            Assert.Equal(Geometry.LinesIntersectionResult.None, Geometry.GetLinesIntersection(diagonal, parallel, out _));
        }

        [Theory]
        [InlineData(0, 0, 4, 0, 2, 3, 3f)]
        [InlineData(1, 0, 1, 5, 4, 2, 3f)]
        [InlineData(0, 0, 1, 1, 2, 0, 1.41421f)]
        public void DistanceToALineIsMeasuredSquareToIt(float ax, float ay, float bx, float by, float px, float py, float distance)
        {
            Assert.Equal(distance, Geometry.PointToLineDistance(new PointF(ax, ay), new PointF(bx, by), new PointF(px, py)), 3);
        }

        [Fact]
        public void ProjectionOntoALineIsTheFootOfThePerpendicular()
        {
            var diagonal = Geometry.GetTwoPointsLine(new PointF(0, 0), new PointF(1, 1));
            var foot = Geometry.PointProjectionOntoLine(diagonal, new PointF(2, 0));
            Assert.Equal(1f, foot.X, 3);
            Assert.Equal(1f, foot.Y, 3);
            Assert.Throws<ArgumentException>(() => Geometry.PointProjectionOntoLine(new Geometry.Line(0, 0, 1), new PointF(0, 0)));
        }

        // A joint dragged next to the 165-degree ray from its neighbour snaps onto that ray.
        [Fact]
        public void DraggedPointSnapsOntoThe165DegreeRay()
        {
            var snapped = Geometry.SnapAngles(new PointF(0, 0), new PointF(100, 0), new PointF(-9.737f, 2.298f), 1);
            Assert.Equal(-9.659f, snapped.X, 2);
            Assert.Equal(2.588f, snapped.Y, 2);
        }
    }

    public class PropertyRowTests
    {
        // The row kind follows the value's literal; a nil value takes its shape from the default data.
        [Theory]
        [InlineData("FileList", "", ZENLEVIO.Controls.PropertyType.RValue.Type.Structure)]
        [InlineData("FileList", "*", ZENLEVIO.Controls.PropertyType.RValue.Type.Structure)]
        [InlineData("Integer", "Array", ZENLEVIO.Controls.PropertyType.RValue.Type.Array)]
        [InlineData("Integer", "", ZENLEVIO.Controls.PropertyType.RValue.Type.Normal)]
        public void RowKindFollowsTheLiteralOrTheDefaultOfANilValue(string typeName, string wrap, ZENLEVIO.Controls.PropertyType.RValue.Type expected)
        {
            // Wrapped types are built here, not registered, as other tests share the environment.
            var type = Garmetra.Type.Env.GetType(typeName);
            bool nil = wrap == "*";
            if (nil)
                type = new Garmetra.OptionalType(type);
            else if (wrap == "Array")
                type = new Garmetra.ListType(type);
            var value = Garmetra.Type.WriteDataToRValue(type.NewData());
            Assert.Equal(nil, value["Literal"].asUnion().TypeName == "Null");
            var defaultData = ZENLEVIO.Controls.PropertyType.RValue.CreateDefaultData(type);
            Assert.Equal(expected, ZENLEVIO.Controls.PropertyType.RValue.GetRValueType(value, defaultData, type));
        }

        // Rows made without default data: an external literal takes its kind from the type, and a
        // nil row or array restores to a value of its item type, also by a click on the array's value.
        [Fact]
        public void RowsWithoutDefaultDataAreMadeAndRestored()
        {
            var control = new ZENLEVIO.Controls.PropertiesControl();
            var blob = Garmetra.Type.Env.GetType("Blob");
            var external = Garmetra.Type.WriteDataToRValue(new Garmetra.Blob(new byte[] { 1, 2 }));
            Assert.Equal("ExternalData", external["Literal"].asUnion().TypeName);
            Assert.IsType<ZENLEVIO.Controls.PropertyType.ExternalBlob>(ZENLEVIO.Controls.PropertyType.RValue.CreateFromRValue(control, "Blob", blob, external, null));

            var integer = Garmetra.Type.Env.GetType("Integer");
            var optional = new Garmetra.OptionalType(integer);
            var row = ZENLEVIO.Controls.PropertyType.RValue.CreateFromRValue(control, "Number", optional, Garmetra.Type.WriteDataToRValue(optional.NewData()), null);
            var list = new Garmetra.OptionalType(new Garmetra.ListType(integer));
            Func<ZENLEVIO.Controls.PropertyType.Array> nilArray = () => new ZENLEVIO.Controls.PropertyType.Array(control, "Numbers", list, Garmetra.Type.WriteDataToRValue(list.NewData()), null, null);
            foreach (var nil in new ZENLEVIO.Controls.PropertyType.RValue[] { row, nilArray() })
            {
                Assert.True(nil.IsValueNil());
                nil.RestoreFromNil();
                Assert.False(nil.IsValueNil());
            }
            var clicked = nilArray();
            var column = control.Manager.Columns.First(c => c.Name == ZENLEVIO.Controls.ColumnName.Value);
            clicked.OnClick(new MouseEventArgs(MouseButtons.Left, 1, column.Left + column.Width / 2, 0, 0));
            Assert.False(clicked.IsValueNil());
        }

        // An array set to nil and restored shows its stored items again.
        [Fact]
        public void NilArrayRestoresItsStoredItems()
        {
            var listType = new Garmetra.ListType(Garmetra.Type.Env.GetType("Integer"));
            var items = listType.NewData().asList();
            items.Add(new Garmetra.Int(1));
            items.Add(new Garmetra.Int(2));
            var array = new ZENLEVIO.Controls.PropertyType.Array(new ZENLEVIO.Controls.PropertiesControl(), "Numbers", new Garmetra.OptionalType(listType),
                Garmetra.Type.WriteDataToRValue(items), null, listType.NewData());
            string shown = array.GetValueAsString();
            array.SetNil();
            Assert.True(array.IsValueNil());
            array.RestoreFromNil();
            Assert.False(array.IsValueNil());
            Assert.Equal(shown, array.GetValueAsString());
        }

        // Ctrl+E disables a row that can be disabled, as its context menu does, even when its
        // value is already hidden.
        [Fact]
        public void ControlEDisablesAHiddenRow()
        {
            var control = new ZENLEVIO.Controls.PropertiesControl();
            var integer = Garmetra.Type.Env.GetType("Integer");
            var row = ZENLEVIO.Controls.PropertyType.RValue.CreateFromRValue(control, "Number", integer, Garmetra.Type.WriteDataToRValue(integer.NewData()), null);
            row.ValueHidden = true;
            row.SetState(ZENLEVIO.Controls.BaseProperty.ItemState.CanBeDisabled, true);
            control.SelectedItem = row;
            typeof(ZENLEVIO.Controls.PropertiesControl).GetMethod("OnKeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { new KeyEventArgs(Keys.Control | Keys.E) });
            Assert.True(row.HasState(ZENLEVIO.Controls.BaseProperty.ItemState.Disabled));
            Assert.True(row.ValueHidden);
        }
    }

    public class GridTests
    {
        private class Source : IGridDataSource
        {
            public int Populated;
            public event EventHandler<GridDataSourceChangeEventArgs> Changed;
            public event EventHandler RowCountChanged;
            public IGridRow[] Rows = new IGridRow[0];
            public int RowCount => Rows.Length;
            public void PopulateColumns(GridColumnCollection columns, Grid grid)
            {
                Populated++;
                columns.Add(new GridTextColumn());
            }
            public IEnumerable<IGridRow> GetRows(int position, int count) => Rows.Skip(position).Take(count);
            public bool ExpandRow(IGridRow row) => false;
            public bool CollapseRow(IGridRow row) => false;
            public bool InvalidateRowCount() => false;
            public void Raise(GridDataSourceChangeType type) => Changed?.Invoke(this, new GridDataSourceChangeEventArgs { ChangeType = type });
        }

        private class NoEntries : ObserverRowFactory
        {
            public override IRowEntryEnumerator GetRowEntryEnumerator(IEnumerable<IObserver> observables) => throw new NotSupportedException();
        }

        [Fact]
        public void ColumnsAreRebuiltOnlyOnColumnChangesOfTheCurrentSource()
        {
            using (var grid = new Grid())
            {
                var first = new Source();
                grid.DataSource = first;
                Assert.Equal(1, first.Populated);
                first.Raise(GridDataSourceChangeType.Rows);
                Assert.Equal(1, first.Populated);
                first.Raise(GridDataSourceChangeType.Columns);
                Assert.Equal(2, first.Populated);
                Assert.Equal(1, grid.Columns.Count);

                // A replaced source no longer drives the grid; no source means no columns.
                var second = new Source();
                grid.DataSource = second;
                first.Raise(GridDataSourceChangeType.Both);
                Assert.Equal(2, first.Populated);
                Assert.Equal(1, second.Populated);
                grid.DataSource = null;
                Assert.Equal(0, grid.Columns.Count);
            }
        }

        // A plain click selects only the row under the pointer, with or without headers, and
        // tells of a change only.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PlainClickSelectsTheRowUnderThePointer(bool headers)
        {
            using (var grid = new Grid { Size = new Size(300, 200), Font = new Font(FontFamily.GenericSansSerif, 9), ShowHeaders = headers })
            {
                var rows = Enumerable.Range(0, 3).Select(i => new GridObjectRow(new RowEntry("Row" + i, null, new PropertyPath("Row" + i), false, false))).ToArray();
                grid.DataSource = new Source { Rows = rows };
                grid.PerformLayout();
                rows[0].Selected = rows[1].Selected = true;
                int changes = 0;
                grid.SelectedObjectsChanged += (s, e) => changes++;

                // Rows are painted below the header when it is shown.
                var point = new Point(rows[1].Bounds.Left + 5, rows[1].Bounds.Top + rows[1].Bounds.Height / 2 + (headers ? grid.HeadersRow.Bounds.Height : 0));
                // A second click on the same row changes nothing.
                for (int click = 0; click < 2; click++)
                    typeof(Grid).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
                Assert.Equal(new[] { false, true, false }, rows.Select(r => r.Selected));
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void ChangesWhileSuspendedAreReportedOnceWhenTheOutermostSuspensionEnds()
        {
            var factory = new NoEntries();
            var observers = new ObserverCollection(factory);
            var raised = new List<GridDataSourceChangeType>();
            observers.Changed += (s, e) => raised.Add(e.ChangeType);

            observers.SuspendEvents();
            observers.SuspendEvents();
            factory.FreezeArrayItems = true;
            factory.FreezeArrayItems = false;
            observers.ResumeEvents(true);
            Assert.Empty(raised);
            observers.ResumeEvents(true);
            Assert.Equal(GridDataSourceChangeType.Rows, Assert.Single(raised));

            // Nothing pending: resuming raises nothing.
            observers.SuspendEvents();
            observers.ResumeEvents(true);
            Assert.Single(raised);
        }

        // Result rows are found by their property paths: a path without elements compares, joins
        // and trims like the empty path, an item's index 0 is a real element, and a sub-path is
        // found after an interrupted prefix.
        [Fact]
        public void PropertyPathsCompareJoinAndContainSubPaths()
        {
            var none = default(PropertyPath);
            var width = PropertyPath.Parse("Region.Width");
            Assert.False(none == width);
            Assert.True(none != width);
            Assert.Equal("Region.Width", (none | width).ToString());
            Assert.Equal("Region.Width", (width | none).ToString());
            Assert.True(none.TrimStart("Region").IsEmpty);

            Assert.False(PropertyPath.Parse("Items.[0]").CurrentElement.IsEmpty);
            Assert.True(PropertyPath.Parse("Region.Height.Region.Width").Contains(width));
            Assert.False(PropertyPath.Parse("Region.Height.Width").Contains(width));
        }

        // Paste writes each cell the validator accepts, every cell when there is no validator, and
        // the empty value for a refused cell, an empty string when no empty-value handler is attached.
        [Fact]
        public void PasteWritesAcceptedCellsAndEmptiesRefusedOnes()
        {
            using (var grid = new WelreVio.Controls.Grid { ColumnCount = 3, RowCount = 1 })
            using (var timer = new Timer { Interval = 50 })
            {
                var written = new List<string>();
                grid.SelectedCellsValueChanged += (s, e) => written.Add(e.Value);
                var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                typeof(WelreVio.Controls.Grid).GetMethod("selectAllMenuItem_Click", fields).Invoke(grid, new object[] { null, EventArgs.Empty });
                // A failed paste shows an error box; closing it lets the test go on.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().DeclaringType == typeof(System.Windows.Forms.MessageBox))?.Close();
                timer.Start();
                Clipboard.SetText("1\tx\t3");
                Action paste = () => typeof(WelreVio.Controls.Grid).GetMethod("pasteMenuItem_Click", fields).Invoke(grid, new object[] { null, EventArgs.Empty });

                paste();
                Assert.Equal(new[] { "1", "x", "3" }, written);
                written.Clear();
                grid.ValidationNeeded += (s, e) => e.IsValid = e.Value != "x";
                paste();
                Assert.Equal(new[] { "1", "", "3" }, written);
            }
        }

        // A blank row keeps the rows below it in place; a trailing line break writes no row below.
        [Fact]
        public void PasteKeepsBlankRows()
        {
            using (var grid = new WelreVio.Controls.Grid { ColumnCount = 1, RowCount = 4 })
            {
                var written = new List<string>();
                grid.SelectedCellsValueChanged += (s, e) => written.Add(e.TopLeftCell.Y + ":" + e.Value);
                var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                typeof(WelreVio.Controls.Grid).GetMethod("selectAllMenuItem_Click", fields).Invoke(grid, new object[] { null, EventArgs.Empty });
                Clipboard.SetText("a\r\n\r\nc\r\n");
                typeof(WelreVio.Controls.Grid).GetMethod("pasteMenuItem_Click", fields).Invoke(grid, new object[] { null, EventArgs.Empty });
                Assert.Equal(new[] { "0:a", "1:", "2:c" }, written);
            }
        }
    }

    public class ToolTipTests
    {
        [Theory]
        [InlineData("Hello, world", new[] { "Hello", ",", " ", "world" })]
        [InlineData("a  b\nc", new[] { "a", "  ", "b", "\n", "c" })]
        [InlineData(" \n", new[] { " \n" })]
        public void TextSplitsIntoWordsSpacesPunctuationAndLineBreaks(string text, string[] tokens)
        {
            Assert.Equal(tokens, ToolTipRenderer.SplitSpanToken(text));
        }

        // The hint box shows the backslashes and braces of a filter's tip and of a link as written.
        [Fact]
        public void HintShowsBackslashesAndBraces()
        {
            using (var hint = new HintBox())
            {
                hint.LoadHtml(@"<p>Reads C:\Images\{0}.png</p><p><a href=""x.html"">{more}</a></p>");
                Assert.Contains(@"Reads C:\Images\{0}.png", hint.Text);
                Assert.Contains("{more}", hint.Text);
            }
        }

        // The tip of a connected port shows the connection's arrow, an invalid connection's too:
        // the factory names it by the mode and the renderer draws the picture under that name.
        [Theory]
        [InlineData("Integer", "Integer", "Normal")]
        [InlineData("Integer?", "Integer", "Invalid")]
        public void AConnectedPortsTipShowsTheArrowOfItsMode(string sourceType, string destinationType, string arrowName)
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
            var input = macro.AddInput("inValue", new PinDataType(sourceType));
            var end = macro.AddOutput("outValue", new PinDataType(destinationType)).GetVariantPort(macro.Variants[0]);
            Connection.MakeConnection(input.Port, end, program);
            Assert.Equal(arrowName, ToolTipRenderer.GetArrowResourceName(end.Connection));

            var document = ToolTipDocumentFactory.CreatePortDocument(end, ToolTipDocumentFactory.PortDocumentParts.Connections);
            var arrows = ToolTipRenderer.GetArrowResources(end.Connection).ToArray();
            Assert.Contains(document.Spans, span => span.GetImageSize(out _, arrows) == ConnectionArrowRenderer.ArrowSchemeSize);
        }
    }

    public class SettingsFormTests
    {
        // Settings locked while a program runs stay locked when the dialog is built again
        // (retranslated).
        [Fact]
        public void LockedExecutionSettingsStayLockedAfterRetranslation()
        {
            using (var form = new SettingsForm("Program Execution") { ExecutionSensitiveOptionsEnabled = false })
            {
                form.Show();
                form.Retranslate();
                IEnumerable<Control> all(Control c) => c.Controls.Cast<Control>().SelectMany(all).Prepend(c);
                Assert.False(all(form).Single(c => c.Text == "Break on assertion failed").Enabled);
            }
        }
    }

    public class StudioWindowsTests
    {
        // Each window and editor of the studio that loads a resource set of its own is opened the
        // way the studio opens it; a timer closes every window that comes up, and each must come up.
        // They open in a domain of their own where the studio has started up to the executor's
        // licence check, so that WelreVio.exe is the entry assembly, as in the studio.
        [Fact]
        public void WindowsOpenWithTheirResources()
        {
            var studio = AppDomain.CreateDomain("Windows", null, AppDomain.CurrentDomain.SetupInformation);
            studio.DoCallBack(OpenWindows);
            Assert.Equal("", studio.GetData("notShown"));
        }

        private static void OpenWindows()
        {
            var notShown = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                void Open(string window, Action open)
                {
                    var before = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList();
                    var shown = new List<string>();
                    EventHandler close = (s, e) =>
                    {
                        foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Except(before).Where(f => f.Visible).ToList())
                        {
                            shown.AddRange(form.Controls.Cast<Control>().Prepend(form).Select(c => c.GetType().Name));
                            form.Close();
                        }
                    };
                    timer.Tick += close;
                    timer.Start();
                    open();
                    timer.Stop();
                    timer.Tick -= close;
                    if (!shown.Contains(window))
                        notShown.Add(window);
                }

                // The licence check refuses (or another test's start holds the single-instance lock);
                // a lock this start took is given back for the other tests' starts.
                Open("MessageBox", () => AppDomain.CurrentDomain.ExecuteAssembly(typeof(MainWindow).Assembly.Location));
                try
                {
                    AppProgram.ReleaseLock();
                }
                catch (ApplicationException)
                {
                }
                WelreVio.Data.DataHandlerManager.Instance.TryLoadFromAssembly(typeof(WelreVio.Data.DataHandlerManager).Assembly);
                var program = new ProgramModel(NativeFiltersRepository.Instance);
                var config = TallaRo.Data.Dialogs.DeepLearning.Config.ConfigurationFactory.CreateEmptyObject(TallaRo.Data.Dialogs.DeepLearning.TrainingMode.Classification);
                var learning = (TallaRo.Data.Dialogs.DeepLearning.DeepLearningForm)new TallaRo.Data.Dialogs.DeepLearning.DeepLearningPluginCreator().CreateView();
                var search = new TallaRo.Data.Dialogs.DeepLearning.Windows.GridSearchForm_DL { Mode = TallaRo.Data.Dialogs.DeepLearning.TrainingMode.Classification };
                search.Init(System.Threading.SynchronizationContext.Current, config);
                Action<string> dialog = type => WelreVio.Data.DataHandlerManager.Instance.GetDialogEditor(type).ShowDialog(null);
                // A value editor gets a value of its type, as the properties grid hands it on.
                Action<string> edit = type =>
                {
                    var editor = WelreVio.Data.DataHandlerManager.Instance.GetDialogEditor(type);
                    editor.SetData(Garmetra.Type.Env.GetType(type).NewData(), "inValue");
                    editor.ShowDialog(null);
                };
                // The HMI panel as initHmiPanel creates it (the executor, its event handler, comes after the licence check).
                var hmi = new HMIPanel(new ZENLEVIO.Controls.PropertiesControl(), program, new WelreVio.Controls.ProgramEditor.SelectionService(), null);
                HMI.UserControlsLoader.Load();
                // The remote executor answers on this machine (the deploy window would first look for
                // executors by a network broadcast, so it is only created).
                new WelreVio.Source.MainWindow.Deploy.Deploy().Dispose();
                var executor = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 6342);
                executor.Start();
                var manager = new WelreVio.Source.MainWindow.Deploy.ExecutorManager("localhost");
                var control = new WelreVio.Source.MainWindow.Deploy.ExecutorControl("localhost", manager, null);
                var remoteFiles = new WelreVio.Source.MainWindow.Deploy.RemoteFilesDataProvider(control);

                Open("SettingsForm", () => new SettingsForm("Environment").ShowDialog());
                Open("StatisticsForm", () => new StatisticsForm(program, new List<StatisticsForm.ItemStatistics>(), new IRepoItem[0], false, 0).ShowDialog());
                // The designer document with its toolbar and controls catalog, as the studio shows it.
                Open("HMIPreviewDocument", () =>
                {
                    var document = new HMIPreviewDocument(hmi);
                    var toolbar = new ToolStrip();
                    document.UpdateDocumentToolStrip(toolbar);
                    new Form { Controls = { toolbar, document, hmi.Designer.CreateControlsCatalog() } }.ShowDialog();
                });
                Open("EditUsersForm", () => new HMI.Security.EditUsersForm().ShowDialog());
                Open("PluginSliderEditValue", () => new Form { Controls = { (Control)WelreVio.Data.DataHandlerManager.Instance.GetInlineEditor("Integer") } }.ShowDialog());
                Open("ColorEditDialog", () => edit("UiColor"));
                Open("DialogPluginForm", () => edit("Matrix"));
                Open("OcrTrainerForm", () => dialog("OcrModel"));
                Open("SegmentationQuickSetup", () => new TallaRo.Data.Dialogs.OcrEditors.SegmentationQuickSetup().ShowDialog());
                Open("CreateGoldenTemplateWindow", () => dialog("GrayGoldenTemplate"));
                // The HMI editor buttons open their editors also while no alignment was given to them.
                Action<Control> click = button => typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
                Open("CreateGoldenTemplateWindow", () => click(new HMI.ShapeDesigners.GoldenTemplateEdgesEditor()));
                Open("CreateGoldenTemplateWindow", () => click(new HMI.ShapeDesigners.GoldenTemplateIntensityEditor()));
                // That of the text segmentation gets past its resources to the native library.
                try { click(new HMI.ShapeDesigners.TextSegmentationEditor()); }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException is BadImageFormatException) { }
                Open("ImagePathSelector", () => ((Form)learning.CreateImagePathSelector(null)).ShowDialog());
                Open("ProgramImageSelectorForm", () => new TallaRo.Data.Dialogs.CalibrationV2.ProgramImageSelectorForm().ShowDialog());
                Open("GridSearchForm_DL", () => search.ShowDialog());
                // As the grid search's "generate" link does.
                Open("GenerateGridForm", () => typeof(TallaRo.GridSearch.GridSearchForm).GetMethod("Generate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(search, null));
                Open("ClassesEditorView", () => learning.CreateClassEditor(config).ShowDialog(null));
                Open("ModelDetailsView", () =>
                {
                    var details = new TallaRo.Data.Dialogs.DeepLearning.ModelDetailsView { Model = TallaRo.Data.Dialogs.DeepLearning.ServiceDetailsParser.Parse(null, config) };
                    details.SetData();
                    details.ShowDialog();
                });
                Open("ModelsComparerForm", () => ((Form)learning.CreateModelComparerForm()).ShowDialog());
                Open("ImagesWithMasksSelector", () => ((Form)learning.CreateImagesWithMasksSelectorDialog()).ShowDialog());
                Open("ModelLocationCreator", () => learning.CreateLocationSelector(TallaRo.Data.Dialogs.DeepLearning.TrainingMode.Classification, Path.GetTempPath(), null).ShowDialog());
                Open("AutoMarkThresholdSelector", () => learning.RequestAutoMarkThreshold(null, null, null));
                Open("MultiplePathSelectorWindow", () => ((Form)learning.CreateMultiplePathSelectorWindow()).ShowDialog());
                Open("AddMacrofilterForm", () => new WelreVio.Dialogs.AddMacrofilterForm(program) { Module = program.MainModule }.ShowDialog());
                Open("FirstRunWizardDlg", () => new WelreVio.Dialogs.FirstRunWizardDlg().ShowDialog());
                Open("FilterOptionSelectionDialog", () => new FilterOptionSelectionDialog(new IRepoItemsSet[0]).ShowDialog());
                Open("PasswordDialog", () => WelreVio.Source.PasswordManager.AskPassword(out _));
                Open("FileManager", () => new WelreVio.Source.MainWindow.Deploy.FileManager(new ZENLEVIO.Common.Source.LocalComputerDataProvider(), remoteFiles).ShowDialog());
                Open("RemoteFileDialog", () => new WelreVio.Source.MainWindow.Deploy.RemoteFileDialog(remoteFiles).ShowDialog());
                Open("ExecutorControl", () => control.ShowDialog());
                manager.Dispose();
                executor.Stop();
            }
            AppDomain.CurrentDomain.SetData("notShown", string.Join(", ", notShown));
        }
    }
}
