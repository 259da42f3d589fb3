/*
 * Placeholder node tied to a ProgramModule. Its caption reflects the module's state, checked in
 * order: loaded first, then locked.
 */
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio
{
    class ProjectExplorerDummyModuleItem : ProjectExplorerDummyItem
    {
        private readonly ProgramModule module;

        public ProjectExplorerDummyModuleItem(ProgramModule module, ProjectExplorerTree parent) : base("", parent)
        {
            this.module = module;
            // Must follow the assignment above, because Retranslate reads module.
            Retranslate();
        }

        public override void Retranslate()
        {
            base.Retranslate();
            // An unloaded module reads "Not loaded" whatever IsLocked says. Only a loaded module
            // is told apart as locked or empty.
            if (!module.IsLoaded)
            {
                Text = Translator.Tr("Not loaded");
            }
            else
            {
                Text = module.IsLocked ? Translator.Tr("Locked module") : Translator.Tr("Empty module");
            }
        }
    }
}
