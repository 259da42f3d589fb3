/*
 * Builds one metadata flow map per macrofilter of a program and routes each query to the map of
 * the macrofilter it concerns. FillMap must run before any query, otherwise queries and ToString
 * throw ApplicationException. The flag is raised before building starts, so queries made while the
 * maps are being filled pass that check. Maps are created in the order given by
 * ProgramModel.SortMacrofiltersByDependencies, and a macrofilter without a map makes lookups throw
 * ArgumentException. MergeRepoPortSets is a separate helper that joins port sets sharing a port.
 */
using WelreVio.Program;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;
using System;
using System.Collections.Generic;
using System.Linq;


namespace WelreVio.ProgramAnalysis
{
    class ProgramMetadataFlowMap
    {
        private readonly ProgramModel programModel;

        private readonly IMetadataInformationProvider metadataInformationProvider;

        /// <summary>
        /// Keyed by macrofilter; each entry is added before its map is filled.
        /// </summary>
        private readonly Dictionary<Macrofilter, MacrofilterMetadataFlowMap> macrofilterMetadataFlows = new Dictionary<Macrofilter, MacrofilterMetadataFlowMap>();

        /// <summary>
        /// Set at the start of FillMap, not at its end, so it also admits calls made during
        /// filling.
        /// </summary>
        private bool macrofilterMetadataFlowsFilledOrBeingFilled = false;

        public ProgramMetadataFlowMap(ProgramModel programModel, IMetadataInformationProvider metadataInformationProvider)
        {
            this.programModel = programModel;
            this.metadataInformationProvider = metadataInformationProvider;
        }

        public void FillMap()
        {
            macrofilterMetadataFlowsFilledOrBeingFilled = true;

            foreach (Macrofilter macro in ProgramModel.SortMacrofiltersByDependencies(programModel.AllMacrofilters.ToList()))
            {
                MacrofilterMetadataFlowMap macroMetadataFlowMap = new MacrofilterMetadataFlowMap(macro, metadataInformationProvider);
                // Registering the map before FillFlowMap makes it findable while it fills; a
                // repeated FillMap call fails here because Dictionary.Add rejects an existing key.
                macrofilterMetadataFlows.Add(macro, macroMetadataFlowMap);

                macroMetadataFlowMap.FillFlowMap();
            }
        }

        public IList<SingleFilterSynchroRepoPortsSet> GetCorrespondingPortsSets(Macrofilter macrofilter)
        {
            if (macrofilter == null)
            {
                throw new ArgumentNullException("macrofilter");
            }

            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            MacrofilterMetadataFlowMap macroMetadataFlowMap;
            if (!macrofilterMetadataFlows.TryGetValue(macrofilter, out macroMetadataFlowMap))
            {
                throw new ArgumentException("Requested macrofilter doesn't belong to queried metadata flows map.");
            }

            return macroMetadataFlowMap.GetCorrespondingPortsSets();
        }

        public MetadataSource GetMetadataSource(Port port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            // A port outside any macrofilter has no source here and yields null instead of an
            // exception.
            if (port.ParentMacro == null)
            {
                return null;
            }

            MacrofilterMetadataFlowMap macroMetadataFlowMap;
            if (!macrofilterMetadataFlows.TryGetValue(port.ParentMacro, out macroMetadataFlowMap))
            {
                throw new ArgumentException("Requested macrofilter doesn't belong to queried metadata flows map.");
            }

            return macroMetadataFlowMap.GetMetadataSource(port);
        }

        public bool FindMetadataSourcesInCommonVariantOfOneOfParentMacros(
            MetadataSource port1ArraySource, MetadataSource port2ArraySource,
            MacrofilterInstance input1Instance, MacrofilterInstance input2Instance,
            out MetadataSource input1DataSource, out MetadataSource input2DataSource)
        {
            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            // A port that is not a MacrofilterVariantInput becomes null here, and
            // BuildDataSourcesStack turns a null input into an empty stack.
            MacrofilterVariantInput port1MacroInput = port1ArraySource.Port as MacrofilterVariantInput;
            MacrofilterVariantInput port2MacroInput = port2ArraySource.Port as MacrofilterVariantInput;

            MetadataSourcesStack port1DataSourcesStack = BuildDataSourcesStack(port1MacroInput, input1Instance);
            MetadataSourcesStack port2DataSourcesStack = BuildDataSourcesStack(port2MacroInput, input2Instance);

            return MetadataSourcesStack.FindMetadataSourcesInCommonVariantOfOneOfParentMacros(metadataInformationProvider,
                port1DataSourcesStack, port2DataSourcesStack, out input1DataSource, out input2DataSource);
        }

        public MetadataSourcesStack BuildDataSourcesStack(VariantStartPort input, MacrofilterInstance macrofilterInstance)
        {
            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            if (input == null)
            {
                return new MetadataSourcesStack();
            }

            // GetMetadataSource is handed over as the lookup the stack builder uses to resolve
            // ports.
            return MetadataSourcesStack.BuildDataSourcesStack(input, macrofilterInstance, GetMetadataSource);
        }

        public IList<PortsSet> GetGroupedPortsOfVariant(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            if (variant == null)
            {
                throw new ArgumentNullException("variant");
            }

            if (macrofilterInstance == null)
            {
                throw new ArgumentNullException("macrofilterInstance");
            }

            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            MacrofilterMetadataFlowMap macroMetadataFlowMap;
            // The map is chosen by the variant's parent macrofilter.
            if (!macrofilterMetadataFlows.TryGetValue(variant.ParentMacro, out macroMetadataFlowMap))
            {
                throw new ArgumentException("Requested macrofilter doesn't belong to queried metadata flows map.");
            }

            return macroMetadataFlowMap.GetGroupedPortsOfVariant(variant, macrofilterInstance);
        }

        public bool CheckArraySyncOfVariantEndPorts(MacrofilterVariant macrofilterVariant,
            out List<InputsArraySynchronization> inputsWithoutArraySync)
        {
            if (macrofilterVariant == null)
            {
                throw new ArgumentNullException("macrofilterVariant");
            }

            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            MacrofilterMetadataFlowMap macroMetadataFlowMap;
            if (!macrofilterMetadataFlows.TryGetValue(macrofilterVariant.ParentMacro, out macroMetadataFlowMap))
            {
                throw new ArgumentException("Requested macrofilter doesn't belong to queried metadata flows map.");
            }

            return macroMetadataFlowMap.CheckArraySyncOfVariantEndPorts(macrofilterVariant, out inputsWithoutArraySync);
        }

        public override string ToString()
        {
            if (!macrofilterMetadataFlowsFilledOrBeingFilled)
            {
                throw new ApplicationException("Flows map must be filled first!");
            }

            return String.Join(Environment.NewLine, macrofilterMetadataFlows.Values.Select(v => v.ToString()));
        }

        /// <summary>
        /// Repeatedly merges the ports of a later set into an earlier set that shares a port with
        /// it, then removes the later set. The scan restarts after each merge because the removal
        /// shifts indices, and it stops once no two sets overlap. For example, {a,b}, {c}, {b,d}
        /// merges the third set into the first, leaving two sets. The list is changed in place, and
        /// fewer than two sets need no work.
        /// </summary>
        internal static void MergeRepoPortSets(IList<SingleFilterSynchroRepoPortsSet> sets)
        {
            if (sets.Count < 2)
            {
                return;
            }

            while (true)
            {
                bool possibleDataConflictFound = false;

                for (int i = 0; i < sets.Count; i++)
                {
                    for (int j = 0; j < sets.Count; j++)
                    {
                        // The i < j test skips self-pairs and visits each pair of sets only once.
                        if (i < j && sets[i].Ports.Intersect(sets[j].Ports).Any())
                        {
                            sets[i].MergePorts(sets[j].Ports);
                            sets.RemoveAt(j);

                            possibleDataConflictFound = true;

                            break;
                        }
                    }

                    if (possibleDataConflictFound)
                    {
                        break;
                    }
                }

                if (!possibleDataConflictFound)
                {
                    break;
                }
            }
        }
    }
}
