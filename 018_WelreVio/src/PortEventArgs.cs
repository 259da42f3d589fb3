/*
 * Event arguments carrying an instanced port. Handlers can only read them: the first is set inside
 * this assembly, the second only by its constructor.
 */
using System;

namespace WelreVio
{
    class PortEventArgs : EventArgs
    {
        public Program.InstancedPort Port { get; internal set; }
        public bool Updated { get; internal set; }
    }

    class PortShowRequestedEventArgs : EventArgs
    {
        public Program.InstancedPort Port { get; private set; }

        public PortShowRequestedEventArgs(Program.InstancedPort port)
        {
            this.Port = port;
        }
    }
}
