using ZENLEVIO.Common;
using System;
using System.Diagnostics;

namespace WelreVio.Program
{
	////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>   The execution result of a filter instance. </summary>
	////////////////////////////////////////////////////////////////////////////////////////////////////

	[DebuggerDisplay("Result = {Status.ToString()}, Empty={this==Empty}")]
	public struct InstanceExecutionResult : IEquatable<InstanceExecutionResult>
	{
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   True if the instance has been executed. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public readonly bool Executed;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Number of executions in array mode, or -1. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public readonly int ArrayExecutionCount;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The status of the instance. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public readonly Executor.ItemStatus Status;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Whether the instance passed, if known. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public readonly bool? Passed;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The empty result. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static readonly InstanceExecutionResult Empty = new InstanceExecutionResult((Executor.ItemStatus)(-1), -1, null);

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Initializes a new instance of the InstanceExecutionResult struct. </summary>
		/// <param name="status">               The status. </param>
		/// <param name="arrayExecutionCount">  Number of executions in array mode. </param>
		/// <param name="passed">               Whether the instance passed. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public InstanceExecutionResult(Executor.ItemStatus status, int arrayExecutionCount, bool? passed)
		{
			Status = status;
			// Executed is derived from the status, never given by the caller.
			Executed = status == Executor.ItemStatus.ACTIVE;
			ArrayExecutionCount = arrayExecutionCount;
			Passed = passed;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Reads the execution result of an instance from the executor. </summary>
		/// <param name="instancePtr">      The instance pointer. </param>
		/// <param name="inArrayMode">      True if the instance runs in array mode. </param>
		/// <param name="checkIsPassed">    True to read the passed state. </param>
		/// <param name="executorId">       Identifier of the executor. </param>
		/// <returns>   The execution result. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public static InstanceExecutionResult FromExecutor(IntPtr instancePtr, bool inArrayMode, bool checkIsPassed, int executorId = -1)
		{
			// A null instance pointer means there is no result to read, so Empty is returned.
			if(instancePtr == IntPtr.Zero)
				return Empty;

			bool? passed = null;
			if(checkIsPassed)
			{
				// Only 0 and 1 map to a value; any other return leaves Passed unknown (null).
				switch(Executor.GetIsPassed(instancePtr, executorId))
				{
					case 0:
						passed = false;
						break;
					case 1:
						passed = true;
						break;
				}
			}
			// The count is read only in array mode; otherwise it is -1.
			return new InstanceExecutionResult(Executor.GetStatus(instancePtr, executorId), inArrayMode ? Executor.GetArrayModeCount(instancePtr, executorId) : -1, passed);
		}

		public override int GetHashCode()
		{
			return Executed.GetHashCode() ^ ArrayExecutionCount.GetHashCode() ^ Passed.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is InstanceExecutionResult && Equals((InstanceExecutionResult)obj);
		}

		public bool Equals(InstanceExecutionResult other)
		{
			return this == other;
		}

		public static bool operator ==(InstanceExecutionResult a, InstanceExecutionResult b)
		{
			return a.Executed == b.Executed && a.ArrayExecutionCount == b.ArrayExecutionCount && a.Status == b.Status && a.Passed == b.Passed;
		}

		public static bool operator !=(InstanceExecutionResult a, InstanceExecutionResult b)
		{
			return !(a == b);
		}
	}
}
