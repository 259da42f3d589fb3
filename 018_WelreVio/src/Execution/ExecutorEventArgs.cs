/*
 * Holds the payloads the executor passes to its event handlers: step progress, pauses, macrofilter
 * identity, program end, exceptions, port previews and rerun results. Nearly every class only
 * stores its constructor arguments in read-only properties. The exceptions are
 * ExecutorPausedEventArgs, which derives its warning flag from another value, and
 * ProgramExceptionOccuredEventArgs, which has one settable reply field.
 */
using System;

using ZENLEVIO.Common;

namespace WelreVio.Execution
{
	public class ExecutorStepEventArgs : EventArgs
	{
		public ExecutionRawLocation Location { get; }

		public bool TaskIterationComplete { get; }

		public bool ProgramIterationComplete { get; }

		public bool WarningOccured { get; }

		public bool IsMainThread { get; }

		public ExecutorStepEventArgs(ExecutionRawLocation location,
			bool taskIterationComplete, bool programIterationComplete, bool warningOccured, bool isMainThread)
		{
			Location = location;
			TaskIterationComplete = taskIterationComplete;
			ProgramIterationComplete = programIterationComplete;
			WarningOccured = warningOccured;
			IsMainThread = isMainThread;
		}
	}

	public class ExecutorPausedEventArgs : EventArgs
	{
		public ExecutionRawLocation Location { get; }

		public ProgramBreakPoint BreakPoint { get; }

		public uint WarningThreadId { get; }

		/// <summary>
		/// Computed from the thread id, not stored: zero means no warning, and any nonzero id, such
		/// as 5, makes this true.
		/// </summary>
		public bool WarningOccured { get { return WarningThreadId != 0; } }

		public ExecutorPausedEventArgs(ExecutionRawLocation location, ProgramBreakPoint breakPoint, uint warningThreadId)
		{
			Location = location;
			BreakPoint = breakPoint;
			WarningThreadId = warningThreadId;
		}
	}

	public class MacrofilterEventArgs : EventArgs
	{
		public string MacrofilterName { get; }

		public int VariantIndex { get; }

		public int MacrofilterInstance { get; }

		public MacrofilterEventArgs(string macroName, int variantIndex, int macroInstance)
		{
			MacrofilterName = macroName;
			VariantIndex = variantIndex;
			MacrofilterInstance = macroInstance;
		}
	}

	public class ProgramEndedEventArgs : EventArgs
	{
		public bool StoppedByError { get; }

		public bool StoppedByAbortRequest { get; }

		public ProgramEndedEventArgs(bool stoppedByError, bool stoppedByAbortRequest)
		{
			StoppedByError = stoppedByError;
			StoppedByAbortRequest = stoppedByAbortRequest;
		}
	}

	public class ProgramExceptionOccuredEventArgs : EventArgs
	{
		public Exception Exception { get; }

		public uint ThreadId { get; }

		public bool IsEnded { get; }

		/// <summary>
		/// This is the only settable member among these payloads. A handler can write a choice back
		/// for the sender to read after raising the event, and it reads Default if no handler
		/// changes it.
		/// </summary>
		public ExecutionErrorMessageBoxResult ExecuteAfterError { get; set; }

		public ProgramExceptionOccuredEventArgs(Exception exception, bool isProgramEnded, uint threadId)
		{
			Exception = exception;
			ThreadId = threadId;
			IsEnded = isProgramEnded;
			ExecuteAfterError = ExecutionErrorMessageBoxResult.Default;
		}
	}

	/// <summary>
	/// Pairs an instanced port with its preview document. Because this is a struct, it is copied on
	/// assignment, so setting Port or Document on a copied element leaves the stored one unchanged.
	/// </summary>
	internal struct PortPreviewPair
	{
		internal WelreVio.Program.InstancedPort Port { get; set; }

		internal DataPreviewDocument Document { get; set; }
	}

	internal class PortsEventArgs : EventArgs
	{
		/// <summary>
		/// This has a public setter and no initializer, so it stays null until a sender assigns a
		/// collection.
		/// </summary>
		internal System.Collections.Generic.ICollection<PortPreviewPair> Previews { get; set; }
	}

	public class ItemRerunCompletedEventArgs : EventArgs
	{
		public string ParentMacro { get; }

		public ExecutionRawLocation ParentFilter { get; }

		public Executor.ProcessStatus RerunStatus { get; }

		public bool RerunFinished { get; }

		public ItemRerunCompletedEventArgs(string parentMacro, ExecutionRawLocation location,
			Executor.ProcessStatus status, bool finished)
		{
			ParentMacro = parentMacro;
			// ParentFilter is filled from the constructor's location argument.
			ParentFilter = location;
			RerunStatus = status;
			RerunFinished = finished;
		}
	}

	public class FilterInstanceRerurnEventArgs : EventArgs
	{
		public ExecutionRawLocation Instance { get; }

		public FilterInstanceRerurnEventArgs(ExecutionRawLocation instance)
		{
			Instance = instance;
		}
	}
}
