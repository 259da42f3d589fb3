/*
 * Caches lists of InputsArraySynchronization in static state shared by every caller, keyed first
 * by macrofilter instance and then by filter instance, so a lookup needs both keys. The
 * ConditionalWeakTable does not keep its macrofilter instance keys alive, so each inner dictionary
 * goes away with its key.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Class containing informations about problems checked in filter instance
    /// </summary>
    internal class FilterInstanceProblemCache
    {
        private class FilterInstanceSynchroDictionary
        {
            public Dictionary<FilterInstance, IList<InputsArraySynchronization>> Synchros { get; set; }
        }

        private static ConditionalWeakTable<MacrofilterInstance, FilterInstanceSynchroDictionary> cache = new ConditionalWeakTable<MacrofilterInstance, FilterInstanceSynchroDictionary>();

        public static void AddToCache(FilterInstance filterInstance, MacrofilterInstance macroInstance, IList<InputsArraySynchronization> inputsWithoutArraySync)
        {
            // A dictionary is created only on the first add for a macrofilter instance, so the
            // table's Add never sees an existing key.
            if (!cache.TryGetValue(macroInstance, out var filterInstanceSynchroDictionary))
            {
                filterInstanceSynchroDictionary = new FilterInstanceSynchroDictionary { Synchros = new Dictionary<Program.FilterInstance, IList<InputsArraySynchronization>>() };
                cache.Add(macroInstance, filterInstanceSynchroDictionary);
            }

            // Dictionary.Add throws ArgumentException if this filter instance was already added
            // for the same macrofilter instance.
            filterInstanceSynchroDictionary.Synchros.Add(filterInstance, inputsWithoutArraySync);
        }

        public static void Clear()
        {
            // Replacing the table drops every cached entry at once.
            cache = new ConditionalWeakTable<MacrofilterInstance, FilterInstanceSynchroDictionary>();
        }

        public static bool TryGetInputsWithoutArraySync(FilterInstance filterInstance, MacrofilterInstance macroInstance, out IList<InputsArraySynchronization> inputsWithoutArraySync)
        {
            if (cache.TryGetValue(macroInstance, out var filterInstanceSynchroDictionary))
            {
                return filterInstanceSynchroDictionary.Synchros.TryGetValue(filterInstance, out inputsWithoutArraySync);
            }

            // With no entry for the macrofilter instance, the out value is null and the result is
            // false.
            inputsWithoutArraySync = null;
            return false;
        }
    }
}
