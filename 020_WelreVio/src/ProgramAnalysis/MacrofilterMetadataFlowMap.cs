/*
 * Holds one variant flow map per variant of a macrofilter and answers most queries by handing them
 * to the map of the matching variant. FillFlowMap must run before anything else, because the other
 * methods read variantFlowMaps, which stays null until then. GetCorrespondingPortsSets combines
 * the port sets of all variants into sets that still correspond in every variant. It does this by
 * intersecting each set against each variant in turn, then merges the result and caches it on the
 * first call.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreVio;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis
{
    [DebuggerDisplay("{macrofilter.FullLocationDescription} ({GetType().Name, nq})")]
    class MacrofilterMetadataFlowMap
    {
        private readonly Macrofilter macrofilter;
        private List<MacrofilterVariantMetadataFlowMap> variantFlowMaps;
        private readonly IMetadataInformationProvider metadataInformationProvider;
        private IList<SingleFilterSynchroRepoPortsSet> correspondingPortsSets;

        public MacrofilterMetadataFlowMap(Macrofilter macrofilter, IMetadataInformationProvider metadataInformationProvider)
        {
            this.macrofilter = macrofilter;
            this.metadataInformationProvider = metadataInformationProvider;
        }

        public void FillFlowMap()
        {
            // Each call replaces the list with a new one, and each variant map is filled right
            // after it is created.
            variantFlowMaps = new List<MacrofilterVariantMetadataFlowMap>(macrofilter.Variants.Count);
            foreach (MacrofilterVariant variant in macrofilter.Variants)
            {
                MacrofilterVariantMetadataFlowMap variantFlowMap = new MacrofilterVariantMetadataFlowMap(variant, this.metadataInformationProvider);
                variantFlowMaps.Add(variantFlowMap);
                variantFlowMap.FillFlowMap();
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"MACROFILTER: {macrofilter.Name}");
            for (int i = 0; i < variantFlowMaps.Count; i++)
            {
                string variantFlowMapString = variantFlowMaps[i].ToString();
                sb.Append(variantFlowMapString);
                // The separator goes between variants only, so the text does not end with an extra
                // blank line.
                if (i < variantFlowMaps.Count - 1)
                {
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        public IList<SingleFilterSynchroRepoPortsSet> GetCorrespondingPortsSets()
        {
            // The result is computed once and cached, and a later FillFlowMap call does not clear
            // it.
            if (correspondingPortsSets == null)
            {
                IList<IList<SingleFilterSynchroRepoPortsSet>> listOfNestedVariantsSyncList = variantFlowMaps.Select(variant =>
                variant.GetCorrespondingPortsSets()).ToList();
                List<SingleFilterSynchroRepoPortsSet> innerSynchronizedSets = new List<SingleFilterSynchroRepoPortsSet>();


                if (listOfNestedVariantsSyncList.Count == 1)
                {
                    // in this case we don't need intersections because a given set does not depend on others
                    innerSynchronizedSets.AddRange(listOfNestedVariantsSyncList[0]);
                }
                else
                {
                    foreach (var variants in listOfNestedVariantsSyncList)
                    {
                        foreach (var c in variants)
                        {
                            // Sets without any output port are kept unchanged, because only sets
                            // with outputs have to be checked against every variant.
                            if (!c.ContainsAnyOutput)
                            {
                                innerSynchronizedSets.Add(c);
                                continue;
                            }

                            // When a set has outputs, its Inputs part is kept as a separate set as
                            // long as it has at least two ports, since a single port corresponds
                            // only to itself.
                            var outputs = c.Inputs.ToArray();
                            if (outputs.Length > 1)
                                innerSynchronizedSets.Add(new SingleFilterSynchroRepoPortsSet(outputs, c.ParentRepoItem));

                            // The working list starts with the whole port set, and each variant
                            // splits every current piece through IntersectPortsSetsWithOtherSet.
                            // The new pieces replace the old ones, so after the last variant only
                            // groups that correspond in every variant are left.
                            List<IRepoPort[]> corresponding = new List<IRepoPort[]>();
                            corresponding.Add(c.Ports);
                            foreach (MacrofilterVariantMetadataFlowMap variant in variantFlowMaps)
                            {
                                List<IRepoPort[]> allIntersections = new List<IRepoPort[]>();
                                for (int i = 0; i < corresponding.Count; i++)
                                {
                                    IEnumerable<IRepoPort[]> intersectedPortSets = variant.IntersectPortsSetsWithOtherSet(corresponding[i]);
                                    allIntersections.AddRange(intersectedPortSets);
                                }
                                corresponding = allIntersections;
                                // Once no piece is left, further variants cannot add anything, so
                                // the loop stops early.
                                if (corresponding.Count == 0)
                                    break;
                            }

                            foreach (var intersection in corresponding)
                            {
                                innerSynchronizedSets.Add(new SingleFilterSynchroRepoPortsSet(intersection, c.ParentRepoItem));
                            }
                        }
                    }
                }
                // The sets collected from all variants are passed to MergeRepoPortSets before the
                // list is cached.
                ProgramMetadataFlowMap.MergeRepoPortSets(innerSynchronizedSets);
                correspondingPortsSets = innerSynchronizedSets;
            }
            return correspondingPortsSets;
        }

        public MetadataSource GetMetadataSource(Port port)
        {
            if (port is VariantStartPort)
            {
                // A start port belongs to the macro rather than to one variant, so any variant map
                // of that macro is used. The call throws a NullReferenceException if no map has
                // that macro.
                return this.variantFlowMaps.FirstOrDefault(map => map.MacrofilterVariant.ParentMacro == port.ParentMacro)
                    .GetMetadataSource(port);
            }
            // Other ports are matched by their exact variant, and the result is null when that
            // variant is not part of this macrofilter.
            var variantMap = this.variantFlowMaps.Find(map => map.MacrofilterVariant == port.ParentMacroVariant);
            if (variantMap == null)
            {
                return null;
            }
            return variantMap.GetMetadataSource(port);
        }

        public IList<PortsSet> GetGroupedPortsOfVariant(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            // The variant must belong to this macrofilter; otherwise Find returns null and the
            // next call throws.
            MacrofilterVariantMetadataFlowMap variantFlowMap = this.variantFlowMaps.Find(map => map.MacrofilterVariant == variant);
            return variantFlowMap.GetGroupedPorts(macrofilterInstance);
        }

        public bool CheckArraySyncOfVariantEndPorts(MacrofilterVariant macrofilterVariant, out List<InputsArraySynchronization> inputsWithoutArraySync)
        {
            // Same precondition as GetGroupedPortsOfVariant: the variant must have a map here.
            MacrofilterVariantMetadataFlowMap variantFlowMap = this.variantFlowMaps.Find(map => map.MacrofilterVariant == macrofilterVariant);
            return variantFlowMap.CheckArraySyncOfVariantEndPorts(out inputsWithoutArraySync);
        }
    }
}
