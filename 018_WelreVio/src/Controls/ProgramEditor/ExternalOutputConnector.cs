/*
 * A fiche for an output global port whose caption, size and connection lines come from an assigned
 * ConnectionLinesBunch rather than from the port itself. Until a bunch is assigned, the name is
 * empty and no lines are listed. Assigning a bunch resizes the fiche to fit the new caption.
 * Painting and tooltips reuse the FicheConnector helpers, and link ports get an extra path line in
 * the tooltip.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using ZENLEVIO.Common;
using ConnectionLinesBunch = WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionLinesBunch;
using TextFormatFlags = System.Windows.Forms.TextFormatFlags;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Global port that serves as an output global port.
    /// </summary>
    internal class ExternalOutputConnector : FicheConnector, IOutputConnector
    {
        /// <summary>
        /// Initializes a new instance of ExternalOutputConnector.
        /// </summary>
        /// <param name="port">Port represented by this instance.</param>
        /// <param name="view">A reference to view that will contain this element.</param>
        public ExternalOutputConnector(GlobalParameterBase port, IProgramView view)
            : base(port, view)
        {
        }

        /// <summary>
        /// Name reads this field directly, so an unset bunch gives an empty caption rather than an
        /// exception.
        /// </summary>
        protected ConnectionLinesBunch connectionLinesBunch;

        public override string Name => (connectionLinesBunch == null) ? string.Empty : connectionLinesBunch.Name;

        /// <summary>
        /// Gets the <see cref="ConnectionLine">ConnectionLines</see> of connections with which this connector is involved.
        /// </summary>
        public override IEnumerable<ConnectionLine> ConnectionLines
        {
            get
            {
                // Yields nothing while no bunch is assigned, so callers can enumerate without a
                // null check.
                if (ConnectionLinesBunch == null)
                    yield break;
                foreach (var connectionLine in ConnectionLinesBunch.ConnectionLines)
                    yield return connectionLine;
            }
        }

        public ConnectionLinesBunch ConnectionLinesBunch
        {
            get => connectionLinesBunch;
            set
            {
                connectionLinesBunch = value;
                // ResetSize has to run after the assignment because it measures Name, which now
                // returns the new bunch's name.
                ResetSize();
            }
        }

        /// <summary>
        /// Needs an assigned bunch with at least one line, because First() throws on an empty
        /// sequence. Returns null when the first line's destination connector is not a
        /// PortConnector.
        /// </summary>
        public override PortConnector GetPortBindedTo() => ConnectionLinesBunch.ConnectionLines.
            First().DestinationPortConnector as PortConnector;

        public override bool Selected { get; set; }

        public override void Paint(PaintEventArgs e)
        {
            // Rect re-measures the fiche if the caption or port font changed. An invalid port is
            // filled red and gets an error icon.
            Paint(e, Rect, Selected, Port.IsValid);
        }

        public override ToolTipDocument GetTipDocument()
        {
            // Link ports show the signature, a line break, the link path and then the hint. Other
            // ports use the base tooltip.
            if (Port is LinkParameterPort linkParameterPort)
                return
                    new ToolTipDocument()
                        .AddDocument(ToolTipDocumentFactory.CreatePortDocument(Port,
                            ToolTipDocumentFactory.PortDocumentParts.Signature))
                        .FeedLine()
                        .AddText(linkParameterPort.Path, FontStyle.Regular, SystemColors.ControlText)
                        .AddDocument(
                            ToolTipDocumentFactory.CreatePortDocument(Port,
                                ToolTipDocumentFactory.PortDocumentParts.Hint));
            return base.GetTipDocument();
        }
    }
}
