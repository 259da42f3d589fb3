using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using ZENLEVIO.Common;

namespace WelreVio.Execution
{
	/// <summary>
	/// Represents thread worker object, which asynchronously performs ZENLEVIO.Common.Program operations.
	/// </summary>
	internal class ProgramExecutorThread : IDisposable
	{
		/// <summary>
		/// Synchronization object.
		/// </summary>
		private readonly object stateLock = new object();

		/// <remarks>JIT 4.0 behaves really weird because of this fields.</remarks>
		private volatile bool isWorking;

		/// <remarks>JIT 4.0 behaves really weird because of this fields.</remarks>
		private volatile bool isPaused = true;

		/// <remarks>JIT 4.0 behaves really weird because of this fields.</remarks>
		private volatile bool pauseRequested;

		/// <remarks>JIT 4.0 behaves really weird because of this fields.</remarks>
		private volatile bool stopRequested;

		/// <remarks>JIT 4.0 behaves really weird because of this fields.</remarks>
		private volatile bool rerunMode;

		/// <remarks>JIT 4.0 behaves really weird because of this fields.</remarks>
		private uint threadId;

		/// <summary>
		/// Notification context for the UI thread.
		/// </summary>
		private ProgramExecutorThreadNotifications uiContext;

		/// <summary>
		/// Owner of the inspection database.
		/// </summary>
		private ProgramExecutorInspectionManager inspectionManager;

		/// <summary>
		/// Status of the previous RunProcessDbg call; RunIteration reads it before overwriting it
		/// to decide whether the macro location must be refreshed.
		/// </summary>
		private Executor.RunProcessStatus lastProcessStatus = Executor.RunProcessStatus.Empty;

		private Exception lastExecutionError;

		private string currentMacro;

		private int currentMacroVariant = -1;

		private int currentMacroInstance = -1;

		private int lastInstanceIndex = -1;

		private Executor.ItemType lastItemType;

		private int executionUnitId = -1;

		/// <summary>
		/// When set, every unit in the pool is stopped at session end instead of only
		/// executionUnitId.
		/// </summary>
		private int[] executionUnitsPool;

		private ManualResetEventSlim workerSignal;

		private Thread thread;

		/// <summary>
		/// Guarded by stateLock; applied between iterations in RunIteration or taken one at a time
		/// by DoRerun.
		/// </summary>
		private Queue<BaseRerunableElement> rerunChanges = new Queue<BaseRerunableElement>();

		private volatile BaseRerunableElement currentRerunElement;

		private Clock executorClock = new Clock();

		private double totalExecutorTime;

		/// <summary>
		/// Called when a worker reaches breakpoint or end of program execution.
		/// </summary>
		public event Action WorkerYield;

		/// <summary>
		/// Called when a rerun step has been performed.
		/// </summary>
		public event Action RerunPerformed;

		/// <summary>
		/// Called when the worker thread stops.
		/// </summary>
		public event Action WorkerStopped;

		#region External declarations

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern UInt32 GetCurrentThreadId();

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgramExecutorThread"/> class.
		/// </summary>
		/// <remarks>
		/// Creates worker control events.
		/// </remarks>
		public ProgramExecutorThread(
			ProgramExecutorThreadNotifications context, ProgramExecutorInspectionManager inspectionManager)
		{
			uiContext = context;
			this.inspectionManager = inspectionManager;
			workerSignal = new ManualResetEventSlim(false);
		}

		/// <summary>
		/// Performs internal cleanup.
		/// </summary>
		/// <remarks>
		/// For safety remove all signals from thread.
		/// The class should be reusable.
		/// </remarks>
		public void Dispose()
		{
			thread = null;
			if (workerSignal != null)
				workerSignal.Dispose();
			workerSignal = null;
		}

		/// <summary>
		/// Gets an identifier of the worker thread.
		/// </summary>
		public uint ThreadId { get { return threadId; } }

		/// <summary>
		/// Gets an identifier of an executionunit.
		/// </summary>
		public int ExecutionUnitId { get { lock (stateLock) return executionUnitId; } }

		/// <summary>
		/// Gets a value indicating whether program is running.
		/// </summary>
		/// <remarks>
		/// Program is runing even if it is paused.
		/// A prgram is running after it is initialized and until it is stopped or finished.
		/// </remarks>
		public bool IsWorking { get { lock (stateLock) return isWorking; } }

		/// <summary>
		/// Gets a value indicating whether the worker thread is not executing the program.
		/// </summary>
		public bool IsPaused { get { lock (stateLock) return isPaused; } }

		/// <summary>
		/// Gets the last error occurred in the program execution.
		/// </summary>
		public Exception LastError { get { lock (stateLock) return lastExecutionError; } }

		/// <summary>
		/// Gets a value indicating if the program execution has finished due to error.
		/// </summary>
		public bool FinishedOnError
		{
			get
			{
				lock (stateLock)
				{
					// An explicit error counts, and so does an executor that finished but not
					// successfully.
					return (lastExecutionError != null || (executionUnitId >= 0 &&
						!Executor.IsExecutionFinishedSuccessfully(executionUnitId) &&
						Executor.IsExecutionFinished(executionUnitId)));
				}
			}
		}

		/// <summary>
		/// Resets error status.
		/// </summary>
		public void ResetLastError() { lock (stateLock) lastExecutionError = null; }

		/// <summary>
		/// Gets the result of the last iteration of the <see cref="Executor.RunProcessDbg"/> method.
		/// </summary>
		public Executor.RunProcessStatus LastRunResult { get { lock (stateLock) return lastProcessStatus; } }

		/// <summary>
		/// Gets a value indicating whether a macro breakpoint is the reason of the program pause.
		/// </summary>
		public bool IsAtMacroBreakpoint
		{
			get
			{
				lock (stateLock)
				{
					var c = LastRunResult;
					return c.IsAtBreakPoint;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating the name of the macro filter executed in last iteration.
		/// </summary>
		public string CurrentMacro { get { lock (stateLock) return currentMacro; } }

		/// <summary>
		/// Gets a value indicating the index of macro variant executed in last iteration.
		/// </summary>
		public int CurrentMacroVariant { get { lock (stateLock) return currentMacroVariant; } }

		/// <summary>
		/// Gets a value indicating the index of macro instance executed in last iteration.
		/// </summary>
		public int CurrentMacroInstance { get { lock (stateLock) return currentMacroInstance; } }

		/// <summary>
		/// Gets a value indicating the index of item executed in last iteration.
		/// </summary>
		public int LastInstanceIndex { get { lock (stateLock) return lastInstanceIndex; } }

		/// <summary>
		/// Gets a value indicating the execution semantic type of last executed item.
		/// </summary>
		public Executor.ItemType LastItemType { get { lock (stateLock) return lastItemType; } }

		/// <summary>
		/// Gets a value indicating the last status of executed instance.
		/// </summary>
		public Executor.ItemStatus GetLastItemStatus()
		{
			lock (stateLock)
			{
				return Executor.GetLastItemStatus(executionUnitId);
			}
		}

		/// <summary>
		/// Determines if the execution unit still has work to do.
		/// </summary>
		public bool HasMoreIterations()
		{
			// Not locked, so it may read executionUnitId while another thread changes it.
			return Executor.HasMoreIterations(executionUnitId);
		}

		public ExecutionRawLocation GetExecutionLocation()
		{
			lock (stateLock)
			{
				return new ExecutionRawLocation(currentMacro, currentMacroInstance, currentMacroVariant,
					lastInstanceIndex);
			}
		}

		public BaseRerunableElement CurrentRerunElement
		{
			get { lock (stateLock) return currentRerunElement; }
		}

		public ExecutionRawLocation LastRerunFilter
		{
			get
			{
				lock (stateLock)
				{
					var current = currentRerunElement;
					if (current != null)
					{
						var item = current.LastRerunFilter;
						if (item != null)
							return item.Location;
					}

					return ExecutionRawLocation.Empty;
				}
			}
		}

		public double GetTotalExecutorTime()
		{
			// Converts the accumulated clock time, e.g. 0.25 becomes 250.
			return totalExecutorTime * 1000.0;
		}

		#region Methods which retrieve state information from the execution unit.

		private void SaveExecutionError()
		{
			var location = new ExecutionRawLocation(currentMacro, currentMacroInstance, currentMacroVariant,
				lastInstanceIndex);
			if (lastItemType == Executor.ItemType.FILTER)
			{
				string message = string.Format("{0} {1}",
					Translator.Tr("Executor thrown an exception while executing filter"),
					Executor.GetLastItemName(executionUnitId));
				lastExecutionError = new ExecutorProcessException(message, location);
			}
			else
			{
				string message = string.Format("{0} {1} in {2}",
					Translator.Tr("Executor thrown an exception when trying to execute"),
					Executor.GetLastItemName(executionUnitId), currentMacro);
				lastExecutionError = new ExecutorProcessException(message, location);
			}
		}

		private void UpdateCurrentMacroExecutionLocation()
		{
			currentMacro = Executor.GetLastMacroName(executionUnitId);
			currentMacroVariant = Executor.GetLastMacroVariantIndex(executionUnitId);
			currentMacroInstance = Executor.GetLastMacroInstance(executionUnitId);
		}

		private void UpdateLastInstanceExecutionLocation()
		{
			lastInstanceIndex = Executor.GetLastItemIndex(executionUnitId);
			lastItemType = Executor.GetLastItemType(executionUnitId);
			currentMacroVariant = Executor.GetLastMacroVariantIndex(executionUnitId);
		}

		private void UpdateFullLocation()
		{
			currentMacro = Executor.GetLastMacroName(executionUnitId);
			currentMacroVariant = Executor.GetLastMacroVariantIndex(executionUnitId);
			currentMacroInstance = Executor.GetLastMacroInstance(executionUnitId);
			lastInstanceIndex = Executor.GetLastItemIndex(executionUnitId);
			lastItemType = Executor.GetLastItemType(executionUnitId);
		}

		#endregion

		/// <summary>
		/// Runs single iteration of a program.
		/// </summary>
		/// <returns>Value indicating whether the program execution should be suspended.</returns>
		private bool RunIteration()
		{
			executorClock.Start();
			var result = Executor.RunProcessDbg(executionUnitId);
			totalExecutorTime += executorClock.Time;

			lock (stateLock)
			{
				UpdateLastInstanceExecutionLocation();

				// The macro location changes only when entering a new macro, so it is reread after
				// completion, break or exception, or when none is known yet.
				if (currentMacro == null || lastProcessStatus.Status == Executor.ProcessStatus.PROCESS_STEP_OUT ||
					lastProcessStatus.Status == Executor.ProcessStatus.PROCESS_STEP_INTO ||
					lastProcessStatus.Status == Executor.ProcessStatus.PROCESS_ERROR)
				{
					UpdateCurrentMacroExecutionLocation();
				}

				lastProcessStatus = result;

				if (result.Status == Executor.ProcessStatus.PROCESS_END)
				{
					if (!Executor.IsExecutionFinishedSuccessfully(executionUnitId) && lastExecutionError == null)
						SaveExecutionError();
					// Fail always suspends; an error is recorded only if none exists and the unit
					// did not finish successfully.
					return true;
				}

				if (result.Status == Executor.ProcessStatus.PROCESS_ERROR)
				{
					if (lastExecutionError == null)
					{
						SaveExecutionError();
						return true;
					}

					// A second exception while an error is already recorded is a rethrow; it
					// suspends only if the macro has inspections.
					lastProcessStatus.IsErrorRethrow = true;
					return inspectionManager.HasMacroInspections(currentMacro);
				}

				if (lastExecutionError != null)
					lastExecutionError = null;

				// try to process change request
				while (rerunChanges.Count > 0)
					rerunChanges.Dequeue().Synchronize();

				// then check errors
				if (result.Status == Executor.ProcessStatus.PROCESS_ASSERTION)
				{
					SaveExecutionError();
					return true;
				}

				// and check warnings
				if (result.WarningOccured)
					return true;

				// evaluate inspection action
				if (inspectionManager.HasMacroItemInspections(currentMacro, lastItemType, currentMacroVariant,
					lastInstanceIndex, result))
				{
					return true;
				}
			}

			return false;
		}

		private void RerunStep()
		{
			var toRerun = currentRerunElement;
			if (toRerun == null || toRerun.IsFinished)
				return;

			executorClock.Start();
			toRerun.DoRerunStep();
			totalExecutorTime += executorClock.Time;
		}

		/// <summary>
		/// Worker thread code. Used by thread object. This is the main code of this class.
		/// </summary>
		private void WorkerMain()
		{
			var yieldCallback = new Action(ThreadYieldCallback);
			var rerunCallback = new Action(RerunPerformedCallback);
			threadId = GetCurrentThreadId();

			try
			{
				while (true)
				{
					workerSignal.Wait();

					if (rerunMode)
					{
						RerunStep();

						lock (stateLock)
						{
							// Reset under the lock so a Set from a concurrent request is not lost
							// between the step and the pause.
							workerSignal.Reset();
							rerunMode = false;
							isPaused = true;
							if (stopRequested)
								break;

							uiContext.Post(rerunCallback);
						}

						continue;
					}

					// keep executing the program until user pause/stop request or execution break point
					bool shouldBePaused = false;
					// pauseRequested is checked only between iterations, so a pause takes effect
					// after the current RunProcessDbg returns.
					while (!shouldBePaused && !pauseRequested)
						shouldBePaused = RunIteration();

					lock (stateLock)
					{
						workerSignal.Reset();
						isPaused = true;
						if (stopRequested)
							break;
						uiContext.Post(yieldCallback);
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception ends the worker loop; the units are still stopped below.
				lastExecutionError = ex;
			}

			var pool = executionUnitsPool;
			if (pool != null)
			{
				foreach (var unit in pool)
					Executor.StopExecutionUnit(unit);
			}
			else if (executionUnitId >= 0)
			{
				Executor.StopExecutionUnit(executionUnitId);
			}

			// release main worker
			lock (stateLock)
			{
				isWorking = false;
				isPaused = true;
				rerunChanges.Clear();
				currentRerunElement = null;
				// Listeners are notified through the UI context only after isWorking is cleared,
				// so they see the stopped state.
				uiContext.Post(new Action(ThreadStoppedCallback));
			}
		}

		private void ThreadYieldCallback()
		{
			if (WorkerYield != null)
				WorkerYield();
		}

		private void RerunPerformedCallback()
		{
			if (RerunPerformed != null)
				RerunPerformed();
		}

		private void ThreadStoppedCallback()
		{
			if (WorkerStopped != null)
				WorkerStopped();
		}

		private void ResetStateInternal()
		{
			executionUnitId = -1;
			lastProcessStatus = Executor.RunProcessStatus.Empty;
			lastExecutionError = null;
			currentMacro = null;
			currentMacroVariant = -1;
			currentMacroInstance = -1;
			lastInstanceIndex = -1;
			lastItemType = Executor.ItemType.UNKNOWN;
			currentRerunElement = null;
		}

		#region State management functions

		/// <summary>
		/// Initializes a program for a new working session.
		/// </summary>
		/// <param name="executionUnitId">Execution unit to run.</param>
		/// <param name="unitsPool">Execution units to stop when the session ends.</param>
		/// <remarks>
		/// After specified program will be initialized, it still will be paused.
		/// It is neccessary to call <see cref="Run"/> method to execute the program.
		/// </remarks>
		public void Init(int executionUnitId, int[] unitsPool = null)
		{
			lock (stateLock)
			{
				// A session already in progress is left untouched.
				if (isWorking)
					return;
				ResetStateInternal();
				rerunChanges.Clear();
				totalExecutorTime = 0;

				this.executionUnitId = executionUnitId;
				executionUnitsPool = unitsPool;

				pauseRequested = false;
				stopRequested = false;
				isWorking = true;
				isPaused = true;
				rerunMode = false;
				UpdateFullLocation();

				workerSignal.Reset();
				// A worker from a finished session may still be exiting; wait for it to end.
				if (thread != null && thread.IsAlive && Thread.CurrentThread != thread)
					thread.Join();
				// if the worker thread was not started, start it, otherwise just go for another work...
				if (thread == null || !thread.IsAlive)
				{
					threadId = 0;
					thread = new Thread(new ThreadStart(WorkerMain));
					thread.Name = "RunProgram";
					thread.IsBackground = true;
					thread.Start();
				}
			}
		}

		/// <summary>
		/// Re initializes a program for a new working session.
		/// </summary>
		/// <param name="executionUnitId">Execution unit to run.</param>
		/// <remarks>
		/// After specified program will be initialized, it still will be paused.
		/// It is neccessary to call <see cref="Run"/> method to execute the program.
		/// </remarks>
		public bool ReInit(int executionUnitId)
		{
			lock (stateLock)
			{
				// Switching units is allowed only while paused, because the worker reads
				// executionUnitId without the lock.
				if (!isWorking || !isPaused)
					return false;

				ResetStateInternal();
				this.executionUnitId = executionUnitId;
				UpdateFullLocation();
			}

			return true;
		}

		/// <summary>
		/// Waits until the program execution thread is finished.
		/// </summary>
		public void Join()
		{
			if (thread != null)
			{
				thread.Join();
				thread = null;
			}
		}

		/// <summary>
		/// Stops the program execution and waits until program ends.
		/// </summary>
		public void Stop()
		{
			RequestStop();
			Join();
		}

		/// <summary>
		/// Resets execution status to the initial.
		/// </summary>
		/// <remarks>
		/// After reset it will be impossible to access the execution status.
		/// </remarks>
		public void Reset()
		{
			lock (stateLock)
			{
				if (!isWorking)
				{
					ResetStateInternal();
					executionUnitsPool = null;
					rerunChanges.Clear();
					totalExecutorTime = 0;
				}
			}
		}

		/// <summary>
		/// Directly requests the stop of the program execution.
		/// </summary>
		public bool RequestStop()
		{
			lock (stateLock)
			{
				if (isWorking)
				{
					stopRequested = true;
					// Also requesting a pause makes the run loop exit at its next check.
					pauseRequested = true; // so just stop
					workerSignal.Set();
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Directly requests pause of the program execution.
		/// </summary>
		/// <remarks>
		/// Program will be paused on next yield point.
		/// </remarks>
		public bool RequestPause()
		{
			lock (stateLock)
			{
				if (!isPaused)
				{
					if (!pauseRequested)
					{
						pauseRequested = true;
						workerSignal.Set();
					}

					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Requests single or multiple iteration execution of Executor.RunProcessDbg method
		/// when the thread is paused. Does nothing in other situations.
		/// </summary>
		public void Run()
		{
			lock (stateLock)
			{
				if (isWorking && isPaused) // now it is safe to dispatch the run command
				{
					// A pending stop turns this run into an immediate exit.
					pauseRequested = stopRequested; // if requested to stop, then do not work
					rerunMode = false;
					isPaused = false;
					workerSignal.Set();
				}
			}
		}

		public bool DoRerun()
		{
			lock (stateLock)
			{
				if (!isWorking || !isPaused || stopRequested)
					return false;

				// Continues an unfinished element before taking the next queued one.
				if (currentRerunElement == null || currentRerunElement.IsFinished)
				{
					if (rerunChanges.Count == 0)
					{
						currentRerunElement = null;
						return false;
					}

					currentRerunElement = rerunChanges.Dequeue();
				}

				rerunMode = true;
				isPaused = false;
				workerSignal.Set();
			}

			return true;
		}

		public void AddRerunAction(BaseRerunableElement item)
		{
			if (item == null)
				return;

			lock (stateLock)
			{
				if (!isWorking)
					return;

				// A change merged into a queued element replaces its data instead of being queued
				// twice.
				if (rerunChanges.Count > 0)
				{
					foreach (var change in rerunChanges)
					{
						if (change.TryMergeWith(item))
							return;
					}
				}

				rerunChanges.Enqueue(item);
			}
		}

		#endregion
	}
}
