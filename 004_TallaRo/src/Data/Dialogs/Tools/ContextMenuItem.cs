/*
 * Describes one context-menu entry as a caption plus click handler and builds the matching
 * WinForms item on demand; a caption of exactly "-" yields a separator, and the handler is then
 * unused.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.Tools
{
    internal class ContextMenuItem
    {
        protected string text;
        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }

        protected EventHandler changeHandler;

        public ContextMenuItem(string text, EventHandler changeHandler)
        {
            this.text = text;
            this.changeHandler = changeHandler;
        }

        public virtual ToolStripItem GetToolStripItem()
        {
            if (text == "-")
                return new ToolStripSeparator();
            return new ToolStripMenuItem(text, null, changeHandler);
        }
    }
}
