/*
 * An exception for HMI synchronization failures that wraps the exception that caused it.
 */
using System;

namespace WelreVio.Execution
{
	public class HMISynchronizationException : Exception
	{
		public HMISynchronizationException(string message, Exception innerException) : base(message, innerException) { }
	}
}
