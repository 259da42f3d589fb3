using System;

namespace WelreVio.Program
{
	/// <summary>
	/// This exception is thrown when invalid operation on port was performed.
	/// </summary>
	public class InvalidPortOperationException : InvalidOperationException
	{
		/// <summary> Name of the port. </summary>
		public string PortName { get; private set; }
		/// <summary> Name of the port type when data type is valid, otherwise null. </summary>
		public string PortTypeName { get; private set; }

		/// <summary> Constructs exception. </summary>
		/// <param name="message">Message describing reason.</param>
		/// <param name="portName">Name of port.</param>
		/// <param name="typeName">Type of the port. Null if it is invalid. </param>
		public InvalidPortOperationException(string message, string portName, string typeName)
			: base(message)
		{
			// Kept so callers can report which port failed.
			PortName = portName;
			// Null when the port's type does not apply to the operation or is invalid.
			PortTypeName = typeName;
		}

		/// <summary> Constructs exception. For operations where port data type has no sence (Rename macrofilter).</summary>
		/// <param name="message">Message describing reason.</param>
		/// <param name="portName">Name of port.</param>
		public InvalidPortOperationException(string message, string portName) : this(message, portName, null) { }
	}
}
