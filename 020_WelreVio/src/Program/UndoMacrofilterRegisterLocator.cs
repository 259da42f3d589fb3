/*
 * An undo locator that remembers a register by its macro, through UndoMacroLocator, and by its
 * name. Lookups therefore resolve whichever register has that name at the time of the call.
 */
using System;

namespace WelreVio.Program
{
    internal class UndoMacrofilterRegisterLocator : UndoMacroLocator
    {
        private readonly string name;

        public UndoMacrofilterRegisterLocator(MacrofilterRegister register)
            : base(register.ParentMacro)
        {
            name = register.Name;
        }

        /// <summary>
        /// Resolves the macro first, then the register by name. If the register is gone, it throws
        /// InvalidOperationException naming both.
        /// </summary>
        public MacrofilterRegister GetMacroRegister()
        {
            Macrofilter macro = GetMacro();
            MacrofilterRegister reg = macro.FindRegister(name);
            if (reg == null)
                throw new InvalidOperationException(string.Format("Unable to locate register \"{0}\" of macrofilter \"{1}\".", name, macro.FullLocationDescription));
            return reg;
        }

        /// <summary>
        /// Equal only when the base locators are equal and the names match ordinally.
        /// </summary>
        protected bool Equals(UndoMacrofilterRegisterLocator other)
        {
            return base.Equals(other) && string.Equals(name, other.name);
        }

        public override int GetHashCode()
        {
            // XORs the base hash with the name hash, which keeps it consistent with Equals.
            return base.GetHashCode() ^ name.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoMacrofilterRegisterLocator);
        }
    }
}
