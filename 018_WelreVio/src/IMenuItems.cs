/*
 * Returns a sequence of ToolStripItem objects from a single method.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreVio
{
	internal interface IMenuItems
	{
		IEnumerable<ToolStripItem> GetMenuItems();
	}
}
