/*
 * Builds a flame-graph profile of the program's last run timings and saves it as text chosen by
 * the user. DumpMacroStatistics walks the macrofilter tree recursively from the start
 * macrofilter's first instance. For each node it writes one "frame;frame;... value" line per timed
 * item, and GetExecutionTotalTime turns executor statistics into whole microseconds. Zero-padded
 * bracketed indices and special prefixes keep frame names in execution order.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace ZENLEVIO.Forms
{
    internal class FlameGraph
    {
        /// <summary>
        /// Get summarized execution time in microseconds
        /// </summary>
        private int GetExecutionTotalTime(IntPtr itemPtr, int instanceId = 0)
        {
            // When stats exist, they must contain the entries Count, First and Avg.
            var stats = Executor.GetItemStats(itemPtr, instanceId);
            if (stats == null)
                return 0;

            var totalCount = stats["Count"].asInt().Value;
            if (totalCount == 0)
                return 0;

            // "First" accounts for possible JIT overhead
            double totalTime = stats["First"].asFloat().Value * 1e6f;
            if (totalCount == 1)
                return (int)totalTime;

            totalTime += (double)(stats["Avg"].asFloat().Value * 1e6f) * (totalCount - 1);
            return (int)totalTime;
        }

        private int GetExecutionTotalTime(FilterInstance instance, int instanceId = 0)
        {
            // An instance with no executor pointer counts as 0.
            if (instance.ExecutorInstancePtr == IntPtr.Zero)
                return 0;

            return GetExecutionTotalTime(instance.ExecutorInstancePtr, instanceId);
        }

        private string InstanceIdStr(int id, int count)
        {
            // The id is zero-padded to the digit width of count, so id 3 with count 12 gives "03".
            // Names then sort in the same order as their indices.
            var digSpec = new String('0', count.ToString().Length);
            return id.ToString(digSpec);
        }

        private void DumpMacroStatistics(StringBuilder result, MacrofilterInstance instance, string currentStack)
        {
            // Macrofilter execution overhead - time spent in macrofilter instance that is not captured within the instance itself
            result.AppendLine(currentStack + " 0");
            result.AppendLine(currentStack + ";[-1] Inputs_HMI " + (int)(instance.TotalHmiReadTime * 1e3));
            result.AppendLine(currentStack + ";[-1] Inputs " + GetExecutionTotalTime(instance.MacrofilterClass.ExecutorInputsBlockPtr));

            // The executor id of this macrofilter instance selects per-instance statistics for
            // leaf filters. Input and output blocks use the default id 0.
            var idx = instance.ExecutorId;
            foreach (var variant in instance.MacrofilterClass.Variants)
            {
                var variantStack = currentStack;
                // A variant frame is inserted only when there is more than one variant.
                if (instance.MacrofilterClass.Variants.Count > 1)
                    variantStack = currentStack + ";[" + InstanceIdStr(variant.FindVariantIndex(), instance.MacrofilterClass.Variants.Count) + "]" + variant.Name;

                foreach (var filterInstance in variant.Instances)
                {
                    // The stack is built from FindInstanceIndex before comment blocks are skipped,
                    // so the indices shown match the instances' real positions.
                    var instanceStack = variantStack + ";[" + InstanceIdStr(filterInstance.FindInstanceIndex(), variant.InstancesCount) + "]" + filterInstance.Name;
                    if (filterInstance.FilterType.FilterKind == FilterKind.CommentBlock)
                        continue;

                    if (filterInstance.FilterType is Macrofilter macrofilter)
                    {
                        var localInstanceIndex = filterInstance.FindInstanceIndex();
                        // This picks the nested macrofilter instance that belongs to this parent
                        // at this position. First throws if no such instance exists.
                        var innerMacrofilterInstance = macrofilter.Instances.Where(
                            i => i.ParentInstance == instance && i.ItemIndex == localInstanceIndex).First();
                        DumpMacroStatistics(result, innerMacrofilterInstance, instanceStack);
                    }
                    else
                    {
                        result.AppendLine(instanceStack + " " + GetExecutionTotalTime(filterInstance, idx));
                    }
                }

                // Outputs execution time - in one graph it's the variant stack id (visually top)
                result.AppendLine(variantStack + ";[" + InstanceIdStr(variant.InstancesCount, variant.InstancesCount) + "]Outputs " + GetExecutionTotalTime(variant.ExecutorOutputsBlockPtr));
            }

            // The "@" character sorts after digits, so this frame follows the numbered frames at
            // its level.
            result.AppendLine(currentStack + ";" + "[@]Outputs_HMI " + (int)(instance.TotalHmiUpdateTime * 1e3));
        }

        /// <summary>
        /// Dump execution times for macrofilter and all its descendants into a format suitable for FlameGraph.pl
        /// </summary>
        public void DumpStatisticsForFlameGraph(ProgramModel programModel)
        {
            // All lines are gathered before the save dialog opens. If the dialog is cancelled, the
            // result is discarded.
            var resultBuilder = new StringBuilder();

            var firstInstance = programModel.StartMacrofilter.FirstInstance();
            DumpMacroStatistics(resultBuilder, firstInstance, firstInstance.MacrofilterClass.Name);

            using (var saveDlg = new SaveFileDialog())
            {
                saveDlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                if (saveDlg.ShowDialog() == DialogResult.OK)
                {
                    System.IO.File.WriteAllText(saveDlg.FileName, resultBuilder.ToString());
                }
            }
        }
    }
}
