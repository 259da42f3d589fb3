/*
 * Placeholder node whose caption depends on a load flag fixed at construction: "Empty library"
 * when true, "No filters loaded" otherwise.
 */
using ZENLEVIO.Common;

namespace WelreVio
{
    class ProjectExplorerDummyUserFiltersLibraryItem : ProjectExplorerDummyItem
    {
        private readonly bool isLoaded;

        public ProjectExplorerDummyUserFiltersLibraryItem(bool isLoaded, ProjectExplorerTree parent)
            : base("", parent)
        {
            this.isLoaded = isLoaded;
            // Runs after isLoaded is assigned, since Retranslate reads it.
            Retranslate();
        }
        public override void Retranslate()
        {
            base.Retranslate();
            Text = isLoaded ? Translator.Tr("Empty library") : Translator.Tr("No filters loaded");
        }
    }
}
