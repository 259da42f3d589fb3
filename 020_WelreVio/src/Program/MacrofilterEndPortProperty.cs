namespace WelreVio.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TallaRo;
    using WelreVio.Repository;
    using Garmetra;
    using ZENLEVIO.Common;
    using GarmetraData = Garmetra.Data;
    using GarmetraList = Garmetra.List;
    using GarmetraString = Garmetra.String;
    using GarmetraStruct = Garmetra.Struct;
    using GarmetraType = Garmetra.Type;

    /// <summary>
    /// Represents expanded port of non-empty (macro)filter (indexed output or indexed input port).
    /// Should not be created when closing parentheses port is empty.
    /// Always created when there is any indexed output or input port.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} ({GetType().Name, nq})")]
    public class MacrofilterEndPortProperty : VariantableEndPort, IRepoOutput, IRepoPort
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacrofilterEndPortProperty"/> class.
        /// </summary>
        /// <param name="basePort">Base expanded port.</param>
        /// <param name="property">Macrofilter output property name.</param>
        /// <param name="dataType">The macrofilter output data type(shared by all variants).</param>
        /// <param name="defaultData">Default data for output.</param>
        public MacrofilterEndPortProperty(VariantableEndPort basePort, PortPropertyName property, PinDataType dataType, GarmetraData defaultData)
            : base(basePort.ParentMacro)
        {
            // This check runs after basePort.ParentMacro has already been read in the base call,
            // so a null base port fails there first.
            if (basePort == null)
                throw new ArgumentException("BasePort");
            // A generic type is rejected because every variant copy shares this one concrete type.
            if (ReferenceEquals(dataType, null) || dataType.IsGeneric)
                throw new ArgumentException("Invalid type of macrofilter property output");

            BasePort = basePort;
            _dataType = dataType;
            Property = property;
            _defaultData = defaultData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MacrofilterEndPortProperty"/> class.
        /// </summary>
        /// <param name="stencil">Macrofilter output expanded port.</param>
        /// <param name="parentOutput">Parent macrofilter output.</param>
        public MacrofilterEndPortProperty(MacrofilterEndPortProperty stencil, VariantableEndPort parentOutput)
            : base(stencil, parentOutput.ParentMacro)
        {
            BasePort = parentOutput;
            Property = stencil.Property;

            // The type is shared by reference with the stencil; only the default data gets a deep
            // copy, so edits to the clone's default do not reach the original.
            _dataType = stencil._dataType; // never change
            _defaultData = ReferenceEquals(stencil._defaultData, null) ? null : stencil.DefaultData.CloneDepth();
        }

        /// <summary>
        /// Gets collection of versants of this expanded port.
        /// </summary>
        public override IList<VariantEndPort> Variants
        {
            // This is a read-only view over the live list, so later Add or Remove calls on the
            // list show up in it.
            get { return ListExtension<VariantEndPort>.CastAsReadOnly<MacrofilterVariantEndPortProperty>(_variantEndPortProperties); }
        }

        /// <summary>
        /// Gets base macrofilter port.
        /// </summary>
        public VariantableEndPort BasePort { get; }

        /// <summary>
        /// Gets a value indicating whether any of variants is connected.
        /// </summary>
        public override bool IsConnected
        {
            // Null entries are skipped, so an empty or partly filled list simply counts as not
            // connected.
            get { return _variantEndPortProperties.Any(p => p != null && p.IsConnected); }
        }

        /// <summary>
        /// Gets tip of the expanded port.
        /// </summary>
        public override string Tip
        {
            get { return BasePort.Tip; }
        }

        /// <summary>
        /// Gets data type of port.
        /// </summary>
        public override PinDataType DataType
        {
            get { return _dataType; }
        }

        /// <summary>
        /// Gets the default data of port.
        /// </summary>
        public override GarmetraData DefaultData
        {
            get { return _defaultData; }
        }

        /// <summary>
        /// Finds sibling port in cloned model.
        /// </summary>
        /// <param name="clonedModel">Cloned model.</param>
        /// <returns>The sibling port in the cloned macrofilter.</returns>
        public override VariantableEndPort FindSibling(ProgramModel clonedModel)
        {
            // This returns null if the cloned base port has no property with an equal Property
            // value.
            return BasePort.FindSibling(clonedModel).PortProperties.FirstOrDefault(p => p.Property.Equals(Property));
        }

        /// <summary>
        /// Gets parent port name.
        /// </summary>
        public string ParentName
        {
            get { return BasePort.Name; }
        }

        /// <summary>
        /// Gets the expanded port name.
        /// </summary>
        public override string Name
        {
            get
            {
                // For example, base port "outImage" with property "Width" gives "outImage.Width";
                // the variant ports report this same name.
                return string.Format("{0}.{1}", BasePort.Name, Property);
            }
        }

        /// <summary>
        /// Gets macrofilter output property name.
        /// </summary>
        public override PortPropertyName Property { get; }

        /// <summary>
        /// Gets the macrofilter expanded port description.
        /// </summary>
        public override string ShortLocationDescription
        {
            get
            {
                return string.Format(Translator.Tr("Macrofilter expanded port ({0})"), Name);
            }
        }

        /// <summary>
        /// Gets the macrofilter expanded port description.
        /// </summary>
        public override string FullLocationDescription
        {
            get
            {
                // Both placeholders in the translated text are {0}, so argument {1} (Name) is
                // never shown.
                return string.Format(Translator.Tr("Macrofilter {0} expanded port ({0})"), ParentDescription.FullLocationDescription, Name);
            }
        }

        /// <summary>
        /// Gets item type name: "Macrofilter expanded port".
        /// </summary>
        public override string ItemType
        {
            get { return Translator.Tr("Macrofilter expanded port"); }
        }

        /// <summary>
        /// Called when one of variant is being removed.
        /// </summary>
        /// <param name="variant">Being removed variant.</param>
        internal override void RemoveVariant(MacrofilterVariant variant)
        {
            // Matching is by reference, so only the copy belonging to exactly this variant object
            // is removed.
            _variantEndPortProperties.RemoveAll(vep => ReferenceEquals(vep.ParentMacroVariant, variant));
        }

        /// <summary>
        /// Called when new variant is being added.
        /// </summary>
        /// <param name="variant">Being added variant.</param>
        internal override void AddVariant(MacrofilterVariant variant)
        {
            // Do nothing, because all expanded ports have their parent in base filter - intentionally left empty
        }

        /// <summary>
        /// Adds expanded port to the specified macrofilter variant.
        /// </summary>
        /// <param name="variant">A variant to which the port will be added.</param>
        internal void AddToVariant(MacrofilterVariant variant)
        {
            // A copy is added only for variants that can assign outputs and that have no copy yet,
            // so calling this twice is harmless.
            if ((variant.CanAssignOutputs) && Variants.FirstOrDefault(v => v != null && ReferenceEquals(v.ParentMacroVariant, variant)) == null)
                _variantEndPortProperties.Add(new MacrofilterVariantEndPortProperty(this, variant));
        }

        /// <summary>
        /// Moves the expanded port.
        /// </summary>
        /// <param name="delta">Offset by which the port should be moved.</param>
        /// <returns>True, if port has been moved.</returns>
        public override bool Move(int delta)
        {
            // Expanded ports keep their position, so a move always reports that nothing happened.
            return false;
        }

        /// <summary>
        /// Makes deep copy of this expanded port.
        /// </summary>
        /// <param name="parentOutput">Parent macrofilter output.</param>
        /// <returns>Cloned expanded output port.</returns>
        public MacrofilterEndPortProperty CloneDeep(VariantableEndPort parentOutput)
        {
            if (parentOutput == null)
                throw new NullReferenceException("Parent output can't be null");

            // The clone starts with an empty variant list; it is filled below so that each copy
            // points to the clone as its parent.
            var clone = new MacrofilterEndPortProperty(this, parentOutput);

            foreach (MacrofilterVariantEndPortProperty p in _variantEndPortProperties)
                clone._variantEndPortProperties.Add(p.CloneDeep(clone));

            return clone;
        }

        /// <summary>
        /// Gets a value indicating whether it is possible to expand the port (always returns false).
        /// </summary>
        public override bool IsExpandable
        {
            get { return false; }
        }

        /// <summary>
        /// Sets new data type for this port.
        /// </summary>
        public void SetNewDataType(PinDataType portType, GarmetraData data)
        {
            // The variant copies are retyped as well, so they stay on the same type as this port.
            _dataType = portType;
            _defaultData = data;

            foreach (MacrofilterVariantEndPortProperty property in _variantEndPortProperties)
            {
                property.SetType(portType);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the port is diagnostic, i.e. if it's property name starts with "diag".
        /// </summary>
        public bool IsDiagnostic
        {
            // The check runs on the full name, which starts with the base port name, not on the
            // property part alone.
            get { return Name.StartsWith("diag"); }
        }

        public string[] PortsExpandedByDefault {
            // A new empty array is returned on every call.
            get { return new string[] { }; }
        }

        /// <summary>
        /// Indexed variants of this expanded port.
        /// </summary>
        private readonly List<MacrofilterVariantEndPortProperty> _variantEndPortProperties
            = new List<MacrofilterVariantEndPortProperty>();

        private PinDataType _dataType;

        private GarmetraData _defaultData;
    }
}
