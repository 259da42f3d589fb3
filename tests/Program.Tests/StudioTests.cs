using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.Tools;
using Xunit;

namespace Program.Tests
{
	public class StudioTests
	{
		private class EmptyRepository : IRepository
		{
			public IRepoItem FindItem(string name) => null;
			public IEnumerable<IRepoItem> Items => Enumerable.Empty<IRepoItem>();
		}

		[Fact]
		public void HelpPageOfARepositoryItemFollowsItsKindOrCategory()
		{
			var program = new ProgramModel(new EmptyRepository());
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
	}
}
