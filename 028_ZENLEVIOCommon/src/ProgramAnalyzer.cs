/*
 * Indexes a program description by macrofilter name and answers queries about it. The description
 * is a Garmetra struct with Version and Modules fields. FromExecutor decodes one from the
 * executor's binary buffer as the "AvsProgram" type; FromAvsProgram takes one already built. Both
 * pass it to the private constructor, which fills the name map that most queries read. Instance
 * walks cover the shared InitializeSection first, then each variant's Acquire, Process and
 * Finalize sections in that order. DumpStatisticsToString also reads per-item timing statistics
 * from ExecutorCore and Executor for every macrofilter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Garmetra;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// The constructor is private, so instances come only from FromExecutor or FromAvsProgram,
    /// which turn any construction error into an InvalidOperationException.
    /// </summary>
    public sealed class ProgramAnalyzer
    {
        /// <summary>
        /// Maps each macrofilter's Name to its struct, using the default case-sensitive string
        /// comparison; it is filled once in the constructor and not changed afterwards.
        /// </summary>
        private Dictionary<string, Garmetra.Struct> macrofilterMap = null;

        private ProgramAnalyzer(Garmetra.Struct program)
        {
            // Only the presence of Version is checked; its value is not read anywhere here.
            if (!program.HasField("Version") || !program.HasField("Modules"))
            {
                throw new FormatException("Invalid program data structure.");
            }

            macrofilterMap = new Dictionary<string, Garmetra.Struct>();

            // Macrofilters from all modules go into one flat map, so module boundaries are not
            // kept.
            for (int moduleIndex = 0; moduleIndex < program["Modules"].asList().Count; moduleIndex++)
            {
                Garmetra.List moduleMacrofilters = program["Modules"].asList()[moduleIndex].asStruct()["Macrofilters"].asList();

                for (int macroIndex = 0; macroIndex < moduleMacrofilters.Count; macroIndex++)
                {
                    Garmetra.Struct macrofilter = moduleMacrofilters[macroIndex].asStruct();

                    // Name and Variants are required for each macrofilter; later code reads
                    // Variants without checking again.
                    if (!macrofilter.HasField("Name") || !macrofilter.HasField("Variants"))
                    {
                        throw new FormatException("Invalid program data structure.");
                    }

                    string macroName = macrofilter["Name"].asString().Value;

                    // Names must be unique across the whole program, not just within one module,
                    // so the same name in two modules is rejected.
                    if (macrofilterMap.ContainsKey(macroName))
                    {
                        throw new FormatException(string.Format("Invalid program data structure. Macrofilter \"{0}\" redefined.", macroName));
                    }

                    macrofilterMap.Add(macroName, macrofilter);
                }
            }
        }

        public static unsafe ProgramAnalyzer FromExecutor()
        {
            IntPtr programBuffer = Executor.GetProgram();

            // A zero pointer from the executor means no program is available, and this is reported
            // before any decoding is tried.
            if (programBuffer == IntPtr.Zero)
            {
                throw new InvalidOperationException("Unable to load program data from executor.");
            }

            try
            {
                Reader reader = new Reader((byte*)programBuffer.ToPointer(), int.MaxValue);

                // The buffer is decoded using the "AvsProgram" type registered in
                // Garmetra.Type.Env. Any decoding error, or a FormatException from the
                // constructor, is caught below and wrapped, with the original kept as
                // InnerException.
                return new ProgramAnalyzer(Garmetra.Type.Env.GetType("AvsProgram").ReadDataFromBinary(reader).asStruct());
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(string.Format("Error while loading program description for analysis from executor. {0}", exc.Message), exc);
            }
        }

        /// <summary>
        /// Works like FromExecutor but with an already decoded struct; only the message prefix of
        /// the wrapped exception differs.
        /// </summary>
        public static ProgramAnalyzer FromAvsProgram(Garmetra.Struct program)
        {
            try
            {
                return new ProgramAnalyzer(program);
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(string.Format("Error while loading program description in HMI data binding loader. {0}", exc.Message), exc);
            }
        }

        /// <summary>
        /// An unknown name raises InvalidOperationException rather than KeyNotFoundException, and
        /// the lookup is exact and case-sensitive.
        /// </summary>
        public Garmetra.Struct GetMacrofilter(string name)
        {
            Garmetra.Struct macro;

            if (!macrofilterMap.TryGetValue(name, out macro))
            {
                throw new InvalidOperationException(string.Format("Program has no macrofilter \"{0}\".", name));
            }

            return macro;
        }

        /// <summary>
        /// Yields each element of the section's Body list, in order, as a struct; because it is an
        /// iterator, a missing Body fails only when enumeration starts.
        /// </summary>
        IEnumerable<Garmetra.Struct> sectionInstances(Garmetra.Struct section)
        {
            Garmetra.List instances = section["Body"].asList();

            for (int i = 0; i < instances.Count; i++)
            {
                yield return instances[i].asStruct();
            }
        }

        /// <summary>
        /// Yields InitializeSection once, then Acquire, Process and Finalize for each variant. For
        /// example, with two variants the order is Init, A0, P0, F0, A1, P1, F1. The Variants check
        /// runs on the first MoveNext, not at the call.
        /// </summary>
        IEnumerable<Garmetra.Struct> macrofilterInstances(Garmetra.Struct macrofilter)
        {
            if (!macrofilter.HasField("Variants"))
            {
                throw new FormatException("Specified macrofilter has no \"Variants\" field.");
            }

            foreach (Garmetra.Struct instance in sectionInstances(macrofilter["InitializeSection"].asStruct()))
            {
                yield return instance;
            }

            Garmetra.List variants = macrofilter["Variants"].asList();

            for (int i = 0; i < variants.Count; i++)
            {
                Garmetra.Struct variant = variants[i].asStruct();

                foreach (Garmetra.Struct instance in sectionInstances(variant["AcquireSection"].asStruct()))
                {
                    yield return instance;
                }

                foreach (Garmetra.Struct instance in sectionInstances(variant["ProcessSection"].asStruct()))
                {
                    yield return instance;
                }

                foreach (Garmetra.Struct instance in sectionInstances(variant["FinalizeSection"].asStruct()))
                {
                    yield return instance;
                }
            }
        }

        /// <summary>
        /// Only instances whose Kind union holds "BasicFilter" are compared, by exact Name;
        /// instances of any other Kind are skipped. The search stops at the first match.
        /// </summary>
        bool isMacrofilterContainingFilter(Garmetra.Struct macrofilter, string filterName)
        {
            foreach (Garmetra.Struct instance in macrofilterInstances(macrofilter))
            {
                Garmetra.Union kind = instance["Kind"].asUnion();

                if (kind.TypeName == "BasicFilter")
                {
                    Garmetra.Struct filterInstance = kind.Value.asStruct();

                    if (filterInstance.HasField("Name") && filterInstance["Name"].asString().Value == filterName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An input counts when its RValue Literal is an Identifier whose text equals the variable
        /// exactly; inputs with other literal kinds are ignored.
        /// </summary>
        bool isInstanceContainingInputVariableBind(Garmetra.Struct instance, string variable)
        {
            Garmetra.List inputs = instance["Inputs"].asList();

            for (int i = 0; i < inputs.Count; i++)
            {
                Union literal = inputs[i].asStruct()["RValue"].asStruct()["Literal"].asUnion();

                if (literal.TypeName == "Identifier" && literal.Value.asString().Value == variable)
                {
                    return true;
                }
            }

            return false;
        }

        bool isMacrofilterContainingInputVariableBind(Garmetra.Struct macrofilter, string variable)
        {
            // Stops at the first instance that binds the variable, so later sections and variants
            // are not read.
            foreach (Garmetra.Struct instance in macrofilterInstances(macrofilter))
            {
                if (isInstanceContainingInputVariableBind(instance, variable))
                {
                    return true;
                }
            }

            return false;
        }

        // Return true if no program parameters, outputs.
        bool IsStartableTaskMacrofilter(Garmetra.Struct macro)
        {
            // A macrofilter whose Structure is anything other than "TaskStructure" is rejected
            // even when it has no inputs or outputs.
            if (macro["Structure"].asUnion().TypeName != "TaskStructure")
            {
                return false;
            }    

            return macro["Inputs"].asList().Count == 0 && macro["Outputs"].asList().Count == 0;
        }

        public int GetNumberOfVariantsInMacrofilter(string macrofilterName)
        {
            // Throws through GetMacrofilter for an unknown name.
            return GetMacrofilter(macrofilterName)["Variants"].asList().Count;
        }

        /// <summary>
        /// Returns {Initialize, Acquire, Process, Finalize} instance counts. Initialize is shared
        /// by all variants, and the other three come from variantId. For example, with 2 initialize
        /// instances and a variant with 1, 5 and 0 it returns {2, 1, 5, 0}.
        /// </summary>
        public int[] GetNumberOfFiltersInSections(string macrofilterName, int variantId = 0)
        {
            Garmetra.Struct macrofilter = GetMacrofilter(macrofilterName);
            Garmetra.List variantList = macrofilter["Variants"].asList();

            int[] sectionFilters = new int[4];
            
            Garmetra.Struct variantStruct = variantList[variantId].asStruct();

            sectionFilters[0] = macrofilter["InitializeSection"].asStruct()["Body"].asList().Count;
            sectionFilters[1] = variantStruct["AcquireSection"].asStruct()["Body"].asList().Count;
            sectionFilters[2] = variantStruct["ProcessSection"].asStruct()["Body"].asList().Count;
            sectionFilters[3] = variantStruct["FinalizeSection"].asStruct()["Body"].asList().Count;
            
            return sectionFilters;
        }

        public IEnumerable<string> MacrofilterNames()
        {
            // Returns the dictionary's live key collection, in the dictionary's enumeration order.
            return macrofilterMap.Keys;
        }

        public bool IsMacrofilterContainingFilter(string macrofilterName, string filterName)
        {
            return isMacrofilterContainingFilter(GetMacrofilter(macrofilterName), filterName);
        }

        public bool IsProgramContainingFilter(string filterName)
        {
            // Searches every macrofilter and returns true as soon as one contains a BasicFilter
            // with that name.
            foreach (Garmetra.Struct macro in macrofilterMap.Values)
            {
                if (isMacrofilterContainingFilter(macro, filterName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lazy: yields matching names in map order as the caller enumerates.
        /// </summary>
        public IEnumerable<string> GetMacrofiltersUsingInputVariable(string variableName)
        {
            foreach (KeyValuePair<string, Garmetra.Struct> macro in macrofilterMap)
            {
                if (isMacrofilterContainingInputVariableBind(macro.Value, variableName))
                {
                    yield return macro.Key;
                }
            }
        }


        /// <summary>
        /// Reports the first output, in Body order, whose LValue is a Garmetra.String equal to
        /// identifier. instanceIndex is the local position plus startingIndex, and outputName is
        /// Name or "Name.Property". On a miss, startingIndex grows by the section's size so the
        /// next section continues the numbering. For example, with startingIndex 3 and a match in
        /// the second instance with Name "Out" and Property "Width", the result is 4 and
        /// "Out.Width".
        /// </summary>
        public bool FindIdentifiersourceInSection(Garmetra.Struct section, string identifier, out int instanceIndex, ref int startingIndex, out string outputName)
        {
            instanceIndex = -1;
            outputName = null;
            Garmetra.List instances = section["Body"].asList();

            for (int i = 0; i < instances.Count; i++)
            {
                Garmetra.List outputs = instances[i].asStruct()["Outputs"].asList();

                for (int j = 0; j < outputs.Count; j++)
                {
                    // The cast with "as" makes an LValue that is not a string simply fail to match
                    // instead of throwing.
                    Garmetra.String lValue = outputs[j].asStruct()["LValue"] as Garmetra.String;

                    if (lValue != null && lValue.Value == identifier)
                    {
                        instanceIndex = i + startingIndex;
                        outputName = outputs[j].asStruct()["Name"].asString().Value;

                        string sourcePropertyName = outputs[j].asStruct()["Property"].asString().Value;

                        if (!string.IsNullOrEmpty(sourcePropertyName))
                        {
                            outputName += "." + sourcePropertyName;
                        }

                        return true;
                    }
                }
            }

            // startingIndex is advanced only on a miss, so after a hit it still holds the
            // section's starting offset.
            startingIndex += instances.Count;

            return false;
        }

        /// <summary>
        /// Gives the instance a single index across all sections, with one-slot gaps between some
        /// of them. The lookup of macrofilterName throws if the name is unknown.
        /// </summary>
        public void FindIdentifierSource(string macrofilterName, string identifier, int variantIndex, out int instanceIndex, out string outputName)
        {
            Garmetra.Struct macrofilter = GetMacrofilter(macrofilterName);

            bool isMacrofilterStructuredTask = (macrofilter["Structure"].asUnion().TypeIndex == 0);

            Garmetra.Struct variant = macrofilter["Variants"].asList()[variantIndex].asStruct();
            string variantTypeName = variant["Structure"].asUnion().TypeName;

            int startingIndex = 0;

            if (FindIdentifiersourceInSection(macrofilter["InitializeSection"].asStruct(), identifier, out instanceIndex, ref startingIndex, out outputName))
            {
                return;
            }

            // There is always one gap slot after Initialize. For example, with 2 initialize
            // instances at 0 and 1, Acquire starts at 3.
            startingIndex++;

            if (FindIdentifiersourceInSection(variant["AcquireSection"].asStruct(), identifier, out instanceIndex, ref startingIndex, out outputName))
            {
                return;
            }

            // Continuing the example with 1 acquire instance and 4 process instances, when the
            // macrofilter structure is a task and the variant structure is not
            // "VariantErrorHandlerStructure", Acquire is 3, slot 4 is skipped and Process runs
            // from 5 to 8. Otherwise Process runs from 4 to 7.
            if (isMacrofilterStructuredTask && variantTypeName != "VariantErrorHandlerStructure")
            {
                startingIndex++;
            }

            if (FindIdentifiersourceInSection(variant["ProcessSection"].asStruct(), identifier, out instanceIndex, ref startingIndex, out outputName))
            {
                return;
            }

            // Under the same flag, Finalize starts after one more gap: at 10 in the example, or at
            // 8 without the flag.
            if (isMacrofilterStructuredTask)
            {
                startingIndex++;
            }

            if (FindIdentifiersourceInSection(variant["FinalizeSection"].asStruct(), identifier, out instanceIndex, ref startingIndex, out outputName))
            {
                return;
            }

            // Reached only when none of the four sections of the chosen variant has a matching
            // output.
            throw new InvalidOperationException(string.Format("Unable to find source filter output for identifier \"{0}\" in macrofilter \"{1}\".", identifier, macrofilterName));
        }

        public IEnumerable<string> GetWorkerMacrofilters()
        {
            foreach (KeyValuePair<string, Garmetra.Struct> macro in macrofilterMap)
            {
                Garmetra.Struct macroStruct = macro.Value;

                // Macrofilters without Attributes are never returned.
                if (macroStruct.HasField("Attributes"))
                {
                    Garmetra.List attList = macroStruct["Attributes"].asList();

                    for (int i = 0; i < attList.Count; i++)
                    {
                        Garmetra.Struct att = attList[i].asStruct();

                        // Only the first attribute named USETYPE, compared case-insensitively, is
                        // used; the break skips any later USETYPE attribute.
                        if (string.Equals(att["Name"].asString().Value, "USETYPE", StringComparison.OrdinalIgnoreCase))
                        {
                            // The value must be WORKERTASK, compared case-insensitively, and the
                            // macrofilter must also pass IsStartableTaskMacrofilter.
                            if (string.Equals(att["Value"].asString().Value, "WORKERTASK", StringComparison.OrdinalIgnoreCase) && IsStartableTaskMacrofilter(macroStruct))
                            {
                                yield return macro.Key;
                            }

                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// For each macrofilter, stateAccessId counts up from 0, and each state's text is built in
        /// statSb. That text is kept only if every item of every variant returned statistics. The
        /// first null result, or having no variants, ends that macrofilter's loop, and the failing
        /// state's partial text is dropped.
        /// </summary>
        public string DumpStatisticsToString(bool dumpFull)
        {
            StringBuilder sb = new StringBuilder();
            Garmetra.Type instanceStatsType = Garmetra.Type.Env.GetType("InstanceStats");

            foreach (string macrofilterName in MacrofilterNames())
            {
                bool active = true;
                int stateAccessId = 0;
                while (active)
                {
                    StringBuilder statSb = new StringBuilder();
                    statSb.AppendLine("MACROFILTER: " + macrofilterName + ":[" + stateAccessId + "]");
                    statSb.AppendLine();

                    int variants = GetNumberOfVariantsInMacrofilter(macrofilterName);
                    if (variants == 0)
                    {
                        active = false;
                    }
                    for (int v = 0; v < variants && active; v++)
                    {
                        // A variant heading is written only when there is more than one variant.
                        if (variants > 1)
                        {
                            statSb.AppendLine("VARIANT ID: " + v);
                            statSb.AppendLine();
                        }

                        int itemsCount = ExecutorCore.GetItemsCount(macrofilterName, v);
                        
                        // Item indices run from -1 to itemsCount - 2, which is itemsCount items in
                        // all. For example, an itemsCount of 3 reads the items at -1, 0 and 1.
                        for (int i = -1; i < itemsCount - 1; i++)
                        {
                            IntPtr sourcePointer = Executor.GetItemPointer(macrofilterName, v, i);

                            Garmetra.Struct stats = Executor.GetItemStats(sourcePointer, stateAccessId);

                            if (stats == null)
                            {
                                active = false;
                                break;
                            }

                            string instanceName = stats["Name"].ToString();

                            if (dumpFull)
                            {
                                statSb.AppendLine("[" + instanceName + "](" + i + "):[" + stateAccessId + "]: ");
                                statSb.AppendLine("COUNT  = " + stats["Count"]);
                                // Each timing value is multiplied by 1000 and printed with four
                                // decimal places; Count is printed as it is.
                                statSb.AppendLine("FIRST  = " + (stats["First"].asFloat().Value*1000).ToString("F4"));
                                statSb.AppendLine("LAST   = " + (stats["Last"].asFloat().Value*1000).ToString("F4"));
                                statSb.AppendLine("MIN    = " + (stats["Min"].asFloat().Value*1000).ToString("F4"));
                                statSb.AppendLine("MAX    = " + (stats["Max"].asFloat().Value*1000).ToString("F4"));
                                statSb.AppendLine("AVG    = " + (stats["Avg"].asFloat().Value*1000).ToString("F4"));
                                statSb.AppendLine("STD    = " + (stats["Std"].asFloat().Value*1000).ToString("F4"));
                                statSb.AppendLine();
                            }
                            else
                            {
                                // The short form writes only the average, on the next line after
                                // the instance name and state id, indented by two tabs.
                                statSb.AppendLine(instanceName + ":" + stateAccessId + "\r\n\t\t" + (stats["Avg"].asFloat().Value * 1000).ToString("F4"));
                                statSb.AppendLine();
                            }
                        }
                    }

                    if (active)
                    {
                        sb.Append(statSb);
                    }

                    stateAccessId++;
                }

                // A blank line separates the output of one macrofilter from the next.
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
