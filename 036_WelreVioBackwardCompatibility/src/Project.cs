/*
 * Declares two exceptions carrying an optional message; Update throws UpgradeException when it
 * meets a corrupted or unloaded project.
 */
using System;

namespace WelreVio.BackwardCompatibility
{
	public class UpgradeException : Exception
	{
		public UpgradeException(string message) : base(message)
		{
		}
		public UpgradeException() : base()
		{
		}
	}

	public class InvalidDataException : Exception
	{
		public InvalidDataException(string message) : base(message)
		{
		}
		public InvalidDataException() : base()
		{
		}
	}
}
