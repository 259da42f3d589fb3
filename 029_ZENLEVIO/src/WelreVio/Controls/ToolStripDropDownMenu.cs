/*
 * A drop-down menu that raises ItemClicked only for items that are not separators.
 */
using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class ToolStripDropDownMenu : System.Windows.Forms.ToolStripDropDownMenu
	{
		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			if (!(e.ClickedItem is ToolStripSeparator))
			{
				base.OnItemClicked(e);
			}
		}
	}
}
