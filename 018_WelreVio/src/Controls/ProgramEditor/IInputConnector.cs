/*
 * An input port connector that also holds a settable ConnectionLine alongside the base connector
 * members.
 */
using WelreVio.Program;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor
{
	public interface IInputConnector : IPortConnector, IProgramViewElement
	{
		ConnectionLine ConnectionLine { get; set; }
	}
}
