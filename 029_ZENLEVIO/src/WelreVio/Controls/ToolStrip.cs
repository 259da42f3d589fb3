/*
 * A tool strip with the same mouse activation handling: it focuses itself when its form holds no
 * focus, before default processing.
 */
using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class ToolStrip : System.Windows.Forms.ToolStrip
	{
		private const int WM_MOUSEACTIVATE = 0x0021;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_MOUSEACTIVATE && this.CanFocus && !this.Focused)
			{
				Form owner = this.FindForm();
				if (owner != null && !owner.ContainsFocus)
				{
					this.Focus();
				}
			}

			base.WndProc(ref m);
		}
	}
}
