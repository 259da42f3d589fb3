/*
 * An exception that carries, in Location, the raw execution location where the executor failed,
 * alongside its message.
 */
using System;

using ZENLEVIO.Common;

namespace WelreVio.Execution
{
	public class ExecutorProcessException : Exception
	{
		public ExecutionRawLocation Location { get; private set; }

		public ExecutorProcessException(string message, ExecutionRawLocation location) : base(message)
		{
			Location = location;
		}
	}
}
