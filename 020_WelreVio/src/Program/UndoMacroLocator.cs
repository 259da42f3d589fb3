/*
 * Records a macrofilter by its program and name instead of holding the object, so undo code can
 * look it up again by name. Two locators are equal when they share the same program instance and
 * name.
 */
using System;

namespace WelreVio.Program
{
    class UndoMacroLocator
    {
        private ProgramModel program;
        private string macroName;

        public UndoMacroLocator(Macrofilter macro)
        {
            if (macro == null || string.IsNullOrEmpty(macro.Name) || macro.ParentProgram == null)
                throw new ArgumentException();
            program = macro.ParentProgram;
            macroName = macro.Name;
        }

        public Macrofilter GetMacro()
        {
            // Throws instead of returning null when no macrofilter with the stored name exists
            // anymore.
            var macro = program.FindMacrofilter(macroName);
            if (macro == null)
                throw new InvalidOperationException($"Unable to locate macrofilter \"{macroName}\".");
            return macro;
        }
        protected bool Equals(UndoMacroLocator other)
        {
            return other != null && ReferenceEquals(program, other.program) && macroName == other.macroName;
        }
        public override int GetHashCode()
        {
            // Uses the same program and name that Equals compares, so equal locators hash alike.
            return program.GetHashCode() ^ macroName.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as UndoMacroLocator);
        }
    }
}
