/*
 * A block that additionally exposes the FilterInstance it presents.
 */
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	public interface IFilterInstanceBlock : IBlock, IProgramViewElement, IAccessibleHost, ISelectableProgramElement
	{
		FilterInstance FilterInstance { get; }
	}
}
