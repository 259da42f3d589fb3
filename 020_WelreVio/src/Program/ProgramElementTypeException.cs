/*
 * Exception for a mismatch between an element's type and the type requested; one constructor
 * builds the message from both types, the other takes any message.
 */
using System;

namespace WelreVio.Program
{
	public class ProgramElementTypeException : Exception
	{
		public ProgramElementTypeException(Type extractingType, ProgramElementType type)
			: base(string.Format("Cannot extract object of type {0} from element of type {1}", extractingType.Name, type.ToString()))
		{ }

		public ProgramElementTypeException(string message)
			: base(message)
		{ }
	}
}
