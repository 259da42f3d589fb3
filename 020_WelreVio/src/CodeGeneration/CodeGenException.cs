/*
 * Exception types raised during code generation; InplaceProcessingException builds its message
 * from the port's full location description, so callers pass only the port.
 */
using System;
using WelreVio.Program;

namespace WelreVio.CodeGeneration
{
    class CodeGenException : Exception
    {
        public CodeGenException(string message)
            : base(message)
        {
        }

        public CodeGenException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
    class InplaceProcessingException : CodeGenException
    {
        public InplaceProcessingException(Port port) :
            base(String.Format("In-place processing connection error for port \"{0}\".",//-V3025
                port.FullLocationDescription))
        { }
    }
}
