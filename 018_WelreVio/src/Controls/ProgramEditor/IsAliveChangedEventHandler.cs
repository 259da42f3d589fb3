/*
 * Declares the handler delegate for IsAliveChangedEventArgs events.
 */
using System;
using WelreVio.Controls.HMI;

namespace WelreVio.Controls.ProgramEditor
{
    internal delegate void IsAliveChangedEventHandler(Object sender, IsAliveChangedEventArgs e);
}
