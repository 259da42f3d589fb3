/*
 * Internal handler delegate for events carrying PortsEventArgs in the execution namespace.
 */
using System;

namespace WelreVio.Execution
{
    internal delegate void PortsEventHandler(Object sender, PortsEventArgs e);
}
