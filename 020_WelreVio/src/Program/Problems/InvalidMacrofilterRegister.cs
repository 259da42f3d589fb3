/*
 * Error-level problem for a macrofilter register whose data type is invalid; the constructor
 * rejects registers with a valid type, and FindSibling rebuilds the problem around the matching
 * register in a cloned program model.
 */
using System;
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class InvalidMacrofilterRegister: ProgramProblem
    {
        public MacrofilterRegister Register { get; }

        /// <summary>
        /// The problem is attached to the macro's first variant, or to null when it has none, and
        /// its message embeds the register's type name.
        /// </summary>
        public InvalidMacrofilterRegister(MacrofilterRegister register) :
            base(ProgramProblemLevel.Error, Translator.Tr("Invalid macrofilter register port type '{0}'.", register.DataType.GetTypeName()), register.ParentMacro.Name,
            true, register.ParentProgram, register.ParentMacro.Variants.FirstOrDefault(), 
            Translator.TrContext("Macrofilter contains invalid register. Fix register type to start the project.", "Tooltip for icon"), false)
        {
            this.Register = register ?? throw new ArgumentNullException(nameof(register));
            if (register.DataType.IsValid)
            {
                throw new ArgumentException("Valid port not allowed", nameof(register));
            }
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            MacrofilterRegister sibling = this.Register.FindSibling(clonedModel);
            return new InvalidMacrofilterRegister(sibling);
        }
    }
}
