using AVSSettings = WelreVio.DRAMEVANSettings;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Expressions;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor {
    /// <summary>
    /// Helper class representing block-port in the context of <see cref="OutputPort"/>,
    /// presenting on behalf of its <see cref="Port"/> property.
    /// </summary>
    /// <seealso cref="OutputPort"/>
    internal class BlockOutputConnector : BlockPortConnector, IOutputConnector {
        private ConnectionLines.ConnectionLinesBunch connectionLinesBunch;

        internal bool IsDiagnostic
        {
            get
            {
                if (Port is OutputPort op)
                    return op.IsDiagnostic || op.IsParentInDiagnosticMode;
                return false;
            }
        }

        internal override bool IsExecutedInDiagnosticMode
        {
            get
            {
                if (Port is OutputPort op)
                    return op.IsParentInDiagnosticMode;
                return false;
            }
        }
        internal override bool IsDisabled
        {
            get
            {
                if (Port is OutputPort op)
                    return op.IsParentDisabled;
                return false;
            }
        }

        internal override bool ShowsDefaultValue
        {
            get
            {
                return
                    // default data register output
                    (BlockPortType == BlockPortType.MacrofilterRegisterStart && ConnectorType == PortConnectorType.Secondary && !IsConnected);
            }
        }

        protected override bool ShowIssuesInTooltip
        {
            get
            {
                // In the macro editor an expression output shows its issues when every instance
                // input is hidden, because otherwise nothing would show them.
                if (View.Canvas.Settings.EditorViewType == EditorViewType.Minimal)
                {
                    if (Port is FilterInstanceOutput output && output.OutputType is ExpressionOutput)
                    {
                        //there are no inputs, because if there are inputs they are hidden by layout problems
                        if (!ParentContainer.Ports.OfType<FilterInstanceInput>().Where(i => !i.IsHidden).Any())
                        {
                            return true;
                        }
                    }
                }
                return base.ShowIssuesInTooltip;
            }
        }

        internal override string FormattedDefaultValue
        {
            get
            {
                Garmetra.Data defaultData = null;
                if (BlockPortType == BlockPortType.MacrofilterRegisterStart)
                {
                    defaultData = (Port as RegisterVariantStartPort).Register.DefaultData;
                }

                return FormatGarmetraData(defaultData);
            }
        }

        #region Construction
        /// <summary>
        /// Rewuires <paramref name="port"/> to be <see cref="OutputPort"/>.
        /// </summary>
        /// <param name="port"><see cref="Port"/> to be represented by this <see cref="BlockOutputConnector"/>.</param>
        /// <param name="parentContainer">Container where the <see cref="BlockOutputConnector"/> is to be drawn.</param>
        /// <param name="arraySyncVisualization">Visualization of input arrays synchronization.</param>
        public BlockOutputConnector(Port port, Block parentContainer, ArraySyncGroupVisualization arraySyncVisualization)
            : base(port, parentContainer, parentContainer.View, arraySyncVisualization) {
        }
        #endregion

        protected override IEnumerable<Connection> Connections { get
            {
                // Connections to a port in another macro variant are hidden in this view;
                // connections whose destination has no macro variant are always kept.
                return base.Connections.Where(c => c.DestinationPort.ParentMacroVariant == null ||
                    c.DestinationPort.ParentMacroVariant == ParentContainer.View.MacrofilterVariant);
            } 
        }
        /// <summary>
        /// Gets <see cref="ConnectionLines.ConnectionLine"/>s of the connections
        /// that start from this <see cref="BlockOutputConnector"/>.
        /// </summary>
        public override IEnumerable<WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionLine> ConnectionLines {
            get {
                if (ConnectionLinesBunch != null) {
                    foreach (ConnectionLines.ConnectionLine connectionLine in ConnectionLinesBunch.ConnectionLines)
                        yield return connectionLine;
                }
            }
        }

        /// <summary>
        /// Gets or sets <see cref="ConnectionLinesBunch"/> layouting connections
        /// that start from this <see cref="BlockOutputConnector"/>.
        /// </summary>
        public ConnectionLinesBunch ConnectionLinesBunch {
            get {
                return connectionLinesBunch;
            }
            set {
                connectionLinesBunch = value;
            }
        }

        protected override Color GetForeColor() {
            // Diagnostic output ports are greyed out only while diagnostics-mode execution is off;
            // disabled ports, and ports that cannot start a connection, are greyed out in every
            // case.
            if ((IsDiagnostic || IsExecutedInDiagnosticMode) && !AVSSettings.Instance.Options.ExecutionInDiagnosticsMode ||
                (IsDisabled || !CanInitConnection))
            {
                return Color.DarkGray;
            }
            return base.GetForeColor();
        }
    }
}
