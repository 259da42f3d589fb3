using System;

namespace WelreVio.Program
{
    /// <summary>
    /// Wraps an exception and exposes its message.
    /// </summary>
    public class InvalidActionException : Exception
    {
        private Exception innerException;

        public InvalidActionException(Exception innerException)
        {
            this.innerException = innerException;
        }

        /// <summary>
        /// Returns the wrapped exception's message, so this exception reads exactly like the one it
        /// wraps.
        /// </summary>
        public override string Message
        {
            get { return innerException.Message; }
        }
    }
}
