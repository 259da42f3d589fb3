/*
 * Contract for an element that holds a settable accessible object, can create one, and lists its
 * child accessible objects.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor
{
	public interface IAccessibleHost
	{
		AccessibleObject AccessibleObject { get; set; }
		AccessibleObject CreateAccessibleObject();
		List<AccessibleObject> GetChildren();
	}
}
