/*
 * An application exception for macrofilter conversion failures whose message always begins with a
 * fixed prefix; every constructor uses that prefix, and those taking caller text add it after a
 * space.
 */
using System;

namespace WelreVio.Program
{
    public class MacroConversionException : ApplicationException
    {
        private const string exceptionMessage = "Macrofilter conversion error.";

        private static string formatExceptionMessage(string innerMessage) 
        {
            // Null or empty text returns the bare prefix, so no trailing space appears.
            if (String.IsNullOrEmpty(innerMessage))
            {
                return exceptionMessage;
            }
            else
            {
                // For example, "bad token" becomes "Macrofilter conversion error. bad token".
                return String.Format("{0} {1}", exceptionMessage, innerMessage);
            }
        }

        public MacroConversionException() :
            base(exceptionMessage) { }

        public MacroConversionException(string message) :
            base(formatExceptionMessage(message)) { }

        public MacroConversionException(string message, Exception innerException) :
            base(formatExceptionMessage(message), innerException) { }
    }
}
