/*
 * Event arguments carrying the InstancedPort that an IDataView event refers to; the subclasses add
 * whether the port's data was updated or whether removal succeeded. Port is fixed at construction,
 * while the added flags stay publicly settable.
 */
using WelreVio.Program;

namespace WelreVio.Data
{
    public class PortEventArgs : System.EventArgs
    {
        public InstancedPort Port { get; private set; }

        public PortEventArgs(InstancedPort port)
        {
            Port = port;
        }
    }

    public class PortModifiedEventArgs : PortEventArgs
    {
        public bool IsDataUpdated { get; set; }

        public PortModifiedEventArgs(InstancedPort port, bool isDataUpdated) : base(port)
        {
            IsDataUpdated = isDataUpdated;
        }
    }

    public class PortRemovedEventArgs : PortEventArgs
    {
        public bool Success { get; set; }

        public PortRemovedEventArgs(InstancedPort port, bool success) : base(port)
        {
            Success = success;
        }
    }
}
