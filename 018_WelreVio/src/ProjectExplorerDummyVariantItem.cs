/*
 * Non-editable placeholder node captioned with the translated "Empty VariantMacrofilter",
 * reapplied after the base refresh on every Retranslate.
 */
using ZENLEVIO.Common;

namespace WelreVio
{
    class ProjectExplorerDummyVariantItem : ProjectExplorerDummyItem
    {
        public ProjectExplorerDummyVariantItem(ProjectExplorerTree parent) : base("", parent)
        {
            Retranslate();
        }

        public override void Retranslate()
        {
            base.Retranslate();
            Text = Translator.Tr("Empty VariantMacrofilter");
        }
    }
}
