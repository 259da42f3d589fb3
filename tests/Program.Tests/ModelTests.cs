using System;
using System.IO;
using System.Linq;
using System.Reflection;
using WelreVio;
using WelreVio.BackwardCompatibility;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.SearchEngine;
using Xunit;

namespace Program.Tests
{
	public class ModelTests
	{
		private static ProgramModel NewProgram() => new ProgramModel(NativeFiltersRepository.Instance);

		private static string ExampleProject =>
			Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../examples/BackwardCompatibility/Example.avproj");

		private static int RunUpdater(params string[] args)
		{
			var program = Assembly.Load("WelreVio.BackwardCompatibility").GetType("WelreVio.BackwardCompatibility.Program");
			return (int)program.GetMethod("Main").Invoke(null, new object[] { args });
		}

		#region Updater

		[Theory]
		[InlineData("")]
		[InlineData("-l -p")]
		[InlineData("-p no-such-project.avproj")]
		public void UpdaterRejectsMissingOrUnknownProject(string commandLine)
		{
			Assert.Equal(1, RunUpdater(commandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
		}

		[Fact]
		public void UpdaterStopsAtTheExecutorInitialisation()
		{
			// The executor of the native engine refuses to start (no licence / no engine), so the
			// update of a valid project ends as "initialisation failed".
			Assert.Equal(2, RunUpdater("-p", Path.GetFullPath(ExampleProject), "-o", Path.GetTempPath()));
		}

		#endregion

		#region Project file reading

		[Theory]
		[InlineData("<TallaRoProject Name=\"P\" Version=\"5.1.11\"><Files /></TallaRoProject>", typeof(UpgradeException))]
		[InlineData("<TallaRoProject Name=\"P\"><Files><Program Path=\"P.avcode\" /></Files></TallaRoProject>", typeof(System.Xml.XmlException))]
		public void ProjectFileNeedsVersionAndProgram(string content, Type error)
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avproj");
			File.WriteAllText(path, content);
			Assert.IsType(error, Record.Exception(() => ProgramUpdater.TestProjectVersion(path)));
			// The updater's constructor keeps a project it cannot read as not loaded.
			Assert.False(new ProgramUpdater(path, null, Path.GetTempPath()).IsLoaded);
		}

		#endregion

		#region Ports and connections

		[Fact]
		public void MacrofilterPortNamesAreUniqueAndPortsMakeATaskUnstartable()
		{
			var program = NewProgram();
			var macro = program.AddEmptyTaskMacrofilter("Worker", program.MainModule, MacroAccess.Public, false);
			Assert.True(macro.IsStartable);

			var input = macro.AddInput("inValue", new PinDataType("Integer"));
			macro.AddOutput("outValue", new PinDataType("Integer"));

			Assert.True(macro.IsMacroPortNameInUse("inValue"));
			Assert.Throws<InvalidPortOperationException>(() => macro.AddOutput("inValue", new PinDataType("Integer")));
			Assert.False(macro.IsStartable);

			input.Remove();
			Assert.Empty(macro.Inputs);
			Assert.Single(macro.Outputs);
		}

		[Fact]
		public void InputConnectsToOutputOfTheSameVariant()
		{
			var program = NewProgram();
			var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
			var input = macro.AddInput("inValue", new PinDataType("Integer"));
			var output = macro.AddOutput("outValue", new PinDataType("Integer"));
			var endPort = output.GetVariantPort(macro.Variants[0]);

			Connection.MakeConnection(input.Port, endPort, program);

			Assert.True(endPort.IsConnected);
			Assert.Same(input.Port, endPort.Connection.SourcePort);
			Assert.Contains(endPort.Connection, macro.AllConnections);
		}

		[Fact]
		public void ProgramCopyKeepsMacrofiltersPortsAndConnections()
		{
			var program = NewProgram();
			var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
			var input = macro.AddInput("inValue", new PinDataType("Integer"));
			var output = macro.AddOutput("outValue", new PinDataType("Integer"));
			Connection.MakeConnection(input.Port, output.GetVariantPort(macro.Variants[0]), program);

			var copy = program.CreateModelDeepCopy().FindMacrofilter("Step1");

			Assert.NotSame(macro, copy);
			var copiedEnd = copy.Outputs.Single().GetVariantPort(copy.Variants.Single());
			Assert.True(copiedEnd.IsConnected);
			Assert.Same(copy.Inputs.Single().Port, copiedEnd.Connection.SourcePort);
		}

		// An output takes its default from a ranged input (written with a space before the range)
		// and keeps it when renamed.
		[Fact]
		public void OutputKeepsItsRangedDefaultSourceWhenRenamed()
		{
			var program = NewProgram();
			var macro = program.AddEmptyTaskMacrofilter("Worker", program.MainModule, MacroAccess.Public, false);
			var input = macro.AddInput("inValue", new PinDataType("Integer <0, 10>"));
			var output = macro.AddOutput("outValue", new PinDataType("Integer"), "", null, input);

			output.SetProperties("outRenamed", output.DataType, output.Tip, null, output.DefaultSourceInput);
			Assert.Equal("outRenamed", output.Name);
			Assert.Same(input, output.DefaultSourceInput);
		}

		// Queue blocks of a loaded program in its copy: a queue whose type is unknown loads as a
		// zombie queue of the program, a missing one as the block's own zombie; the copied blocks
		// use the copy's zombie and keep the missing queue's name. A new Queue_Pop_Timeout block
		// waits 500 ms by default.
		[Fact]
		public void ProgramCopyKeepsTheZombieQueuesOfQueueBlocks()
		{
			var program = NewProgram();
			var main = program.Main.Variants[0].DefaultSection;
			var type = new PinDataType("IntegerArray");
			foreach (var name in new[] { "Unknown", "Missing" })
			{
				var queue = new QueuePort(program.MainModule, name, 10, type, type.ToGarmetraType().NewData(), GlobalParameterAccess.Public);
				program.AddQueue(queue);
				((QueueAccessRepoItem)main.AddInstance(CustomFiltersRepo.Instance.FindItem("Queue_Pop_Timeout"), null).FilterType).SetQueue(queue);
			}
			Assert.Equal(500, main.Instances[0].FindInput("inTimeout").DefaultData.asInt().Value);
			var desc = program.SaveToGarmetra();
			var queues = desc["Modules"].asList()[0].asStruct()["Queues"].asList();
			queues[0].asStruct()["Value"].asStruct()["Port"].asStruct()["Type"].asString().Value = "NoSuchTypeArray";
			queues.Remove(1);

			var copy = ProgramModel.FromGarmetra(desc, NativeFiltersRepository.Instance).CreateModelDeepCopy();

			var blocks = copy.Main.Variants[0].DefaultSection.Instances.Select(i => (QueueAccessRepoItem)i.FilterType).ToList();
			Assert.Same(copy.FindQueue("Unknown"), Assert.IsType<ZombieQueuePort>(blocks[0].Queue));
			Assert.Equal("Missing", blocks[1].QueueName);
		}

		[Fact]
		public void MacrofilterNamesMustBeValidAndUnique()
		{
			var program = NewProgram();
			var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
			Assert.ThrowsAny<Exception>(() => program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public));
			Assert.ThrowsAny<Exception>(() => macro.SetName("Main"));
			Assert.ThrowsAny<Exception>(() => program.Main.SetName("Other"));

			Assert.True(macro.Remove());
			Assert.Null(program.FindMacrofilter("Step1"));
		}

		#endregion

		#region Undo

		[Fact]
		public void RenameIsUndoneAndRedone()
		{
			var program = NewProgram();
			var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
			var undo = new WelreVio.UndoEngine.UndoEngine();
			program.ChangeService.UndoEngine = undo;

			macro.SetName("Renamed");
			Assert.True(undo.HasUndoActions);

			Assert.True(undo.Undo());
			Assert.Equal("Step1", macro.Name);
			Assert.True(undo.Redo());
			Assert.Equal("Renamed", macro.Name);
		}

		[Fact]
		public void SuccessiveRenamesInOneTransactionUndoAsOneStep()
		{
			var program = NewProgram();
			var macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
			var undo = new WelreVio.UndoEngine.UndoEngine();
			program.ChangeService.UndoEngine = undo;

			program.ChangeService.BeginTransaction();
			macro.SetName("Step2");
			macro.SetName("Step3");
			program.ChangeService.EndTransaction();

			Assert.True(undo.Undo());
			Assert.Equal("Step1", macro.Name);
			Assert.False(undo.HasUndoActions);
		}


		// A global parameter edited again soon after an undo merges into its earlier edit; the
		// redo history that this ends is reported to listeners, which disable Redo.
		[Fact]
		public void EditMergedAfterUndoReportsRedoGone()
		{
			var program = NewProgram();
			var undo = new WelreVio.UndoEngine.UndoEngine();
			program.ChangeService.UndoEngine = undo;
			var integer = new PinDataType("Integer");
			var limit = new GlobalParameterPort(program.MainModule, "gLimit", integer, integer.ToGarmetraType().NewData(), GlobalParameterAccess.Public);
			program.AddGlobalParameter(limit);
			Garmetra.Data Value(int number) { var data = integer.ToGarmetraType().NewData(); data.asInt().Value = number; return data; }
			limit.SetDefaultData(Value(1));
			undo.BeginTransaction();
			program.Main.Variants[0].DefaultSection.AddInstanceAt(new CommentBlockRepoItem(), null, 0);
			undo.EndTransaction();
			Assert.True(undo.Undo());
			int redoChanges = 0;
			undo.HasRedoActionsChanged += (s, e) => redoChanges++;

			limit.SetDefaultData(Value(2));

			Assert.False(undo.HasRedoActions);
			Assert.Equal(1, redoChanges);
		}

		// Adding a block records an undo step (its description is written through the standard
		// environment's program types); Undo takes the block out and Redo puts it back.
		[Fact]
		public void AddedBlockIsUndoneAndRedone()
		{
			var program = NewProgram();
			var undo = new WelreVio.UndoEngine.UndoEngine();
			program.ChangeService.UndoEngine = undo;
			var section = program.Main.Variants[0].DefaultSection;

			undo.BeginTransaction();
			section.AddInstanceAt(new CommentBlockRepoItem(), null, 0);
			undo.EndTransaction();

			Assert.True(undo.Undo());
			Assert.Empty(section.Instances);
			Assert.True(undo.Redo());
			Assert.IsType<CommentBlockRepoItem>(section.Instances.Single().FilterType);
		}

		#endregion

		#region Saving

		// The whole program is written as an AvsProgram and reads back with that type: modules,
		// macrofilters and the blocks of their sections.
		[Fact]
		public void SavedProgramReadsBackAsAvsProgram()
		{
			var program = NewProgram();
			program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);
			program.Main.Variants[0].DefaultSection.AddInstanceAt(new ExpressionRepoItem(), null, 0);

			var bytes = DataHelper.SerializeGarmetra(program.SaveToGarmetra());
			var saved = DataHelper.DeserializeGarmetra("AvsProgram", bytes).asStruct();
			var module = saved["Modules"].asList().Single().asStruct();

			var macros = module["Macrofilters"].asList().Select(m => m.asStruct()).ToList();
			Assert.Equal(new[] { "Main", "Step1" }, macros.Select(m => m["Name"].asString().Value));
			var body = macros[0]["Variants"].asList()[0].asStruct()["ProcessSection"].asStruct()["Body"].asList();
			Assert.Contains(body, i => i.asStruct()["Kind"].asUnion().TypeName == "Expression");

			// The main module is saved with an empty path; it loads back holding its macrofilters.
			var loaded = ProgramModel.FromGarmetra(saved, NativeFiltersRepository.Instance);
			Assert.Same(loaded.MainModule, loaded.FindMacrofilter("Step1").ParentModule);
		}

		#endregion

		#region Expressions

		[Theory]
		[InlineData("a + 1", "Integer")]
		[InlineData("a * 1.5", "Real")]
		[InlineData("(a > 2) and not b", "Bool")]
		[InlineData("\"x\" + \"y\"", "String")]
		public void FormulaResultTypeIsInferred(string formula, string type)
		{
			using (var context = new VerificationContext())
			{
				context.AddInputIdentifier("a", "Integer");
				context.AddInputIdentifier("b", "Bool");
				var results = context.VerifyFormula(formula);
				Assert.True(results.IsValid);
				Assert.Equal(type, results.ResultType);
			}
		}

		[Theory]
		[InlineData("c + 1")]
		[InlineData("a and b")]
		[InlineData("a +")]
		[InlineData("sqrt(a)")]
		public void InvalidFormulasReportErrors(string formula)
		{
			using (var context = new VerificationContext())
			{
				context.AddInputIdentifier("a", "Integer");
				context.AddInputIdentifier("b", "Bool");
				var results = context.VerifyFormula(formula);
				Assert.False(results.IsValid);
				Assert.NotEmpty(results.Errors);
			}
		}

		[Fact]
		public void FormulaUsesArePlacedAndPreviousValuesNoted()
		{
			using (var context = new VerificationContext())
			{
				context.AddInputIdentifier("a", "Integer");
				context.AddGlobalIdentifier("g", "Integer");
				context.AddOutputPrevIdentifier("out", "Integer");
				var results = context.VerifyFormula("out", "a + g + prevout", "Real");

				Assert.True(results.IsValid);
				Assert.Equal(new[] { 0, 8 }, results.VariableUsePoints.Select(p => p.Start));
				Assert.Equal("g", results.GlobalUsePoints.Single().Name);
				Assert.True(context.HasUsedPrevVariables());
				Assert.False(context.VerifyFormula("out", "a > 1", "Integer").IsValid);
			}
		}

		#endregion

		#region Search

		[Fact]
		public void SearchFindsMacrofiltersAndPortsByName()
		{
			var program = NewProgram();
			var macro = program.AddEmptyStepMacrofilter("FindMe", program.MainModule, MacroAccess.Public);
			macro.AddInput("inFindMeToo", new PinDataType("Integer"));
			program.AddEmptyStepMacrofilter("Other", program.MainModule, MacroAccess.Public);

			var tool = new SearchTool();
			tool.Search("FindMe", new SearchParameters(), program);
			Assert.Contains(tool.SearchResults, r => r.Type == ProgramElementType.Macrofilter && r.Macrofilter == macro);
			Assert.DoesNotContain(tool.SearchResults, r => r.Type == ProgramElementType.Macrofilter && r.Macrofilter.Name == "Other");

			tool.Search("FindMe", new SearchParameters { MatchWholeNames = true }, program);
			Assert.Single(tool.SearchResults);
		}

		#endregion

		// A register defaulting to an input refuses a data type other than the input's and stays
		// as it was, its ports included.
		[Fact]
		public void RegisterWithADefaultSourceInputRefusesAnotherTypeUnchanged()
		{
			var program = NewProgram();
			var macro = program.AddEmptyTaskMacrofilter("Worker", program.MainModule, MacroAccess.Public, false);
			var input = macro.AddInput("inStart", new PinDataType("Integer"));
			var register = macro.AddRegister("regCount", new PinDataType("Integer"), "", null, input);

			Assert.Throws<InvalidOperationException>(() => register.SetDataType(new PinDataType("Real")));

			Assert.Equal("Integer", register.DataType.GetTypeName());
			Assert.Equal("Integer", register.StartPort.Port.DataType.GetTypeName());
			Assert.Same(input, register.DefaultSourceInput);
		}

		// An executor id given to a variant item reads back as that same item.
		[Fact]
		public void ExecutorIdOfAVariantItemReadsBackTheItem()
		{
			var program = NewProgram();
			var variant = program.Main.Variants[0];
			variant.DefaultSection.AddInstanceAt(new CommentBlockRepoItem(), null, 0);
			variant.DefaultSection.AddInstanceAt(new CommentBlockRepoItem(), null, 1);
			var instance = program.Main.StartingInstance;
			var item = instance.Variants[variant.Label][0];

			Assert.Same(item, instance.GetStaticItemByExecutorId(instance.FindExecutorIndexOfStaticItem(variant.Label, item), variant));
		}
	}
}
