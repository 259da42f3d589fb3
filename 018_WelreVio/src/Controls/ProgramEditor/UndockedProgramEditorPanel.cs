/*
 * Runs an action after a chain of delays, and hosts a program editor in a window whose title
 * follows the edited macrofilter variant. DelayedOperation keeps a lock-guarded stack of delays:
 * Restart or Delay pushes one and, if no run is active, awaits Start, which pops and awaits delays
 * until the stack empties or the run is cancelled, then invokes the action.
 * UndockedProgramEditorPanel refreshes its Text from canvas and change-service events, and when
 * disposed passes an empty container so that the change-service handler is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	internal class DelayedOperation
	{
		private readonly System.Action action;
        private readonly Stack<int> delays;
		private CancellationTokenSource cancellationTokenSource;
		private DateTime lastStartTime;
		private readonly object locker = new object();
        private const int DefaultDelay = 500;

        public DelayedOperation(System.Action action)
        {
	        this.action = action;
	        delays = new Stack<int>();
	        cancellationTokenSource = new CancellationTokenSource();
	        Status = DelayedOperationStatus.NotStarted;
        }

		public DelayedOperationStatus Status { get; private set; }

		private async Task Start()
		{
			// Each run gets a new token source, so Cancel only reaches the run in progress; a
			// Cancel before Start has no effect on the next run.
			cancellationTokenSource?.Dispose();
			cancellationTokenSource = new CancellationTokenSource();
			Status = DelayedOperationStatus.Started;
			// Delays pushed while running extend the wait: Delay(500), then Delay(300) 200 ms
			// later, gives about 800 ms in total.
			while (!cancellationTokenSource.IsCancellationRequested && GetNextDelay(out var time))
			{
				lastStartTime = DateTime.Now;
				try
				{
					await Task.Delay(time, cancellationTokenSource.Token);
				}
                catch (TaskCanceledException)
				{
					break;
				}
            }
			// The action runs only if the loop drained the stack without cancellation; otherwise
			// the status becomes Canceled and the action is skipped.
			if (!cancellationTokenSource.IsCancellationRequested)
			{
				action?.Invoke();
				Status = DelayedOperationStatus.Completed;
			}
			else
			{
				Status = DelayedOperationStatus.Canceled;
			}
		}

        private bool GetNextDelay(out int value)
        {
	        value = 0;
	        lock (locker)
	        {
		        if (delays.Any())
		        {
			        value = delays.Pop();
			        return true;
		        }
	        }
	        return false;
        }

        public async Task Restart(int interval = DefaultDelay)
		{
			if (Status != DelayedOperationStatus.Started)
			{
				lock (locker)
				{
					delays.Push(interval);
				}
				await Start();
			}
			else
			{
				lock (locker)
				{
					delays.Clear();
					// Pending delays are replaced by the smaller of the interval and the time
					// spent in the current wait: 500 requested 200 ms into a wait pushes 200.
					delays.Push(Math.Min(interval, (int)(DateTime.Now - lastStartTime).TotalMilliseconds));
				}
			}
		}

		public async Task Delay(int interval = DefaultDelay)
		{
			if (Status != DelayedOperationStatus.Started)
			{
				lock (locker)
				{
					delays.Push(interval);
				}
				await Start();
			}
			else
			{
				lock (locker)
				{
					delays.Push(interval);
				}
			}
		}

		public void Cancel() => cancellationTokenSource.Cancel();
	}


	public class UndockedProgramEditorPanel : Control
	{
		internal UndockedProgramEditorPanel(ProgramEditor editor)
		{
			ProgramEditorPanel = editor;
			editor.Dock = DockStyle.Fill;
			editor.Canvas.ViewSourceChanged += UpdateText;
			Controls.Add(editor);
			UpdateText();
            Disposed += UndockedProgramEditorPanel_Disposed;
		}

		private void UpdateText()
		{
			// Unlike UpdateWindowTitle, this shows the bare variant name, or an empty string when
			// no variant is set.
			this.Text = ProgramEditorPanel.Canvas.MacrofilterVariant != null ? ProgramEditorPanel.Canvas.MacrofilterVariant.Name : "";
		}

		private void UndockedProgramEditorPanel_Disposed(object sender, EventArgs e)
		{
			this.SetMacrofilterVariant(FilterContainer.Empty);
		}

		public void SetMacrofilterVariant(FilterContainer item)
		{
			// Unsubscribes from the previous variant's program first, so switching variants never
			// leaves a duplicate handler.
			if (ProgramEditorPanel.Canvas.MacrofilterVariant != null)
				ProgramEditorPanel.Canvas.MacrofilterVariant.ParentProgram.ChangeService.MacrofilterChanged -= ChangeService_MacrofilterChanged;
			if (!item.IsEmpty)
			{
				ProgramEditorPanel.Canvas.ViewSource = (ProgramViewSource)item;
				ProgramEditorPanel.Canvas.MacrofilterVariant.ParentProgram.ChangeService.MacrofilterChanged += ChangeService_MacrofilterChanged;
			}
			UpdateWindowTitle();
		}

		public MacrofilterVariant MacroVariant => ProgramEditorPanel.Canvas.MacrofilterVariant;

		internal ProgramEditor ProgramEditorPanel { get; }

		private void ChangeService_MacrofilterChanged(object sender, MacrofilterEventArgs e)
		{
			UpdateWindowTitle();
		}

		internal void UpdateWindowTitle()
		{
			// An ItemIndex of 3 gives "3. " before the name; -1 gives no prefix. With no variant,
			// Text is left unchanged.
			if (ProgramEditorPanel.Canvas.MacrofilterVariant != null)
				Text = (ProgramEditorPanel.Canvas.MacrofilterInstance.ItemIndex == -1
					? ""
					: ProgramEditorPanel.Canvas.MacrofilterInstance.ItemIndex + ". ")
					+ ProgramEditorPanel.Canvas.MacrofilterVariant.Name;
		}
	}
}
