/*
 * Works out which macrofilters depend on which. It collects the macrofilters reachable from a
 * start macrofilter through filter instances of macro kind, and it finds the macrofilters that
 * directly instantiate a given one. SortMacrofiltersByUsingOrder builds on FindUsedMacrofilters:
 * it puts the reachable macrofilters first, in depth-first discovery order, and then appends the
 * rest.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Repository;
using Garmetra;

namespace WelreVio.Program
{

    public class MacrofiltersDependenciesHelper
    {
        /// <summary>
        /// The reachable set is kept only where it is also in allMacrofilters, and the other
        /// members follow in input order. Example: A uses B and B uses C, with allMacrofilters =
        /// [D, C, A]. Discovery gives [A, B, C], B is dropped, and D is appended, so the result is
        /// [A, C, D].
        /// </summary>
        public static IEnumerable<Macrofilter> SortMacrofiltersByUsingOrder(IEnumerable<Macrofilter> allMacrofilters, Macrofilter startMacrofiter)
        {
            var sortedMacrofilters = new List<Macrofilter>();
            var usedMacrofilters = FindUsedMacrofilters(startMacrofiter);
            sortedMacrofilters.AddRange(usedMacrofilters);

            // After a removal, i-- makes sure the element that shifted into slot i is still
            // checked.
            for (var i = 0; i < sortedMacrofilters.Count; i++)
            {
                var macrofilter = sortedMacrofilters[i];
                if (!allMacrofilters.Contains(macrofilter))
                {
                    sortedMacrofilters.Remove(macrofilter);
                    i--;
                }
            }

            // An item that appears twice in allMacrofilters is added only once because of the
            // Contains check.
            foreach (var macrofilter in allMacrofilters)
            {
                if (!sortedMacrofilters.Contains(macrofilter))
                    sortedMacrofilters.Add(macrofilter);
            }
            return sortedMacrofilters;
        }

        public static IEnumerable<Macrofilter> FindUsedMacrofilters(Macrofilter startMacrofiter)
        {
            var macrofilters = new List<Macrofilter>();
            if (startMacrofiter == null)
                return macrofilters;
            FindUsedMacrofilters(startMacrofiter, macrofilters);
            return macrofilters;
        }

        /// <summary>
        /// Depth-first pre-order: a macro is added before its children are visited. The Contains
        /// check lists each macrofilter once and stops the recursion on cycles, such as A uses B
        /// and B uses A.
        /// </summary>
        static void FindUsedMacrofilters(Macrofilter macro, IList<Macrofilter> usedMacrofilters)
        {
            usedMacrofilters.Add(macro);
            foreach (var macrofilterVariant in macro.Variants)
            {
                foreach (var filterInstance in macrofilterVariant.Instances)
                {
                    // The cast assumes that a FilterType of kind MacroFilter is a Macrofilter
                    // object; if it is not, the cast throws InvalidCastException.
                    if (filterInstance.FilterType.FilterKind == FilterKind.MacroFilter && !usedMacrofilters.Contains((Macrofilter)filterInstance.FilterType))
                        FindUsedMacrofilters((Macrofilter)filterInstance.FilterType, usedMacrofilters);
                }
            }
        }

        /// <summary>
        /// Finds direct users only, not indirect ones, by scanning every macrofilter of the
        /// contained macrofilter's parent program.
        /// </summary>
        public static IEnumerable<Macrofilter> FindMacrofiltersContaingMacrofilter(Macrofilter containedMacrofilter)
        {
            var result = new List<Macrofilter>();
            foreach (var macrofilter in containedMacrofilter.ParentProgram.AllMacrofilters)
            {
                foreach (var variant in macrofilter.Variants)
                {
                    foreach (var instance in variant.Instances)
                    {
                        if (instance.FilterType == containedMacrofilter)
                        {
                            result.Add(macrofilter);
                            // The break only leaves the instance loop, so a macrofilter that uses
                            // the target in two variants is added twice.
                            break;
                        }
                    }
                }
            }
            return result;
        }

    }


}
