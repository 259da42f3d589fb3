/*
 * A menu item whose constructors pass straight to the base class. Its submenus are built as this
 * namespace's ToolStripDropDownMenu, so clicks on separators inside them raise no ItemClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class ToolStripMenuItem : System.Windows.Forms.ToolStripMenuItem
	{
		public ToolStripMenuItem() { }
		public ToolStripMenuItem(string text) : base(text) { }
		public ToolStripMenuItem(Image image) : base(image) { }
		public ToolStripMenuItem(string text, Image image) : base(text, image) { }
		public ToolStripMenuItem(string text, Image image, EventHandler onClick) : base(text, image, onClick) { }
		public ToolStripMenuItem(string text, Image image, EventHandler onClick, Keys shortcutKeys) : base(text, image, onClick, shortcutKeys) { }

		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			// OwnerItem links the drop-down back to this item.
			return new ToolStripDropDownMenu() { OwnerItem = this };
		}
	}
}
