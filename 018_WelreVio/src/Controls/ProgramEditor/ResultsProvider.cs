/*
 * Looks up the execution results the editor shows for a filter block or a macrofilter input/output
 * block, returning InstanceExecutionResult.Empty whenever nothing is available.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    internal static class ResultsProvider
    {
        public static InstanceExecutionResult GetFilterInstanceResults(FilterInstance filterInstance, ProgramViewSource viewSource)
        {
            // Results come from the static item the viewed macrofilter instance holds for this
            // filter; a missing item gives Empty.
            var staticItem = viewSource.MacrofilterInstance.GetFilterStaticItem(filterInstance, false);
            return staticItem == null ? InstanceExecutionResult.Empty : staticItem.ExecutionResults;
        }

        public static InstanceExecutionResult GetMacrofilterExecutionResults(MacrofilterVariant macrofilterVariant,
            MacrofilterInstance macrofilterInstance, MacrofilterBlockType ioBlockType)
        {
            // No instance, or visualization switched off in the options, leaves nothing to show.
            if (macrofilterInstance == null || AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.DisableVisualization)
            {
                return InstanceExecutionResult.Empty;
            }
            switch (ioBlockType)
            {
                case MacrofilterBlockType.Outputs:
                case MacrofilterBlockType.NextRegisters:
                    // Outputs and next registers both read the outputs results keyed by the
                    // variant's label. An absent label, and start or end ports, fall through to
                    // Empty.
                    if (macrofilterInstance.OutputsBlockExecutionResults.Keys.Contains(macrofilterVariant.Label))
                    {
                        return macrofilterInstance.OutputsBlockExecutionResults[macrofilterVariant.Label];
                    }
                    break;
                case MacrofilterBlockType.PrevRegisters:
                    return macrofilterInstance.RegisterInputsBlockExecutionResults;
                case MacrofilterBlockType.Inputs:
                    return macrofilterInstance.InputsBlockExecutionResults;
            }
            return InstanceExecutionResult.Empty;
        }
    }
}
