using AVSSettings = WelreVio.DRAMEVANSettings;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using System.Collections.Generic;
using System.Drawing;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor {

    /// <summary>
    /// Helper class representing libek-portu/a port-block from perspective of concrete end of a connection
    /// identified as input.
    /// </summary>
    internal class BlockInputConnector : BlockPortConnector, IInputConnector  {

        private ConnectionLines.ConnectionLine connectionLine;

        public override IEnumerable<WelreVio.Controls.ProgramEditor.ConnectionLines.ConnectionLine> ConnectionLines {
            get {
                if (connectionLine != null)
                    yield return connectionLine;
            }
        }
        internal override bool ShowsDefaultValue {
            get
            {
                // Each branch applies only to an unconnected port, except for a standard-structure
                // macro output that has no default source input. The final check below still
                // requires a Secondary connector type and a port that is not expanded.
                bool isDefault = 
                    (BlockPortType == BlockPortType.InstanceInput && !IsConnected) ||
                    (BlockPortType == BlockPortType.MacrofilterRegisterEnd && !IsConnected) ||
                    (BlockPortType == BlockPortType.MacrofilterEndProperty && !IsConnected) ||
                    (BlockPortType == BlockPortType.MacrofilterOutput && (!IsConnected || Port.ParentMacro.Structure == MacroStructure.Step &&
                    (Port as MacrofilterVariantOutput).Parent.DefaultSourceInput == null));

                // Expanded inputs never show their default value.
                return isDefault && ConnectorType == PortConnectorType.Secondary && !IsExpanded;
            }
        }

        internal override string FormattedDefaultValue
        {
            get
            {
                Garmetra.Data defaultData = null;
                switch (Port)
                {
                    case FilterInstanceInput input:
                        defaultData = input.DefaultData;
                        break;
                    case RegisterVariantEndPort output:
                        // Hidden or expanded register end ports show no value, and FormatGarmetraData
                        // then returns an empty string.
                        if (output != null && !output.IsHidden && !output.IsExpanded)
                            defaultData = output.DefaultData;
                        break;
                    case MacrofilterVariantOutput output:
                        if (!output.IsExpanded)
                            defaultData = IsConnected ? output.Parent.DefaultData : output.DefaultData;
                        break;
                    case MacrofilterVariantEndPortProperty op:
                        defaultData = op.DefaultData;
                        break;
                }

                return FormatGarmetraData(defaultData);
            }
        }

        public override bool CanInitConnection
        {
            get
            {
                // Expanded typed inputs cannot start a connection, and GetForeColor greys them out
                // for that reason.
                return Port is GarmetraTypedInput input ? (!input.IsExpanded) : true;
            }
        }

        internal override bool IsExecutedInDiagnosticMode
        {
            get
            {
                if (Port is FilterInstanceInput input)
                {
                    ConnectionMode mode = input.ParentFilter.InstanceMode;
                    // Both checks need a valid instance mode; an invalid mode counts as neither
                    // diagnostic nor disabled.
                    return mode.IsValid && mode.IsDiagnostic;
                }
                return false;
            }
        }

        internal override bool IsDisabled
        {
            get
            {
                if (Port is FilterInstanceInput input)
                {
                    ConnectionMode mode = input.ParentFilter.InstanceMode;
                    return mode.IsValid && mode.IsDisabled;
                }
                return false;
            }
        }

        private bool IsExpanded
        {
            get
            {
                if (Port is GarmetraTypedInput input)
                    return input.IsExpanded;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="ConnectionLine"/> that connects this <see cref="BlockInputConnector"/> with
        /// a target link.
        /// </summary>
        public ConnectionLine ConnectionLine {
            get {
                return connectionLine;
            }
            set {
                connectionLine = value;
            }
        }

        /// <summary>
        /// Creates input knotpoint in the view of 
        /// <paramref name="parentContainer"/>
        /// </summary>
        /// <param name="port">PortConnectorType to represent.</param>
        /// <param name="parentContainer">Context <see cref="IBlock"/> to create representation
        /// within.</param>
        ///<param name="arraySyncVisualization">Visualization of input arrays synchronization.</param>
        public BlockInputConnector(Port port, Block parentContainer, ArraySyncGroupVisualization arraySyncVisualization)
            : base(port, parentContainer, parentContainer.View, arraySyncVisualization) {
        }

        #region Construction
        /// <summary>
        /// Creates input knotpoint in the view of 
        /// <paramref name="parentContainer"/>
        /// </summary>
        /// <param name="port">PortConnectorType to represent.</param>
        /// <param name="parentContainer">Context <see cref="IBlock"/> to create representation
        /// within.</param>
        public BlockInputConnector(Port port, Block parentContainer) 
            : this(port, parentContainer, null){
        }
        #endregion

        protected override Color GetForeColor() {
            // Operator precedence: the diagnostic test applies only while diagnostics-mode
            // execution is off. Disabled ports, and ports that cannot start a connection, are
            // greyed out in every case.
            if (!AVSSettings.Instance.Options.ExecutionInDiagnosticsMode && (IsExecutedInDiagnosticMode || Port.IsDiagnostic) ||
                (IsDisabled || !CanInitConnection))
            {
                return Color.DarkGray;
            }
            // Hidden typed inputs get their own darker grey, unless the DarkGray rule above
            // already applied.
            if (Port is GarmetraTypedInput input && input.IsHidden)
            {
                return Color.DimGray;
            }
            return base.GetForeColor();
        }
    }
}
