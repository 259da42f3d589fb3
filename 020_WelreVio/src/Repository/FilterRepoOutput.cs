/*
 * Describes one output port of a filter as read from a Garmetra struct: name, translated tooltip,
 * data type, visibility, whether it is a diagnostic output and which ports open expanded by
 * default. FromGarmetra first fills the instance through an object initializer. It then derives
 * the expanded list from ExpandedByDefault and the diagnostic flag from the name. The protected
 * copy constructor serves the zombie output subclass.
 */
using ZENLEVIO.Common;
using System;

namespace WelreVio.Repository
{
    /// <summary>
    /// Implementation of the IFilterRepositoryOutput interface. Represents an filter's output
    /// and holds its immutable properties.
    /// Properties: Name, Tip, Type
    /// </summary>
    class FilterRepoOutput : IRepoOutput, IAutoLabelableRepoOutput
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

        public Program.PortPropertyName Property { get; protected set; }

        string tip;
        public string Tip
        {
            get
            {
                return Translator.Tr(tip);
            }
            set
            {
                tip = value;
            }
        }

        public PinDataType Type { get; protected set; }

        public bool IsDiagnostic { get; protected set; }

        public Program.PortDefaultHiddenState DefaultHiddenState { get; protected set; }

        public virtual bool IsValid { get { return true; } }

        /// <summary>
        /// For instances built by FromGarmetra this is never null; it is an empty array when
        /// nothing is listed.
        /// </summary>
        public String[] PortsExpandedByDefault { get; protected set; }

        public bool LabeledByDefault { get; set; }

        public FilterRepoOutput() { }

        protected FilterRepoOutput(FilterRepoOutput stencil)
        {
            this.name = stencil.name;
            this.Tip = stencil.Tip;
            this.Type = stencil.Type;
            this.IsDiagnostic = stencil.IsDiagnostic;
            this.Property = stencil.Property;
            // The array reference is shared with the stencil, not copied.
            this.PortsExpandedByDefault = stencil.PortsExpandedByDefault;
            this.LabeledByDefault = stencil.LabeledByDefault;
        }

        public static FilterRepoOutput FromGarmetra(Garmetra.Struct data)
        {
            var type = new PinDataType(data["Type"].asString().Value);
            var hiddenByDefault = data["HiddenByDefault"].asBool().Value;

            var retval = new FilterRepoOutput()
            {
                Name = data["Name"].asString().Value,
                Tip = data["Tip"].asString().Value,
                DefaultHiddenState = hiddenByDefault ? (Program.PortDefaultHiddenState.HiddenInMinimal) : Program.PortDefaultHiddenState.Visible,
                Type = type,
                Property = Program.PortPropertyName.Empty,
                PortsExpandedByDefault = new string[0]
            };

            // The trimmed text is split on whitespace, so "a b" gives {"a","b"}, while blank text
            // keeps the empty array; several spaces in a row inside the text produce empty
            // entries.
            var expandedByDefault = data["ExpandedByDefault"].asString().Value.Trim();
            if (!string.IsNullOrEmpty(expandedByDefault))
            {
                retval.PortsExpandedByDefault = expandedByDefault.Split();
            }

            // Diagnostic status comes only from the name prefix: "diagTime" is diagnostic and
            // "timeDiag" is not. GenerateDescriptionTip lists such outputs in a section of their
            // own.
            retval.IsDiagnostic = retval.Name.StartsWith("diag");

            return retval;
        }

        public virtual IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            return this;
        }

        public void SetDefaultHiddenState(Program.PortDefaultHiddenState state)
        {
            DefaultHiddenState = state;
        }
    }
}
