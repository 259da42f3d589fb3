using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Controls.ProgramEditor.Layout;
using WelreVio.Program;
using WelreVio.Repository;
using Xunit;

namespace Program.Tests
{
    public class EditorTests
    {
        // A layout element of a given size: an empty stack box measures as its minimum size.
        static StackBox Piece(int width, int height, string name) =>
            new StackBox { MinSize = SizeConstraint.GetFullConstraint(width, height), Name = name };

        // Block layout, the name-and-inputs row: elements flow left to right and wrap onto a new
        // line when the next one does not fit; a new line is forced after the inputs; the
        // top-right element (the block's hot link) keeps the right end of the first line, and
        // with MovableNonAnchored the flow wraps around it.
        [Theory]
        [InlineData(false, 100, "0,0 40,0 0,10 0,20")]
        [InlineData(true, 100, "0,0 40,0 0,10 0,20")]
        public void WrapBoxWrapsLinesAndKeepsAnchorRight(bool anchored, int width, string expected)
        {
            var box = new WrapBox
            {
                MaxSize = SizeConstraint.GetWidthConstraint(width),
                SizeMode = new SizeMode(DimensionMode.ClippedShrink, DimensionMode.Shrink),
                BalancingOptions = WrapBox.WrapBalancingOptions.MovableNonAnchored
            };
            var pieces = new[] { Piece(40, 10, "a"), Piece(40, 10, "b"), Piece(40, 10, "c"), Piece(30, 10, "d") };
            box.AddElements(pieces.Take(3));
            box.AddNewLine();
            box.AddElement(pieces[3]);
            var link = Piece(20, 10, "link");
            if (anchored)
                box.AddElement(link, WrapBox.LayoutAnchor.TopRight);

            var size = box.GetPreferredSize(Size.Empty);
            box.SetBounds(new Rectangle(Point.Empty, size));

            Assert.Equal(expected, string.Join(" ", pieces.Select(p => $"{p.Location.X},{p.Location.Y}")));
            if (anchored)
                Assert.Equal(new Point(size.Width - 20, 0), link.Location);
            Assert.Equal(pieces.Max(p => p.Location.Y) + 10, size.Height);
        }

        // Padding is kept around the lines, and Middle centres a short element on its line.
        [Fact]
        public void WrapBoxCentresElementsOnTheirLine()
        {
            var box = new WrapBox { Padding = new Padding(5), LineAlignment = LineAdjustment.Middle };
            var tall = Piece(20, 30, "tall");
            var small = Piece(20, 10, "small");
            box.AddElements(new[] { tall, small });

            var size = box.GetPreferredSize(Size.Empty);
            box.SetBounds(new Rectangle(new Point(100, 100), size));

            Assert.Equal(new Size(50, 40), size);
            Assert.Equal(new Point(105, 105), tall.Location);
            Assert.Equal(new Point(125, 115), small.Location);
        }

        // A column lays its elements out inside its padding: a line of 95 px in a box 100 px
        // wide with 5 px padding each side wraps, as only 90 px are inside.
        [Fact]
        public void StackBoxLaysOutItsElementsInsideItsPadding()
        {
            var box = new StackBox { Padding = new Padding(5) };
            var line = new WrapBox();
            line.AddElements(new[] { Piece(50, 10, "a"), Piece(45, 10, "b") });
            box.AddElement(line);

            box.SetBounds(new Rectangle(0, 0, 100, 40));

            Assert.Equal(new Rectangle(5, 5, 50, 20), new Rectangle(line.Location, line.Size));
        }

        // Dropping a connection on a macrofilter offers a new macrofilter port only where ports
        // may be added: never on the startup macrofilter, which tells why.
        [Fact]
        public void MacrofilterPortsAreAddedOnlyOutsideTheStartup()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var step = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);

            Assert.True(step.CanAddPorts(out var none));
            Assert.Null(none);
            Assert.False(program.StartMacrofilter.CanAddPorts(out var reason));
            Assert.Contains("startup", reason);
        }

        // The editor's user-type dialog turns its rows (field name, type name) into a structure
        // type of the module; a new type always counts as a change.
        [Fact]
        public void UserTypeDialogBuildsAStructureFromItsRows()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            using (var form = new WelreVio.Dialogs.UserTypeForm(program, program.MainModule))
            {
                form.Show();
                Find<TextBox>(form).Text = "MyPoint";
                var grid = Find<DataGridView>(form);
                grid.Rows.Add("x", "Integer");
                grid.Rows.Add("y", "Real");
                form.DialogResult = DialogResult.OK;
                form.Close();

                var type = form.GetUserType();
                Assert.True(form.IsTypeChanged);
                Assert.Equal("MyPoint", type.Name);
                var structure = type.Type.GetRootType().asStructType();
                Assert.Equal(new[] { "x", "y" }, Enumerable.Range(0, structure.FieldCount).Select(structure.GetFieldName));
            }
        }

        static T Find<T>(Control control) where T : Control =>
            control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(found => found != null);

        // Selection: each selected element kind adds its flag to the selection type, and the
        // selected connections are those of connection lines and of a whole connection bunch.
        [Fact]
        public void SelectionTypeAndConnectionsFollowTheSelectedKinds()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
            var input = macro.AddInput("inValue", new PinDataType("Integer"));
            var output = macro.AddOutput("outValue", new PinDataType("Integer"));
            var connection = Connection.MakeConnection(input.Port, output.GetVariantPort(macro.Variants[0]), program);
            var selection = new SelectionService();

            selection.Select(ModelElementHost.CreateConnectionLine(connection));
            Assert.Equal(SelectionType.Connections, selection.GetSelectionType());
            Assert.Equal(new[] { connection }, selection.GetSelectedConnections());

            // A bunch of lines stands for every connection of its output.
            selection.Clear();
            selection.Select(ModelElementHost.CreateConnectionsRoot(input.Port));
            Assert.Equal(new[] { connection }, selection.GetSelectedConnections());
            Assert.Equal(SelectionType.Connections, selection.GetSelectionType());

            selection.Clear();
            selection.Select(ModelElementHost.CreateMacrofilterInputs(macro.Variants[0], null));
            Assert.True(ModelElementHost.TryCreateFromPort(input.Port, null, out var port));
            selection.Select(port);
            Assert.Equal(SelectionType.MacrofilterIOBlocks | SelectionType.BlockConnector, selection.GetSelectionType());
            Assert.Empty(selection.GetSelectedConnections());

            // A block selected beside a connection line clashes with it, so the line is dropped.
            selection.Clear();
            selection.Select(ModelElementHost.CreateConnectionLine(connection));
            selection.Select(ModelElementHost.CreateMacrofilterInputs(macro.Variants[0], null));
            Assert.Equal(SelectionType.MacrofilterIOBlocks, selection.GetSelectionType());

            // Changes in a transaction are told once, when the outermost transaction ends, also
            // when selecting several elements opens one inside it; a transaction begun by the
            // service ends with its using block.
            int changes = 0;
            selection.Changed += (sender, e) => changes++;
            using (new ServiceTransaction(selection))
            {
                selection.Clear();
                selection.Select(new[] { port });
                Assert.Equal(0, changes);
            }
            Assert.Equal(1, changes);
            using (selection.BeginTransaction())
                selection.Clear();
            Assert.Equal(2, changes);
        }

        // Navigation history: going back to the first view and closing it keeps the next view
        // current, and a view opened afterwards is added after it and becomes current.
        [Fact]
        public void NavigationHistoryKeepsACurrentViewWhenTheFirstIsRemoved()
        {
            var program = ProgramWithTwoStepsAndATask();
            var steps = program.AllMacrofilters.Where(m => m.Name == "FindEdges" || m.Name == "MeasureGap").ToList();
            ProgramViewSource View(Macrofilter macro) => new ProgramViewSource(macro.Variants[0], macro.FirstInstance());
            var history = new ProgramsNavigationHistory(new SingleSelectionService<FilterContainer>());
            history.Add(View(steps[0]));
            history.Add(View(steps[1]));

            history.NavigateBackward();
            history.RemoveMacrofilter(steps[0]);
            Assert.Equal(View(steps[1]), history.CurrentItem);
            history.Add(View(program.StartMacrofilter));
            Assert.Equal(View(program.StartMacrofilter), history.CurrentItem);
        }

        // The fork port list: the arrow keys and End move the selection also after the selected
        // port was removed or the selection was cleared.
        [Fact]
        public void ForkPortListMovesTheSelectionAfterRemovalOrClearing()
        {
            using (var list = new WelreVio.Controls.RadioListBox())
            {
                foreach (var tag in new[] { "a", "b", "c" })
                    list.AddItem(tag, "Ports", true, t => (string)t);

                list.SelectedObject = "b";
                list.RemoveItem("b");
                list.MoveSelection(Keys.Up);
                Assert.Equal("c", list.SelectedObject);

                list.SelectedObject = null;
                list.MoveSelection(Keys.End);
                Assert.Equal("c", list.SelectedObject);
            }
        }

        // A mandatory-input breakpoint on a step inside a macrofilter that has no instance yet is
        // placed at that position of every instance of the macrofilter.
        [Fact]
        public void MandatoryInputBreakpointInAMacrofilterWithoutInstances()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var unused = program.AddEmptyStepMacrofilter("Unused", program.MainModule, MacroAccess.Public);
            var measure = program.AddEmptyStepMacrofilter("Measure", program.MainModule, MacroAccess.Public);
            measure.AddInput("inLimit", new PinDataType("Integer"));
            var step = unused.Variants[0].DefaultSection.AddInstance(measure, null);

            var location = new WelreVio.Execution.MandatoryInputBreakPoint(step, step.Inputs.ToList()).BreakPointLocation;

            Assert.Equal("Unused", location.MacrofilterName);
            Assert.Equal(-1, location.MacrofilterInstanceIndex);
        }

        // The type box of the port dialogs takes a listed type, and its conditional form only
        // where nillable types are allowed, as for a fork port.
        [Fact]
        public void PortTypeBoxTakesNillableTypesOnlyWhereAllowed()
        {
            using (var box = new WelreVio.Controls.TypeComboBox())
            {
                box.PopulateTypes(new string[0], new[] { "Integer" }, new string[0]);
                box.Text = "Integer";
                Assert.True(box.IsTypeValid);
                box.Text = "Integer?";
                Assert.False(box.IsTypeValid);
                box.AllowNillableTypes = true;
                Assert.True(box.IsTypeValid);
            }
        }

        // Validating a user action: an action that leaves the program as valid as before passes
        // without asking; an InvalidActionException from the action is not swallowed, so the
        // caller can refuse the action.
        [Fact]
        public void UserActionValidatorPassesHarmlessActionsAndRethrowsInvalidOnes()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
            var input = macro.AddInput("inValue", new PinDataType("Integer"));
            var output = macro.AddOutput("outValue", new PinDataType("Integer"));
            Connection.MakeConnection(input.Port, output.GetVariantPort(macro.Variants[0]), program);

            Assert.True(UserActionValidator.ValidateAction<Macrofilter>(null, null, macro, m => m.Help = "tip", "", false, ""));
            Assert.NotEqual("tip", macro.Help);
            var error = new System.InvalidOperationException("refused");
            var thrown = Assert.Throws<InvalidActionException>(() => UserActionValidator.ValidateAction<Macrofilter>(
                null, null, macro, m => throw new InvalidActionException(error), "", false, ""));
            Assert.Equal("refused", thrown.Message);
        }

        // A program with two steps and a task, each used once in Main.
        static ProgramModel ProgramWithTwoStepsAndATask()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var main = program.StartMacrofilter.Variants[0].DefaultSection;
            main.AddInstance(program.AddEmptyStepMacrofilter("FindEdges", program.MainModule, MacroAccess.Public), null);
            main.AddInstance(program.AddEmptyStepMacrofilter("MeasureGap", program.MainModule, MacroAccess.Public), null);
            main.AddInstance(program.AddEmptyTaskMacrofilter("InspectParts", program.MainModule, MacroAccess.Public, false), null);
            return program;
        }

        // Edit > Add New Step... and Add New Task..., on the main window's navigator and undo
        // engine: each item, its name dialog confirmed, adds an instance of what it says.
        [Fact]
        public void AddNewStepAndTaskMenuItemsCreateWhatTheySay()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            program.ChangeService.UndoEngine = new WelreVio.UndoEngine.UndoEngine();
            var navigator = new MacrofiltersNavigator(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program };
            navigator.Select(program.StartMacrofilter.StartingInstance);
            var window = (MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow));
            var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (var dock = new TD.SandDock.DockableWindow())
            using (var timer = new Timer { Interval = 50 })
            {
                dock.Controls.Add(navigator);
                dock.OpenFloating();
                typeof(MainWindow).GetField("macrofiltersNavigatorWindow", fields).SetValue(window, dock);
                typeof(MainWindow).GetField("macrofiltersNavigator", fields).SetValue(window, navigator);
                timer.Tick += (s, e) => Application.OpenForms.OfType<ZENLEVIO.Forms.MessageBox>().FirstOrDefault(b => b.Visible)?.AcceptButton.PerformClick();
                timer.Start();
                foreach (var (item, made) in new[] { ("addStepMenuItem_Click", MacroStructure.Step), ("addTaskMenuItem_Click", MacroStructure.Task) })
                {
                    typeof(MainWindow).GetMethod(item, fields).Invoke(window, new object[] { null, System.EventArgs.Empty });
                    Assert.Equal(made, program.AllMacrofilters.Last().Structure);
                }
            }

            Assert.Equal(2, program.StartMacrofilter.Variants[0].Sections.Sum(s => s.Instances.Count));
        }

        // The macrofilter navigator's toolbar starts with its tree view button as the stored
        // setting has it.
        [Fact]
        public void NavigatorToolbarShowsTheStoredTreeViewSetting()
        {
            var settings = DRAMEVANSettings.Instance.Options.ProgramEditorSettings;
            var treeView = settings.NavigatorTreeView;
            settings.NavigatorTreeView = false;
            try
            {
                using (var toolbar = new FilterContainerListBoxController())
                    Assert.False(toolbar.NavigationModeExpandedTreeView);
            }
            finally
            {
                settings.NavigatorTreeView = treeView;
            }
        }

        // Editor settings turned away from their start values come back after the settings are
        // saved and loaded again.
        [Fact]
        public void EditorSettingsSurviveSavingAndLoading()
        {
            var settings = DRAMEVANSettings.Instance.Options.ProgramEditorSettings;
            var (indices, zoom) = (settings.ShowInstanceIndices, settings.ProgramEditorZoom);
            settings.ShowInstanceIndices = false;
            settings.ProgramEditorZoom = 80;
            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DRAMEVANSettings));
                var text = new System.IO.StringWriter();
                serializer.Serialize(text, DRAMEVANSettings.Instance);
                var loaded = ((DRAMEVANSettings)serializer.Deserialize(new System.IO.StringReader(text.ToString()))).Options.ProgramEditorSettings;
                Assert.False(loaded.ShowInstanceIndices);
                Assert.Equal(80, loaded.ProgramEditorZoom);
            }
            finally
            {
                settings.ShowInstanceIndices = indices;
                settings.ProgramEditorZoom = zoom;
            }
        }

        // The formula editor beside a Queue_Push block (whose hidden overflow control is nil):
        // the editor works on a deep copy of the program, and the edited formula is written back.
        [Fact]
        public void FormulaIsEditedInAProgramWithAQueuePushBlock()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            program.ChangeService.UndoEngine = new WelreVio.UndoEngine.UndoEngine();
            var navigator = new MacrofiltersNavigator(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program };
            navigator.Select(program.StartMacrofilter.StartingInstance);
            using (var dock = new TD.SandDock.DockableWindow())
            {
                dock.Controls.Add(navigator);
                dock.OpenFloating();
                navigator.AddFilterInstanceToCurrentMacro(CustomFiltersRepo.Instance.FindItem("Queue_Push"));
                var view = navigator.CurrentEditor.View;
                var formula = view.ViewController.ProgramModifier.AddFormula(new FilterInsertionSlot(view.MacrofilterVariant.DefaultSection, 1, 0, 0, 0));

                var session = (IValueSession<string>)view.EditElement(ModelElementHostProvider.ToElementHost((WelreVio.Expressions.ExpressionRepoItem)formula.FilterType));
                session.Control.Text = "outSum = 1 + 2";
                navigator.CurrentEditor.EndEditSession(InlineEditorCloseReason.Accepted, System.EventArgs.Empty);

                Assert.Equal("1 + 2", ((WelreVio.Expressions.ExpressionOutput)Assert.Single(formula.Outputs).OutputType).Formula);

                // The editor's tokenizer keeps a number and the operator after it apart.
                using (var tokens = new DeclarationTokenizer("3-1"))
                    Assert.Equal(new[] { "3", "-", "1" }, Enumerable.Repeat(0, 3).Select(_ => tokens.MoveNext() ? tokens.Current.Text : null));
            }
        }

        // A value typed for a step's input in the properties window, through the main window's
        // handler: the input keeps it, with an undo step, and the handler ends without an error.
        [Fact]
        public void PropertiesWindowValueEditSetsTheInputWithAnUndoStep()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            program.ChangeService.UndoEngine = new WelreVio.UndoEngine.UndoEngine();
            var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
            macro.AddInput("inValue", new PinDataType("Integer"));
            var instance = program.StartMacrofilter.Variants[0].DefaultSection.AddInstance(macro, null);
            var window = (MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow));
            var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(MainWindow).GetField("macrofiltersNavigator", fields).SetValue(window, new MacrofiltersNavigator(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program });
            typeof(MainWindow).GetField("selectionRepresentative", fields).SetValue(window, ModelElementHost.CreateFilterInstance(instance, program.StartMacrofilter.StartingInstance));
            var seven = Garmetra.Type.Env.GetType("Integer").NewData();
            seven.asInt().Value = 7;

            window.OnPropertyChanged(null, new ZENLEVIO.Controls.PropertyChangedArgs { PortName = "inValue", Value = Garmetra.Type.WriteDataToRValue(seven), Reason = ZENLEVIO.Controls.ChangeReason.Other });

            Assert.Equal(7, instance.FindInput("inValue").DefaultData.asInt().Value);
            Assert.True(program.ChangeService.UndoEngine.Undo());
            Assert.Equal(0, instance.FindInput("inValue").DefaultData.asInt().Value);
        }

        // Program search as the search form calls it: a step's instance is listed by its instance
        // name, and a Queue_Pop block whose name and queue name both match is listed once.
        [Fact]
        public void SearchListsMatchesOfAProgramWithMacrofilterInstances()
        {
            var program = ProgramWithTwoStepsAndATask();
            var main = program.StartMacrofilter.Variants[0].DefaultSection;
            var type = new PinDataType("IntegerArray");
            var queue = new QueuePort(program.MainModule, "PartsQueue", 10, type, type.ToGarmetraType().NewData(), GlobalParameterAccess.Public);
            program.AddQueue(queue);
            var pop = main.AddInstance(CustomFiltersRepo.Instance.FindItem("Queue_Pop"), null);
            ((QueueAccessRepoItem)pop.FilterType).SetQueue(queue);
            var search = new WelreVio.SearchEngine.SearchTool();

            search.Search("Edges", new WelreVio.SearchEngine.SearchParameters(), program);
            Assert.Contains(search.SearchResults, r => r.Object == main.Instances[0]);
            search.Search("Queue", new WelreVio.SearchEngine.SearchParameters(), program);
            Assert.Single(search.SearchResults, r => r.Object == pop);
            // A phrase of inline filters only lists what they keep; a regex phrase whose first word
            // alone is no pattern finds nothing.
            search.Search("parent:" + program.StartMacrofilter.Name, new WelreVio.SearchEngine.SearchParameters(), program);
            Assert.Contains(search.SearchResults, r => r.Object == main.Instances[0]);
            search.Search("(Edges )", new WelreVio.SearchEngine.SearchParameters { UseRegex = true }, program);
            Assert.Empty(search.SearchResults);
        }

        // The search window's list, as SearchControl joins SearchTool and SearchPresenter with the
        // results menu's default categories: a variant, a global parameter's connection beside the
        // parameter, and a labelled output are each listed.
        [Fact]
        public void SearchWindowListsVariantsParameterConnectionsAndLabelledOutputs()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var integer = new PinDataType("Integer");
            program.AddEmptyVariantMacrofilter("SortPart", program.MainModule, "inKind", integer, MacroAccess.Public, new[] { new VariantLabel("1", integer), new VariantLabel("2", integer) });
            var measure = program.AddEmptyStepMacrofilter("Measure", program.MainModule, MacroAccess.Public);
            measure.AddInput("inLimit", integer);
            measure.AddOutput("outArea", integer);
            var instance = program.StartMacrofilter.Variants[0].DefaultSection.AddInstance(measure, null);
            var limit = new GlobalParameterPort(program.MainModule, "gLimit", integer, integer.ToGarmetraType().NewData(), GlobalParameterAccess.Public);
            program.AddGlobalParameter(limit);
            program.ConnectPorts(limit, instance.FindInput("inLimit"));
            instance.FindOutput("outArea").DataSourceLabel = "AreaLabel";
            var search = new WelreVio.SearchEngine.SearchTool();
            var presenter = new WelreVio.SearchEngine.SearchPresenter();

            foreach (var (phrase, listed) in new[] { ("SortPart(1)", new[] { ProgramElementType.MacrofilterVariant }), ("gLimit", new[] { ProgramElementType.GlobalParameter, ProgramElementType.ParameterPortal }), ("AreaLabel", new[] { ProgramElementType.DataConnectionSource }) })
            {
                search.Search(phrase, new WelreVio.SearchEngine.SearchParameters(), program);
                presenter.SetResults(search.SearchResults.ToList(), search.MatchedKeys.ToList(), new WelreVio.SearchEngine.SearchParameters());
                presenter.FilterResults(new WelreVio.SearchEngine.FiltersParameters());
                Assert.Equal(listed, presenter.Items.Select(r => r.Type).OrderBy(t => t).ToArray());
            }
        }

        // The editor's execution bar, a few pixels wide, paints its waves and faded edges.
        [Fact]
        public void ExecutionBarPaintsWhenAFewPixelsWide()
        {
            using (var bar = new ExecutionProgressBar { Size = new Size(5, 5) })
            using (var bitmap = new Bitmap(5, 5))
                bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 5, 5));
        }

        // The project explorer as the main window makes it, on its selection service: a macro
        // selected elsewhere is selected in its tree, and a queue and a global parameter show
        // their tooltips.
        [Fact]
        public void ProjectExplorerFollowsTheSelectionAndShowsTips()
        {
            var program = ProgramWithTwoStepsAndATask();
            var type = new PinDataType("IntegerArray");
            program.AddQueue(new QueuePort(program.MainModule, "PartsQueue", 10, type, type.ToGarmetraType().NewData(), GlobalParameterAccess.Public));
            program.AddGlobalParameter(new GlobalParameterPort(program.MainModule, "gLimit", type, type.ToGarmetraType().NewData(), GlobalParameterAccess.Public));
            var selection = new SelectionService();
            using (var explorer = new ProjectExplorer(selection))
            {
                explorer.projectExplorerTree.LocalUserFiltersManager = new LocalUserFiltersManager((MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow)), (modules, libraries) => true);
                explorer.projectExplorerTree.ProgramModel = program;
                var items = explorer.projectExplorerTree.Items.SelectMany(module => module.Items).ToList();
                Assert.Contains("Access:\tPublic", items.OfType<ProjectExplorerQueue>().Single().Tip);
                Assert.Contains("Access:\tPublic", items.OfType<ProjectExplorerExternal>().Single().Tip);

                var macro = program.AllMacrofilters.First(m => m.Name == "MeasureGap");
                selection.Select(ModelElementHost.CreateMacrofilter(macro));
                Assert.Equal(macro, Assert.IsType<ProjectExplorerMacro>(explorer.projectExplorerTree.SelectedItem).Item);
            }
        }

        // Console error messages of the engine: a message naming no variant selects the instance
        // in a step's only variant, and nothing in a variant macrofilter.
        [Fact]
        public void ConsoleErrorWithoutAVariantSelectsAnInstanceOnlyInAStep()
        {
            var program = ProgramWithTwoStepsAndATask();
            var integer = new PinDataType("Integer");
            var sort = program.AddEmptyVariantMacrofilter("SortPart", program.MainModule, "inKind", integer, MacroAccess.Public, new[] { new VariantLabel("1", integer), new VariantLabel("2", integer) });
            var step = program.FindMacrofilter("FindEdges");
            var inner = step.Variants[0].DefaultSection.AddInstance(program.FindMacrofilter("MeasureGap"), null);
            sort.Variants[0].DefaultSection.AddInstance(program.FindMacrofilter("MeasureGap"), null);
            var window = (MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow));
            var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(MainWindow).GetField("programModel", fields).SetValue(window, program);
            ZENLEVIO.Common.ConsoleSelectionObject Select(string message) => (ZENLEVIO.Common.ConsoleSelectionObject)typeof(MainWindow).GetMethod("GetObjectForLogItem", fields)
                .Invoke(window, new object[] { new ZENLEVIO.Common.LogItem(TallaRo.LogLevel.Error, message) });

            Assert.Equal(inner, Select("Error in Invoke of instance #0 in FindEdges")?.SelectionObject);
            Assert.Null(Select("Error in Invoke of instance #0 in SortPart"));
        }

        // Project explorer menu of a task: it converts to a worker task and back to a regular
        // task.
        [Fact]
        public void TaskConvertsToAWorkerTaskAndBack()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var task = program.AddEmptyTaskMacrofilter("Acquire", program.MainModule, MacroAccess.Public, false);
            using (var tree = new ProjectExplorerTree())
            {
                var item = new ProjectExplorerMacro(task, program, tree);
                typeof(ProjectExplorerMacro).GetMethod("ConvertMacroUseType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(item, new object[] { MacroUseType.WorkerTask });
                Assert.Equal(MacroUseType.WorkerTask, task.UseType);
                item.GetMenuItems().OfType<ToolStripMenuItem>().Single(m => m.Text == "Convert to Regular Task Macrofilter").PerformClick();
                Assert.Equal(MacroUseType.Normal, task.UseType);
            }
        }

        // Editing and adding a web link attachment: a URL with percent-encoded characters is
        // taken.
        [Fact]
        public void AttachmentTakesAPercentEncodedUrl()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            program.SetAttachments();
            program.AddAttachment(new Attachment("http://example.com/manual", "Manual", AttachmentType.Url, false));
            var window = (MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow));
            ZENLEVIO.Forms.AddAttachmentForm.CurrentProgramPathProvider = window;
            int forms = 0;
            string url = "http://example.com/user%20manual";
            using (var tree = new ProjectExplorerTree())
            using (var timer = new Timer { Interval = 50 })
            {
                var item = new ProjectExplorerAttachment(program.Attachments.Files.Single(), program, tree);
                timer.Tick += (s, e) =>
                {
                    Application.OpenForms.OfType<ZENLEVIO.Forms.MessageBox>().FirstOrDefault(b => b.Visible)?.AcceptButton.PerformClick();
                    var form = Application.OpenForms.OfType<ZENLEVIO.Forms.AddAttachmentForm>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                        return;
                    // The first dialog gets the new URL; a dialog reopened after a refusal is
                    // cancelled.
                    if (forms++ > 0)
                        form.DialogResult = DialogResult.Cancel;
                    else
                    {
                        ((RadioButton)form.Controls.Find("websiteSelected", true).Single()).Checked = true;
                        form.Controls.Find("attachmentName", true).Single().Text = "Manual";
                        form.Controls.Find("urlSelection", true).Single().Text = url;
                        form.AcceptButton.PerformClick();
                    }
                };
                timer.Start();
                item.EditProperties();
                Assert.Equal(1, forms);
                Assert.Equal(url, program.Attachments.Files.Single().FileName);

                forms = 0;
                url = "http://example.com/caf%C3%A9";
                tree.ProgramFilePathProvider = window;
                Assert.True(new ProjectExplorerAttachmentsModuleItem(program, _ => { }, tree).AddAttachment());
            }
            Assert.Equal(1, forms);
            Assert.Equal(url, program.Attachments.Files.Last().FileName);
        }

        // Runs a job on the editor of a program's start, shown in the given view by a navigator
        // as the main window docks it.
        static void InEditor(ProgramModel program, EditorViewType viewType, System.Action<ProgramCanvas> job)
        {
            var settings = DRAMEVANSettings.Instance.Options.ProgramEditorSettings;
            var previous = settings.EditorViewType;
            settings.EditorViewType = viewType;
            try
            {
                var navigator = new MacrofiltersNavigator(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program };
                using (var dock = new TD.SandDock.DockableWindow())
                {
                    dock.Controls.Add(navigator);
                    dock.OpenFloating();
                    navigator.Select(program.StartMacrofilter.StartingInstance);
                    job(navigator.CurrentEditor);
                }
            }
            finally
            {
                settings.EditorViewType = previous;
            }
        }

        // The Flow view's watch margin and regions, read by an accessibility client while the
        // editor is scrolled: the item of a default value lies on the row of its port, and a
        // region holds its block.
        [Fact]
        public void DefaultValueItemLiesOnItsPortRowWhenScrolled()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var measure = program.AddEmptyStepMacrofilter("Measure", program.MainModule, MacroAccess.Public);
            measure.AddInput("inCenter", new PinDataType("Point2D"));
            program.StartMacrofilter.Variants[0].DefaultSection.AddInstance(measure, null);
            InEditor(program, EditorViewType.PreviewedCompact, canvas =>
            {
                canvas.AutoScrollMinSize = new Size(canvas.Width, canvas.Height + 200);
                canvas.AutoScrollPosition = new Point(0, 100);
                var watch = ((ProgramCanvas.ProgramEditorPanelAccessibleObject)canvas.AccessibilityObject).DefaultsWatch;
                var item = (WelreVio.Controls.ProgramEditor.Accessibility.DefaultsWatchItemAccessibleObject)Assert.Single(watch.PreviewObjects);
                Assert.Equal(item.PortAccessibleObject.Bounds.Top, item.Bounds.Top);
                var root = canvas.AccessibilityObject;
                var region = Enumerable.Range(0, root.GetChildCount()).Select(root.GetChild)
                    .OfType<WelreVio.Controls.ProgramEditor.Accessibility.RegionAccessibleObject>().First(r => r.Blocks.Any());
                Assert.True(region.Bounds.Contains(region.Blocks[0].Bounds));
            });
        }

        // Three steps, the first feeding the third past the second: the layout of the view's
        // connection lines can be made again for the view as it stands.
        [Fact]
        public void LayoutOfAViewWithAConnectionPastABlockCanBeMadeAgain()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var integer = new PinDataType("Integer");
            var main = program.StartMacrofilter.Variants[0].DefaultSection;
            var source = program.AddEmptyStepMacrofilter("Source", program.MainModule, MacroAccess.Public);
            source.AddOutput("outValue", integer);
            var sink = program.AddEmptyStepMacrofilter("Sink", program.MainModule, MacroAccess.Public);
            sink.AddInput("inValue", integer);
            var first = main.AddInstance(source, null);
            main.AddInstance(program.AddEmptyStepMacrofilter("Middle", program.MainModule, MacroAccess.Public), null);
            program.ConnectPorts(first.FindOutput("outValue"), main.AddInstance(sink, null).FindInput("inValue"));
            InEditor(program, EditorViewType.Full, canvas =>
            {
                Assert.Contains(canvas.View.Elements.OfType<WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionLinesBunch>().SelectMany(b => b.ConnectionLines),
                    line => (line.Type & WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionEdgeType.Complex) != 0);
                new BlocksViewLayoutManager(canvas, null, canvas.View);
            });
        }

        // A saved program whose step uses a filter that no library has: in the Minimal view its
        // block shows the input that the filter lacks, for that input is in error.
        [Fact]
        public void MinimalViewShowsTheInputInErrorOfAnUnknownFilter()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var threshold = program.AddEmptyStepMacrofilter("Threshold", program.MainModule, MacroAccess.Public);
            threshold.AddInput("inValue", new PinDataType("Integer"));
            program.StartMacrofilter.Variants[0].DefaultSection.AddInstance(threshold, null);
            var desc = program.SaveToGarmetra();
            var step = desc["Modules"].asList()[0].asStruct()["Macrofilters"].asList()[0].asStruct()["Variants"].asList()[0].asStruct()["ProcessSection"].asStruct()["Body"].asList()[0].asStruct();
            step["Kind"].asUnion().Value.asStruct()["Name"].asString().Value = "NoSuchFilter";

            InEditor(ProgramModel.FromGarmetra(desc, NativeFiltersRepository.Instance), EditorViewType.Minimal, canvas =>
            {
                var block = canvas.View.Blocks.OfType<MinimalInstanceBlock>().Single();
                Assert.Equal("inValue", Assert.Single(block.Connectors.OfType<BlockInputConnector>()).Port.Name);
            });
        }

        // The resources that a data editor is offered: a global parameter holding rectangles is
        // listed once.
        [Fact]
        public void EditorResourcesListARectangleArrayParameterOnce()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var type = new PinDataType("Rectangle2DArray");
            program.AddGlobalParameter(new GlobalParameterPort(program.MainModule, "gBoxes", type, type.ToGarmetraType().NewData(), GlobalParameterAccess.Public));
            var selection = new SelectionService();
            var navigator = new MacrofiltersNavigator(selection, new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program };
            navigator.Select(program.StartMacrofilter.StartingInstance);
            using (var resources = new EditorResourceService(navigator, selection))
                Assert.Single(resources.GetResources("inRectangles").OfType<WelreVio.Data.Rectangle2DCollectionResource>());
        }

        // Macrofilter Preview Generator in the Minimal editor view: the ticked steps are drawn, on
        // the canvas of an undocked editor panel as the dialog makes it.
        [Fact]
        public void PreviewGeneratorDrawsTheTickedStepsInTheMinimalView()
        {
            var program = ProgramWithTwoStepsAndATask();
            var navigator = new MacrofiltersNavigator(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program };
            var settings = DRAMEVANSettings.Instance.Options.ProgramEditorSettings;
            var viewType = settings.EditorViewType;
            settings.EditorViewType = EditorViewType.Minimal;
            try
            {
                var generator = new MacrofiltersPreviewGenerator(navigator.CreateNewUndockedProgramEditorPanel().ProgramEditorPanel.Canvas);
                var steps = program.AllMacrofilters.Where(m => m.Structure == MacroStructure.Step).ToList();
                string error = null;
                using (var bitmap = generator.GeneratePreviewsBitmap(steps, program.StartMacrofilter, false, true, null, false, ref error))
                {
                    Assert.Null(error);
                    // Each preview is at least 250 wide: both steps are laid out side by side.
                    Assert.True(bitmap.Width > 2 * 250, bitmap.Size.ToString());
                }
            }
            finally
            {
                settings.EditorViewType = viewType;
            }
        }

        // The resources offered to a data editor for a selected step while the navigator shows
        // no macrofilter: the step's resources are listed, with the absolute system.
        [Fact]
        public void EditorResourcesOfAStepSelectedWhileTheNavigatorShowsNoMacrofilter()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var measure = program.AddEmptyStepMacrofilter("Measure", program.MainModule, MacroAccess.Public);
            measure.AddInput("inRectangles", new PinDataType("Rectangle2DArray"));
            var step = program.StartMacrofilter.Variants[0].DefaultSection.AddInstance(measure, null);
            var selection = new SelectionService();
            var navigator = new MacrofiltersNavigator(selection, new HighlightService(), null, new DataSourceColorProvider()) { ProgramModel = program };
            navigator.ClearControl();
            Assert.Null(navigator.SelectedInstance);
            using (var resources = new EditorResourceService(navigator, selection))
            {
                selection.Select(ModelElementHost.CreateFilterInstance(step, program.StartMacrofilter.StartingInstance));
                Assert.Single(resources.GetResources("inRectangles").OfType<WelreVio.Data.CoordinateSystemResource>());
            }
        }

        // Port Order of a formula's first input, its next sibling shown: Move Down is offered and
        // swaps the two inputs.
        [Fact]
        public void FormulaInputMovesDownPastAVisibleSibling()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var formula = (WelreVio.Expressions.ExpressionRepoItem)program.StartMacrofilter.Variants[0].DefaultSection
                .AddInstance(new WelreVio.Expressions.ExpressionRepoItem(), null).FilterType;
            var first = formula.AddInput("inA", new PinDataType("Integer"));
            var second = formula.AddInput("inB", new PinDataType("Integer"));
            var builder = new ContextMenuBuilder(null, null, null, new ProgramEditorSettings { EditorViewType = EditorViewType.Full });
            var items = (System.Collections.Generic.IEnumerable<ToolStripItem>)typeof(ContextMenuBuilder)
                .GetMethod("GetParametersToReorder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(builder, new object[] { first, formula.Inputs });
            var moveDown = ((ToolStripMenuItem)items.Single()).DropDownItems[1];
            Assert.True(moveDown.Enabled);
            moveDown.PerformClick();
            Assert.Equal(new[] { second, first }, formula.Inputs);
        }

        // Two regions of one step, each feeding a shape input of the next step, leave their block
        // on the right margin down to the row that crosses to the left: the two lines take
        // different lanes there.
        [Fact]
        public void CrossLinesLeavingOneBlockTakeDifferentLanes()
        {
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            var main = program.StartMacrofilter.Variants[0].DefaultSection;
            var source = program.AddEmptyStepMacrofilter("Source", program.MainModule, MacroAccess.Public);
            source.AddOutput("outRegion1", new PinDataType("Region"));
            source.AddOutput("outRegion2", new PinDataType("Region"));
            source.AddOutput("outBox", new PinDataType("Box"));
            var sink = program.AddEmptyStepMacrofilter("Sink", program.MainModule, MacroAccess.Public);
            sink.AddInput("inShape1", new PinDataType("ShapeRegion"));
            sink.AddInput("inShape2", new PinDataType("ShapeRegion"));
            var first = main.AddInstance(source, null);
            var last = main.AddInstance(sink, null);
            program.ConnectPorts(first.FindOutput("outRegion1"), last.FindInput("inShape1"));
            program.ConnectPorts(first.FindOutput("outRegion2"), last.FindInput("inShape2"));
            InEditor(program, EditorViewType.Full, canvas =>
            {
                var lines = canvas.View.Elements.OfType<WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionLinesBunch>().SelectMany(b => b.ConnectionLines).ToList();
                Assert.All(lines, line => Assert.Equal(WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionEdgeType.Secondary
                    | WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionEdgeType.Cross | WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionEdgeType.Complex, line.Type));
                Assert.Equal(2, lines.Select(line => line.MarginCoordinates.RightColumnId).Distinct().Count());
            });
        }

        // Editing a file attachment marked to show on startup, with its path and name kept: the
        // change is saved at the first OK (a file cannot show on startup).
        [Fact]
        public void FileAttachmentEditKeepingItsPathIsSaved()
        {
            // A name in the working folder: the dialog takes no '/' in a file path.
            var file = "notes-" + System.Guid.NewGuid().ToString("N") + ".txt";
            System.IO.File.WriteAllText(file, "");
            var program = new ProgramModel(NativeFiltersRepository.Instance);
            program.SetAttachments();
            program.AddAttachment(new Attachment(file, "Notes", AttachmentType.File, true));
            var window = (MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow));
            ZENLEVIO.Forms.AddAttachmentForm.CurrentProgramPathProvider = window;
            int forms = 0;
            using (var tree = new ProjectExplorerTree { ProgramFilePathProvider = window })
            using (var timer = new Timer { Interval = 50 })
            {
                var item = new ProjectExplorerAttachment(program.Attachments.Files.Single(), program, tree);
                timer.Tick += (s, e) =>
                {
                    Application.OpenForms.OfType<ZENLEVIO.Forms.MessageBox>().FirstOrDefault(b => b.Visible)?.AcceptButton.PerformClick();
                    var form = Application.OpenForms.OfType<ZENLEVIO.Forms.AddAttachmentForm>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                        return;
                    // A dialog reopened after a refusal is cancelled.
                    if (forms++ > 0)
                        form.DialogResult = DialogResult.Cancel;
                    else
                        form.AcceptButton.PerformClick();
                };
                timer.Start();
                item.EditProperties();
            }
            System.IO.File.Delete(file);
            Assert.Equal(1, forms);
            Assert.False(program.Attachments.Files.Single().ShowOnStartup);
        }
    }
}
