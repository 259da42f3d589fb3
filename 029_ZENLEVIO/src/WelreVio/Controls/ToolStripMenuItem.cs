using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class ToolStripMenuItem : System.Windows.Forms.ToolStripMenuItem
	{
		/// <summary>
		/// Sub-menus use the separator-ignoring drop-down from this namespace, owned by this item.
		/// </summary>
		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			return new ToolStripDropDownMenu() { OwnerItem = this };
		}
	}
}
