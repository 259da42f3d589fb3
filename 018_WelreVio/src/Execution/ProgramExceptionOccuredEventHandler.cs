/*
 * Declares the handler delegate for program exception events.
 */
using System;

namespace WelreVio.Execution
{
    public delegate void ProgramExceptionOccuredEventHandler(Object sender, ProgramExceptionOccuredEventArgs e);
}
