/*
 * A block label component that reports its name and minimum width, lays itself out and accepts
 * instance execution results, plus a factory that builds labels for filter instances, macrofilter
 * IO blocks and port definitions with their problems.
 */
using WelreVio.Program;
using System.Collections.Generic;
using System.Windows.Forms;
using InstanceResult = WelreVio.Program.InstanceExecutionResult;

namespace WelreVio.Controls.ProgramEditor
{
	internal interface IBlockLabel : IBlockComponent
	{
		string Name { get; }
		int GetMinimumWidth();
		void PerformLayout();
		void UpdateExecutionResults(InstanceResult results);
	}

	internal interface IBlockLabelFactory
	{
		BlockLabel CreateInstanceNameLabel(FilterInstance instance, IProgramView view, bool allowIndicators);
		BlockLabel CreateMacrofilterIOBlockName(MacrofilterBlockType blockType, IProgramView view);
		BlockLabel CreatePortDefinitionLabel(Port port, IProgramView view, IEnumerable<IProgramProblem> issues);
	}
}
