using WelreVio.Program;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Port connector tied to the block that contains it.
	/// </summary>
	public interface IBlockConnector : IPortConnector, IProgramViewElement
	{
		/// <summary>
		/// Retrieves the block this connector belongs to.
		/// </summary>
		IBlock ParentContainer { get; }
	}
}
