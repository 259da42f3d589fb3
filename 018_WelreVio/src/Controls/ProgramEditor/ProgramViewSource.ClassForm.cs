/*
 * Identifies what a program view shows, built from either a macrofilter instance or a variant, and
 * compares sources by both references so that saved view state can be keyed by source.
 */
using System;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal class ProgramViewSource : IEquatable<ProgramViewSource>
    {
        public ProgramViewSource(MacrofilterInstance instance)
        {
            MacrofilterInstance = instance;
        }

        public ProgramViewSource(MacrofilterVariant variant)
        {
            MacrofilterVariant = variant;
        }

        public MacrofilterInstance MacrofilterInstance { get; }

        public MacrofilterVariant MacrofilterVariant { get; }

        /// <summary>
        /// A source built from an instance alone has no variant and counts as empty.
        /// </summary>
        public bool IsEmpty => MacrofilterVariant == null;

        public Macrofilter Macrofilter => MacrofilterVariant?.ParentMacro;

        public bool Equals(ProgramViewSource other)
        {
            if (other == null)
                return false;

            return
                other.MacrofilterInstance == MacrofilterInstance &&
                other.MacrofilterVariant == MacrofilterVariant;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ProgramViewSource);
        }

        /// <summary>
        /// Equal sources hash equally because both use the same two references; a null part
        /// contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (MacrofilterInstance?.GetHashCode() ?? 0) ^
                (MacrofilterVariant?.GetHashCode() ?? 0);
        }
    }
}
