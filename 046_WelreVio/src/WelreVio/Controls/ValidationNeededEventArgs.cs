/*
 * Carries one cell and its value to a handler, which reports validity by setting IsValid.
 */
using System;
using System.Drawing;

namespace WelreVio.Controls
{
    public class ValidationNeededEventArgs : EventArgs
    {
        public Point Cell { get; internal set; }
        public string Value { get; internal set; }
        public bool IsValid { get; set; }
    }
}
