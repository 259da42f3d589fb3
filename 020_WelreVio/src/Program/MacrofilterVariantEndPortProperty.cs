namespace WelreVio.Program
{
    using TallaRo;
    using Garmetra;
    using ZENLEVIO.Common;
    using GarmetraBool = Garmetra.Bool;
    using GarmetraList = Garmetra.List;
    using System;

    /// <summary>
    /// Represents one indexed variant of expanded port.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} ({GetType().Name, nq})")]
    public class MacrofilterVariantEndPortProperty : VariantEndPort
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacrofilterVariantEndPortProperty"/> class.
        /// </summary>
        /// <param name="parent">Parent expanded port.</param>
        /// <param name="parentMacroVariant">Parent macrofilter.</param>
        public MacrofilterVariantEndPortProperty(MacrofilterEndPortProperty parent, MacrofilterVariant parentMacroVariant)
            : base(parent, parentMacroVariant)
        {
            // The typed parent is kept here so its expanded port members can be used without
            // casting the base Parent.
            _parent = parent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MacrofilterVariantEndPortProperty"/> class - "copy constructor".
        /// </summary>
        /// <param name="stencil">Cloned expanded port.</param>
        /// <param name="parent">Parent expanded port.</param>
        private MacrofilterVariantEndPortProperty(MacrofilterVariantEndPortProperty stencil, MacrofilterEndPortProperty parent)
            : base(stencil, parent)
        {
            _parent = parent;
            // The manual synchronisation mark is copied because it is saved per port and would
            // otherwise be lost on clone.
            _isArraysSynchronizedMarkedManually = stencil._isArraysSynchronizedMarkedManually;
        }

        /// <summary>
        /// Makes deep copy of this indexable port.
        /// </summary>
        /// <param name="parentProperty">Cloned foster output port.</param>
        internal MacrofilterVariantEndPortProperty CloneDeep(MacrofilterEndPortProperty parentProperty)
        {
            return new MacrofilterVariantEndPortProperty(this, parentProperty);
        }

        /// <summary>
        /// Parses the specified attribute.
        /// </summary>
        /// <param name="attribute">Attribute to parse.</param>
        public override void ParseAttribute(Attribute attribute)
        {
            if (attribute.Type == AttributeType.ArraysConsistent)
                _isArraysSynchronizedMarkedManually = string.Equals(attribute.Value, "TRUE", StringComparison.InvariantCultureIgnoreCase);
            else if (attribute.Type == AttributeType.UseLabel)
            {
                // A label request on an unconnected port is ignored.
                if(IsConnected)
                {
                    Connection.UseLabel();
                }
            }
            else
            {
                PortAttributesContainer.ParseAttribute(this, attribute);
            }
        }

        /// <summary>
        /// Exports attributes to Garmetra list.
        /// </summary>
        /// <param name="attributes">List to which the attributes will be exported.</param>
        public override void WriteAttributes(GarmetraList attributes)
        {
            PortAttributesContainer.WriteAttributes(this, Name, attributes);

            // Only a set mark is written; a missing attribute reads back as false.
            if (ArraysSynchronizedMarkedManually)
                attributes.Add(Attribute.MakeStruct(AttributeType.ArraysConsistent, Name, "TRUE", null));
        }

        /// <summary>
        /// Gets or sets a value indicating whether array outputs connected to this port, which are marked as
        /// "can be synchronized inside macrofilter", are synchronized manually.
        /// </summary>
        public bool ArraysSynchronizedMarkedManually
        {
            get { return _isArraysSynchronizedMarkedManually; }
            set
            {
                // Setting the same value again returns early, so no undo entry or change event is
                // made for it.
                if(value == _isArraysSynchronizedMarkedManually)
                {
                    return;
                }

                if(ChangeService.IsUndoEngineActive)
                {
                    // The undo action is created before the field changes, so it can record the
                    // old value.
                    ChangeService.UndoEngine.AddUndoAction(new MacrofilterEndPortPropertyArrayMarkChangeUndoAction(this));
                }

                _isArraysSynchronizedMarkedManually = value;

                ChangeService.OnMacrofilterChanged(ParentMacro);
            }
        }

        /// <summary>
        /// Gets port's name.
        /// </summary>
        public override string Name
        {
            get
            {
                // The variant has the same name as its expanded parent, so locators tell variants
                // apart by variant index.
                return Parent.Name;
            }
        }

        /// <summary>
        /// Gets port type name.
        /// </summary>
        public override PortPropertyName Property
        {
            get { return Parent.Property; }
        }

        /// <summary>
        /// Gets the parent port name.
        /// </summary>
        public string ParentName
        {
            get { return _parent.ParentName; }
        }

        /// <summary>
        /// Gets the base variant port, which is the port from the argument variant.
        /// </summary>
        public VariantEndPort BaseVariantPort
        {
            get
            {
                return _parent.BasePort.GetVariantPort(ParentMacroVariant);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the port can be hidden.
        /// </summary>
        public override bool IsHiddable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the port is hidden.
        /// </summary>
        /// <exception cref="InvalidPortOperationException">Thrown when setting to hide a port.</exception>
        public override bool IsHidden
        {
            get
            {
                return false;
            }

            set
            {
                // Setting false is accepted and does nothing, because the port is never hidden.
                if (value)
                    throw new InvalidPortOperationException(
                        "Variant expanded port can't be hidden.",
                        Name,
                        DataType.GetTypeName());
            }
        }

        /// <summary>
        /// Gets name of item type: "Macrofilter variant end port property".
        /// </summary>
        public override string ItemType
        {
            get
            {
                return Translator.Tr("Macrofilter variant end port property");
            }
        }

        public override bool IsDiagnostic
        {
            get { return _parent.IsDiagnostic; }
        }

        protected override bool CheckConnectionWith(OutputPort output, PinDataType outputDataType, PinDataType inputDataType, out string errorMessage)
        {
            var connectionMode = ParentMacroVariant.ParentProgram.ConnectionAnalyser.GetConnectionMode(outputDataType, inputDataType);
            // Conditional or optional connections are refused whenever the macrofilter structure
            // is not Pass.
            if (connectionMode.IsValid && connectionMode.IsConditionalOrOptional && ParentMacro.Structure != MacroStructure.Task)
            {
                errorMessage = Translator.Tr("Cannot use conditional execution at Step output.");
                return false;
            }

            return base.CheckConnectionWith(output, outputDataType, inputDataType, out errorMessage);
        }

        public override Port FindSibling(ProgramModel clonedModel)
        {
            // The sibling is found by name in the matching variant of the cloned macrofilter.
            return ParentMacroVariant.FindSibling(clonedModel).FindEndPortProperty(Name);
        }

        /// <summary>
        /// Determines variant's output is being synchronised.
        /// </summary>
        private bool _isArraysSynchronizedMarkedManually;

        /// <summary>
        /// Expanded port from which the variant is created.
        /// </summary>
        private readonly MacrofilterEndPortProperty _parent;
    }
}
