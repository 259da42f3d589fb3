/*
 * Holds the settings for one entry of the contextual tool strip, such as its group, shortcut,
 * hint, and its checked, default or disabled state.
 */
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Description of item of contextual item displayed by <see cref="IViewController.ShowToolStrip"/>.
    /// </summary>
    internal struct EditorToolStripItemDescription
    {
        public ToolStripItemGroup Group { get; set; }
        public bool Default { get; set; }
        public bool DialogCaller { get; set; }
        public string Hint { get; set; }
        public bool Disabled { get; set; }
        public Keys ShortcutKeys { get; set; }
        public bool Checked { get; set; }

        /// <summary>
        /// Lets a bare group stand in for a full description, with every other property left at its
        /// default.
        /// </summary>
        public static implicit operator EditorToolStripItemDescription(ToolStripItemGroup group)
        {
            return new EditorToolStripItemDescription {Group = group};
        }
    }
}
