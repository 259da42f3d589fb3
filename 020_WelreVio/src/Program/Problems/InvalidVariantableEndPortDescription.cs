/*
 * Error-level problem for an invalid variantable end port, located by item type plus full location
 * and attached to the parent macro variant of the port's first variant. The constructor refuses
 * valid ports, and FindSibling rebuilds the problem for the matching port in a cloned model.
 */
using System;
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class InvalidVariantableEndPortDescription : ProgramProblem
    {
        public VariantableEndPort EndPort { get; }

        /// <summary>
        /// FirstOrDefault feeds straight into ParentMacroVariant, so the port must have at least
        /// one variant or construction throws.
        /// </summary>
        public InvalidVariantableEndPortDescription(VariantableEndPort port) :
            base(ProgramProblemLevel.Error, GetProblemDescription(port),
                $"{port.ItemType} {port.FullLocationDescription}", 
                true, port.ParentProgram,
                port.Variants.FirstOrDefault().ParentMacroVariant,
                Translator.TrContext("Invalid macrofilter port error", "Tooltip for icon"), false)
        {
            if (port.IsValid)
            {
                throw new ArgumentException("Valid port not allowed", nameof(port));
            }
            this.EndPort = port;
        }

        private static string GetProblemDescription(VariantableEndPort port)
        {
            if (port.DataType != null && !port.DataType.IsValid)
            {
                return Translator.Tr("Invalid macrofilter port. Type '{0}' is not valid or could not be found.", port.DataType.GetTypeName());
            }
            return Translator.Tr("Invalid macrofilter port");
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            VariantableEndPort sibling = this.EndPort.FindSibling(clonedModel);
            return new InvalidVariantableEndPortDescription(sibling);
        }
    }
}
