/*
 * Describes one input port of a filter as read from a Garmetra struct: its name, tooltip, data
 * type, default value and visibility flags. FromGarmetra is the usual entry point. It parses the
 * type, builds the default value and fills a new instance through the protected setters. The
 * protected copy constructor lets subclasses such as the zombie input duplicate an existing port.
 * Tip is stored as given and translated on each read.
 */
using TallaRo;
using Garmetra;
using ZENLEVIO.Common;
using System;
using String = System.String;

namespace WelreVio.Repository
{
    /// <summary>
    /// Implementation of the IFilterRepositoryInput interface. Represents an filter's input
    /// and holds its immutable properties.
    /// Properties: Name, Tip, Type
    /// </summary>
    class FilterRepoInput : IRepoInput
    {
        string name;
        public virtual string Name
        {
            get
            {
                return name;
            }
            protected set
            {
                name = value;
            }
        }

        public Program.PortPropertyName Property { get; set; }

        string tip;
        public string Tip
        {
            get
            {
                // Translation runs on every read; the field itself keeps the text exactly as it
                // was set.
                return Translator.Tr(tip);
            }
            set
            {
                tip = value;
            }
        }

        public PinDataType Type { get; protected set; }

        public Garmetra.Data DefaultData { get; protected set; }

        public bool IsMandatory { get; protected set; }

        public Program.PortDefaultHiddenState DefaultHiddenState { get; protected set; }

        public bool AllowedSingleton { get; set; }

        public bool RequiresConditionalData { get; set; }

        public virtual bool IsValid { get { return true; } }

        public bool IsExpandedByDefault { get; set; }

        protected FilterRepoInput() { }

        protected FilterRepoInput(FilterRepoInput stencil)
        {
            this.name = stencil.name;
            this.Tip = stencil.Tip;
            this.Type = stencil.Type;
            // The default is copied through CloneDepth rather than shared by reference; a null
            // default stays null.
            this.DefaultData = stencil.DefaultData != null ? stencil.DefaultData.CloneDepth() : null;
            this.IsMandatory = stencil.IsMandatory;
            this.Property = stencil.Property;
            this.IsExpandedByDefault = stencil.IsExpandedByDefault;
        }

        public static FilterRepoInput FromGarmetra(Garmetra.Struct data)
        {
            var name = data["Name"].asString().Value;
            var type = new PinDataType(data["Type"].asString().Value);

            Garmetra.Data defaultValue;
            try
            {
                // Any exception while building the default from the Default struct falls back to a
                // new empty value of the matching Garmetra type and logs an error, so a bad
                // default does not stop the input from loading.
                defaultValue = DataHelper.CreateDefaultFromRValue(type, data["Default"].asStruct());
            }
            catch
            {
                defaultValue = type.ToGarmetraType().NewData();
                Log.Instance.WriteMessage(LogLevel.Error, String.Format(ZENLEVIO.Common.Translator.Tr("Incorrect default value of input '{0}'"), name));
            }

            // Any non-blank text counts as expanded: "yes" and "0" both give true, while "   "
            // gives false once trimmed.
            var expandedByDefault = !string.IsNullOrEmpty(data["ExpandedByDefault"].asString().Value.Trim());

            var hiddenByDefault = data["HiddenByDefault"].asBool().Value;

            // HiddenByDefault maps to HiddenInMinimal and otherwise to Visible, so the plain
            // Hidden state is never produced here; inputs read this way never allow singleton use
            // and have an Empty property.
            return new FilterRepoInput()
            {
                Name = name,
                Tip = data["Tip"].asString().Value,
                Type = type,
                IsMandatory = data["IsMandatory"].asBool().Value,
                DefaultHiddenState = hiddenByDefault ? (Program.PortDefaultHiddenState.HiddenInMinimal) : Program.PortDefaultHiddenState.Visible,
                AllowedSingleton = false,
                DefaultData = defaultValue,
                IsExpandedByDefault = expandedByDefault,
                Property = Program.PortPropertyName.Empty
            };
        }

        /// <summary>
        /// Valid inputs are shared as they are between repository items; the zombie subclass
        /// overrides this to return a copy.
        /// </summary>
        public virtual IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            return this;
        }

        public void SetDefaultHiddenState(Program.PortDefaultHiddenState state)
        {
            if (DefaultHiddenState != state)
            {
                DefaultHiddenState = state;
            }
        }
    }
}
