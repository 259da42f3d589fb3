/*
 * Extends the shape modifier tool so that each left-button release, after the base tool has
 * handled it, raises ChangeCommitted. Its context menu holds only the current modifier's items,
 * with the click location converted to shape space first.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Shapes {
    using System.Collections.Generic;
    using System.Drawing;

    internal class CommitingChangesModifierTool : ShapeModifierTool {
        public event Action ChangeCommitted;

        public CommitingChangesModifierTool(Data.IDisplay display, ShapesManager shapesManager, ICollection<IShapeModifier> supportedModifiers) 
            : base(display, shapesManager, supportedModifiers) {
        }

        public override bool OnMouseUp(MouseEventArgs e) {
            bool result = base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left) {
                // The delegate is copied first so an unsubscribe between the null check and the
                // call cannot make the call fail.
                Action handler = ChangeCommitted;
                if (handler != null) {
                    handler();
                }
            }
            return result;
        }

        public override IEnumerable<ToolStripItem> GetContextMenuItems(System.Drawing.Point location) {
            List<ToolStripItem> items = new List<ToolStripItem>();

            if (CurrentModifier != null) {
                bool _;
                items.AddRange(CurrentModifier.GetContextMenuItems(display.ViewToShapeSpace(location), out _));
            }

            foreach (ToolStripItem item in items) {
                yield return item;
            }
        }
    }
}
