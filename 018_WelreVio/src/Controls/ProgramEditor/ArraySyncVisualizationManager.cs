/*
 * Tracks which ports of one macrofilter variant belong to which array synchronization group and
 * gives each group an integer color index. It also builds per-port visualization objects that
 * carry any array sync problem found for that port. SetVariant binds a variant and subscribes to
 * its program's change service. The port-to-color map is built lazily on the first
 * GetVisualizationForPort call and dropped whenever the variant is set or ProgramAffected fires.
 * Default-data handlers report affected macrofilters to the change service when the change can
 * alter array sync results; the global parameter pair snapshots problems in the Before event and
 * compares them in the after event.
 */
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor
{

    /// <summary>
    /// Provides services for visualization of ports connectivity in terms of array synchronization groups
    /// and coloring synchronization groups.
    /// </summary>
    public class ArraySyncVisualizationManager
    {
        /// <summary>
        /// Bound variant; null until SetVariant is called with a non-null value.
        /// </summary>
        private MacrofilterVariant variant;
        /// <summary>
        /// Snapshot written by the Before handler, read and then cleared by the after handler.
        /// </summary>
        private VisualizationState visualisationStateBeforeGlobalParameterDataChanged;
        /// <summary>
        /// Port to color index map; null means not yet computed and triggers a rebuild in
        /// GetVisualizationForPort.
        /// </summary>
        private Dictionary<Port, int> colorGroups;

        /// <summary>
        /// Sets new variant of macrofilter to visualize.
        /// </summary>
        /// <param name="newVariant">New variant of macrofilter.</param>
        /// <param name="forceRefresh">If <see langword="true"/> then an update will be forced even if variant is the same as current one.</param>
        public void SetVariant(MacrofilterVariant newVariant, bool forceRefresh = false)
        {
            // Passing forceRefresh with the same variant still goes through unsubscribe, cache
            // reset and resubscribe, so handlers stay attached exactly once.
            if (newVariant == variant && !forceRefresh)
                return;

            // Detach from the old program first so its events no longer reach this manager.
            if (variant != null)
            {
                variant.ParentProgram.ChangeService.InputDefaultDataChanged -= ChangeService_InputDefaultDataChanged;
                variant.ParentProgram.ChangeService.GlobalParameterDefaultDataChanged -= ChangeService_GlobalParameterDefaultDataChanged;
                variant.ParentProgram.ChangeService.BeforeGlobalParameterDefaultDataChanged -= ChangeService_BeforeGlobalParameterDefaultDataChanged;
                variant.ParentProgram.ChangeService.VariantEndPortDefaultDataChanged -= ChangeService_VariantEndPortDefaultDataChanged;
                variant.ParentProgram.ChangeService.ProgramAffected -= ClearColorsCache;
            }

            variant = newVariant;
            // Color indices belong to one variant, so the map is rebuilt for the new one.
            colorGroups = null;

            if (variant != null)
            {
                variant.ParentProgram.ChangeService.InputDefaultDataChanged += ChangeService_InputDefaultDataChanged;
                variant.ParentProgram.ChangeService.GlobalParameterDefaultDataChanged += ChangeService_GlobalParameterDefaultDataChanged;
                variant.ParentProgram.ChangeService.BeforeGlobalParameterDefaultDataChanged += ChangeService_BeforeGlobalParameterDefaultDataChanged;
                variant.ParentProgram.ChangeService.VariantEndPortDefaultDataChanged += ChangeService_VariantEndPortDefaultDataChanged;
                variant.ParentProgram.ChangeService.ProgramAffected += ClearColorsCache;
            }
        }

        /// <summary>
        /// Gets array synchronization visualization state for port of macrofilter <paramref name="variant"/>.
        /// </summary>
        /// <param name="port">Port to check.</param>
        /// <param name="variant">Macrofilter variant.</param>
        /// <param name="macrofilterInstance">Instance of macrofilter for which color groups will be calculated.</param>
        /// <exception cref="ArgumentNullException"><paramref name="macrofilterInstance"/> is <see langword="null"/>.</exception>
        /// <returns>Information about visualization. Equal to <see langword="null"/> if visualization is not applicable for the <paramref name="port"/>.</returns>
        public ArraySyncGroupVisualization GetVisualizationForPort(Port port, MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterInstance == null)
                throw new ArgumentNullException(nameof(macrofilterInstance));

            // The map is built from the instance given on the first call after a reset; later
            // calls with another instance reuse it until the cache is cleared.
            if (colorGroups == null)
                RefreshColorGroups(macrofilterInstance);

            int colorIndex;
            // Ports left out of the map, such as lone ports with no synchronized partner, get no
            // visualization.
            if (!colorGroups.TryGetValue(port, out colorIndex))
                return null;

            // This uses the variant argument, which shadows the field, not the bound variant.
            var synchronizedPorts = ProgramMetadataAnalysis.GetSynchronizedPorts(port, variant);
            if (synchronizedPorts == null)
                return null;

            // A port whose only synchronized port is itself is shown only when connected.
            if (synchronizedPorts.Count == 1 && !port.IsConnected)
                return null;

            // Null when no problem involves this port; the visualization is still returned.
            var problem = FindArraySyncProblems(port, macrofilterInstance);
            return new ArraySyncGroupVisualization(colorIndex, synchronizedPorts, problem);
        }

        /// <summary>
        /// Checks if port of a given filter instance is used in the array synchronization analysis.
        /// </summary>
        private static bool IsPortUsedInArraySyncAnalysis(FilterInstanceInput filterInstanceInput)
        {
            // The cast selects the Port overload, which checks validity and array or
            // auto-convertible type.
            if (IsPortUsedInArraySyncAnalysis((Port)filterInstanceInput))
                return true;

            // Otherwise a native filter's array sync attributes may still mark the input as used;
            // the cast relies on NativeFilter kind meaning the filter type is a
            // NativeFilterRepoItem.
            return filterInstanceInput.ParentFilter.FilterType.FilterKind == FilterKind.NativeFilter &&
                ((NativeFilterRepoItem)filterInstanceInput.ParentFilter.FilterType).ArraySyncAttributes.IsInputUsedInArraySyncAnalysis(filterInstanceInput);
        }

        /// <summary>
        /// Checks if port is used in the array synchronization analysis.
        /// </summary>
        private static bool IsPortUsedInArraySyncAnalysis(Port port)
        {
            return port.IsValid &&
                (port.DataType.IsArray ||
                PinDataTypesHelper.IsTypeAutoConvertableToArray(port.DataType, port.ParentProgram.ConversionsProvider));
        }

        private InputsArraySynchronization FindArraySyncProblems(Port port, MacrofilterInstance macrofilterInstance)
        {
            InputsArraySynchronization result = null;
            // Dispatch on runtime port type; any other kind of port yields null.
            if (port is FilterInstanceInput)
                result = FindArraySyncProblems((FilterInstanceInput)port, macrofilterInstance);
            else if (port is MacrofilterVariantEndPortProperty)
                result = FindArraySyncProblems((MacrofilterVariantEndPortProperty)port);
            return result;
        }

        /// <summary>
        /// Finds array synchronization problems relative to the port.
        /// </summary>
        /// <param name="input">Input port to find problems of.</param>
        /// <param name="macrofilterInstance">Macro containing the <paramref name="input"/>'s filter.</param>
        private InputsArraySynchronization FindArraySyncProblems(FilterInstanceInput input, MacrofilterInstance macrofilterInstance)
        {
            // Yields the first problem whose inputs contain this input; a null or empty result
            // gives null.
            var problems = ArraySyncAnalysis.GetArraySyncProblemsOfFilterInstance(input.ParentFilter, macrofilterInstance, true);
            if (problems != null)
            {
                if (problems.Count > 0)
                {
                    return problems.FirstOrDefault(synchro => synchro.Inputs.Contains(input));
                }
            }
            return null;
        }

        /// <summary>
        /// Finds array synchronization problems relative to the port.
        /// </summary>
        /// <param name="endPortProperty">Variant's end port to find problems of.</param>
        private InputsArraySynchronization FindArraySyncProblems(MacrofilterVariantEndPortProperty endPortProperty)
        {
            // If any variant property of the base port is marked manually, the returned problem is
            // reported as manually synchronized for the whole set.
            var manual = endPortProperty.BaseVariantPort.VariantProperties.Any(p => p.ArraysSynchronizedMarkedManually);
            var baseVariantPorts = new List<GarmetraTypedInput>(endPortProperty.BaseVariantPort.VariantProperties);
            // Problems cover all end ports of the variant; they only decide whether this end port
            // is involved, and the returned object is built fresh from the base port's variant
            // properties.
            ArraySyncAnalysis.CheckArraySyncOfVariantEndPorts(endPortProperty.ParentMacroVariant, out List<InputsArraySynchronization> problems);
            if (problems != null)
            {
                foreach (var problem in problems)
                {
                    if (problem.Inputs.Contains(endPortProperty))
                        return manual ?
                            new InputsArraySynchronization(baseVariantPorts, ArraysSynchronization.ManuallyMarkedAsSynchronized) :
                            new InputsArraySynchronization(baseVariantPorts, ArraysSynchronization.Desynchronized);
                    }
            }
            return null;
        }

        /// <summary>
        /// Handles the <see cref="ProgramModelChangeService.InputDefaultDataChanged"/> event of program.
        /// </summary>
        private void ChangeService_InputDefaultDataChanged(object sender, InstanceInputEventArgs e)
        {
            // using MacrofilterAffected because ArraySyncGroups cache will be broken.
            if (e.InputPort != null)
            {
                // Only inputs that take part in array sync analysis mark their macro affected; a
                // plain non-convertible scalar input change is ignored.
                if (IsPortUsedInArraySyncAnalysis(e.InputPort))
                    e.ProgramModel.ChangeService.MacrofilterAffected(e.InputPort.ParentMacro);
            }
        }

        /// <summary>
        /// Handles the <see cref="ProgramModelChangeService.VariantEndPortDefaultDataChanged"/> event of program.
        /// </summary>
        private void ChangeService_VariantEndPortDefaultDataChanged(object sender, VariantEndPortEventArgs e)
        {
            // using MacrofilterAffected because ArraySyncGroups cache will be broken.
            if (IsPortUsedInArraySyncAnalysis(e.VariantEndPort))
                e.VariantEndPort.ParentProgram.ChangeService.MacrofilterAffected(e.VariantEndPort.ParentMacro);
        }

        /// <summary>
        /// Handles the <see cref="ProgramModelChangeService.BeforeGlobalParameterDefaultDataChanged"/> event of program.
        /// </summary>
        private void ChangeService_BeforeGlobalParameterDefaultDataChanged(object sender, GlobalParameterEventArgs e)
        {
            if (variant != null)
            {
                // Nil is true only when default data exists and is nil; null default data counts
                // as not nil.
                visualisationStateBeforeGlobalParameterDataChanged = new VisualizationState(
                    ProgramMetadataAnalysis.GetArraySyncProblems(variant.ParentProgram, true),
                    e.GlobalParameter.DefaultData != null && e.GlobalParameter.DefaultData.IsNil
                );
            }
            else
                visualisationStateBeforeGlobalParameterDataChanged = null;
        }

        /// <summary>
        /// Handles the <see cref="ProgramModelChangeService.GlobalParameterDefaultDataChanged"/> event of program.
        /// </summary>
        private void ChangeService_GlobalParameterDefaultDataChanged(object sender, GlobalParameterEventArgs e)
        {
            // Requires the Before event to have run first for this change.
            if (visualisationStateBeforeGlobalParameterDataChanged == null)
                throw new ApplicationException("Visualisation state not initialized.");

            var program = e.GlobalParameter.ParentProgram;
            var beforeChangeProblems = visualisationStateBeforeGlobalParameterDataChanged.ProblemsBeforeGlobalParameterDataChanged;
            var currentProblems = ProgramMetadataAnalysis.GetArraySyncProblems(program, true);

            // Set differences in both directions detect any added or removed problem, using the
            // problems' equality; for example before {A, B} and after {A} leaves B in the first
            // difference, so dataChange is true.
            bool dataChange = beforeChangeProblems.Except(currentProblems).Any() || currentProblems.Except(beforeChangeProblems).Any();
            // True when nil-ness flipped, e.g. nil before and a value now.
            bool activeNil = visualisationStateBeforeGlobalParameterDataChanged.WasGlobalParameterNilBeforeGlobalParameterDataChanged != e.GlobalParameter.DefaultData.IsNil;

            if (dataChange || activeNil)
            {
                //  Problems has changed, all macros that use this global parameter are treated as affected.
                IEnumerable<Macrofilter> macrofiltersUsingGlobalParameter = program.AllMacrofilters.Where(macro => 
                    e.GlobalParameter.Connections.Any(conn => conn.DestinationPort.ParentMacro == macro));

                // Each macro holding a destination port of one of the parameter's connections is
                // reported once.
                foreach (var macro in macrofiltersUsingGlobalParameter.Distinct())
                    program.ChangeService.MacrofilterAffected(macro);
            }
            // Cleared so a later after event without its Before event throws.
            visualisationStateBeforeGlobalParameterDataChanged = null;
        }

        /// <summary>
        /// The next GetVisualizationForPort call rebuilds the map.
        /// </summary>
        private void ClearColorsCache(object sender, ProgramModelEventArgs e)
        {
            this.colorGroups = null;
        }

        private void RefreshColorGroups(MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterInstance == null)
                throw new ArgumentNullException(nameof(macrofilterInstance));

            // Partitions are computed for the bound variant field under the given instance.
            var relationPartitions = ProgramMetadataAnalysis.GetArraySyncGroupedPortsOfVariant(this.variant, macrofilterInstance);
            this.colorGroups = new Dictionary<Port, int>();

            // The index grows only for groups that get colored, so skipped groups use no color;
            // for partitions [], [p1] with p1 alone, and [p2, p3], p2 and p3 both get 0.
            int index = 0;
            foreach (var ports in relationPartitions)
            {
                if (ports.Count == 0)
                    continue;

                // A one-port partition is kept only if that port is synchronized with at least one
                // other port.
                if (ports.Count == 1)
                {
                    var synchronizedPorts = ProgramMetadataAnalysis.GetSynchronizedPorts(ports.Single(), this.variant);
                    if (synchronizedPorts == null)
                        throw new ApplicationException("Empty ports set.");

                    if (synchronizedPorts.Count < 2)
                        continue;
                }

                foreach (var port in ports)
                {
                    // A port in several partitions keeps the index of the first one.
                    if (!colorGroups.ContainsKey(port))
                        colorGroups.Add(port, index);
                }
                ++index;
            }
        }

        private class VisualizationState
        {
            public VisualizationState(IEnumerable<InputsArraySynchronization> problemsBeforeGlobalParameterDataChanged, bool wasGlobalParameterNilBeforeGlobalParameterDataChanged)
            {
                // ToList evaluates the problems now, so the later comparison sees the state from
                // before the change.
                this.ProblemsBeforeGlobalParameterDataChanged = problemsBeforeGlobalParameterDataChanged.ToList();
                this.WasGlobalParameterNilBeforeGlobalParameterDataChanged = wasGlobalParameterNilBeforeGlobalParameterDataChanged;
            }

            public IList<InputsArraySynchronization> ProblemsBeforeGlobalParameterDataChanged { get; }
            public bool WasGlobalParameterNilBeforeGlobalParameterDataChanged { get; }
        }
    }
}
