/*
 * Bounding-box modifier whose context menu holds only the property items from the base class.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Shapes;

namespace TallaRo.Data.Dialogs.ShapesEditor.Tools
{
    class BoundingBoxModifierWithoutTools : BoundingBoxModifier
    {
        public BoundingBoxModifierWithoutTools(IDisplay display, ShapesManager shapesManager) : base(display, shapesManager)
        {
        }

        /// <summary>
        /// Builds a new list on each call, and allowMerge is always true, so these items can merge
        /// into a surrounding menu.
        /// </summary>
        public override IList<ToolStripItem> GetContextMenuItems(PointF location, out bool allowMerge)
        {
            var result = new List<ToolStripItem>();
            allowMerge = true;

            AppendPropertiesContextItems(result);

            return result;
        }
    }
}
