/*
 * Splits the array-carrying ports of one macrofilter variant into groups whose arrays are
 * synchronized, for a given macrofilter instance. Candidate port sets come from three places in
 * order: the variant's start block, its enabled filter instances, and its end block. Start sets
 * are always keyed by their ports' elementary sources. Later sets join a shared dictionary keyed
 * by their resolved global metadata source only if some port really carries array data; otherwise
 * they are kept as separate local groups. Shared groups are then merged pairwise while any two are
 * found synchronized, and the local groups are appended unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis.Repo
{
    internal class PortsGrouping
    {
        private readonly MacrofilterVariant macrofilterVariant;
        private readonly ArraysSynchronizationResolver resolver;

        public PortsGrouping(MacrofilterVariant macrofilterVariant, ArraysSynchronizationResolver resolver)
        {
            this.macrofilterVariant = macrofilterVariant;
            this.resolver = resolver;
        }

        /// <summary>
        /// The order of the three phases matters: start-block sources are registered first, so
        /// filter and end-block ports whose resolved source matches one of those keys join that
        /// group through TryAddPortToGroup instead of starting a new one.
        /// </summary>
        public IList<PortsSet> GroupPorts(MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterInstance == null)
            {
                throw new ArgumentNullException("macrofilterInstance");
            }

            // Holds the groups that can be merged later, keyed by metadata source; the local list
            // holds sets that have no array data source and so are never merged.
            var portsColorsDictionary = new ColorGroupsDictionary();
            var localColoredPorts = new List<PortsSet>();
            var macrofilterVariantPortsGroup = resolver.GetSynchonizedPortsSets(macrofilterVariant.ParentMacro,
                                                                                null,
                                                                                true,
                                                                                macrofilterVariant.ParentProgram.ConversionsProvider);

            var startArrayPortsArrays = GetArrayPortsInVariantStartSpecialBlock(macrofilterVariantPortsGroup);
            foreach (var portsSet in startArrayPortsArrays)
            {
                AddMacroInputPortsSetToColorsDictionary(portsSet, portsColorsDictionary);
            }

            var middleArrayPortsArrays = GetArrayPortsInFilterInstances();
            foreach (var portsSet in middleArrayPortsArrays)
            {
                AddFilterPortsSetOrMacroOutputPortsSetToColorsDictionary(portsSet, portsColorsDictionary, localColoredPorts, macrofilterInstance);
            }

            var endArrayPortsArrays = GetArrayPortsInVariantEndSpecialBlock(macrofilterVariantPortsGroup);
            foreach (var portsSet in endArrayPortsArrays)
            {
                AddFilterPortsSetOrMacroOutputPortsSetToColorsDictionary(portsSet, portsColorsDictionary, localColoredPorts, macrofilterInstance);
            }

            // Deduplication happens here: each key that shares one PortsSet would otherwise return
            // the same group more than once.
            var groups = portsColorsDictionary.GetPortGroups();
            MergeColoredGroups(groups, macrofilterInstance);

            // Merged shared groups come first, then the local groups in the order they were
            // collected.
            var result = new List<PortsSet>();
            result.AddRange(groups);
            result.AddRange(localColoredPorts);
            return result;
        }

        /// <summary>
        /// True when the port is connected, whatever its type. An unconnected port counts only if
        /// it is a valid GarmetraTypedInput that is not an uninstantiated filter input, is not a
        /// quasi-array, and has default data with a non-null array size.
        /// </summary>
        private static bool HasPortNonEmptyArrayDataSource(Port port)
        {
            if (port.IsConnected)
            {
                return true;
            }

            if (port is GarmetraTypedInput)
            {
                if (!port.IsValid)
                {
                    return false;
                }

                var noGarmetraDefinitionFilterInput = port as FilterInstanceInput;
                if (noGarmetraDefinitionFilterInput != null && noGarmetraDefinitionFilterInput.IsUninstantiated)
                {
                    return false;
                }

                if (port.DataType.IsQuasiArray())
                {
                    // QA is not Array
                    return false;
                }

                // Otherwise, the array will appear in output each iteration, assuming we have at least one E in the array.
                if (((GarmetraTypedInput)port).DefaultData.GetArraySize(port.ParentProgram) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps metadata sources to the port groups they feed; several keys may refer to the very
        /// same PortsSet object, so adding a port through one key is visible through all of them.
        /// </summary>
        private class ColorGroupsDictionary
        {
            private readonly Dictionary<MetadataSource, PortsSet> innerDictionary;

            public ColorGroupsDictionary()
            {
                this.innerDictionary = new Dictionary<MetadataSource, PortsSet>();
            }

            /// <summary>
            /// Dictionary.Add throws if an equal key is already present, so callers check the key
            /// first or know it is new.
            /// </summary>
            public void AddPortsListWithSource(MetadataSource source, PortsSet groupedPorts)
            {
                this.innerDictionary.Add(source, groupedPorts);
            }

            public bool DoesContainMetadataSource(MetadataSource source)
            {
                return this.innerDictionary.ContainsKey(source);
            }

            /// <summary>
            /// Makes anotherSource an alias for originalSource's group; when originalSource has no
            /// entry, nothing is added.
            /// </summary>
            public void UseTheSameGroupedPortsForAnotherSource(MetadataSource anotherSource, MetadataSource originalSource)
            {
                PortsSet originalGroup;
                if (this.innerDictionary.TryGetValue(originalSource, out originalGroup))
                {
                    this.innerDictionary.Add(anotherSource, originalGroup);
                }
            }

            // groups can be merged in MergeColoredGroups method
            public bool TryAddPortToGroup(MetadataSource source, Port port)
            {
                // A virtual filter output must never be a key here, so it is rejected with an
                // exception instead of being looked up.
                if (source.Port is FilterInstanceOutput && ((FilterInstanceOutput)source.Port).IsVirtual)
                {
                    throw new MetadataAnalysisException("Virtual port not allowed here");
                }

                PortsSet groupForSource;
                if (this.innerDictionary.TryGetValue(source, out groupForSource))
                {
                    groupForSource.Add(port);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns fresh copies, so merging the result later does not change the sets held in
            /// the dictionary. A group is skipped when an already kept set contains all of its
            /// ports: a set {A, B} stored under both A's and B's source gives one result, because
            /// the second copy's intersection count 2 equals its size 2. Only earlier kept sets are
            /// checked, and empty groups are dropped.
            /// </summary>
            public List<PortsSet> GetPortGroups()
            {
                var ret = new List<PortsSet>();
                foreach (var newGroup in this.innerDictionary.Values)
                {
                    var shouldAdd = true;
                    foreach (var set in ret)
                    {
                        var count = set.Intersect(newGroup).Count();
                        if (count != 0 && count == newGroup.Count)
                        {
                            shouldAdd = false;
                        }
                    }

                    if (shouldAdd && newGroup.Count > 0)
                    {
                        // Every returned set has at least one port, which MergeColoredGroups
                        // relies on when it reads element 0.
                        ret.Add(new PortsSet(newGroup));
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Builds one set per resolver-synchronized group of valid variant inputs, matched by name;
        /// variant inputs are not type-filtered here. Each valid array-like register start port
        /// becomes its own singleton set.
        /// </summary>
        private IList<PortsSet> GetArrayPortsInVariantStartSpecialBlock(IList<SingleFilterSynchroRepoPortsSet> macrofilterPortsSets)
        {
            var ret = new List<PortsSet>();
            foreach (var synchronizedPorts in macrofilterPortsSets)
            {
                var validPorts = macrofilterVariant.Inputs
                        .Where(i => i.IsValid && synchronizedPorts.ContainsPort(i.Name))
                        .ToList<VariantStartPort>();
                if (validPorts.Any())
                {
                    ret.Add(new PortsSet(validPorts));
                }
            }

            foreach (var port in macrofilterVariant.RegisterStartPorts)
            {
                if (port.IsValid && port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(port.ParentProgram.ConversionsProvider))
                {
                    var list = new List<VariantStartPort>{port};
                    ret.Add(new PortsSet(list));
                }
            }

            // Start Port Properties
            foreach (var port in macrofilterVariant.StartPortProperties)
            {
                // An array-like start port property joins the set that holds its base port, or
                // forms a new singleton set if none does.
                if (port.IsValid && port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(port.ParentProgram.ConversionsProvider))
                {
                    var portsSet = ret.FirstOrDefault(candidate => candidate.Contains(port.BasePort));
                    if (portsSet != null)
                    {
                        portsSet.Add(port);
                    }
                    else
                    {
                        ret.Add(new PortsSet(new List<VariantStartPort> { port}));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Register end ports come first as singletons, then the valid variant outputs grouped by
        /// the resolver's synchronized sets.
        /// </summary>
        private IList<PortsSet> GetArrayPortsInVariantEndSpecialBlock(IList<SingleFilterSynchroRepoPortsSet> macrofilterPortsSets)
        {
            var ret = new List<PortsSet>();
            foreach (var port in macrofilterVariant.RegisterEndPorts)
            {
                if (port.IsValid && port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(macrofilterVariant.ParentProgram.ConversionsProvider))
                {
                    var list = new List<VariantEndPort>{port};
                    ret.Add(new PortsSet(list));
                }
            }

            foreach (var synchronizedPorts in macrofilterPortsSets)
            {
                var validPorts = macrofilterVariant.Outputs
                        .Where(o => o.IsValid && synchronizedPorts.ContainsPort(o.Name))
                        .ToList<VariantEndPort>();
                if (validPorts.Any())
                {
                    ret.Add(new PortsSet(validPorts));
                }
            }

            // End Port Properties
            foreach (var port in macrofilterVariant.EndPortProperties)
            {
                // An array-like end port property is added only to an existing set that holds its
                // base variant port; unlike at the start block, one with no such set is dropped.
                if (port.IsValid && port.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(macrofilterVariant.ParentProgram.ConversionsProvider))
                {
                    var ports = ret.FirstOrDefault(candidate => candidate.Contains(port.BaseVariantPort));
                    if (ports != null)
                    {
                        ports.Add(port);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Only instances whose mode is valid and that are not effectively disabled are scanned;
        /// each synchronized set of an instance yields at most one PortsSet.
        /// </summary>
        private IList<PortsSet> GetArrayPortsInFilterInstances()
        {
            var ret = new List<PortsSet>();
            foreach (
                    var filterInstance in
                            macrofilterVariant.Instances.Where(i => i.InstanceMode.IsValid && !i.IsEffectivelyDisabled))
            {
                foreach (var synchronizedPorts in ProgramMetadataAnalysis.GetSynchonizedPortsSets(filterInstance, true))
                {
                    var currentSetResult = new List<Port>();
                    foreach (var input in filterInstance.Inputs)
                    {
                        if (input.IsValid)
                        {
                            // A non-array input is still kept when the instance mode is any array;
                            // the inner comment covers this.
                            if (!input.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(input.ParentProgram.ConversionsProvider))
                            {
                                // this isn't any array, so add it only if it can be expanded
                                if (!filterInstance.InstanceMode.IsAnyArray)
                                {
                                    continue;
                                }
                            }

                            // Expanded inputs are always left out, while outputs below have no
                            // such check.
                            if (!input.IsExpanded && synchronizedPorts.ContainsPort(input.Name))
                            {
                                currentSetResult.Add(input);
                            }
                        }
                    }

                    foreach (var output in filterInstance.Outputs)
                    {
                        if (output.IsValid)
                        {
                            if (!output.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(output.ParentProgram.ConversionsProvider))
                            {
                                // this isn't any array, so add it only if it can be expanded
                                if (!filterInstance.InstanceMode.IsAnyArray)
                                {
                                    continue;
                                }
                            }

                            if (synchronizedPorts.ContainsPort(output.Name))
                            {
                                currentSetResult.Add(output);
                            }
                        }
                    }

                    // Sets with no matching port are dropped, so every returned set is non-empty.
                    if (currentSetResult.Count > 0)
                    {
                        ret.Add(new PortsSet(currentSetResult));
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Each port is stored under its own elementary source, and all of these keys point at the
        /// one shared set, so a later port resolving to any of them extends that same set.
        /// </summary>
        private void AddMacroInputPortsSetToColorsDictionary(PortsSet portsInArraySyncGroup, ColorGroupsDictionary globalColorsDictionary)
        {
            foreach (var port in portsInArraySyncGroup)
            {
                globalColorsDictionary.AddPortsListWithSource(new ElementaryMetadataSource(port), portsInArraySyncGroup);
            }
        }

        private void AddFilterPortsSetOrMacroOutputPortsSetToColorsDictionary(PortsSet portsInArraySyncGroup, ColorGroupsDictionary globalColorsDictionary, List<PortsSet> localColoredPorts, MacrofilterInstance macrofilterInstance)
        {
            // Only one port with a real array source is needed to send the whole set to the
            // merging stage.
            if (portsInArraySyncGroup.Any(HasPortNonEmptyArrayDataSource))
            {
                AddFilterPortsSetOrMacroOutputPortsSetToGlobalColorsDictionary(portsInArraySyncGroup, globalColorsDictionary, macrofilterInstance);
            }
            else
            {
                localColoredPorts.Add(portsInArraySyncGroup);
            }
        }

        /// <summary>
        /// Ports are walked in order and lastSource carries the most recent resolved source across
        /// iterations, so a port with no resolvable source joins the group of the port before it.
        /// Nil-data sources are skipped and do not update lastSource.
        /// </summary>
        private void AddFilterPortsSetOrMacroOutputPortsSetToGlobalColorsDictionary(PortsSet portsInArraySyncGroup, ColorGroupsDictionary globalColorsDictionary, MacrofilterInstance macrofilterInstance)
        {
            MetadataSource lastSource = null;
            foreach (var port in portsInArraySyncGroup)
            {
                var source = resolver.GetGlobalMetadataSource(port);

                if (source != null && source.IsProvidingNilData)
                {
                    continue;
                }

                // For a ghost instance, a merging source whose components are all single-port
                // sources on macrofilter variant inputs is replaced by its first component.
                if (macrofilterInstance.IsGhostInstance && source is MergingMetadataSource)
                {
                    var mergingSource = source as MergingMetadataSource;
                    if (mergingSource.Components.All(c => c is SinglePortMetadataSource && ((SinglePortMetadataSource)c).Port is MacrofilterVariantInput))
                    {
                        source = mergingSource.Components[0];
                    }
                }

                // Borrowing lastSource also makes this port's own elementary source an alias of
                // that group; the code below then puts the port into the group.
                if (source == null && lastSource != null)
                {
                    source = lastSource;
                    globalColorsDictionary.UseTheSameGroupedPortsForAnotherSource(new ElementaryMetadataSource(port), lastSource);
                }

                // Reached only when no earlier port produced a source: the port starts its own
                // singleton group keyed by its elementary source.
                if (source == null)
                {
                    lastSource = new ElementaryMetadataSource(port);
                    var tmpset = new List<Port> { port };
                    globalColorsDictionary.AddPortsListWithSource(new ElementaryMetadataSource(port), new PortsSet(tmpset));
                }
                else
                {
                    lastSource = source;
                    // The port is not the source's own port, so it joins the source's group, which
                    // is created if the source has no entry yet.
                    if (source.Port != port)
                    {
                        if (!globalColorsDictionary.TryAddPortToGroup(source, port))
                        {
                            var tmpset = new List<Port> { port };
                            globalColorsDictionary.AddPortsListWithSource(source, new PortsSet(tmpset));
                        }
                    }
                    else if (globalColorsDictionary.DoesContainMetadataSource(source))
                    {
                        // The key was just found, so TryAddPortToGroup is expected to succeed
                        // here.
                        if (!globalColorsDictionary.TryAddPortToGroup(source, port))
                        {
                            throw new MetadataAnalysisException("Please refactor me. Something's wrong.");
                        }
                    }
                    else
                    {
                        var tmpset = new List<Port> { port };
                        globalColorsDictionary.AddPortsListWithSource(source, new PortsSet(tmpset));
                    }
                }
            }
        }

        /// <summary>
        /// Repeats passes over all pairs i &lt; j until a full pass merges nothing; after each
        /// merge, scanning restarts from the start because indices have shifted. Each comparison
        /// uses only the first port of each group, seen through the macrofilter instance.
        /// </summary>
        private void MergeColoredGroups(List<PortsSet> groups, MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterInstance == null)
            {
                throw new ArgumentNullException("macrofilterInstance");
            }

            // With fewer than two groups there is no pair to test.
            if (groups.Count < 2)
            {
                return;
            }

            bool merged;
            do
            {
                merged = false;
                for (int i = 0; i < groups.Count; i++)
                {
                    for (int j = 0; j < groups.Count; j++)
                    {
                        if (i >= j)
                        {
                            continue;
                        }

                        var setBeforeSync = groups[i];
                        var setAfterSync = groups[j];

                        var instanceBeforeSync = setBeforeSync[0];
                        var instanceAfterSync = setAfterSync[0];
                        // Two groups headed by ports of one filter instance are never merged with
                        // each other.
                        if ((instanceBeforeSync as IFilterInstancePort) != null &&
                            (instanceAfterSync as IFilterInstancePort) != null &&
                            ((IFilterInstancePort)instanceBeforeSync).ParentFilter ==
                            ((IFilterInstancePort)instanceAfterSync).ParentFilter)
                        {
                            // Skipping merging if the two considered instances are from the same filter.
                            continue;
                        }

                        // Group j is folded into group i, so the surviving group keeps group i's
                        // head port for later comparisons.
                        if (ProgramMetadataAnalysis.
                                CheckArraysSynchronization(macrofilterInstance.GetInstancePort(instanceBeforeSync),
                                                           macrofilterInstance.GetInstancePort(instanceAfterSync),
                                                           true) ==
                            ArraysSynchronization.Synchronized)
                        {
                            groups[i].AddRange(groups[j]);
                            groups.RemoveAt(j);
                            merged = true;
                            break;
                        }
                    }

                    if (merged)
                    {
                        break;
                    }
                }
            } while (merged);
        }
    }
}
