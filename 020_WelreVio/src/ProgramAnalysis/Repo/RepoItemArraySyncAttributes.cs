/*
 * Turns a filter's repository attribute list into the array-size synchronization facts used by
 * program analysis. FromGarmetra passes the same attribute list to four parsers, and each parser
 * picks the entries it handles by name: plain, cumulative, parallel and constant-size. The
 * parallel parser also yields at most one set of parallel synchronized inputs through an out
 * parameter. The resulting object holds these collections, and IsInputUsedInArraySyncAnalysis asks
 * them whether a given filter instance input takes part in the analysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Garmetra;

using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo
{
    public class RepoItemArraySyncAttributes
    {
        /// <summary>
        /// ToList copies each sequence once, so later enumeration of the caller's sequences is not
        /// repeated and the stored lists do not follow changes to them.
        /// </summary>
        public RepoItemArraySyncAttributes(IEnumerable<SingleFilterSynchroRepoPortsSet> synchonizedArraysPortSets, IEnumerable<CumulativeSingleFilterSynchroRepoPortsSet> cumulativeArraysPortSets, IEnumerable<ParallelFiltersSynchroRepoPortsSet> parallelSynchronizedArraysPortSets, IEnumerable<ArrayOutputWithConstSizedArray> constSizedArrayOutputs, ParallelSynchroInputsSet parallelSynchroInputsSet)
        {
            this.SynchonizedArraysPortSets = synchonizedArraysPortSets.ToList();
            this.CumulativeArraysPortSets = cumulativeArraysPortSets.ToList();
            this.ParallelSynchronizedArraysPortSets = parallelSynchronizedArraysPortSets.ToList();
            this.ConstSizedArrayOutputs = constSizedArrayOutputs.ToList();
            this.ParallelSynchroInputsSet = parallelSynchroInputsSet;
        }

        public IList<ArrayOutputWithConstSizedArray> ConstSizedArrayOutputs { get; }

        public IList<CumulativeSingleFilterSynchroRepoPortsSet> CumulativeArraysPortSets { get; }

        public ParallelSynchroInputsSet ParallelSynchroInputsSet { get; }

        public IList<ParallelFiltersSynchroRepoPortsSet> ParallelSynchronizedArraysPortSets { get; }

        public IList<SingleFilterSynchroRepoPortsSet> SynchonizedArraysPortSets { get; }

        /// <summary>
        /// Three checks in turn: a constant-size output whose size-providing input has the same
        /// name, then any parallel set, then any cumulative set that claims the input. The plain
        /// synchronized sets are not consulted.
        /// </summary>
        public bool IsInputUsedInArraySyncAnalysis(FilterInstanceInput filterInstanceInput)
        {
            // Matching is by port name, not by reference, because a filter instance input is a
            // different object from the repository input it came from.
            if (this.ConstSizedArrayOutputs.Any(constSync => constSync.ArraySizeProvider.Name == filterInstanceInput.Name))
            {
                return true;
            }

            if (this.ParallelSynchronizedArraysPortSets.Any(parallel => parallel.IsPortUsedInArraySyncAnalysis(filterInstanceInput)))
            {
                return true;
            }

            if (this.CumulativeArraysPortSets.Any(cumulative => cumulative.IsPortUsedInArraySyncAnalysis(filterInstanceInput)))
            {
                return true;
            }

            return false;
        }
      
        public static RepoItemArraySyncAttributes FromGarmetra(List attributes, NativeFilterRepoItem item)
        {
            ParallelSynchroInputsSet parallelSynchroInputsSet;
            // The parallel parse runs first and on its own line because its out value is the fifth
            // constructor argument.
            var parallelSizeSyncPortsSets =
                GetParallelSynchronizedPortSet(attributes, item.Inputs, item.Outputs, item, out parallelSynchroInputsSet);
            return new RepoItemArraySyncAttributes(
                     GetSynchronizedPortsSets(attributes, item.Inputs, item.Outputs, item),
                     GetSynchronizedCumulativePortsSets(attributes, item.Inputs, item.Outputs, item),
                     parallelSizeSyncPortsSets,
                     GetOutputsWithConstSizedArray(attributes, item.Inputs, item.Outputs, item),
                     parallelSynchroInputsSet
                );
        }

        /// <summary>
        /// Reads "ArraySyncConst" entries whose Value holds exactly two space-separated tokens, one
        /// input and one output, optionally wrapped in brackets. For example, "[inSize] [outData]"
        /// gives provider inSize and output outData. Two inputs or two outputs leave one side null
        /// and raise the missing-description error. A token that starts with neither "in" nor
        /// "out"/"diag" throws ApplicationException.
        /// </summary>
        private static IList<ArrayOutputWithConstSizedArray> GetOutputsWithConstSizedArray(List constSizedArrayPortsGarmetraList, IList<IRepoInput> inputs, IList<IRepoOutput> outputs, IRepoItem repoItem)
        {
            var result = new List<ArrayOutputWithConstSizedArray>();
            for (int i = 0; i < constSizedArrayPortsGarmetraList.Count; ++i)
            {
                var constSizedArrayPortName= constSizedArrayPortsGarmetraList[i].asStruct();
                if(constSizedArrayPortName["Name"].asString().Value != "ArraySyncConst")
                    continue;

                IRepoOutput outputWithConstSizedArray = null;
                IRepoInput constSizedArrayProvider = null;

                var inputAnsOutput = constSizedArrayPortName["Value"].asString().Value.Split(' ');
                if (inputAnsOutput.Length != 2)
                    throw new InvalidOperationException($"Invalid count of ports in filter {repoItem.Name}");

                foreach (var subStr in inputAnsOutput)
                {
                    // Brackets are stripped first and whitespace second, so "[inSize]" becomes
                    // "inSize" before the prefix test.
                    var port = subStr.Trim('[', ']').Trim();

                    if (port.StartsWith("in"))
                    {
                        var input = inputs.FirstOrDefault(inp => inp.Name == port);

                        if (input == null)
                        {
                            throw new InvalidOperationException(
                                $"Synchronized port '{port}' not found in filter {repoItem.Name}.");
                        }

                        constSizedArrayProvider = input;
                    }
                    else if (port.StartsWith("out") || port.StartsWith("diag"))
                    {
                        var output = outputs.FirstOrDefault(outp => outp.Name == port);

                        if (output == null)
                        {
                            throw new InvalidOperationException(
                                $"Synchronized port '{port}' not found in filter {repoItem.Name}.");
                        }
                        outputWithConstSizedArray = output;
                    }
                    else
                    {
                        throw new ApplicationException("Unknown port kind in const array synchronization information");
                    }
                }

                // A second token of the same kind overwrites the first, so this check catches a
                // description that names only one side.
                if (outputWithConstSizedArray == null || constSizedArrayProvider == null)
                {
                    throw new InvalidOperationException(
                              $"Missing ArraySync-Cons port description in filter {repoItem.Name}.");
                }
                result.Add(new ArrayOutputWithConstSizedArray(outputWithConstSizedArray, constSizedArrayProvider));
            }

            return result.AsReadOnly();
        }
         
        /// <summary>
        /// Parses "ArraySyncParallel" entries. Tokens inside [...] are condition inputs, tokens
        /// inside {...} form the parallel inputs set, and the remaining tokens are the synchronized
        /// ports. Each entry yields one of three results. If it has an inputs set, it becomes the
        /// out value. If it has conditions, it becomes a conditional parallel set. Otherwise it
        /// becomes a plain parallel set. For example, "out1 out2 [in1 in2]" gives ports out1 and
        /// out2 with conditions in1 and in2.
        /// </summary>
        private static IList<ParallelFiltersSynchroRepoPortsSet> GetParallelSynchronizedPortSet(List parallelSynchonizedPortsGarmetraList, IList<IRepoInput> inputs, IList<IRepoOutput> outputs, IRepoItem repoItem, out ParallelSynchroInputsSet parallelSynchroInputsSetRefactorMe)
        {
            // The out value stays null unless some entry contains a {...} section.
            parallelSynchroInputsSetRefactorMe = null;
            var result = new List<ParallelFiltersSynchroRepoPortsSet>();
            for (int i = 0; i < parallelSynchonizedPortsGarmetraList.Count; ++i)
            {
                if (parallelSynchonizedPortsGarmetraList[i].asStruct()["Name"].asString().Value != "ArraySyncParallel")
                    continue;

                var synchonizedPortsGarmetraList = parallelSynchonizedPortsGarmetraList[i].asStruct()["Value"].asString().Value;
                
                var ports = new List<IRepoPort>();
                List<IRepoInput> parallelToStopFiltersWhenConditionIsMetPortList = new List<IRepoInput>();
                var paralledlInputsSetPorts = new List<IRepoInput>();
                var portsArray = synchonizedPortsGarmetraList.Split(' ');
                if (portsArray.Length < 2)
                {
                    throw new InvalidOperationException($"Too few synchronized ports in filter {repoItem.Name}");
                }

                // Section flags are set before a token is classified and cleared after it, so the
                // tokens that hold the opening and closing marks both belong to the section. A
                // single token such as "[in1]" opens and closes its section by itself.
                bool nextAreParallelizedPorts = false;   // example [port1, port2]: from the port with '[' up to the port with ']'
                bool nextAreParallelizedInputsSetPorts = false;   // example {inSize_0, ...}
                foreach (var subStr in portsArray)
                {
                    // Commas are stripped as well, so "[in1, in2]" and "[in1 in2]" give the same
                    // port names.
                    var port = subStr.Trim('[', ']', ',', '{', '}').Trim();

                    // parallel to stop filter when condition is met 
                    if (subStr.Contains("["))    // Start parallel setup
                        nextAreParallelizedPorts = true;

                    if (subStr.Contains('{'))
                        nextAreParallelizedInputsSetPorts = true;

                    if (port.StartsWith("in"))
                    {
                        var input = inputs.FirstOrDefault(inp => inp.Name == port);

                        if (input == null)
                        {
                            throw new InvalidOperationException(
                                $"Synchronized port '{port}' not found in filter {repoItem.Name}.");
                        }
                            
                        if(nextAreParallelizedPorts)
                            parallelToStopFiltersWhenConditionIsMetPortList.Add(input);
                        else if (nextAreParallelizedInputsSetPorts)
                            paralledlInputsSetPorts.Add(input);
                        else
                            ports.Add(input);
                    }
                    else if (port.StartsWith("out") || port.StartsWith("diag"))
                    {
                        // A {...} section may hold only inputs, and a [...] section rejects
                        // outputs below, so outputs always land in the plain ports list.
                        if(nextAreParallelizedInputsSetPorts)
                            throw new InvalidOperationException($"Output cannot be used in input set section. Filter name: {repoItem.Name}, port name: {port}");

                        var output = outputs.FirstOrDefault(outp => outp.Name == port);

                        if (output == null)
                        {
                            throw new InvalidOperationException(
                                $"Synchronized port '{port}' not found in filter {repoItem.Name}.");
                        }
                        if (nextAreParallelizedPorts)
                            throw new InvalidOperationException($"Unexpected output '{port}' in conditions section in filter {repoItem.Name}.");

                        ports.Add(output);
                    }
                    else
                    {
                        throw new ApplicationException("Unknown port kind in array synchronization information");
                    }

                    if (subStr.Contains("]"))
                        nextAreParallelizedPorts = false;

                    if (subStr.Contains('}'))
                        nextAreParallelizedInputsSetPorts = false;
                    
                }

                // Both section kinds in one entry are rejected. Only one inputs set is accepted
                // per filter, and a second entry with {...} throws.
                if (paralledlInputsSetPorts.Any())
                {
                    if(parallelToStopFiltersWhenConditionIsMetPortList.Any())
                        throw new InvalidOperationException($"Condition inputs and parallel inputs sets are not supported in a single filter. Filter name: {repoItem.Name}.");
                    if(parallelSynchroInputsSetRefactorMe != null)
                        throw new InvalidOperationException("Please refactor GetParallelSynchronizedPortSet method. It doesn't support many ParallelSynchroInputsSet in a single filter");

                    parallelSynchroInputsSetRefactorMe = new ParallelSynchroInputsSet(
                        ports.Cast<IRepoOutput>().ToArray(), repoItem, paralledlInputsSetPorts.ToArray());
                }
                else if (parallelToStopFiltersWhenConditionIsMetPortList.Any())
                {
                    ParallelFiltersSynchroRepoPortsSet resultElement = new ConditionalParallelSynchroRepoPortsSet(ports.ToArray(), repoItem, parallelToStopFiltersWhenConditionIsMetPortList.ToArray());
                    result.Add(resultElement);
                }
                else
                {
                    ParallelFiltersSynchroRepoPortsSet resultElement = new ParallelFiltersSynchroRepoPortsSet(ports.ToArray(), repoItem);
                    result.Add(resultElement);
                }
            }

            return result.AsReadOnly();
        }

        /// <summary>
        /// Collects the Value strings of the attribute structs selected by tagName and drops null
        /// or empty values. Each remaining string is one space-separated port list.
        /// </summary>
        private static string[] GetPortNamesFromTagGarmetraList(List synchonizedPortsGarmetraList, string tagName)
        {
            return synchonizedPortsGarmetraList.GetStructsWithName(tagName).ToArray()
                .Select(t => t.GetStuctStringFieldValue("Value")).Where(tv => !string.IsNullOrEmpty(tv)).ToArray();
        }

        /// <summary>
        /// Each "ArraySync" value becomes one set, so a filter with several such entries gets
        /// several independent sets.
        /// </summary>
        private static IList<SingleFilterSynchroRepoPortsSet> GetSynchronizedPortsSets(List synchonizedPortsGarmetraList, IList<IRepoInput> inputs, IList<IRepoOutput> outputs, IRepoItem repoItem)
        {
            return GetPortNamesFromTagGarmetraList(synchonizedPortsGarmetraList, ArraySyncTag)
                .Select(tv => SingleFilterSynchroRepoPortsSet.FromPortsTagString(tv, repoItem, inputs, outputs))
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Same as the plain sets, but with the cumulative tag and the cumulative set type.
        /// </summary>
        private static IList<CumulativeSingleFilterSynchroRepoPortsSet> GetSynchronizedCumulativePortsSets(List synchonizedPortsGarmetraList, IList<IRepoInput> inputs, IList<IRepoOutput> outputs, IRepoItem repoItem)
        {
            return GetPortNamesFromTagGarmetraList(synchonizedPortsGarmetraList, CumulativeArraySyncTag)
                .Select(tv => CumulativeSingleFilterSynchroRepoPortsSet.FromPortsTagString(tv, repoItem, inputs, outputs))
                .ToList()
                .AsReadOnly();
        }

        const string ArraySyncTag = "ArraySync";
        const string CumulativeArraySyncTag = "ArraySyncCumulative";
    }
}
