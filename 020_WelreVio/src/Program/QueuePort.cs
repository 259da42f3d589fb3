using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using ZENLEVIO.Common;
using GarmetraList = Garmetra.List;
using TR = ZENLEVIO.Common.Translator;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// Contains information about an global queue
    /// </summary>
    public class QueuePort : GlobalParameterBase, IPortAttributesContainer
    {
        #region Contruction

        /// <summary>
        /// Creates a new queue for the specified <paramref name="parentModule"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="parentModule" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><paramref name="identifier" /> is not a valid identifier.</exception>
        /// <param name="parentModule">Parent module this queue belongs to.</param>
        /// <param name="identifier">Identifier of the queue. Must 
        /// be a valid C/C++ identifier, e.g. a-z, A-Z, 0-9 and _ characters are allowed. However, it cannot start with a number.
        /// Identifier must be unique within entire program.</param>
        /// <param name="maxQueueSize">Maximum queue size.</param>
        /// <param name="dataType"> Type of data that can be hold in queue.</param>
        /// <param name="defaultData">Default value of this queue.</param>
        /// <param name="access">Defines access to queue.</param>
        /// <param name="attributes">List of described attributes</param>
        public QueuePort(ProgramModule parentModule, string identifier, int maxQueueSize, PinDataType dataType, Data defaultData, GlobalParameterAccess access, GarmetraList attributes = null)
            : base(parentModule, identifier)
        {
            if (parentModule == null)
            {
                throw new ArgumentNullException("parentModule");
            }

            string explanation;
            if (!DataHelper.IsValidIdentifier(identifier, out explanation))
            {
                throw new ArgumentException(TR.Tr("'{0}' is not a valid Queue identifier.", identifier) + "\n" + explanation);
            }

            // Only a valid type must be an array; an invalid type such as the unknown type passes
            // here, so an unresolved queue can still be built.
            if (dataType.IsValid && !dataType.IsArray)
            { throw new ArgumentException(TR.Tr("Queue port must be an array type.")); }

            // Out-of-range sizes are clamped into 1..QueueSizeLimit and logged rather than
            // rejected, e.g. -5 becomes 1 and 1500 becomes 1000. A size of 0 is not below zero, so
            // it is kept as it is.
            if (maxQueueSize < 0 || maxQueueSize > QueueSizeLimit)
            {
                int originSize = maxQueueSize;
                maxQueueSize = Math.Min(Math.Max(1, maxQueueSize), QueueSizeLimit);
                Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, TR.Tr("Max Queue Size '{0}' of '{1}' queue is out of valid range <1;{2}> and was truncated to: '{3}'.", originSize, identifier, QueueSizeLimit, maxQueueSize), null);
            }
            // A list default longer than the maximum size is resized to maxQueueSize, so the
            // default never holds more items than the queue may.
            if (defaultData.TypeKind == Garmetra.TypeKind.LIST && defaultData.asList().Count() > maxQueueSize)
                defaultData.asList().Resize(maxQueueSize);

            this.parentModule = parentModule;
            this.identifier = identifier;
            this.maxQueueSize = maxQueueSize;
            // A queue has no external value of its own; its content lives only in DefaultData.
            base.ExternalValue = null;

            if ((dataType == null) || dataType.IsGeneric)
                throw new ArgumentException(TR.Tr("Invalid type for a global parameter."));

            this.dataType = dataType;

            // An invalid type cannot convert the default, so the default becomes Null instead.
            if (dataType.IsValid)
                this.defaultData = DataHelper.ToNilableDataOfType(defaultData, dataType);
            else
                this.defaultData = new Null();

            this.access = access;

            // Attribute lists must exist before ReadAttributes fills them.
            InitAttributes();
            if (attributes != null)
                ReadAttributes(attributes);
        }

        /// <summary>
        /// Copy constructor used by CloneDeep. The default is deep-cloned, so edits to the clone's
        /// default never reach the stencil.
        /// </summary>
        protected QueuePort(QueuePort stencil, ProgramModule parentModule)
            : base(stencil, parentModule)
        {
            this.dataType = stencil.dataType;
            this.defaultData = (stencil.defaultData != null) ? stencil.defaultData.CloneDepth() : null;
            this.access = stencil.access;
            this.maxQueueSize = stencil.maxQueueSize;

            InitAttributes();
            CopyAttributesFrom(stencil);
        }

        #endregion

        /// <summary>
        /// Name of GARMETRA type of queue.
        /// </summary>
        public const string GarmetraTypeNameString = "Queue";

        /// <summary>
        /// Maximum allowed queue size
        /// </summary>
        public const int QueueSizeLimit = 1000;

        /// <summary>
        /// Returns maximum queue size
        /// </summary>
        public int MaxQueueSize { get { return maxQueueSize; } }
        protected int maxQueueSize;

        private PinDataType dataType;
        private Data defaultData;
        private GlobalParameterAccess access;

        #region Port interface

        /// <summary>
        /// Returns name of port
        /// </summary>
        public override string Identifier
        {
            get { return identifier; }
        }

        public System.Collections.Generic.List<PortChildrenData> ChildrenAttributes { get; set; }

        /// <summary>
        /// Gets default value of the port
        /// </summary>
        public override Data DefaultData
        {
            get { return defaultData; }
        }

        /// <summary>
        /// Gets access to global parameter
        /// </summary>
        public override GlobalParameterAccess Access
        {
            get { return access; }
        }
        #endregion

        #region Port Presentation Interface

        /// <summary>
        /// Returns simple presentation description of port, used e.g. as header of the tooltip.
        /// </summary>
        /// <remarks>The owner of the tooltip control is responsible for translation.</remarks>
        public override string TooltipTitle
        {
            get { return TR.Tr(GarmetraTypeNameString); }
        }

        /// <summary>
        /// Gets <see cref="PortPropertyName"/> of port object
        /// </summary>
        public override PortPropertyName Property
        {
            get { return PortPropertyName.Empty; }
        }

        /// <summary>
        /// Gets brief name of port object (e.g. for template-populated descriptions)
        /// </summary>
        public override string Name
        {
            get { return Identifier; }
        }

        /// <summary>
        /// Gets standard location description of port for templates
        /// </summary>
        public override string ShortLocationDescription
        {
            get { return string.Format(Name); }
        }

        /// <summary>
        /// Gets full location description (path up to root) without type prefix
        /// </summary>
        public override string FullLocationDescription
        {
            get { return ShortLocationDescription; }
        }

        /// <summary>
        /// Parent fo description
        /// </summary>
        public override IDescribedItem ParentDescription
        {
            get { return ParentProgram; }
        }

        /// <summary>
        /// Type of item that is beeing appended automatically at the end of description
        /// </summary>
        public override string ItemType
        {
            get { return TR.Tr("Queue port"); }
        }

        /// <summary>
        /// Description of item, that is beeing appended to type automatically at the end of description
        /// </summary>
        public override string Tip
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets currently visible variant in macrofilter.
        /// Null if port belongs to program.
        /// </summary>
        public override MacrofilterVariant ParentMacroVariant
        {
            get { return null; }
        }
        /// <summary>
        /// Gets parent macrofilter of macrovariant of the port.
        /// Null if port belongs to program not macro.
        /// </summary>
        public override Macrofilter ParentMacro
        {
            get { return null; }
        }
        /// <summary>
        /// Null if port belongs to macro not program.
        /// </summary>
        public override ProgramModel ParentProgram
        {
            get
            {
                return ParentModule.ParentProgram;
            }
        }
        #endregion

        #region Port implementation

        public override PinDataType DataType
        {
            get { return dataType; }
        }
        public PinDataType ItemsType
        {
            get
            {
                if (!DataType.IsValid) return PinDataType.UnknownType;
                return DataType.StripArrayLevels(1);
            }
        }

        #endregion

        /// <summary>
        /// Reads attributes from garmetra list
        /// </summary>
        public void ReadAttributes(GarmetraList attributes)
        {
            PortAttributesContainer.ReadAttributes(this, Name, attributes);
        }

        /// <summary>
        /// Parses attribute
        /// </summary>
        public void ParseAttribute(Attribute attribute)
        {
            PortAttributesContainer.ParseAttribute(this, attribute);
        }

        /// <summary>
        /// Writes attributes to list
        /// </summary>
        public void WriteAttributes(GarmetraList attributes)
        {
            PortAttributesContainer.WriteAttributes(this, Name, attributes);
        }

        /// <summary>
        /// Copies all attributes from another container
        /// </summary>
        public void CopyAttributesFrom(IPortAttributesContainer container)
        {
            PortAttributesContainer.CopyAttributesFrom(this, container);
        }

        /// <summary>
        /// Returns true if <paramref name="identifier"/> identifier exists in port attributes
        /// </summary>
        public bool ContainsIdentifier(string identifier)
        {
            return PortAttributesContainer.ContainsIdentifier(this, identifier);
        }
        public string BackgroundImage { get; set; }
        public string CoordinateSystem { get; set; }
        public Attribute PluginConfig { get; set; }

        /// <summary>
        /// Refreshes lists of attributes for all known types.
        /// </summary>
        public void InitAttributes()
        {
            PortAttributesContainer.InitAttributes(this);
        }

        /// <summary>
        /// Checks if can safely call ConnectTo on input and if so, returns true and output parameter with errorMessage = null. Otherwise returns false with detailed error message.
        /// </summary>
        protected override bool CheckConnectionWith(InputPort input, out string errorMessage)
        {
            // A queue never takes direct connections; blocks reach it through QueueAccessRepoItem
            // instead.
            errorMessage = "Connection not allowed";
            return false;
        }

        public override PortStreamRef LockDataStream(int instanceId, int timeout = 0)
        {
            return PortStreamRef.Empty;
        }

        protected override void OnBeforePortRemoved()
        {
            base.OnBeforePortRemoved();
            ChangeService.OnBeforeQueueRemoved(this);
        }

        #region Serialization and/or deep clone

        internal override Garmetra.Struct ToGarmetra()
        {
            // Layout: MaxSize beside a Value struct that holds the base parameter data. Attributes
            // are written into Value's own Attributes list, which is where
            // DeserializeFromClipboard reads them back.
            Garmetra.Struct queueStruct = new Garmetra.Struct(Garmetra.Type.Env.GetType(GarmetraTypeNameString));
            queueStruct["MaxSize"].asInt().Value = MaxQueueSize;
            queueStruct["Value"] = base.ToGarmetra();
            GarmetraList attributes = queueStruct["Value"].asStruct()["Attributes"].asList();
            WriteAttributes(attributes);
            return queueStruct;
        }

        public override IUndoPortLocator CreatePortLocator()
        {
            return new UndoGlobalPortLocator(this);
        }

        public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
        {
            if (clonedParentModule == null)
                throw new NullReferenceException("Parent module can't be null");

            return new QueuePort(this, clonedParentModule);
        }

        /// <summary>
        /// Rebuilds a queue from ToGarmetra output. On a name clash the queue gets a new unique name,
        /// and the result is always added to the module's program.
        /// </summary>
        public static QueuePort DeserializeFromClipboard(Garmetra.Struct queueStruct, ProgramModule module)
        {
            // deserialize garmetra
            int queueSize = queueStruct["MaxSize"].asInt().Value;
            Garmetra.Struct attributesHolder = queueStruct["Value"].asStruct();
            // Any access text other than "public" is read as private.
            GlobalParameterAccess portAccess = (attributesHolder["Access"].asString().ToString().Equals("public")) ?
                GlobalParameterAccess.Public :
                GlobalParameterAccess.Private;
            Garmetra.Struct portStructure = attributesHolder.asStruct()["Port"].asStruct();
            string portType = portStructure["Type"].asString().Value;
            PinDataType portDataType = new PinDataType(portType);
            string oldName = portStructure["Name"].asString().Value;
            string newName = oldName;
            // A name is only generated when the copied name is already taken, so a paste into an
            // empty program keeps the original name.
            if (module.ParentProgram.FindExternal(oldName) != null)
            {
                newName = module.ParentProgram.GetNewUniqueGlobalParameterName(true, oldName);
            }

            QueuePort port = new QueuePort(module,
                newName,
                queueSize,
                portDataType,
                Garmetra.Type.CreateDataFromRValue(portType, portStructure["Default"].asStruct()),
                portAccess);

            // attribute deserialization
            GarmetraList attributes = attributesHolder["Attributes"].asList();
            // Attribute names are rewritten by plain substring replacement, so every occurrence of
            // the old name inside an attribute name changes, not just a prefix. Example: old "Q",
            // new "Q1" turns "QA" into "Q1A".
            for (int index = 0; index < attributes.Count; index++)
            {
                string attributeName = attributes[index].asStruct()[1].asString().Value;
                attributes[index].asStruct()[1].asString().Value = attributeName.Replace(oldName, newName);
            }
            port.ReadAttributes(attributes);
            // Runs after ReadAttributes, because pasted attribute names may clash with ones
            // already in the program.
            PortAttributesContainer.RecreateUniqueNames(port);

            module.ParentProgram.AddQueue(port);
            return port;
        }

        #endregion

        internal void InternalSetModule(ProgramModule newModule)
        {
            parentModule = newModule;
        }

        /// <summary>
        /// Sets new type of global parameter. Should be used in templates only.
        /// In IDE there is dedicated command.
        /// </summary>
        public void SetDataType(PinDataType newDataType)
        {
            // Keeps as much of the old default as TryAssignFrom can move into the new type. An
            // invalid new type leaves the default null, and SetProperties then refuses that type.
            Data newDefaultData = null;
            if (newDataType.IsValid)
            {
                newDefaultData = newDataType.ToGarmetraType().NewData();
                newDefaultData.TryAssignFrom(defaultData);
            }
            SetProperties(identifier, parentModule, access, newDataType, newDefaultData, MaxQueueSize);
        }

        /// <summary>
        /// Rebuilds the default as fresh data of the current type, carrying over whatever
        /// TryAssignFrom accepts. It is skipped when the type is null, generic or invalid.
        /// </summary>
        internal void RefreshDefaultDataType()
        {
            if ((dataType != null) && !dataType.IsGeneric && dataType.IsValid)
            {
                var data = defaultData;
                defaultData = dataType.ToGarmetraType().NewData();
                defaultData.TryAssignFrom(data);
            }
        }

        ///<summary>
        /// Prozesses setting the parent module of the queue. Note that this will fail if it would result in moving the queue out of scope on one of the dependant macrofilters.
        /// Dependency should be checked using <see cref="GetDependentsAfterModuleAccessChange"/>.
        /// Warning: when setting higher level parent recursive dependency may cause invivid state.
        /// </summary>
        public void SetModule(ProgramModule module)
        {
            SetProperties(identifier, module, access, dataType, defaultData, MaxQueueSize);
        }

        /// <summary>
        /// Provides dependency information for changing <see cref="Access"/> or <see cref="ParentModule"/>.
        /// It is enough to check depentency if change of program moducle.
        /// </summary>
        public void GetDependentsAfterModuleAccessChange(ProgramModule newParentModule, GlobalParameterAccess newAccess, out List<Macrofilter> dependingMacros)
        {
            // The list is always created, even when empty. Making the queue public never leaves a
            // macro out of scope, so only private access with a module change can yield entries.
            dependingMacros = new List<Macrofilter>();
            if (newAccess == Access && newParentModule == ParentModule)
            { // nothing changed
                return;
            }
            if (newAccess == GlobalParameterAccess.Public)
            {
                return;
            }

            foreach (var dependantMacro in ParentProgram.AllMacrofilters)
            {
                // Only macros outside the new module can lose sight of a private queue.
                if (dependantMacro.ParentModule != newParentModule) // queue will be left out of scope
                {
                    foreach (var variant in dependantMacro.Variants)
                    {
                        // Each macro is listed at most once, even when several variants or
                        // instances use the queue.
                        if (!dependingMacros.Contains(dependantMacro))
                        { //not yet  
                            foreach (var inst in variant.Instances)
                            {
                                var qAccess = inst.FilterType as QueueAccessRepoItem;
                                if (qAccess != null && qAccess.Queue == this)
                                { // found problem
                                    dependingMacros.Add(dependantMacro);
                                    break; // match
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets properties of queue undo-ably. All parameters must be valid.
        /// </summary>
        public void SetProperties(string name, ProgramModule parentModule, GlobalParameterAccess access, PinDataType dataType, Data defaultData, int maxQueueSize)
        {
            // No-op when nothing differs. A null current default always counts as a change, so the
            // null default left behind by a type change gets filled.
            if (identifier == name && this.dataType == dataType && this.parentModule == parentModule && this.access == access && this.maxQueueSize == maxQueueSize && this.defaultData != null && this.defaultData.Equals(defaultData))
            {
                return; // no change
            }
            string explanation;
            // All validation happens before the transaction starts, so a throw leaves the queue
            // untouched.
            if (identifier != name && !ParentProgram.IsValidGlobalIdentifier(name, out explanation))
            {
                throw new InvalidOperationException("Unable to set new name for queue. " + explanation);
            }
            if ((dataType == null) || !dataType.IsValid || dataType.IsGeneric || !dataType.IsArray)
            {
                throw new ArgumentException("Invalid data type for queue.");
            }
            List<Macrofilter> depedentoffenders;
            GetDependentsAfterModuleAccessChange(parentModule, access, out depedentoffenders);
            if (depedentoffenders.Count > 0) // last validation
            {
                throw new InvalidOperationException("Unable to change queue access or parent module because it would break existing connections to macrofilters.");
            }

            // The new default is converted to the target type up front, so the comparison at the
            // end compares values of the same type.
            Data dataWithType = DataHelper.ToNilableDataOfType(defaultData, dataType);

            ChangeService.BeginTransaction();
            try
            {
                QueueChangeUndoAction undoAction = null;
                if (ChangeService.IsUndoEngineActive)
                {
                    // Created before any field changes, so the undo action can capture the
                    // previous state.
                    undoAction = new QueueChangeUndoAction(this, name);
                }

                if (identifier != name)
                {
                    // Attribute entries keyed by the old identifier, plain or with the macro-input
                    // prefix, are removed from every container in the program before the rename.
                    foreach (var container in PortAttributesContainer.AllContainers(ParentProgram))
                    {
                        if (container.ContainsIdentifier(identifier))
                        {
                            PortAttributesContainer.RemoveIdentifier(container, identifier);
                        }
                        if (container.ContainsIdentifier(PortAttributesContainer.MacroInputPreffix + identifier))
                        {
                            PortAttributesContainer.RemoveIdentifier(container, PortAttributesContainer.MacroInputPreffix + identifier);
                        }
                    }

                    identifier = name;
                    // Connections carry the port name, so they are renamed to stay matched to this
                    // queue.
                    foreach (var c in Connections)
                    {
                        // quite dangerous operation
                        c.Name = name;
                    }
                    ChangeService.OnPortNameChanged(this);
                }

                if (this.dataType != dataType || this.parentModule != parentModule || this.access != access || this.maxQueueSize != maxQueueSize)
                {
                    if (this.dataType != dataType)
                    {
                        // Clearing the default here forces the assignment below, because the old
                        // default belongs to the old type.
                        this.defaultData = null; // will be reset in next code

                        // no matter if moving port out of scope or scope change if resulting in permission error, type will always change
                        PortAttributesContainer.AttributeTypeChanged(this);
                    }
                    this.dataType = dataType;
                    // The module is assigned without a fresh scope check; the dependency check
                    // above is the guard.
                    this.parentModule = parentModule; // will be rechecked in later validation
                    this.access = access;
                    this.maxQueueSize = maxQueueSize;

                    var depedents = new List<Macrofilter>();
                    // Collects each macro that consumes this queue once, so every one refreshes
                    // its instance modes once after the type or scope change.
                    foreach (var c in Connections)
                    {
                        if (c.DestinationPort.ParentMacroVariant != null)
                        { // only consumers can be macros, so we can avoid direction checking
                            if (!depedents.Contains(c.DestinationPort.ParentMacro))
                                depedents.Add(c.DestinationPort.ParentMacro);
                        }
                    }

                    foreach (var m in depedents)
                    {
                        if (!m.IsModeAutomationSuspended)
                        {
                            m.RefreshInstanceModes(); // invalidate types or set them valid
                        }
                    }
                }

                // Replaces the default only when it actually differs, which also covers a default
                // cleared by a type change.
                if (this.defaultData == null || !dataWithType.Equals(this.defaultData))
                    this.defaultData = dataWithType;

                ParentProgram.NotifyChangeOfQueue(this);

                // The undo action is registered only after all changes succeed; a throw in between
                // records nothing.
                if (undoAction != null && ChangeService.IsUndoEngineActive)
                {
                    ChangeService.UndoEngine.AddUndoAction(undoAction);
                }
            }
            finally
            {
                // Always closes the transaction opened above, even when a step throws.
                ChangeService.EndTransaction();
            }
        }
    }
}
