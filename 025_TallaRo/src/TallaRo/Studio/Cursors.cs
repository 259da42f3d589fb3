using System.Windows.Forms;

namespace TallaRo.Studio
{
    /// <summary>
    /// The studio's own cursors. Their art is not part of the sources, so each is a placeholder:
    /// the nearest standard cursor.
    /// </summary>
    public static partial class Cursors
    {
        public static Cursor Hand => System.Windows.Forms.Cursors.Hand;

        public static Cursor OpenedHand => System.Windows.Forms.Cursors.Hand;

        public static Cursor ClosedHand => System.Windows.Forms.Cursors.SizeAll;

        public static Cursor ColorPicker => System.Windows.Forms.Cursors.Cross;

        public static Cursor Zoom => System.Windows.Forms.Cursors.Cross;

        public static Cursor ZoomIn => System.Windows.Forms.Cursors.Cross;

        public static Cursor ZoomOut => System.Windows.Forms.Cursors.Cross;

        public static Cursor Rotate => System.Windows.Forms.Cursors.Hand;

        public static Cursor Delete => System.Windows.Forms.Cursors.No;
    }
}
