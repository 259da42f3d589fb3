/*
 * Represents an input that a filter instance still carries although the filter does not define it.
 * It is built either from saved Garmetra data or from an existing input. Such ports report IsValid
 * false and carry a fixed tooltip asking the user to remove them. They are never mandatory and
 * start visible and collapsed. Name joins the stored base name with the port property, and
 * GetCounterpartInOtherRepoItem hands out a copy instead of the shared instance.
 */
using Garmetra;
using ZENLEVIO.Common;
using System;

namespace WelreVio.Repository
{
    class FilterRepoZombieInput : FilterRepoInput
    {
        public static FilterRepoZombieInput FromGarmetra(Garmetra.Struct inputData)
        {
            var name = inputData["Name"].asString().Value;
            // The type is taken from the saved RValue; when that type is not valid, the default
            // becomes Garmetra.Null instead of being built from the RValue.
            var inputType = DataHelper.GetPinDataTypeOfRValue(inputData["RValue"].asStruct());
            var property = Program.PortPropertyName.Parse(inputData["Property"].asString().Value);

            Garmetra.Data defaultValue = null;

            if (!inputType.IsValid)
            {
                defaultValue = new Garmetra.Null();
            }
            else
            {
                defaultValue = DataHelper.CreateDefaultFromRValue(inputType, inputData["RValue"].asStruct());
            }

            return new FilterRepoZombieInput()
            {
                Name = name,
                Tip = ToolTip,
                Type = inputType,
                IsMandatory = false,
                DefaultHiddenState = Program.PortDefaultHiddenState.Visible,
                DefaultData = defaultValue,
                Property = property,
                IsExpandedByDefault = false
            };
        }

        public static FilterRepoZombieInput FromInput(IRepoInput input, string name)
        {
            // The given name is passed through GetPropertyBasePortName with the input's property
            // before it is stored; the Name getter then appends that property again after a dot.
            return new FilterRepoZombieInput()
            {
                Name = name.GetPropertyBasePortName(input.Property),
                Tip = ToolTip,
                Type = input.Type,
                IsMandatory = false,
                DefaultHiddenState = Program.PortDefaultHiddenState.Visible,
                DefaultData = input.DefaultData,
                Property = input.Property,
                IsExpandedByDefault = false
            };
        }

        public override bool IsValid { get { return false; } }

        public override string Name
        {
            get
            {
                if (!this.Property.IsEmpty)
                {
                    // For a base name "gain" and property "x" this returns "gain.x"; with an empty
                    // property only the base name is returned.
                    return string.Format("{0}.{1}", base.Name, Property);
                }
                else
                {
                    return base.Name;
                }
            }
        }

        protected FilterRepoZombieInput() { }

        private FilterRepoZombieInput(FilterRepoZombieInput stencil) : base(stencil) { }

        static string ToolTip
        {
            get
            {
                return Translator.Tr("Undefined input of filter instance") + ". " + Translator.Tr("Use the context menu to remove the port.");
            }
        }

        internal void SetName(string name)
        {
            base.Name = name;
        }

        public override IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            // Each call returns a new instance made by the copy constructor, so every repository
            // item gets its own zombie port.
            return this.CloneDeep();
        }

        public FilterRepoZombieInput CloneDeep()
        {
            return new FilterRepoZombieInput(this);
        }
    }
}
