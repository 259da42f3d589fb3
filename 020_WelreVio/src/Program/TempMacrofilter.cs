/*
 * A Normal-use macrofilter that reports itself as temporary and can be constructed only from
 * within its own assembly.
 */
using WelreVio.Repository;

namespace WelreVio.Program
{
    public class TempMacrofilter : Macrofilter
    {
        internal TempMacrofilter(string name, ProgramModule module, MacroStructure structure = MacroStructure.Task, MacroAccess access = MacroAccess.Public)
            : base(name, module, structure, access, MacroUseType.Normal, false)
        {
        }

        public override bool IsTemporary => true;
    }
}
