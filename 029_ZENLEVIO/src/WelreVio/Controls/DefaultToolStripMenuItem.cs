/*
 * A menu item drawn in a bold copy of its inherited font. The item owns that copy and disposes it,
 * unless Font is assigned later, which hands ownership back to the caller.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class DefaultToolStripMenuItem : System.Windows.Forms.ToolStripMenuItem
	{
		private bool disposeFont;

		public DefaultToolStripMenuItem(string text, Image image, System.EventHandler onClick)
				: base(text, image, onClick)
		{
			base.Font = new Font(base.Font, FontStyle.Bold);
			disposeFont = true;
		}

		public override Font Font
		{
			get => base.Font;
			set
			{
				base.Font = value;
				// Don't dispose font taken from parent.
				disposeFont = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && disposeFont)
			{
				Font font = base.Font;
				// System fonts are never disposed.
				if (font != null && !font.IsSystemFont)
				{
					font.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
