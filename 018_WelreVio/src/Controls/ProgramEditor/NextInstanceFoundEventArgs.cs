/*
 * Carries the match reported by the find dialog: the filter instance and the macrofilter instance
 * containing it, both null when no match is current.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    internal class NextInstanceFoundEventArgs : EventArgs
    {
        public Program.FilterInstance Instance { get; private set; }
        public Program.MacrofilterInstance ParentMacrofilterInstance { get; private set; }

        public NextInstanceFoundEventArgs(Program.FilterInstance instance, Program.MacrofilterInstance parentMacrofilterInstance)
        {
            Instance = instance;
            ParentMacrofilterInstance = parentMacrofilterInstance;
        }
    }
}
