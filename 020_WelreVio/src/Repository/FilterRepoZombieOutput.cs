/*
 * Output counterpart of the zombie input: an output that a filter instance holds but the filter no
 * longer defines. It can be made from a name and property, from saved Garmetra data with an
 * optional type, or from an existing output. It always reports IsValid false. Name shows the
 * property after a dot, and counterparts in other repository items are separate copies.
 */
using ZENLEVIO.Common;
using System;

namespace WelreVio.Repository
{
    class FilterRepoZombieOutput : FilterRepoOutput
    {
        public override bool IsValid { get { return false; } }

        public override string Name
        {
            get
            {
                if (!this.Property.IsEmpty)
                {
                    return string.Format("{0}.{1}", base.Name, Property);
                }
                else
                {
                    return base.Name;
                }
            }
        }

        public FilterRepoZombieOutput() { }

        public FilterRepoZombieOutput(string name, Program.PortPropertyName property)
        {
            this.Name = name;
            this.Property = property;
            this.IsDiagnostic = name.StartsWith("diag");
            // This constructor sets only the short tooltip, without the sentence about the context
            // menu that the factory methods add.
            this.Tip = Translator.Tr("Undefined output of filter instance");
            this.DefaultHiddenState = Program.PortDefaultHiddenState.Visible;
            this.Type = PinDataType.UnknownType;
        }

        private FilterRepoZombieOutput(FilterRepoZombieOutput stencil) : base(stencil) { }

        public static FilterRepoZombieOutput FromGarmetra(Garmetra.Struct outputData, PinDataType type = null)
        {
            var name = outputData["Name"].asString().Value;

            // When no type is supplied the port gets UnknownType; the diagnostic flag follows the
            // same "diag" name prefix rule as FilterRepoOutput.
            return new FilterRepoZombieOutput()
            {
                Name = name,
                IsDiagnostic = name.StartsWith("diag"),
                Tip = ToolTip,
                DefaultHiddenState = Program.PortDefaultHiddenState.Visible,
                Type = type ?? PinDataType.UnknownType,
                Property = Program.PortPropertyName.Parse(outputData["Property"].asString().Value)
            };
        }

        public static FilterRepoZombieOutput FromOutput(IRepoOutput output, string name)
        {
            // Keeps the source output's diagnostic flag and type, but not its expanded-ports list
            // or labeling, which stay unset.
            return new FilterRepoZombieOutput()
            {
                Name = name.GetPropertyBasePortName(output.Property),
                Property = output.Property,
                IsDiagnostic = output.IsDiagnostic,
                Tip = ToolTip,
                DefaultHiddenState = Program.PortDefaultHiddenState.Visible,
                Type = output.Type
            };
        }

        static string ToolTip
        {
            get
            {
                return Translator.Tr("Undefined output of filter instance") + ". " + Translator.Tr("Use the context menu to remove the port.");
            }
        }

        internal void SetName(string name)
        {
            base.Name = name;
        }

        public override IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            return this.CloneDeep();
        }

        public FilterRepoZombieOutput CloneDeep()
        {
            return new FilterRepoZombieOutput(this);
        }
    }
}
