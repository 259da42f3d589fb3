/*
 * A block that additionally exposes its macrofilter block type and a MacrofilterVariant.
 */
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	public interface IMacrofilterIOBlock : IBlock, IProgramViewElement, IAccessibleHost, ISelectableProgramElement
	{
		MacrofilterBlockType BlockType { get; }
		MacrofilterVariant MacrofilterVariant { get; }
	}
}
