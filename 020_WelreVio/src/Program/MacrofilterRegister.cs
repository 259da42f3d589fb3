/*
 * Models one register of a macrofilter: a name kept without its "reg" prefix, a data type shared
 * by all variants, a tip, and a default that is either data or one of the macrofilter's default
 * source inputs. Each register owns one start port and one end port, and the end port holds one
 * variant port per macrofilter variant. ToGarmetra and FromGarmetra write and read the register
 * description, including the source-input default. Edits go through SetProperties, which validates
 * everything first and then changes fields inside a change-service transaction, raising name and
 * type notifications and recording an undo action. Attributes and the data-source label go through
 * PortAttributesContainer.
 */
namespace WelreVio.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TallaRo;
    using Garmetra;
    using ZENLEVIO.Common;
    using GarmetraData = Garmetra.Data;
    using GarmetraList = Garmetra.List;
    using GarmetraStruct = Garmetra.Struct;
    using GarmetraType = Garmetra.Type;
    using GarmetraUnion = Garmetra.Union;

    /// <summary>
    /// Register of the macrofilter
    /// It shares type between variants and keeps track of variant in which it is modified.
    /// </summary>
    public class MacrofilterRegister : IForkablePort, ISiblingFinder<IForkablePort>, ISiblingFinder<MacrofilterRegister>, IPortAttributesContainer, ILabelablePort
    {
        /// <summary>
        /// Type name looked up in the Garmetra type environment when ToGarmetra builds the register
        /// struct.
        /// </summary>
        public const string GarmetraTypeName = "Port";

        /// <summary>
        /// Requires a non-null parent and a non-null, non-generic type; the name is validated as
        /// given, with or without its "reg" prefix.
        /// </summary>
        internal MacrofilterRegister(Macrofilter parent, string name, PinDataType type, string tip, GarmetraData defaultData, VariantableStartPort defaultSourceInput)
        {
            if (ReferenceEquals(type, null) || type.IsGeneric || parent == null)
                throw new ArgumentException();

            ValidateRegisterName(name);

            // The stored core name drops the prefix and Name adds it back, so "regCount" is stored
            // as "Count" and Name still returns "regCount".
            if (name.StartsWith("reg"))
                name = name.Substring(3);
            this.name = name;
            dataType = type;
            this.parent = parent;
            this.tip = tip;
            // dataType and parent are assigned above because SetDefaultSourceInput checks the
            // input against both; with a source input the default data becomes Null.
            if(defaultSourceInput == null)
            {
                this.defaultData = DataHelper.ToNilableDataOfType(defaultData, type);
                this.defaultSourceInput = null;
            }
            else
            {
                SetDefaultSourceInput(defaultSourceInput);
            }

            // The ports are built only after the fields are set, and the end port gets one variant
            // for each variant the parent already has.
            startPort = new RegisterVariantableStartPort(this);
            endPort = new RegisterVariantableEndPort(this);

            startPort.InitPort(parent);
            for (int i = 0; i < parent.Variants.Count; i++)
                endPort.AddVariant(parent.Variants[i]);

            InitAttributes();
        }

        /// <summary>
        /// Copy constructor for CloneDeep: both ports are deep-cloned against this new register,
        /// and the default data is deep-copied.
        /// </summary>
        private MacrofilterRegister(MacrofilterRegister stencil, Macrofilter parentMacrofilter)
        {
            name = stencil.name;
            tip = stencil.tip;
            dataType = stencil.dataType;
            parent = parentMacrofilter;

            startPort = stencil.startPort.CloneDeep(this);
            endPort = stencil.endPort.CloneDeep(this);
            defaultData = ReferenceEquals(stencil.defaultData, null) ? null : stencil.defaultData.CloneDepth();

            if(stencil.defaultSourceInput != null)
            {
                // The source input is found again by name among the cloned macrofilter's inputs,
                // so those inputs must already exist there; if none matches, cloning throws.
                defaultSourceInput = parentMacrofilter.DefaultSourceInputs.FirstOrDefault(inp => inp.Name == stencil.defaultSourceInput.Name);
                if(defaultSourceInput == null)
                {
                    throw new Exception("Default source input not found during cloning " + stencil.Name);
                }
            }

            // The label is copied directly rather than through InternalSetLabel, so no uniqueness
            // check or change notification takes place.
            dataSourceLabel = stencil.dataSourceLabel;

            InitAttributes();
            CopyAttributesFrom(stencil);
        }

        /// <summary>
        /// IsMandatory and ExpandedByDefault are always written as false and empty. The default
        /// goes either as an identifier naming the source input or as data written together with
        /// ExternalValue.
        /// </summary>
        internal GarmetraStruct ToGarmetra()
        {
            GarmetraStruct register = new GarmetraStruct(GarmetraType.Env.GetType(GarmetraTypeName));
            register["Name"].asString().Value = Name;
            register["Type"].asString().Value = DataType.GetFullTypeExpression();
            register["Tip"].asString().Value = Tip;
            register["IsMandatory"].asBool().Value = false;
            register["ExpandedByDefault"].asString().Value = "";
            if(defaultSourceInput != null)
            {
                // A source-input default is written as an identifier; FromGarmetra reads it back
                // through the Identifier literal.
                register["Default"] = DataHelper.WriteIdentifierToRValue(defaultSourceInput.Name);
            }
            else
            {
                register["Default"] = Garmetra.Type.WriteDataToRValue(DefaultData, ExternalValue);
            }
            return register;
        }

        /// <summary>
        /// Reads name, type, tip and the default value's Literal union. An Identifier literal is
        /// resolved against the parent's default source inputs. If the named input has a different
        /// full type, an error is logged and the default falls back to Null.
        /// </summary>
        internal static MacrofilterRegister FromGarmetra(Macrofilter parentMacro, GarmetraStruct registerDesc, bool loadHashes)
        {
            string name = registerDesc["Name"].asString().Value;
            PinDataType type = new PinDataType(registerDesc["Type"].asString().Value);
            string tip = registerDesc["Tip"].asString().Value;
            GarmetraStruct garmetraDefaultValue = registerDesc["Default"].asStruct();
            GarmetraData defaultData = null;
            GarmetraUnion garmetraDefaultValueLiteral = garmetraDefaultValue["Literal"].asUnion();
            VariantableStartPort defaultSourceInput = null;
            if(garmetraDefaultValueLiteral.TypeName == "Identifier")
            {
                // defaulting to source input
                string identifier = garmetraDefaultValueLiteral.Value.asString().Value;
                defaultSourceInput = parentMacro.DefaultSourceInputs.FirstOrDefault(p => p.Name == identifier);
                if (defaultSourceInput != null && !defaultSourceInput.DataType.Equals(type, PinDataType.TypeEquality.FullTypeEquality))
                {
                    Log.Instance.WriteMessage(LogLevel.Error, string.Format("Invalid default source input for register \"{0}\" of macrofilter \"{1}\".", name, parentMacro.Name), null);
                    defaultSourceInput = null;
                    defaultData = new Null();
                }
            }

            // Reached when the literal is not an Identifier, or when it names an input that was
            // not found; the default is then built from the stored value. A failure is logged and
            // replaced by Null, so loading goes on.
            if (ReferenceEquals(defaultData, null) && defaultSourceInput == null)
            {
                try
                {
                    defaultData = DataHelper.CreateDefaultFromRValue(type, garmetraDefaultValue);
                }
                catch (Exception ex)
                {
                    Log.Instance.WriteMessage(LogLevel.Error, string.Format("Unable to load default data for register \"{0}\" of macrofilter \"{1}\". {2}", name, parentMacro.Name, ex.Message), null);
                    defaultData = new Null();
                }    
            }

            // The new name keeps the prefix, so the constructor stores the core name
            // "Register_AutoRenamed" and Name returns "regRegister_AutoRenamed".
            if (name == "reg")
            {
                //Macrofilter: a register called 'reg' causes parsing issues
                name = "regRegister_AutoRenamed";
                Log.Instance.WriteMessage(LogLevel.Warning, string.Format("Macrofilter register 'reg' of macrofilter '{0}' renamed to '{1}'. Please review the connections.", parentMacro.Name, name), null);
            }

            MacrofilterRegister register = new MacrofilterRegister(
                parentMacro,
                name,
                type,
                tip,
                defaultData,
                defaultSourceInput);

            // When loadHashes is set, a Hash field inside a struct literal is kept in
            // ExternalValue, which ToGarmetra passes on when writing the default again.
            if(loadHashes)
            {
                GarmetraData value = garmetraDefaultValueLiteral.Value;
                if(value.TypeKind == Garmetra.TypeKind.STRUCT && value.asStruct().HasField("Hash"))
                {
                    register.ExternalValue = value.asStruct()["Hash"].ToString();
                }
            }
            return register;
        }

        /// <summary>
        /// Gets the name of the register.
        /// </summary>
        public string Name
        {
            get { return "reg" + name; }
        }

        /// <summary>
        /// Name without the "reg" prefix, as kept in the name field.
        /// </summary>
        public string CoreName
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the data type of register.
        /// It is shared by all variants.
        /// </summary>
        public PinDataType DataType
        {
            get { return dataType; }
        }

        /// <summary>
        /// Gets the parent macrofilter.
        /// </summary>
        public Macrofilter ParentMacro
        {
            get { return parent; }
        }

        public ProgramModule ParentModule
        {
            get { return parent.ParentModule; }
        }

        public ProgramModel ParentProgram
        {
            get { return ParentMacro.ParentProgram; }
        }

        /// <summary>
        /// Gets the start port of register.
        /// </summary>
        public RegisterVariantableStartPort StartPort
        {
            get { return startPort; }
        }

        /// <summary>
        /// Gets the end port of register.
        /// </summary>
        public RegisterVariantableEndPort EndPort
        {
            get { return endPort; }
        }

        /// <summary>
        /// Gets the tip of register.
        /// </summary>
        public string Tip
        {
            get { return tip; }
        }

        /// <summary>
        /// Set by FromGarmetra from a stored Hash field, and passed along with the default data by
        /// ToGarmetra.
        /// </summary>
        public string ExternalValue { get; set; }

        /// <summary>
        /// Gets the default data.
        /// </summary>
        public GarmetraData DefaultData
        {
            get { return defaultData; }
        }

        public VariantableStartPort DefaultSourceInput
        {
            get { return defaultSourceInput; }
        }

        /// <summary>
        /// Rebuilds the default as a new value of the current type and copies what it can from the
        /// old default. It does nothing for a null, generic or invalid type. newVal replaces
        /// defaultData whatever TryAssignFrom returns.
        /// </summary>
        public void RefreshDefaultDataType()
        {
            if (dataType != null && !dataType.IsGeneric && dataType.IsValid)
            {
                var newVal = dataType.ToGarmetraType().NewData();
                newVal.TryAssignFrom(defaultData);
                defaultData = newVal;
            }
        }

        /// <summary>
        /// Accepts only an input of the same macrofilter whose type fully equals dataType, so
        /// dataType must already hold the wanted type when this is called.
        /// </summary>
        private void SetDefaultSourceInput(VariantableStartPort input)
        {
            if(input == null)
            {
                throw new ArgumentNullException("input");
            }
            if(!ReferenceEquals(input.ParentMacro, ParentMacro))
            {
                throw new ArgumentException("Defaulting to input from different macrofilter");
            }
            if(!input.DataType.Equals(dataType, PinDataType.TypeEquality.FullTypeEquality))
            {
                throw new InvalidOperationException("Default source input port for register got incompatible data type.");
            }
            defaultData = new Null();
            defaultSourceInput = input;
        }

        /// <summary>
        /// Returns true and clears the source input, falling back to Null data, when the input has
        /// left the parent's DefaultSourceInputs or its type no longer fully matches. The undo
        /// action is added before clearing, while the input is still set.
        /// </summary>
        internal bool ReValidateSourcePorts()
        {
            if(defaultSourceInput != null)
            {
                if (!parent.DefaultSourceInputs.Contains(defaultSourceInput) ||
                    !dataType.Equals(defaultSourceInput.DataType, PinDataType.TypeEquality.FullTypeEquality))
                {
                    if(ParentMacro.ChangeService.IsUndoEngineActive)
                    {
                        ParentMacro.ChangeService.UndoEngine.AddUndoAction(new MacrofilterRegisterDefaultSourceLostUndoAction(this));
                    }
                    defaultSourceInput = null;
                    defaultData = new Garmetra.Null();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only a nillable register type makes the start port re-evaluate its type when the fork
        /// changes.
        /// </summary>
        void IForkablePort.NotifyForkChange()
        {
            if (dataType.IsNillable)
            {
                StartPort.NotifyTypeChange();
            }
        }

        internal bool HasConnectedStartPort
        {
            get { return startPort.IsConnected; }
        }

        internal bool HasConnectedEndPort
        {
            get { return endPort.IsConnected; }
        }

        /// <summary>
        /// Getter lists the variants whose end-port variant is visible. Setter hides every end-port
        /// variant whose variant is not in the value; with variants A, B and C, setting [A] hides B
        /// and C.
        /// </summary>
        public IList<MacrofilterVariant> VariantsModifingRegister
        {
            get
            {
                IList<MacrofilterVariant> variants = new List<MacrofilterVariant>();
                foreach (VariantEndPort variantEndPort in endPort.Variants)
                {
                    if (!variantEndPort.IsHidden)
                    {
                        variants.Add(variantEndPort.ParentMacroVariant);
                    }
                }
                return variants;
            }
            set
            {
                foreach (VariantEndPort variantEndPort in endPort.Variants)
                {
                    variantEndPort.IsHidden = !value.Contains(variantEndPort.ParentMacroVariant);
                }
            }
        }

        /// <summary>
        /// Start port properties of the macrofilter whose base port is this register's start port.
        /// </summary>
        internal IEnumerable<MacrofilterStartPortProperty> PortProperties
        {
            get { return ParentMacro.StartPortProperties.Where(property => ReferenceEquals(property.BasePort, StartPort)); }
        }

        internal void RemoveVariant(MacrofilterVariant variant)
        {
            endPort.RemoveVariant(variant);
        }

        internal void AddVariant(MacrofilterVariant variant)
        {
            endPort.AddVariant(variant);
        }

        /// <summary>
        /// Both ports are told before the register is removed from its parent.
        /// </summary>
        internal void BeforeRegisterRemoved()
        {
            startPort.BeforeRemoved();
            endPort.BeforeRemoved();
        }

        /// <summary>
        /// Removes this register from its parent macrofilter.
        /// </summary>
        /// <returns>True, if the register has been removed.</returns>
        public bool Remove()
        {
            parent.ChangeService.BeginTransaction();
            try
            {
                // The label is cleared before removal so its change is reported inside the same
                // transaction.
                DataSourceLabel = null;
                return parent.RemoveRegister(this);
            }
            finally
            {
                parent.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Changes the data type of the register.
        /// </summary>
        /// <param name="newDataType">The new type.</param>
        public void SetDataType(PinDataType newDataType)
        {
            // Without a source input and with a valid new type, the current default is converted
            // to the new type; otherwise null data is passed on.
            GarmetraData data = null;
            if(DefaultSourceInput == null && newDataType.IsValid)
            {
                data = newDataType.ToGarmetraType().NewData();
                data.TryAssignFrom(defaultData);
            }
            SetProperties(Name, newDataType, Tip, data, DefaultSourceInput);
        }

        /// <summary>
        /// Sets the register name, data type and tip.
        /// </summary>
        /// <param name="name">A new name.</param>
        /// <param name="type">A data type.</param>
        /// <param name="tip">A tip.</param>
        /// <param name="defaultData">Default data. Not needed if default source input was specified.</param>
        /// <param name="defaultSourceInput">Default macrofilter's input. Not needed if default data was specified. null if default data was used instead.</param>
        /// <exception cref="InvalidPortOperationException">Thrown when the specified name is same as other macrofilter's port or the name is not valid.</exception>
        public void SetProperties(string name, PinDataType type, string tip, Garmetra.Data defaultData, VariantableStartPort defaultSourceInput)
        {
            // Returns early only when nothing changes. The name is compared before its prefix is
            // stripped, so "regX" does not match a stored "X" and the method goes on.
            if (this.name == name 
                && dataType == type 
                && this.tip == tip
                && (((this.defaultSourceInput == null && defaultSourceInput == null && this.defaultData.Equals(defaultData))) || 
                    (this.defaultSourceInput != null && ReferenceEquals(this.defaultSourceInput, defaultSourceInput))))
            {
                return;
            }

            ValidateRegisterName(name);

            if (name != null && name.StartsWith("reg"))
                name = name.Substring(3);

            // A new core name must not clash with any existing port name: for "Count", the names
            // regCount, prevCount and nextCount are all checked.
            if (this.name != name)
            {
                if (parent.IsMacroPortNameInUse("reg" + name) ||
                    parent.IsMacroPortNameInUse("prev" + name) ||
                    parent.IsMacroPortNameInUse("next" + name))
                    throw new InvalidPortOperationException(
                        Translator.Tr("Unable to set macrofilter register new name. Specified name is already in use."),
                        name,
                        DataType.GetTypeName());
            }

            if (ReferenceEquals(type, null) || type.IsGeneric)
                throw new ArgumentException("Invalid data type for macrofilter register.");
            // A register used as the macrofilter's fork must also have a type that DataHelper
            // accepts for forks.
            if (ReferenceEquals(parent.Fork, this) && !DataHelper.IsForkDataTypeValid(type))
            {
                throw new ArgumentException(Translator.Tr("Invalid data type for fork port register."));
            }

            // All checks run before the transaction begins, so a thrown exception leaves the
            // register unchanged.
            GarmetraData typedDefaultData = null;
            if(defaultSourceInput == null)
            {
                typedDefaultData = DataHelper.ToNilableDataOfType(defaultData, type);
            }
            else if(!defaultSourceInput.DataType.Equals(type, PinDataType.TypeEquality.FullTypeEquality))
            {
                // A source input of another type is refused here, before anything changes, as
                // SetDefaultSourceInput would refuse it only after the new type is applied.
                throw new InvalidOperationException("Default source input port for register got incompatible data type.");
            }

            parent.ChangeService.BeginTransaction();
            try
            {
                // The undo action is constructed before any field changes, and added only after
                // every change has been applied.
                MacrofilterRegisterChangeUndoAction undoAction = null;
                if (parent.ChangeService.IsUndoEngineActive)
                {
                    undoAction = new MacrofilterRegisterChangeUndoAction(this, "reg" + name);
                }

                // After a rename every dependent port is reported: the start port, each end
                // variant, each variant of the end port properties, and each start port property.
                if (this.name != name)
                {
                    this.name = name;
                    parent.ChangeService.OnPortNameChanged(startPort.Port);
                    foreach (VariantEndPort variantEndPort in endPort.Variants)
                        parent.ChangeService.OnPortNameChanged(variantEndPort);

                    foreach (MacrofilterEndPortProperty port in endPort.PortProperties)
                    {
                        foreach (VariantEndPort variantEndPort in port.Variants)
                            parent.ChangeService.OnPortNameChanged(variantEndPort);
                    }

                    foreach (MacrofilterStartPortProperty property in PortProperties)
                    {
                        parent.ChangeService.OnPortNameChanged(property.Port);
                    }
                }

                // Type change order: the start port's execution state is reset while the old type
                // is still set, then the start port and its properties follow the new type, and
                // then each end variant and the end properties do. A fork register also updates
                // the macrofilter's fork type.
                if (type != dataType)
                {
                    startPort.ResetExecutionState();
                    dataType = type;
                    startPort.Port.NotifyTypeChange();
                    parent.ChangeService.OnPortTypeChanged(startPort.Port);
                    StartPort.ResyncPortPropertiesToTypeChange();

                    foreach (VariantEndPort variantEndPort in endPort.Variants)
                    {
                        variantEndPort.SetType(dataType);
                    }
                    endPort.SyncPropertiesToPortChange();
                    if (ReferenceEquals(ParentMacro.Fork, this))
                    {
                        ParentMacro.SyncToForkTypeChange(type);
                    }
                    PortAttributesContainer.AttributeTypeChanged(this);
                }

                // The default is applied after the type so that SetDefaultSourceInput compares the
                // input against the new dataType.
                this.tip = tip;
                if(defaultSourceInput != null)
                {
                    SetDefaultSourceInput(defaultSourceInput);
                }
                else
                {
                    this.defaultData = typedDefaultData;
                    this.defaultSourceInput = null;
                }

                parent.ChangeService.OnMacrofilterChanged(parent);

                // Engine activity is checked again before the prepared undo action is added.
                if (undoAction != null && parent.ChangeService.IsUndoEngineActive)
                {
                    parent.ChangeService.UndoEngine.AddUndoAction(undoAction);
                }
            }
            finally
            {
                parent.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Moves the macrofilter register.
        /// </summary>
        /// <param name="delta">Offset by which the register should be moved.</param>
        /// <returns>true, if the macrofilter register has been moved.</returns>
        public bool Move(int delta)
        {
            parent.ChangeService.BeginTransaction();
            try
            {
                // Reordering is left to the parent, inside a change transaction.
                return parent.MoveRegister(this, delta);
            }
            finally
            {
                parent.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Throws InvalidPortOperationException carrying the helper's message when the name is
        /// rejected.
        /// </summary>
        public void ValidateRegisterName(string name)
        {
            string errorMessage;
            if (!MacrofilterHelper.IsRegisterNameValid(name, out errorMessage))
                throw new InvalidPortOperationException(errorMessage, name);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <param name="clonedParentMacrofilter">Cloned macrofilter's copy.</param>
        /// <returns>Cloned instance.</returns>
        /// <exception cref="NullReferenceException">Thrown when the parentMacrofilter is null.</exception>
        public MacrofilterRegister CloneDeep(Macrofilter clonedParentMacrofilter)
        {
            if (clonedParentMacrofilter == null)
                throw new NullReferenceException("Parent macrofilter can't be null");

            // The clone belongs to the given macrofilter, which must already hold the inputs a
            // source-input default refers to.
            return new MacrofilterRegister(this, clonedParentMacrofilter);
        }

        /// <summary>
        /// Finds a sibling register in the cloned model.
        /// </summary>
        /// <param name="clonedModel">Cloned model.</param>
        /// <returns>The sibling register in the cloned macrofilter.</returns>
        public MacrofilterRegister FindSibling(ProgramModel clonedModel)
        {
            // Looked up by full name, so this relies on the cloned macrofilter keeping the same
            // register names.
            return ParentMacro.FindSibling(clonedModel).FindRegister(Name);
        }

        IForkablePort ISiblingFinder<IForkablePort>.FindSibling(ProgramModel clonedModel)
        {
            return FindSibling(clonedModel);
        }

        public string BackgroundImage { get; set; }

        public string CoordinateSystem { get; set; }

        public Attribute PluginConfig { get; set; }

        public List<PortChildrenData> ChildrenAttributes { get; set; }

        /// <summary>
        /// Reads attributes from list.
        /// </summary>
        /// <param name="attributes">An Garmetra.List containing attributes.</param>
        public void ReadAttributes(GarmetraList attributes)
        {
            PortAttributesContainer.ReadAttributes(this, this.Name, attributes);
        }

        public void ParseAttribute(Attribute attribute)
        {
            PortAttributesContainer.ParseAttribute(this, attribute);
            // A label attribute also sets DataSourceLabel, so it goes through the uniqueness check
            // and change notification.
            if(attribute.Type == AttributeType.LabelDataSource)
            {
                DataSourceLabel = attribute.Value;
            }
        }

        /// <summary>
        /// Writes register's attributes to supplied Garmetra list.
        /// </summary>
        /// <param name="attributes">An Garmetra.List to which the attributes will be added.</param>
        public void WriteAttributes(GarmetraList attributes)
        {
            PortAttributesContainer.WriteAttributes(this, this.Name, attributes);
            // The label is written as its own attribute only when it is non-empty; ParseAttribute
            // reads it back.
            if(HasLabel)
            {
                attributes.Add(Attribute.MakeStruct(AttributeType.LabelDataSource, Name, DataSourceLabel, null));
            }
        }

        /// <summary>
        /// Copies the attributes from another attributes container.
        /// </summary>
        /// <param name="container">The container from which the attributes will be copied.</param>
        public void CopyAttributesFrom(IPortAttributesContainer container)
        {
            PortAttributesContainer.CopyAttributesFrom(this, container);
        }

        /// <summary>
        /// Checks whether container contains some identifier.
        /// </summary>
        /// <param name="identifier">An identifier to search for.</param>
        /// <returns>true whether the attribute container has any association with the given identifier; otherwise; false.</returns>
        public bool ContainsIdentifier(string identifier)
        {
            return PortAttributesContainer.ContainsIdentifier(this, identifier);
        }

        public void InitAttributes()
        {
            PortAttributesContainer.InitAttributes(this);
        }

        /// <summary>
        /// Setting the current label again does nothing. A non-empty label already used by an
        /// input, a start port property or a register of the macrofilter is ignored without error.
        /// A null or empty label clears the label without any check.
        /// </summary>
        private void InternalSetLabel(string label)
        {
            if(label == dataSourceLabel)
            {
                return;
            }
            if(!string.IsNullOrEmpty(label))
            {
                if(ParentMacro.Inputs.Any(i => i.DataSourceLabel == label)
                 || ParentMacro.StartPortProperties.Any(i => i.DataSourceLabel == label)
                 || ParentMacro.Registers.Any(i => i.DataSourceLabel == label))
                {
                    return;
                }
            }
            ParentProgram.ChangeService.BeginTransaction();
            try
            {
                // The old label is passed so listeners can see both values.
                var old = dataSourceLabel;
                dataSourceLabel = label;
                ParentProgram.ChangeService.OnRegisterLabelChanged(this, old);
            }
            finally
            {
                ParentProgram.ChangeService.EndTransaction();
            }
        }

        public string DataSourceLabel
        {
            get
            {
                return dataSourceLabel;
            }
            set
            {
                InternalSetLabel(value);
            }
        }

        public bool HasLabel
        {
            get
            {
                return !string.IsNullOrEmpty(dataSourceLabel);
            }
        }

        public bool IsFork
        {
            get
            {
                return ReferenceEquals(ParentMacro.Fork, this);
            }
        }

        public IEnumerable<IProgramProblem> GetIssues()
        {
            return GetIssues(ProgramProblemLevelCollection.All);
        }

        public IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
        {
            // Only error-level issues exist: an invalid data type, and a label that
            // DataSourceHelper refuses.
            if (levels.Contains(ProgramProblemLevel.Error))
            {
                if (!DataType.IsValid)
                {
                    yield return new Problems.InvalidMacrofilterRegister(this);
                }
                string message;
                if(HasLabel && !DataSourceHelper.CanLabelPort(this, DataSourceLabel, out message))
                {
                    yield return new Problems.InvalidDataSourceLabelNameProblem(this, message);
                }
            }
        }

        /// <summary>
        /// The register name.
        /// </summary>
        private string name;

        /// <summary>
        /// The register tip.
        /// </summary>
        private string tip;

        /// <summary>
        /// The register data type.
        /// </summary>
        private PinDataType dataType;

        /// <summary>
        /// The parent macrofilter.
        /// </summary>
        private Macrofilter parent;

        /// <summary>
        /// The macrofilter register start port.
        /// </summary>
        private readonly RegisterVariantableStartPort startPort;

        /// <summary>
        /// The macrofilter register end port.
        /// </summary>
        private readonly RegisterVariantableEndPort endPort;

        /// <summary>
        /// The default data.
        /// </summary>
        private GarmetraData defaultData;

        /// <summary>
        /// Default value of register is taken from argument input.
        /// </summary>
        private VariantableStartPort defaultSourceInput;

        /// <summary>
        /// Label of data source field.
        /// </summary>
        private string dataSourceLabel;
    }
}
