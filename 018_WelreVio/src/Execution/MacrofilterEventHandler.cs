/*
 * Declares the handler delegate for macrofilter events.
 */
using System;

namespace WelreVio.Execution
{
    public delegate void MacrofilterEventHandler(Object sender, MacrofilterEventArgs e);
}
