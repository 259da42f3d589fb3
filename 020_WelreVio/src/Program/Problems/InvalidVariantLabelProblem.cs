/*
 * Error-level problem for a macrofilter variant whose label cannot be converted to the macro's
 * fork data type; the message appends the conversion error text.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class InvalidVariantLabelProblem : ProgramProblem
    {
        public MacrofilterVariant Variant;

        public InvalidVariantLabelProblem(MacrofilterVariant variant) : base(ProgramProblemLevel.Error,
            GetProblemDescription(variant),
            variant.FullLocationDescription, true, variant.ParentProgram, variant,
            Translator.Tr("Invalid macrofilter variant label error."), false)
        {
            this.Variant = variant;
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            // The sibling is looked up by macro name and variant name, so both names must match in
            // the cloned model.
            return new InvalidVariantLabelProblem(clonedModel.FindMacrofilterVariant(Variant.ParentMacro.Name, Variant.Name));
        }

        static string GetProblemDescription(MacrofilterVariant variant)
        {
            string err;
            Garmetra.Data d;
            // The converted value is discarded; the call only supplies the error text.
            variant.Label.TryGetGarmetraValue(variant.ParentMacro.ForkDataType, out d, out err);
            return string.Format(Translator.Tr("Macrofilter {0} contains invalid variant label {1}. {2}"),
                variant.ParentMacro.Name, variant.Name, err);
        }
    }
}
