/*
 * Helper routines over a program's macrofilters: walking the call tree, counting and listing where
 * a macrofilter is used, choosing a representative instance, collecting the native filters a macro
 * depends on, and validating macrofilter, register, input and output names. Most queries rest on
 * EnumerateInstances, a lazy breadth-first walk that visits each macrofilter at most once, so
 * recursive calls do not loop. The instance lookups depend on instance ids held in the program
 * model, so GetInstanceByInstanceId resets and recomputes them before searching. The name checks
 * run DataHelper's identifier rule first and return translated failure messages through an out
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Repository;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Program
{
    public static class MacrofilterHelper
    {
        /// <summary>
        /// Adds the root and every macrofilter reachable from it through deep enumeration. If the
        /// root is already in the set, an earlier deep walk has already covered its subtree, so the
        /// method returns early.
        /// </summary>
        private static void GetMacrofiltersInTree(Macrofilter treeRoot, HashSet<Macrofilter> result)
        {
            if (result.Contains(treeRoot))
                return;
            result.Add(treeRoot);
            foreach (var instance in EnumerateInstances(treeRoot, true))
                if (instance.FilterType is Macrofilter childMacro)
                    result.Add(childMacro);
        }

        /// <summary>
        /// Returns list of all active macrofilters, including recursive macro calls.
        /// </summary>
        public static List<Macrofilter> GetAllActiveMacrofilters(ProgramModel program)
        {
            // The HashSet removes macrofilters shared between trees. The order of the returned
            // list follows the set's enumeration and is not a call order.
            var result = new HashSet<Macrofilter>();
            GetMacrofiltersInTree(program.StartMacrofilter, result);
            // Macrofilters whose use type is not Normal count as extra roots besides the start
            // macrofilter, so their trees are included even when nothing from Main calls them.
            foreach (var macro in program.Macrofilters)
                if (macro.UseType != MacroUseType.Normal)
                    GetMacrofiltersInTree(macro, result);
            return result.ToList();
        }

        public static bool IsMacrofilterUsedInTree(Macrofilter macrofilter, Macrofilter treeRoot)
        {
            var result = new HashSet<Macrofilter>();
            GetMacrofiltersInTree(treeRoot, result);
            return result.Contains(macrofilter);
        }

        /// <summary>
        /// Counts pool macrofilters rather than instances, and only direct children. Each pool
        /// member adds 1 if its initialization section uses the target and at most 1 more if any
        /// variant does. For example, a macro using it in initialization and in two variants adds
        /// 2.
        /// </summary>
        private static int CountMacrofiltersUsageIn(Macrofilter macrofitler, IEnumerable<Macrofilter> pool)
        {
            int usageCounter = 0;
            foreach (var macro in pool)
            {
                // Reference comparison: an instance counts only when its FilterType is this exact
                // Macrofilter object.
                if (macro.SectionInitialization.Instances.Any(i => i.FilterType == macrofitler))
                    usageCounter++;
                foreach (var variant in macro.Variants)
                {
                    if (variant.Instances.Any(i => i.FilterType == macrofitler))
                    {
                        usageCounter++;
                        // Stops after the first matching variant so several variants add only 1.
                        break;
                    }
                }
            }
            return usageCounter;
        }

        public static int GetMacrofilterActiveUsageCount(Macrofilter macrofilter)
        {
            return CountMacrofiltersUsageIn(macrofilter, GetAllActiveMacrofilters(macrofilter.ParentProgram));
        }
        public static int GetMacrofilterAllUsageCount(Macrofilter macrofilter)
        {
            return CountMacrofiltersUsageIn(macrofilter, macrofilter.ParentProgram.AllMacrofilters);
        }

        /// <summary>
        /// Builds a comma-separated list of the names of macrofilters whose variants call the
        /// target, for example "A, B", or "" when there are none. Initialization sections are not
        /// checked here.
        /// </summary>
        public static string GetMacrofilterUsageText(Macrofilter macrofilter)
        {
            string usageText = "";
            foreach (var macro in macrofilter.ParentProgram.AllMacrofilters)
            {
                bool usedInMacro = false;
                foreach (var variant in macro.Variants)
                {
                    if (variant.Instances.Any(i => i.FilterType == macrofilter))
                    {
                        usedInMacro = true;
                        break;
                    }
                }
                if (usedInMacro)
                {
                    if (usageText != "")
                        usageText += ", ";
                    usageText += macro.Name;
                }
            }
            return usageText;
        }

        /// <summary>
        /// Order matters: ids are cleared across the whole program and then recalculated from the
        /// start macrofilter's starting instance, so the search sees ids for that start only. When
        /// no instance matches, the ghost instance is returned instead of null.
        /// </summary>
        public static MacrofilterInstance GetInstanceByInstanceId(int instanceId, Macrofilter macro, Macrofilter start)
        {
            macro.ParentProgram.ResetMacroInstancesId();
            start.StartingInstance.CalculateInstanceId();
            return macro.Instances
                .FirstOrDefault(p => p.InstanceId == instanceId) ?? macro.GhostInstance;
        }

        /// <summary>
        /// Aggregate throws on an empty sequence, so every caller checks Any first. On equal ids
        /// the earlier instance wins because the comparison is strict.
        /// </summary>
        private static MacrofilterInstance GetInstanceWithHighestId(IEnumerable<MacrofilterInstance> instances)
        {
            return instances.Aggregate((a, b) => a.InstanceId > b.InstanceId ? a : b);
        }

        /// <summary>
        /// Picks one instance to represent the macrofilter. A start or non-Normal macrofilter uses
        /// its own starting instance. Otherwise the candidates are non-ghost instances reached from
        /// such a start, tried in this order: executed or active instances in the start
        /// macrofilter, then any instance in the start macrofilter, then any executed or active
        /// instance, then any candidate. Each step takes the highest id, and the ghost instance is
        /// the fallback.
        /// </summary>
        public static MacrofilterInstance GetMacrofilterInstance(Macrofilter macrofilter)
        {
            if ((macrofilter.IsStart || macrofilter.UseType != MacroUseType.Normal) && macrofilter.HasStartingInstance)
                return macrofilter.StartingInstance;

            if (macrofilter.ParentProgram.StartMacrofilter == null)
                return macrofilter.GhostInstance;

            // This query is lazy, so the later Any calls and the final selection evaluate it
            // again.
            IEnumerable<MacrofilterInstance> candidateInstances = macrofilter.Instances
                .Where(i => !i.IsGhostInstance && i.StartingMacrofilter != null && (i.StartingMacrofilter.IsStart || i.StartingMacrofilter.UseType != MacroUseType.Normal));
            if (!candidateInstances.Any())
                return macrofilter.GhostInstance;
            //first try executed or active connected instances
            var connectedExecuted = candidateInstances.Where(i => i.ExecutionResults.Executed || i.IsActive);
            var connectedStart = connectedExecuted.Where(i => i.IsInStartMacrofilter);
            if (connectedStart.Any())
                return GetInstanceWithHighestId(connectedStart);
            var connectedIsInStartMacrofilter = candidateInstances.Where(i => i.IsInStartMacrofilter);
            if (connectedIsInStartMacrofilter.Any())
                return GetInstanceWithHighestId(connectedIsInStartMacrofilter);
            if (connectedExecuted.Any())
                return GetInstanceWithHighestId(connectedExecuted);

            //if no instance have been connected or active, return the last found one
            macrofilter.ParentProgram.UpdateMacrofilterInstancesId();
            return GetInstanceWithHighestId(candidateInstances);
        }

        /// <summary>
        /// Breadth-first walk that uses a list as a queue. For each macrofilter it yields the
        /// initialization-section instances first and then the instances of each variant in turn.
        /// With deep set to false, only startMacro's own instances are yielded. The walk is lazy,
        /// so nothing runs until it is enumerated.
        /// </summary>
        public static IEnumerable<FilterInstance> EnumerateInstances(Macrofilter startMacro,
            bool deep, Func<FilterInstance, bool> filter = null)
        {
            // startMacro is marked as seen at the start so a recursive call back to it is not
            // queued again.
            var checkedMacrosSet = new HashSet<Macrofilter>() { startMacro };
            var macrosToVisit = new List<Macrofilter> { startMacro };
            while (macrosToVisit.Any())
            {
                var current = macrosToVisit[0];
                macrosToVisit.RemoveAt(0);
                foreach (var instance in current.SectionInitialization.Instances)
                {
                    // A rejected instance is neither yielded nor descended into, so the filter
                    // prunes whole subtrees.
                    if (filter?.Invoke(instance) == false)
                        continue;
                    yield return instance;
                    if (!(deep && instance.FilterType is Macrofilter macro))
                        continue;
                    // Each macrofilter is queued at most once, which ends the walk on cyclic or
                    // repeated calls.
                    if (checkedMacrosSet.Contains(macro))
                        continue;
                    checkedMacrosSet.Add(macro);
                    macrosToVisit.Add(macro);
                }
                foreach (var variant in current.Variants)
                {
                    foreach (var instance in variant.Instances)
                    {
                        if (filter?.Invoke(instance) == false)
                            continue;
                        yield return instance;
                        if (!(deep && instance.FilterType is Macrofilter macro))
                            continue;
                        if (checkedMacrosSet.Contains(macro))
                            continue;
                        checkedMacrosSet.Add(macro);
                        macrosToVisit.Add(macro);
                    }
                }
            }
        }

        /// <summary>
        /// With ignoreDisabled true, effectively disabled instances and everything beneath them are
        /// skipped. Distinct removes a native filter that appears in several places.
        /// </summary>
        public static List<NativeFilterRepoItem> GetNativeFiltersUsedByMacro(Macrofilter startMacro, bool ignoreDisabled = true)
        {

            return EnumerateInstances(startMacro, true, i => !ignoreDisabled || !i.IsEffectivelyDisabled)
                .Select(fi => fi.FilterType)
                .OfType<NativeFilterRepoItem>()
                .Distinct()
                .ToList();

        }
        /// <summary>
        /// True when any native filter reached through enabled instances requires an additional
        /// license.
        /// </summary>
        public static bool ComputeFactorUsage(Macrofilter startMacro)
        {
            var f = GetNativeFiltersUsedByMacro(startMacro);
            return f.Any(f1 => f1.RequiresAdditionalLicense);
        }
        /// <summary>
        /// Passes false so that filters under disabled instances still add their categories.
        /// </summary>
        public static List<string> GetFilterCategoriesUsedByMacro(Macrofilter macro)
        {
            return GetNativeFiltersUsedByMacro(macro, false)
                .Select(i => i.Category)
                .Distinct().ToList();
        }

        /// <summary>
        /// Resolves the instance at the root of the selection's call chain. A null model gives
        /// null, no selection gives Main's starting instance, and a ghost instance is returned
        /// unchanged.
        /// </summary>
        public static MacrofilterInstance GetRootWorkerInstance(MacrofilterInstance selectedInstance, ProgramModel model)
        {
            if (model == null)
                return null;
            if (selectedInstance == null)
                return model.StartMacrofilter.StartingInstance;
            if (selectedInstance.IsGhostInstance)
                return selectedInstance;
            return selectedInstance.StartingMacrofilter.StartingInstance;
        }

        public static bool IsMacrofilterNameValid(ProgramModel model, string name, out string failureReason)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (!DataHelper.IsValidIdentifier(name, out failureReason))
            {
                failureReason = Tr("'{0}' is not a valid macrofilter identifier.", name) + "\n" + failureReason;
                return false;
            }
            // "Main" is rejected with the same message as a duplicate name.
            if (name == "Main" || !model.IsMacroNameUnique(name))
            {
                failureReason = Tr("'{0}' name is already in use.", name);
                return false;
            }
            failureReason = null;
            return true;
        }
        public static bool CanRename(this Macrofilter macrofilter, string name, out string failureReason)
        {
            if (macrofilter == null)
                throw new ArgumentNullException(nameof(macrofilter));
            // Keeping the current name always succeeds, even for Main, before any validation runs.
            if (name == macrofilter.Name)
            {
                failureReason = null;
                return true;
            }
            if (!IsMacrofilterNameValid(macrofilter.ParentProgram, name, out failureReason))
                return false;
            // The main check comes after name validation, so an invalid name reports its own
            // message first.
            if(macrofilter.IsMain)
            {
                failureReason = Tr("Unable to change the name of main macrofilter.");
                return false;
            }
            return true;
        }
        public static void ValidateMacrofilterName(this Macrofilter macrofilter, string name)
        {
            if (!macrofilter.CanRename(name, out string failureReason))
                throw new InvalidOperationException(failureReason);
        }

        public static bool IsRegisterNameValid(string name, out string message)
        {
            if (!DataHelper.IsValidIdentifier(name, out message))
            {
                message = Tr("'{0}' is not a valid macrofilter register identifier.", name) + "\n" + message;
                return false;
            }
            // The prefix alone is rejected below, so "regCount" passes while "reg" fails as too
            // short.
            if (!name.StartsWith("reg"))
            {
                message = Tr("Invalid name format for macrofilter register.\n" +
                               "Macrofilter register name must start with the 'reg' prefix.");
                return false;
            }

            if (name == "reg")
            {
                message = Tr("Macrofilter register name is too short.");
                return false;
            }

            message = null;
            return true;
        }

        public static bool IsInputNameValid(string name, out string message)
        {
            if (!DataHelper.IsValidIdentifier(name, out message))
            {
                message = Tr("'{0}' is not a valid macrofilter input identifier.", name) + "\n" + message;
                return false;
            }
            if (!name.StartsWith("in"))
            {
                message = Tr("Invalid name format for macrofilter input.\n" +
                               "Macrofilter input name must start with the 'in' prefix.");
                return false;
            }

            if (name == "in")
            {
                message = Tr("Macrofilter input name is too short.");
                return false;
            }

            message = null;
            return true;
        }

        public static bool IsOutputNameValid(string name, out string message)
        {
            if (!DataHelper.IsValidIdentifier(name, out message))
            {
                message = Tr("'{0}' is not a valid macrofilter output identifier.", name) + "\n" + message;
                return false;
            }
            // Either prefix is accepted. As with inputs and registers, the bare prefix on its own
            // is rejected.
            if (!name.StartsWith("out") && !name.StartsWith("diag"))
            {
                message = Tr("Invalid name format for macrofilter output.\n" +
                               "Macrofilter output name must start with either the 'out' or the 'diag' prefix.");
                return false;
            }

            if (name == "out" || name == "diag")
            {
                message = Tr("Macrofilter output name is too short.");
                return false;
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Unlike CountMacrofiltersUsageIn, this counts every direct instance in each listed
        /// macrofilter. Three calls spread over variants of one macro give 3 here but 1 there.
        /// </summary>
        public static int CountMacrofilterUsageIn(Macrofilter macro, List<Macrofilter> macroList)
        {
            int count = 0;
            foreach (Macrofilter m in macroList)
                foreach(FilterInstance fi in EnumerateInstances(m,false))
                    if (fi.FilterType == macro)
                        count++;
            return count;
        }
    }
}
