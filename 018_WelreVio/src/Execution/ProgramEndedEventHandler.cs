/*
 * Declares the handler delegate for program-ended events.
 */
using System;

namespace WelreVio.Execution
{
    public delegate void ProgramEndedEventHandler(Object sender, ProgramEndedEventArgs e);
}
