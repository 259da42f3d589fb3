/*
 * A committing modifier tool that swallows Delete, A and Ctrl+A, so those keys never reach the
 * base key handling.
 */
using System.Windows.Forms;

namespace TallaRo.Shapes {
    using System.Collections.Generic;

    internal class NotDeletableModifierTool : CommitingChangesModifierTool {
        public NotDeletableModifierTool(Data.IDisplay display, ShapesManager shapesManager, ICollection<IShapeModifier> supportedModifiers)
            : base(display, shapesManager, supportedModifiers) {
        }

        public NotDeletableModifierTool(Data.IDisplay display, ShapesManager shapesManager, IShapeModifier modifier)
            : this(display, shapesManager, new[] { modifier }) {
        }

        public override void OnKeyDown(KeyEventArgs e) {
            // KeyData includes modifiers, so only these exact combinations are filtered;
            // Shift+Delete still passes.
            if (e.KeyData != Keys.Delete && e.KeyData != Keys.A && e.KeyData != (Keys.Control | Keys.A)) {
                base.OnKeyDown(e);
            }
        }
    }
}
