/*
 * Models one variant's copy of a macrofilter output: a typed input that belongs to a single
 * MacrofilterVariant and takes its name, type, tip and validity from the shared VariantableEndPort
 * parent. Incoming connections are checked by CheckConnectionWith. OnConnectionAdded and
 * RefreshConnectionMode both call it to set connectionMode, or else mark the connection broken.
 * Changes at the source trigger a refresh unless the macro suspends mode automation. For
 * execution, PrepareForExecution finds this port's index by name in the variant's executor outputs
 * block, and LockDataStream resolves and caches the executor type on first use.
 * UndoVariantEndPortLocator finds the port again from its variant and name.
 */
using System.Linq;
using Garmetra;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// Represents a port that is a part of a macrofilter variant and feeds
    /// data to the parent macrofilter's output port.
    /// </summary>
    public abstract class VariantEndPort : GarmetraTypedInput, IPortAttributesContainer
    {
        /// <summary>
        /// Whether the port is split into per-property sub-ports. The IsExpanded setter disconnects
        /// the port when it turns this on, and VariantProperties returns items only while it is
        /// true.
        /// </summary>
        private bool isExpanded;
        private VariantableEndPort parent;
        private MacrofilterVariant parentMacroVariant;

        /// <summary>
        /// Position of this port in the variant's executor outputs block. A value of -1 means
        /// unresolved, and LockDataStream then returns PortStreamRef.Empty. PrepareForExecution
        /// sets it and ResetExecutionState clears it.
        /// </summary>
        private int executorPortIndex = -1;
        /// <summary>
        /// Executor-side type, cached by the first successful LockDataStream after
        /// PrepareForExecution. Null makes the next lock resolve it again.
        /// </summary>
        private Garmetra.Type executorPortType;

        public bool HasConstValueMapped { get; set; }

        public override IGarmetraInputsContainer ParentContainer
        {
            get
            {
                // The owning variant serves as the container of this input.
                return this.ParentMacroVariant;
            }
        }

        public override MacrofilterVariant ParentMacroVariant
        {
            get
            {
                return parentMacroVariant;
            }
        }

        public override MacrofilterVariantSection ParentMacroSection
        {
            get
            {
                // End ports are owned by a variant directly, never by a section.
                return null;
            }
        }
        
        public override Macrofilter ParentMacro
        {
            get
            {
                return parentMacroVariant.ParentMacro;
            }
        }
        
        public override ProgramModule ParentModule
        {
            get
            {
                return parentMacroVariant.ParentModule;
            }
        }

        public override ProgramModel ParentProgram
        {
            get
            {
                return parentMacroVariant.ParentProgram;
            }
        }

        public VariantableEndPort Parent
        {
            get
            {
                return parent;
            }
        }

        public override string Name
        {
            get
            {
                return parent.Name;
            }
        }

        public override PortPropertyName Property
        {
            get
            {
                // A whole port, not one property of an expanded port, so the property name is
                // empty.
                return PortPropertyName.Empty;
            }
        }

        public override IDescribedItem ParentDescription
        {
            get
            {
                return parent.ParentDescription;
            }
        }

        public override string Tip
        {
            get
            {
                return parent.Tip;
            }
        }

        public override PinDataType DataType
        {
            get
            {
                return parent.DataType;
            }
        }
      
        public override bool IsValid
        {
            get
            {
                return parent.IsValid;
            }
        }
        
        public override string ShortLocationDescription
        {
            get
            {
                return Parent.ShortLocationDescription;
            }
        }

        public override string FullLocationDescription
        {
            get
            {              
                // Only VariantStep macros add the variant label. For example, parent description
                // "M.Out" and label "A" give "M.Out[A]"; any other structure returns "M.Out".
                if (ParentMacro.Structure != MacroStructure.VariantStep)
                {
                    return Parent.FullLocationDescription;
                }
                else
                {
                    return string.Format("{0}[{1}]",
                        Parent.FullLocationDescription, ParentMacroVariant.Label);
                }
            }
        }

        public override string ItemType
        {
            get
            {
                return Translator.Tr("Macrofilter variant end port");
            }
        }
        
        public override bool IsInternal
        {
            // Always false, and the setter discards any value assigned.
            get { return false; }
            set { }
        }
        
        public override bool IsExpanded
        {
            get { return isExpanded; }

            internal set
            {
                // Returns before any transaction is opened, so an unchanged value records nothing.
                if (isExpanded == value)
                    return;

                // Expanding is silently refused when the parent reports it is not expandable.
                // Collapsing is not restricted.
                if (value && !Parent.IsExpandable)
                    return;

                // Transaction added to handle wasIssueFixed flag during undo action (change of isExpand
                // property, and resulting change of flag) will result in restoring previous RemoveExecutionLockAction,
                // which is erased after undo operation (flag change). Not adding transaction resulted in 
                // "IsUndoActionValid = true && CurrentAction == null (flag)" which caused crash.
                ChangeService.BeginTransaction();
                try
                {
                    //if the port is expanded it can't be connected
                    if (value)
                    {
                        Disconnect();
                    }

                    isExpanded = value;
                }
                finally
                {
                    // The finally block closes the transaction even if Disconnect throws, so
                    // BeginTransaction and EndTransaction stay paired.
                    ChangeService.EndTransaction();
                }
            }
        }

        /// <summary>
        /// Returns the dynamic collection of port properties propagated
        /// through the macrofilter variant, if this port is expanded.
        /// </summary>
        public System.Collections.Generic.List<MacrofilterVariantEndPortProperty >VariantProperties
        {
            get
            {
                // A new list is built on every call and is empty while collapsed. Otherwise it
                // holds, for each parent property, the sub-port that belongs to this port's
                // variant, in the parent's property order.
                var variantProperties = new System.Collections.Generic.List<MacrofilterVariantEndPortProperty>();
                if (IsExpanded)
                {           
                    foreach (var portProperty in Parent.PortProperties)
                    {
                        MacrofilterVariantEndPortProperty macroVariantProperty =
                            (MacrofilterVariantEndPortProperty)portProperty.GetVariantPort(ParentMacroVariant);
                        variantProperties.Add(macroVariantProperty);
                    }
                }

                return variantProperties;
            }
        }

        /// <summary>
        /// Both arguments are checked after the base constructor has run; a null for either throws
        /// ArgumentException. Attributes are initialized only once parent and variant are stored.
        /// </summary>
        internal VariantEndPort(VariantableEndPort parent,
            MacrofilterVariant parentMacroVariant) : base(parent, null)
        {
            if (parent == null)
                throw new System.ArgumentException("Parent port must not be null.");
            if (parentMacroVariant == null)
                throw new System.ArgumentException(
                    "VariantMacrofilterInput's Parent Variant cannot be null.");
            this.parent = parent;
            this.parentMacroVariant = parentMacroVariant;
            this.InitAttributes();
        }

        /// <summary>
        /// Clone constructor. It binds the copy to the new parent and to the variant with the same
        /// label in that parent's macro, which may belong to another model.
        /// </summary>
        protected VariantEndPort(VariantEndPort stencil,
            VariantableEndPort parent) : base (stencil)
        {
            this.parent = parent;
            isExpanded = stencil.isExpanded;

            // Variants are matched only by Label. If the target macro has no variant with the
            // stencil's label, an exception is thrown.
            var variant = parent.ParentMacro.Variants.FirstOrDefault(var => var.Label == stencil.parentMacroVariant.Label);

            if (variant == null)
            {
                throw new System.Exception($"Variant '{stencil.parentMacroVariant.Label}' couldn't be found during cloning variant end port");
            }

            // Rejects a parent and a variant that belong to different program models.
            if (parent.ParentMacro.ParentProgram != variant.ParentProgram)
            {
                throw new System.ArgumentException(
                    "Parent port and variant must be from the same model!");
            }
            
            this.parentMacroVariant = variant;
            // Only a stencil whose pinType is a VariantableEndPort can be cloned. The copy's
            // pinType then points at the new parent, not at the stencil's.
            if (stencil.pinType is VariantableEndPort)
            {
                this.pinType = parent;
            }
            else
                throw new System.NotSupportedException();
                
            this.InitAttributes();
            // Default attributes are set first, then overwritten with the stencil's values.
            this.CopyAttributesFrom(stencil);
        }

        /// <summary>
        /// Runs its checks in this order: cross-variant link, diagnostic source, source in
        /// diagnostic mode, disabled source, type compatibility, array execution. The first failing
        /// check sets errorMessage and returns false; if all pass, the message is empty.
        /// </summary>
        protected override bool CheckConnectionWith(OutputPort output, 
            PinDataType outputDataType, PinDataType inputDataType, out string errorMessage)
        {
            // The VariantStartPort test must come first, because that type's ParentMacroVariant
            // throws NotSupportedException and the && stops it from being read. Start ports and
            // outputs without a variant skip the check; any other output must belong to this
            // port's variant.
            if (!(output is VariantStartPort) && 
                output.ParentMacroVariant != null)
                if (output.ParentMacroVariant != ParentMacroVariant)
                {
                    errorMessage = Translator.Tr("Invalid cross macro connection.");
                    return false;
                }
            // A diagnostic source is accepted only if this port is itself diagnostic.
            if (output.IsDiagnostic && !IsDiagnostic)
            {
                errorMessage = Translator.Tr("Diagnostic outputs cannot be connected to the non-diagnostic " +
                                             "outputs of macrofilters.");
                return false;
            }
            if (output.IsParentInDiagnosticMode && !IsDiagnostic)
            {
                errorMessage = Translator.Tr("Outputs of filters executed in diagnostic mode cannot be connected to the non-diagnostic " +
                                             "outputs of macrofilters.");
                return false;
            }
            if (output.IsParentDisabled)
            {
                errorMessage = Translator.Tr("Outputs of disabled filters cannot be connected to outputs of macrofilters.");
                return false;
            }

            ConnectionMode connectionMode = ParentMacroVariant.ParentProgram.ConnectionAnalyser.GetConnectionMode(
                outputDataType, inputDataType);
            
            if (!connectionMode.IsValid)
            {
                errorMessage = ParentMacroVariant.ParentProgram.ConnectionAnalyser.GetConnectionErrorMessage(
                    outputDataType, inputDataType);
                return false;
            }

            // A valid mode is still rejected if it needs array execution, so macrofilter outputs
            // only take non-array modes.
            if (connectionMode.IsAnyArray)
            {
                errorMessage = Translator.Tr("Cannot use array execution at macrofilter output.");
                return false;
            }
            
            errorMessage = string.Empty;
            return true;
        }

        public override void OnDefaultDataChanged()
        {
            ChangeService.OnVariantEndPortDefaultDataChanged(this);
        }

        /// <summary>
        /// After base handling, computes connectionMode for the new source. On an invalid type
        /// pairing or a failed CheckConnectionWith, it resets the mode to Normal and marks the
        /// connection broken instead of removing it.
        /// </summary>
        protected override void OnConnectionAdded(Connection con)
        {
            base.OnConnectionAdded(con);
            connectionMode = ParentProgram.ConnectionAnalyser.GetConnectionMode(
                Connection.SourcePort.DataType, DataType);
            if (!connectionMode.IsValid)
            {
                connectionMode = ConnectionMode.Normal;
                con.SetBroken(true,
                    ParentProgram.ConnectionAnalyser.GetConnectionErrorMessage(
                        Connection.SourcePort.DataType, DataType));
                return;
            }

            string errorMessage;
            if (!CheckConnectionWith(con.SourcePort, con.SourcePort.DataType, DataType, out errorMessage))
            {
                connectionMode = ConnectionMode.Normal;
                con.SetBroken(true, errorMessage);
                return;
            }
            
            //validate diagnostic port mode
            if (Connection.SourcePort.IsDiagnostic || 
                Connection.SourcePort.IsParentInDiagnosticMode)
            {
                // A diagnostic source keeps the computed mode and also gets the Diagnostic flag.
                connectionMode.SetFlags(ConnectionMode.ModeFlags.Diagnostic);
            }
        }

        protected override void OnConnectionRemoved(Connection con)
        {
            // Clean up connected FIO port's prepended file identifier when 
            // connection is removed
            FilterInstanceOutput connectedInstanceOutput = con.SourcePort as FilterInstanceOutput;
            if (connectedInstanceOutput != null)
            {
                // Clears the identifier on a filter output source. It is restored only if that
                // output still has other connections.
                connectedInstanceOutput.SetIdentifier(string.Empty);

                // Restore prepended FIO identifier if the port is still connected to output
                // (sets default one if user erased the prepended identifier himself on the way)
                if (connectedInstanceOutput.IsConnected)
                {
                    connectedInstanceOutput.EnsureHasIdentifier();
                }
            }

            // With the connection gone, the mode goes back to Normal.
            connectionMode = ConnectionMode.Normal;
        }

        protected override void OnConnectedSourceChanged()
        {
            // These three handlers recompute the mode unless the macro has mode automation
            // suspended.
            if (!ParentMacro.IsModeAutomationSuspended)
            {
                RefreshConnectionMode();
            }
        }

        protected override void OnConnectedSourceDiagnosticModeChanged()
        {
            if (!ParentMacro.IsModeAutomationSuspended)
            {
                RefreshConnectionMode();
            }
        }

        protected override void OnConnectedSourceDisablingModeChanged()
        {
            if (!ParentMacro.IsModeAutomationSuspended)
            {
                RefreshConnectionMode();
            }
        }

        protected override void OnBeforePortRemoved()
        {
            // A disconnected port holds its own default value. When the undo engine is active, an
            // InputConstValueLostUndoAction is recorded for it before removal. Connected ports
            // skip this.
            if (!IsConnected && ChangeService.IsUndoEngineActive)
            {
                ChangeService.UndoEngine.AddUndoAction(new InputConstValueLostUndoAction(this));
            }

            base.OnBeforePortRemoved();
        }

        /// <summary>
        /// Follows the same steps as OnConnectionAdded, with an extra CanConnectWith check from the
        /// source side first. An unconnected port, and every failure path, leaves connectionMode at
        /// Normal.
        /// </summary>
        internal void RefreshConnectionMode()
        {
            if (! IsConnected)
            {
                connectionMode = ConnectionMode.Normal;
                return;
            }
            
            OutputPort outputPort = Connection.SourcePort;

            string errorMessage;
            if (!outputPort.CanConnectWith(this, out errorMessage))
            {
                Connection.SetBroken(true, errorMessage);
                connectionMode = ConnectionMode.Normal;
                return;
            }
            
            connectionMode = ParentMacroVariant.ParentProgram.ConnectionAnalyser.GetConnectionMode(
                outputPort.DataType, DataType);
            if (!connectionMode.IsValid)
            {
                connectionMode = ConnectionMode.Normal;
                Connection.SetBroken(true,
                    ParentProgram.ConnectionAnalyser.GetConnectionErrorMessage(
                        Connection.SourcePort.DataType, DataType));
                return;
            }

            if (!CheckConnectionWith(outputPort, outputPort.DataType, DataType, out errorMessage))
            {
                connectionMode = ConnectionMode.Normal;
                Connection.SetBroken(true, errorMessage);
                return;
            }

            //validate diagnostic port mode
            if (Connection.SourcePort.IsDiagnostic ||
                Connection.SourcePort.IsParentInDiagnosticMode)
            {
                connectionMode.SetFlags(ConnectionMode.ModeFlags.Diagnostic);
            }

            // A broken mark is cleared only after every check has passed, so a connection broken
            // earlier recovers once its source becomes compatible.
            if (Connection.IsBroken)
                Connection.SetBroken(false, "");
        }

        /// <summary>
        /// Set the port type.
        /// Used by undo-redo to unmap default Data objects wrappers.
        /// </summary>
        internal void SetType(PinDataType dataType)
        {
            // An unchanged type is a no-op, so the default value is kept.
            if (this.dataType == dataType)
                return;

            // Cached executor index and type refer to the old type, so they are dropped.
            ResetExecutionState();

            this.dataType = dataType;
            if (dataType.IsValid)
            {
                if (!dataType.IsGeneric)
                {
                    // Makes a fresh value of the new concrete type and tries to copy the old
                    // default into it. The fresh value is used whatever TryAssignFrom returns.
                    // Generic or invalid types get Null instead.
                    Data data = dataType.ToGarmetraType().NewData();
                    data.TryAssignFrom(defaultData);
                    defaultData = data;
                }

                else
                    defaultData = new Garmetra.Null();
            }
            else
                defaultData = new Garmetra.Null();

            // The last non-nil default is overwritten too, even when the new default is Null.
            this.lastNonNilDefaultData = this.defaultData;

            // A global parameter feeding this port is told about the new type.
            if (IsConnected && Connection.SourcePort is GlobalParameterBase)
            {
                GlobalParameterBase sourceGlobalParameter = (GlobalParameterBase)Connection.SourcePort;
                sourceGlobalParameter.OnConnectedInputPortDataTypeChanged(this);
            }

            if (! ParentMacro.IsModeAutomationSuspended)
            {
                RefreshConnectionMode();
            }

            // The change notification is sent last, after the default data and connection mode are
            // updated.
            ChangeService.OnPortTypeChanged(this);
        }

        public override IUndoPortLocator CreatePortLocator()
        {
            return new UndoVariantEndPortLocator(this);
        }

        public override PortStreamRef LockDataStream(int instanceId, int timeout)
        {
            // Returns an empty ref when the variant has no executor block or PrepareForExecution
            // found no index for this port.
            System.IntPtr executorOutputsPtr = ParentMacroVariant.ExecutorOutputsBlockPtr;

            if (executorOutputsPtr == System.IntPtr.Zero || executorPortIndex < 0)
                return PortStreamRef.Empty;

            if (executorPortType == null)
            {
                // Resolve executor port resulting type
                string resultingType = Executor.GetInputResultingType(executorOutputsPtr, executorPortIndex);

                // An empty resulting type returns an empty ref without caching anything, so the
                // next call tries again.
                if (string.IsNullOrEmpty(resultingType))
                    return PortStreamRef.Empty;

                PinDataType pinDataType = new PinDataType(resultingType);
                executorPortType = pinDataType.ToGarmetraType();
            }

            return Executor.LockInputStream(executorOutputsPtr, executorPortIndex, instanceId, executorPortType, timeout);
        }

        /// <summary>
        /// Must run before LockDataStream. It looks up this port's index by Name in the variant's
        /// executor outputs block. A missing block or a negative index clears all state; otherwise
        /// only the cached type is cleared, so the next lock resolves it against the current block.
        /// </summary>
        internal void PrepareForExecution()
        {
            System.IntPtr execOutsPtr = ParentMacroVariant.ExecutorOutputsBlockPtr;

            if (execOutsPtr == System.IntPtr.Zero)
            {
                ResetExecutionState();
                return;
            }

            executorPortIndex = Executor.GetInstanceInputIndex(execOutsPtr, Name);

            if (executorPortIndex < 0)
            {
                ResetExecutionState();
                return;
            }

            executorPortType = null;
        }

        internal void ResetExecutionState()
        {
            executorPortIndex = -1;
            executorPortType = null;
        }

        public string BackgroundImage { get; set; }

        public string CoordinateSystem { get; set; }

        public Attribute PluginConfig { get; set; }

        public System.Collections.Generic.List<PortChildrenData> ChildrenAttributes { get; set; }

        /// <summary>
        /// Every attribute member delegates to PortAttributesContainer. Reading and writing also
        /// pass Name, which comes from the parent port.
        /// </summary>
        public void ReadAttributes(List attributes)
        {
            PortAttributesContainer.ReadAttributes(this, this.Name, attributes);
        }

        public virtual void ParseAttribute(Attribute attribute)
        {
            PortAttributesContainer.ParseAttribute(this, attribute);
        }

        public virtual void WriteAttributes(List attributes)
        {
            PortAttributesContainer.WriteAttributes(this, this.Name, attributes);
        }

        public void CopyAttributesFrom(IPortAttributesContainer container)
        {
            PortAttributesContainer.CopyAttributesFrom(this, container);
        }

        public bool ContainsIdentifier(string identifier)
        {
            return PortAttributesContainer.ContainsIdentifier(this, identifier);
        }

        public void InitAttributes()
        {
            PortAttributesContainer.InitAttributes(this);
        }
    }

    /// <summary>
    /// Undo locator that stores the variant (through the base class) and the port name, and looks
    /// the port up again from them instead of holding the port object.
    /// </summary>
    internal class UndoVariantEndPortLocator : UndoVariantLocator, IUndoPortLocator
    {
        private string portName;

        public UndoVariantEndPortLocator(VariantEndPort port) : base(port.ParentMacroVariant)
        {
            portName = port.Name;
        }

        public Port GetVariantEndPort()
        {
            MacrofilterVariant variant = GetVariant();
            
            // Searches register end ports, then outputs, then end port properties. The first name
            // match wins; if none matches, InvalidOperationException is thrown.
            Port port = variant.RegisterEndPorts.FirstOrDefault(i => i.Name == portName);
            
            if (port == null)
                port = variant.Outputs.FirstOrDefault(i => i.Name == portName);

            if (port == null)
                port = variant.EndPortProperties.FirstOrDefault(i => i.Name == portName);

            if (port == null)
                throw new System.InvalidOperationException(string.Format(
                    "Unable to locate end port \"{0}\" of macrofilter variant \"{1}\".",
                    portName, variant.FullLocationDescription));

            return port;
        }

        public Port GetPort()
        {
            return GetVariantEndPort();
        }

        protected bool Equals(UndoVariantEndPortLocator other)
        {
            // Two locators are equal when the base locators are equal and the port names match.
            return base.Equals(other) && portName == other.portName;
        }

        public override int GetHashCode()
        {
            // Combines the base hash with the name hash, matching Equals, which needs both parts
            // to agree.
            return base.GetHashCode() ^ portName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoVariantEndPortLocator);
        }
    }
}
