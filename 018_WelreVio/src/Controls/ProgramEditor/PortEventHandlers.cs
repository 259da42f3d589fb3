/*
 * Declares handler delegates for events carrying one port, a selected port, or several ports.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    public delegate void PortEventHandler(Object sender, PortEventArgs e);

    public delegate void PortSelectedEventHandler(Object sender, PortSelectedEventArgs e);

    public delegate void PortsEventHandler(Object sender, PortsEventArgs e);
}
