/*
 * Tool strip renderer with the system look but no border, because the border override draws
 * nothing.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.TMEditor
{
    class DummyRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
