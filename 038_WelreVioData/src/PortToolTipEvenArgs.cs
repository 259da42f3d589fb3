/*
 * Carries the port a tooltip is asked for. ToolTipText and Document start null and are left for
 * handlers to fill in, while the port itself is read-only.
 */
using TallaRo.Drawing;

using WelreVio.Program;

namespace WelreVio.Data
{
    internal class PortToolTipEvenArgs : System.EventArgs
    {
        #region Constructors

        public PortToolTipEvenArgs(InstancedPort port)
        {
            Port = port;
            ToolTipText = null;
            Document = null;
        }

        #endregion Constructors

        #region Properties

        public InstancedPort Port { get; }

        public string ToolTipText { get; set; }

        public ToolTipDocument Document { get; set; }

        #endregion Properties
    }
}
