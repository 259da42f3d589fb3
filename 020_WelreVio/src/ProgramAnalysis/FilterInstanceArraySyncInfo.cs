using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.FlowConditions;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Class used for comparing inputs of filter instance for metadata source synchronization problems.
	/// </summary>
    public class FilterInstanceArraySyncInfo : IFilterInstanceMetadataInfo
    {
		private readonly FilterInstance filterInstance;

		/// <summary>
		/// Creates an instance of filter info containing information about sets of synchronized inputs or outputs
		/// </summary>
		/// <param name="filterInstance">Filter instance to containing the set of synchronized inputs or outputs</param>
		/// <param name="sets">Sets of synchronized inputs or outputs</param>
		public FilterInstanceArraySyncInfo(FilterInstance filterInstance, IEnumerable<SingleFilterSynchroRepoPortsSet> sets)
		{
			this.filterInstance = filterInstance;
			// The sets are copied once here, so a lazy or later-changed sequence passed in does
			// not alter this info; a null sequence throws.
			Sets = sets.ToList();
		}

        /// <summary>
        /// Getas a list of synchronized sets of inputs or outputs.
        /// </summary>
		public IList<SingleFilterSynchroRepoPortsSet> Sets { get; }

        /// <summary>
        /// Checks if two given inputs are synchronized in filter info
        /// </summary>
        /// <param name="port1">First input</param>
        /// <param name="port2">Second input</param>
        public bool ArePortsSynchronizedInRepoItem(IFilterInstancePort port1, IFilterInstancePort port2)
		{
			// Ports are matched by name only, and both names must fall in the same set; a single
			// port named twice matches any set that contains it.
			return Sets.Any(portsSet => portsSet.Ports.Any(port => port.Name == port1.Name) && portsSet.Ports.Any(port => port.Name == port2.Name));
		}

        /// <summary>
        /// Geta a set synchro port set of the given inputs.
        /// </summary>
        /// <param name="inputs">Inputs to calculate synchronized set.</param>
        /// <param name="parentMacro">Parent macro of filter instance.</param>
        /// <param name="metadataSourceLibrary">Metadata source library used for analysis.</param>
        /// <returns>Set of synchronized ports</returns>
        public IList<SingleFilterSynchroRepoPortsSet> GetPortsSetsOfGivenInputs(List<GarmetraTypedInput> inputs, Macrofilter parentMacro, IMetadataSourceLibrary metadataSourceLibrary)
        {
            IList<SingleFilterSynchroRepoPortsSet> synchroSets = new List<SingleFilterSynchroRepoPortsSet>();
            foreach (var synchroSet in Sets)
            {
                // Each set is copied into a local before the lambda captures it.
                var localSynchroSet = synchroSet;
                var inGroupInputs = inputs.FindAll(inp => localSynchroSet.Ports.Contains(inp.InputType));
                var forEachPorts = new List<VariantStartPort>();
                var parallelMetaSrcPorts = new List<Tuple<VariantStartPort, ParallelMetadataFlowCondition>>();
                foreach (var inp in inGroupInputs)
                {
                    var metaSrc = metadataSourceLibrary.GetMetadataSource(inp);
                    // Merging, fixed-size and cumulative sources never count toward either
                    // grouping, so inputs fed by them never need to stay in step.
                    if (metaSrc == null || metaSrc is ParallelMergingMetadataSource || metaSrc is FixedSizeArrayMetadataSource || metaSrc is CumulativeMetadataSource)
                    {
                        continue;
                    }

                    if (metaSrc is ParallelMetadataSource paraMedata)
                    {
                        // A parallel source is grouped only when its port is a variant start and
                        // the source it wraps is a single-port source; other parallel sources are
                        // dropped.
                        if (paraMedata.Port is VariantStartPort port && paraMedata.OriginalMetadataSource is SinglePortMetadataSource)
                        {
                            parallelMetaSrcPorts.Add(new Tuple<VariantStartPort, ParallelMetadataFlowCondition>(paraMedata.Port as VariantStartPort, paraMedata.FlowCondition));
                        }
                    }
                    else
                    {
                        // Every variant start port reachable from a non-parallel source joins the
                        // for-each grouping, so one input can add several ports.
                        forEachPorts.AddRange(metaSrc.AllPorts.OfType<VariantStartPort>());
                    }
                }

                // Only array-like start ports stay, and duplicates reached through different
                // inputs are merged before counting.
                forEachPorts = forEachPorts.Where(startPort => startPort.DataType.IsArrayQuasiArrayOrAutoConvertableToArray(this.filterInstance.ParentProgram.ConversionsProvider)).Distinct().ToList();
                // A group of one port needs no synchronisation; two or more distinct ports produce
                // a set, for example three inputs reaching the same two start ports give one set
                // of two.
                if (forEachPorts.Count > 1)
                {
                    var ports = forEachPorts.Select(inp => inp.Parent).ToArray();
                    synchroSets.Add(new SingleFilterSynchroRepoPortsSet(ports, parentMacro));
                }

                if (parallelMetaSrcPorts.Count > 1)
                {
                    parallelMetaSrcPorts = parallelMetaSrcPorts.Distinct().ToList();
                }

                // The count is checked again because removing duplicates can bring it down to one.
                if (parallelMetaSrcPorts.Count > 1)
                {
                    // Ports are grouped by equal flow condition; only ports under the same
                    // condition must match, and each group of two or more becomes its own set.
                    var conditionGroups = parallelMetaSrcPorts.GroupBy(x => x.Item2).Select(grouping => grouping.Select(touple => touple.Item1).ToList());
                    foreach (var conditionGroup in conditionGroups)
                    {
                        if (conditionGroup.Count > 1)
                        {
                            var ports = conditionGroup.Select(inp => inp.Parent).ToArray();
                            synchroSets.Add(new SingleFilterSynchroRepoPortsSet(ports, parentMacro));
                        }
                    }
                }
            }

            return synchroSets;
        }

        /// <summary>
        /// Creates a meta data sources for the given output of current filter instance. Meta data source of output contatin meta data sources of all its sysnchronized outputs.
        /// </summary>
        /// <param name="filterOutput">Output to create metada source of.</param>
        /// <param name="metadataSourceLibrary">Metadata source library used for analysis.</param>
        /// <returns>Meta data source of filter instance output</returns>
        /// <exception cref="System.ArgumentException">Thrown when the output does not belong to the filter instance.</exception>
        internal IList<MetadataSource> CreateMetadataSourcesForFilterOutput(FilterInstanceOutput filterOutput, IMetadataSourceLibrary metadataSourceLibrary)
		{
			// Only outputs of this filter instance are accepted, because the ports are looked up
			// on it by name.
			if (filterOutput.ParentFilter != this.filterInstance)
			{
				throw new ArgumentException("Output does not belong to filterInstance.", "filterOutput");
			}

			var res = new List<MetadataSource>();
			foreach (var inputSet in Sets)
			{
                if (inputSet.Ports.Contains(filterOutput.OutputType))
                {
                    foreach (var portType in inputSet.Ports)
                    {
                        if (portType != filterOutput.OutputType)
                        {
                            // Ports whose names start with "in" are treated as inputs; any other
                            // port contributes only when the requested output is virtual.
                            if (portType.Name.StartsWith("in"))
                            {
                                var input = this.filterInstance.FindInput(portType.Name);
                                if (input == null)
                                    throw new MetadataAnalysisException(new ApplicationException($"Input {portType.Name} not found in filter {this.filterInstance.FullLocationDescription}."));
                                // Expanded inputs add no source.
                                if (!input.IsExpanded)
                                {
                                    // When the library has no source yet, an elementary source
                                    // built from the input itself is used, so no null entry
                                    // reaches the result.
                                    MetadataSource source = metadataSourceLibrary.GetMetadataSource(input) ?? new ElementaryMetadataSource(input);
                                    res.Add(source);
                                }
                            }
                            else if (filterOutput.IsVirtual)
                            {
                                // A virtual output takes its source from the real output named by
                                // its base port.
                                var basePort = this.filterInstance.FindOutput(((FilterInstanceVirtualRepoOutput)filterOutput.OutputType).BasePortName);
                                MetadataSource sourceO = metadataSourceLibrary.GetMetadataSource(basePort) ?? new ElementaryMetadataSource(basePort);
                                res.Add(sourceO);
                            }
                        }
                    }
                }
			}

			return res;
		}
	}
}
