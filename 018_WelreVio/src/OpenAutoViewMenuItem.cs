/*
 * A menu item that keeps a panel, a level and a macroMode flag. When clicked, it asks the panel to
 * show the automatic data preview window with that level and flag, and then raises its own Click
 * through the base.
 */
using System;
using System.Windows.Forms;

namespace WelreVio
{
    class OpenAutoViewMenuItem : ToolStripMenuItem
    {
        private DataPreviewsPanel parent;
        private int level;
        private bool macroMode;

        public OpenAutoViewMenuItem(DataPreviewsPanel parent, int level, bool macroMode, string text)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            this.parent = parent;
            this.level = level;
            this.macroMode = macroMode;
            this.Text = text;
        }

        protected override void OnClick(EventArgs e)
        {
            parent.ShowAutoDataPreviewWindow(level, macroMode);
            base.OnClick(e);
        }
    }
}
