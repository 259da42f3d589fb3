/*
 * Event data carrying a single value of type T, set once at construction.
 */
using System;

namespace TallaRo.Controls
{
    public class CheckerChangedEventArgs<T> : EventArgs
    {
        public T Value { get; private set; }

        public CheckerChangedEventArgs(T value)
        {
            Value = value;
        }
    }
}
