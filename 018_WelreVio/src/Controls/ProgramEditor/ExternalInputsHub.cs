/*
 * Stands in on the view for every external input port fed by one filter instance output,
 * presenting them as a single input connector with one connection line. Inputs is a query over the
 * output's connections that is evaluated again on each use. Name, Paint, issues and the tooltip
 * therefore reflect the connections as they are at the moment they run.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor
{
    internal class ExternalInputsHub : FicheConnector, IInputConnector
    {
        private FilterInstanceOutput sourceOutput;

        /// <summary>
        /// Always an input and always reported as connected, whatever Inputs contains.
        /// </summary>
        public override bool IsInput { get { return true; } }
        public override bool IsConnected { get { return true; } }
        public FilterInstanceOutput SourceOutput { get { return sourceOutput; } }
        /// <summary>
        /// Only connections whose destination is an ExternalInputPort are included; other
        /// connections on the same output are ignored here.
        /// </summary>
        public IEnumerable<ExternalInputPort> Inputs { get { return ((OutputPort)sourceOutput).Connections.Select(c => c.DestinationPort).OfType<ExternalInputPort>(); } }

        protected override IEnumerable<global::WelreVio.Program.Connection> Connections
        {
            get { return Inputs.Select(input => input.Connection); }
        }

        ConnectionLine IInputConnector.ConnectionLine
        {
            get;
            set;
        }

        public override IEnumerable<ConnectionLine> ConnectionLines
        {
            get { var cl = ((IInputConnector)this).ConnectionLine; if (cl != null) yield return cl; }
        }

        public override string Name
        {
            get
            {
                // With no inputs the name is empty, and with several inputs whose connection names
                // differ it is "*HMI"; otherwise it is the shared name. Example: names "A", "A"
                // give "A", while "A", "B" give "*HMI".
                if (Inputs.Count() > 0)
                {
                    var firstConnection = Inputs.First().Connection;
                    if (Inputs.Count() > 1 && Inputs.Any(input => !input.Connection.Name.Equals(firstConnection.Name)))
                    {
                        return "*HMI";
                    }
                    return firstConnection.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override PortConnectorType ConnectorType
        {
            get
            {
                return WelreVio.Program.Linq.ProgramModelExtensions.GetPortType(sourceOutput);
            }
        }

        /// <summary>
        /// The base receives null in place of a port; the port type and connections come from
        /// sourceOutput instead.
        /// </summary>
        public ExternalInputsHub(IProgramView view, FilterInstanceOutput sourceOutput)
            : base(null, view)
        {
            this.sourceOutput = sourceOutput;
        }

        public override PortConnector GetPortBindedTo()
        {
            // Returns the source port connector of the hub's connection line, or null when there
            // is no line or its source is not a PortConnector.
            return this.ConnectionLines.FirstOrDefault() is ConnectionLine cl ? cl.SourcePortConnector as PortConnector : null;
        }

        public override void Paint(PaintEventArgs e)
        {
            // Nothing is drawn without external inputs. The validity flag checks the destination
            // of every connection on the output, not just the external ones.
            if (Inputs.Any())
            {
                Paint(e, Rect, Selected, ((OutputPort)sourceOutput).Connections.All(c => c.DestinationPort.IsValid));
            }
        }

        public override IEnumerable<IProgramProblem> GetIssues()
        {
            return Inputs.SelectMany(input => input.GetIssues()).Where(i => !i.IsIgnored);
        }

        public override ToolTipDocument GetTipDocument()
        {
            ToolTipDocument tipDoc = new ToolTipDocument();
            // iStart counts the entries written so far, so a line break precedes every port line
            // except the first when no header was added. The header is added only when the output
            // has more than one connection of any kind.
            int iStart = 0;
            if (sourceOutput.Connections.Count > 1)
            {
                tipDoc.AddText(ZENLEVIO.Common.Translator.Tr("Multiple HMI Ports"), System.Drawing.FontStyle.Bold, SystemColors.ControlText);
                iStart++;
            }
            foreach (ExternalInputPort port in Inputs)
            {
                if (iStart++ > 0)
                    tipDoc.FeedLine();
                // Each line uses the icon of the first input, followed by that port's own type and
                // location.
                tipDoc.AddPortIcon(Inputs.FirstOrDefault()).AddText(" ", System.Drawing.FontStyle.Regular)
                              .AddTypeName(port.DataType).AddText(" " + port.ShortLocationDescription, System.Drawing.FontStyle.Regular);
            }
            // The displayable port name follows the last port line, and each issue not marked as
            // ignored gets its own line.
            tipDoc.AddText(" " + GetDisplayablePortName(true), System.Drawing.FontStyle.Regular, SystemColors.ControlText);

            foreach (IProgramProblem issue in GetIssues())
            {
                tipDoc.FeedLine();
                tipDoc.AddProgramProblem(issue);
            }
            return tipDoc;
        }
    }
}
