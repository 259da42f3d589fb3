/*
 * Error-level problem for an invalid variantable start port, located by item type plus full
 * location and attached to the parent macro's first variant, or to none when the macro has no
 * variants. The constructor throws for valid ports; FindSibling re-creates the problem for the
 * matching port in a cloned model.
 */
using System;
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class InvalidVariantableStartPortDescription : ProgramProblem
    {
        public VariantableStartPort StartPort { get; }

        public InvalidVariantableStartPortDescription(VariantableStartPort port) :
            base(ProgramProblemLevel.Error, GetProblemDescription(port), 
                $"{port.ItemType} {port.FullLocationDescription}", 
                true, port.ParentProgram, 
                port.ParentMacro.Variants.FirstOrDefault(),
                Translator.TrContext("Invalid macrofilter port error", "Tooltip for icon"), false)
        {
            if (port.IsValid)
            {
                throw new ArgumentException("Valid port not allowed", nameof(port));
            }
            this.StartPort = port;
        }

        /// <summary>
        /// Names the unresolved type only when a data type exists and is invalid; otherwise a
        /// generic message is used.
        /// </summary>
        private static string GetProblemDescription(VariantableStartPort port)
        {
            if (port.DataType != null && !port.DataType.IsValid)
            {
                return Translator.Tr("Invalid macrofilter port. Type '{0}' is not valid or could not be found.", port.DataType.GetTypeName());
            }
            return Translator.Tr("Invalid macrofilter port");
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            VariantableStartPort sibling = this.StartPort.FindSibling(clonedModel);
            return new InvalidVariantableStartPortDescription(sibling);
        }
    }
}
