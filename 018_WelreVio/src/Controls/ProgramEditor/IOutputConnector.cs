using WelreVio.Program;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Output connector; one output can feed many inputs, so its lines are held as a bunch.
	/// </summary>
	public interface IOutputConnector : IPortConnector, IProgramViewElement
	{
		/// <summary>
		/// Wrapper of connection lines joining this output with its links.
		/// </summary>
		ConnectionLinesBunch ConnectionLinesBunch { get; set; }
	}
}
