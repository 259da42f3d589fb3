/*
 * Builds an indented text dump of an accessibility object tree. Each node becomes one line showing
 * its runtime type and ToString text, followed recursively by its children one level deeper.
 */
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Common
{
	class AccessibleObjectsViewer
	{
		public static string GetAccessibleObjectDescription(AccessibleObject ao)
		{
			return GetAccessibleObjectDescription(ao, 0);
		}

		private static string GetAccessibleObjectDescription(AccessibleObject ao, int nesting)
		{
			StringBuilder sb = new StringBuilder();
			// Indents four spaces per nesting level, so a grandchild at nesting 2 gets eight
			// leading spaces.
			sb.Append(string.Empty.PadLeft(nesting * 4));
			sb.AppendLine(ao.GetType().ToString() + ": " + ao.ToString());
			for (int i = 0; i < ao.GetChildCount(); i++)
			{
				string child = GetAccessibleObjectDescription(ao.GetChild(i), nesting + 1);
				sb.Append(child);
			}
			return sb.ToString();
		}
	}
}
