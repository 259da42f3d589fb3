/*
 * A connection line drawn to a portal destination, which keeps the output connector that the
 * portal is bound to. It maps an arrow type to arrow flags for the base line and always shows the
 * default cursor.
 */
using System;
using WelreVio.Controls.ProgramEditor;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    internal class PortalConnection : ConnectionLine
    {
        /// <summary>
        /// Turns the ArrowType into flags with CreateArrow and then runs the flag-based
        /// constructor.
        /// </summary>
        internal PortalConnection(Program.Connection connection, ConnectionLinesBunch parent, IOutputConnector SourcePortConnector, IInputConnector DestinationPortConnector, IOutputConnector originPort, ArrowType arrowType)
            : this(connection, parent, SourcePortConnector, DestinationPortConnector, originPort, CreateArrow(arrowType))
        {
        }
       
        internal PortalConnection(Program.Connection connection, ConnectionLinesBunch parent, IOutputConnector SourcePortConnector, IInputConnector DestinationPortConnector, IOutputConnector originPort, ArrowElement elements = ArrowElement.None)
            : base(connection, parent, SourcePortConnector, DestinationPortConnector, elements)
        {
            // Set only after the base constructor has run, so base construction cannot see
            // OriginPort.
            this.OriginPort = originPort;
        }

        private static ArrowElement CreateArrow(ArrowType arrowType)
        {
            ArrowElement arrowElement;
            switch (arrowType)
            {
                case ArrowType.Normal:
                    arrowElement = ArrowElement.Normal;
                    break;
                case ArrowType.Singleton:
                    // Singleton is drawn together with the normal arrowhead, as a combined flag.
                    arrowElement = ArrowElement.Singleton | ArrowElement.Normal;
                    break;
                case ArrowType.HMI:
                    arrowElement = ArrowElement.OpenArrow;
                    break;
                // Any unlisted arrow type draws no arrowhead.
                default:
                    arrowElement = ArrowElement.None;
                    break;
            }
            return arrowElement;
        }


        /// <summary>
        /// Always shows the default cursor, whatever the location or mouse buttons.
        /// </summary>
        public override System.Windows.Forms.Cursor GetCursor(Point location, MouseButtons buttons)
        {
            return System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// The output connector to which this portal (destination) is bound
        /// </summary>
        public IOutputConnector OriginPort { get; set; }
    }
}
