/*
 * Non-editable placeholder node captioned with the translated word "Empty", set in the constructor
 * and reapplied by every Retranslate call.
 */
using ZENLEVIO.Common;

namespace WelreVio
{
    class ProjectExplorerDummyAttachmentItem : ProjectExplorerDummyItem
    {
        public ProjectExplorerDummyAttachmentItem(ProjectExplorerTree parent) : base("", parent)
        {
            Retranslate();
        }

        public override void Retranslate()
        {
            base.Retranslate();
            Text = Translator.Tr("Empty");
        }
    }
}
