/*
 * Carries the port being moved and the port it is moved onto, both fixed at construction, plus a
 * Canceled flag that event handlers may set.
 */
using WelreVio.Program;

namespace WelreVio.Data
{
    internal class PortMoveEventArgs : System.EventArgs
    {
        #region Constructors

        public PortMoveEventArgs(InstancedPort movingPort, InstancedPort targetPort)
        {
            MovingPort = movingPort;
            TargetPort = targetPort;
        }

        #endregion Constructors

        #region Properties

        public InstancedPort MovingPort { get; private set; }

        public InstancedPort TargetPort { get; private set; }

        public bool Canceled { get; set; }

        #endregion Properties
    }
}
