using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.MainWindow;
using WelreVio.Source.Tools;
using Xunit;
using FormsMessageBox = ZENLEVIO.Forms.MessageBox;

namespace Program.Tests
{
	public class StudioTests
	{
		/// <summary>
		/// The studio's start runs up to the executor's licence check, which the stand-in always
		/// refuses: the main window is not made, the refusal is shown and Main ends. The studio
		/// runs in its own domain, where WelreVio.exe is the entry assembly.
		/// </summary>
		[Fact]
		public void StartStopsAtTheExecutorsLicenceCheck()
		{
			var studio = AppDomain.CreateDomain("Studio", null, AppDomain.CurrentDomain.SetupInformation);
			studio.DoCallBack(StartAndAnswer);

			Assert.Equal("Application could not start correctly", studio.GetData("header"));
			Assert.StartsWith("No valid license found by an executor module.", (string)studio.GetData("message"));
			Assert.Equal(0, studio.GetData("mainWindows"));
		}

		private static void StartAndAnswer()
		{
			using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timer.Tick += (s, e) =>
				{
					var box = Application.OpenForms.OfType<FormsMessageBox>().FirstOrDefault(b => b.Visible);
					if (box == null)
						return;
					timer.Stop();
					AppDomain.CurrentDomain.SetData("header", box.Parameters.Header);
					AppDomain.CurrentDomain.SetData("message", box.Parameters.Message);
					box.Close();
				};
				timer.Start();
				AppDomain.CurrentDomain.ExecuteAssembly(typeof(WelreVio.MainWindow).Assembly.Location);
			}
			AppDomain.CurrentDomain.SetData("mainWindows", Application.OpenForms.OfType<WelreVio.MainWindow>().Count());
		}

		/// <summary>
		/// Changes to a watched project file made outside the studio come to the main window in one
		/// batch; a deleted file is reported as such and no longer watched.
		/// </summary>
		[Fact]
		public void ProjectFileChangesComeInOneBatchAndADeletedFileIsNoLongerWatched()
		{
			string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			string file = Path.Combine(directory, "Program.avproj");
			File.WriteAllText(file, "");
			var batches = new List<ProjectFileManager.ProjectFileChangedEventArgs>();
			var delivered = new ManualResetEventSlim();
			var manager = new ProjectFileManager((s, e) => { batches.Add(e); delivered.Set(); }, (s, e) => { });
			try
			{
				manager.WatchFile(file);
				File.AppendAllText(file, "<Program/>");
				File.Delete(file);

				Assert.True(delivered.Wait(10000));
				Thread.Sleep(1500);
				var batch = Assert.Single(batches);
				Assert.Equal(new[] { "Program.avproj" }, batch.AffectedFiles);
				Assert.Equal(new[] { "Program.avproj" }, batch.DeletedFiles);
				Assert.False(manager.IsFileWatched(file));
			}
			finally
			{
				manager.Close();
				Directory.Delete(directory, true);
			}
		}

		/// <summary>
		/// Opening a project first tests its version, which asks the engine for the program's
		/// description: the engine stand-in gives none, and the studio opens it as of unknown version.
		/// </summary>
		[Fact]
		public void OpeningAProjectAsksTheEngineForItsProgramDescription()
		{
			string project = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../examples/BackwardCompatibility/Example.avproj");
			var error = Assert.Throws<WelreVio.BackwardCompatibility.UpgradeException>(() => WelreVio.BackwardCompatibility.ProgramUpdater.TestProjectVersion(project));
			Assert.StartsWith("Could not parse code files.", error.Message);
		}

		/// <summary>
		/// New, Open and Save set the project's library-generation settings, whose compiler is the
		/// highest Visual Studio installed: off Windows none is found.
		/// </summary>
		[Fact]
		public void ProjectLibrarySettingsFindNoVisualStudioOffWindows()
		{
			Assert.True(TallaRo.MRI.Generator.LibraryGenerationSettings.DefaultSettings.Compiler.VisualStudio.IsEmpty);
		}

		[Fact]
		public void HelpPageOfARepositoryItemFollowsItsKindOrCategory()
		{
			var program = new ProgramModel(NativeFiltersRepository.Instance);
			Macrofilter macro = program.AddEmptyStepMacrofilter("Step1", program.MainModule, MacroAccess.Public);

			Assert.Equal("user_interface/CreatingMacrofilters.html", HelpTools.GetHelpURLForRepoItem(macro));
			Assert.Equal("filters/Unknown/Threshold.html", HelpTools.GetHelpURLForRepoItem(new UnknownRepoItem("Threshold", false)));
			Assert.Equal("user_interface/ProjectExplorer.html#Queues", HelpTools.GetUrlForFilterKind(FilterKind.QueueAccessBlock));
			Assert.Null(HelpTools.GetUrlForFilterKind(FilterKind.NativeFilter));
		}

		/// <summary>
		/// The executor's worker notifications belong to the thread of the window that handles them:
		/// made on it they run there, anywhere else they are refused.
		/// </summary>
		[Fact]
		public void ExecutorNotificationsRunOnlyOnTheWindowThread()
		{
			using (var window = new Form())
			using (var notifications = new ProgramExecutorThreadNotifications(window))
			{
				notifications.ProcessNotifications();

				Exception fromWorker = null;
				var worker = new Thread(() => fromWorker = Record.Exception(() => notifications.ProcessNotifications()));
				worker.Start();
				worker.Join();
				Assert.IsType<InvalidOperationException>(fromWorker);
			}
		}

		/// <summary>
		/// Opening an old project runs the project updater in its window. Here the project does not
		/// load past the engine, so the window shows the updater's error and answers Cancel.
		/// </summary>
		[Fact]
		public void UpdateWindowShowsTheUpdatersErrorAndAnswersCancel()
		{
			string project = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
				"../../../../../examples/BackwardCompatibility/Example.avproj"));
			string message = null;
			using (new WindowThreadContext())
			using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
			using (var window = new WelreVio.UpdateForm())
			{
				timer.Tick += (s, e) =>
				{
					var box = Application.OpenForms.OfType<FormsMessageBox>().FirstOrDefault(b => b.Visible);
					if (box == null)
						return;
					timer.Stop();
					message = box.Parameters.Message;
					box.Close();
				};
				timer.Start();
				window.BeginUpdateProject(project);

				Assert.Equal(DialogResult.Cancel, window.ShowDialog());
				Assert.Null(window.UpdatedProjectFileName);
			}
			Assert.Equal("Cannot update corrupted project.", message);
		}

		/// <summary>
		/// The toolbox beside the studio lists the program's own blocks and the editor's commands;
		/// typing in its search box finds a block by a word of its name, a word matching nothing finds none.
		/// </summary>
		[Fact]
		public void ToolboxListsTheProgramsBlocksAndItsSearchFindsThem()
		{
			var fields = BindingFlags.NonPublic | BindingFlags.Instance;
			var repository = new RepositoriesHub(NativeFiltersRepository.Instance, CustomFiltersRepo.Instance);
			using (var window = new WelreVio.ToolboxAndFilterCatalog())
			{
				window.LoadRepository(repository);
				window.ReloadToolbox(repository, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "toolbox.xml"));
				var toolbox = (WelreVio.Toolbox.FiltersToolbox)typeof(WelreVio.ToolboxAndFilterCatalog).GetField("toolbox", fields).GetValue(window);
				var searchBox = (ZENLEVIO.Controls.SearchBox)typeof(WelreVio.ToolboxAndFilterCatalog).GetField("searchBox", fields).GetValue(window);
				Assert.Empty(CustomFiltersRepo.Instance.Items.Except(window.GetToolboxFilters()));
				Assert.Equal(new[] { "CreateStep", "CreateVariant", "CreateTask" },
					toolbox.Groups.SelectMany(g => g.Elements).OfType<WelreVio.Toolbox.CommandListViewElement>().Select(c => c.Command));

				searchBox.SearchText = "Queue";
				Assert.Equal(new[] { "Queues" }, toolbox.Groups.Last().Elements.Select(e => e.Name));
				searchBox.SearchText = "zzz";
				Assert.Empty(toolbox.Groups.Last().Elements);
			}
		}

		/// <summary>
		/// Grouping of the filter catalogue set to on in a designer is written out, in the
		/// toolbox window and in its catalogue, so it stays on when the window is made again.
		/// </summary>
		[Fact]
		public void FilterGroupingSetInADesignerIsWrittenOut()
		{
			using (var window = new WelreVio.ToolboxAndFilterCatalog())
			{
				var catalog = typeof(WelreVio.ToolboxAndFilterCatalog).GetField("catalog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
				foreach (var control in new[] { window, catalog })
				{
					var grouping = System.ComponentModel.TypeDescriptor.GetProperties(control)["GroupFilters"];
					grouping.SetValue(control, true);
					Assert.True(grouping.ShouldSerializeValue(control), control.GetType().Name);
				}
			}
		}
	}

	/// <summary>
	/// Mono's WindowsFormsSynchronizationContext posts to the thread that made the first one, in a
	/// test run an earlier test's thread. While this one is in use, a worker reports back on the
	/// window thread that made it, as a worker of the studio's windows does on its one UI thread.
	/// </summary>
	internal sealed class WindowThreadContext : SynchronizationContext, IDisposable
	{
		private readonly SynchronizationContext previous = Current;
		private readonly Control control = new Control();

		public WindowThreadContext()
		{
			control.CreateControl();
			WindowsFormsSynchronizationContext.AutoInstall = false;
			SetSynchronizationContext(this);
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			control.BeginInvoke(d, state);
		}

		public void Dispose()
		{
			SetSynchronizationContext(previous);
			WindowsFormsSynchronizationContext.AutoInstall = true;
			control.Dispose();
		}
	}
}
