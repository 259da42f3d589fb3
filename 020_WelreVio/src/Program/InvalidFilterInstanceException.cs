/*
 * Exception that keeps the filter instance it concerns next to the message, exposed through
 * Instance.
 */
using System;

namespace WelreVio.Program
{
    public class InvalidFilterInstanceException : Exception
    {
        public FilterInstance Instance { get; }

        public InvalidFilterInstanceException(FilterInstance instance, string message) : base(message)
        {
            Instance = instance;
        }
    }
}
