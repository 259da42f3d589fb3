/*
 * Reports groups of filter-instance inputs whose arrays may not be synchronized (may differ in
 * size) inside macrofilters. The public ArraySyncAnalysis methods walk macrofilter variants and
 * their enabled filter instances. They hand each instance to
 * ArraySyncProblemsInFilterInstanceFinder, which builds candidate input sets and compares every
 * pair through ProgramMetadataAnalysis.CheckArraysSynchronization. Finder results are kept in
 * FilterInstanceProblemCache, and one ArraysSynchronizationResolver is kept per ProgramModel. Both
 * caches are dropped together when the program model or its starting macrofilter changes.
 * FakeMetadataSourcePort is a Port that belongs to no program and only carries a fixed array size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.Repo;

namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Keeps one ArraysSynchronizationResolver per program model and discards it, together with the
    /// filter-instance problem cache, when the model reports a change.
    /// </summary>
    public class ArraysSynchronizationResolverCache
    {
        /// <summary>
        /// A ConditionalWeakTable does not keep the ProgramModel key alive, so a resolver
        /// disappears along with its model even if ClearCache is never called.
        /// </summary>
        readonly static System.Runtime.CompilerServices.ConditionalWeakTable<ProgramModel, ArraysSynchronizationResolver> ArrayResolvers = new System.Runtime.CompilerServices.ConditionalWeakTable<ProgramModel, ArraysSynchronizationResolver>();

        internal static ArraysSynchronizationResolver GetArraysSynchronizationResolver(ProgramModel programModel)
        {
            ArraysSynchronizationResolver arraysSynchronizationResolver;
            if (!ArrayResolvers.TryGetValue(programModel, out arraysSynchronizationResolver))
            {
                arraysSynchronizationResolver = new ArraysSynchronizationResolver(programModel);
                ArrayResolvers.Add(programModel, arraysSynchronizationResolver);
                // Handlers are attached only when a resolver is first created. ClearCache detaches
                // them, so the next lookup attaches them again without stacking duplicate
                // subscriptions.
                programModel.ChangeService.ProgramAffected += ClearCacheOnProgramModelChange;
                programModel.ChangeService.StartMacrofilterChanged += ClearCacheOnStartMacrofilterChanged;
            }
            return arraysSynchronizationResolver;
        }

        /// <summary>
        /// Detaches both handlers before removing the entry, so a later change cannot clear the
        /// cache twice. It also calls FilterInstanceProblemCache.Clear(), which takes no model
        /// argument.
        /// </summary>
        static void ClearCache(ProgramModel programModel)
        {
            programModel.ChangeService.ProgramAffected -= ClearCacheOnProgramModelChange;
            programModel.ChangeService.StartMacrofilterChanged -= ClearCacheOnStartMacrofilterChanged;
            ArrayResolvers.Remove(programModel);
            FilterInstanceProblemCache.Clear();
        }

        static void ClearCacheOnProgramModelChange(object sender, ProgramModelEventArgs e)
        {
            ClearCache(e.ProgramModel);
        }

        static void ClearCacheOnStartMacrofilterChanged(object sender, StartingMacrofilterEventArgs e)
        {
            // The event carries a macrofilter rather than a model, so the model to clear is
            // reached through its ParentProgram.
            ClearCache(e.Macrofilter.ParentProgram);
        }
    }

    /// <summary>
    /// Entry points for array synchronization checks on filter instances, variant end ports and
    /// macrofilter instances.
    /// </summary>
    public static class ArraySyncAnalysis
    {
        /// <summary>
        /// Gets array synchronization problems.
        /// </summary>
        /// <param name="filterInstance">The filter instance.</param>
        /// <param name="macroInstance">The macroinstance.</param>
        /// <param name="checkArraySyncOfPortWithConstEmptyTables">if set to <c>true</c> check array synchronization of port with const empty tables.</param>
        /// <returns>List of InputsArraySynchronizations.</returns>
        public static IList<InputsArraySynchronization> GetArraySyncProblemsOfFilterInstance(
            FilterInstance filterInstance,
            MacrofilterInstance macroInstance,
            bool checkArraySyncOfPortWithConstEmptyTables)
        {
            // A new finder is built for each call. Any reuse of earlier results happens inside it
            // through FilterInstanceProblemCache.
            var problemsInFilterInstanceFinder = new ArraySyncProblemsInFilterInstanceFinder(filterInstance, macroInstance, checkArraySyncOfPortWithConstEmptyTables);
            return problemsInFilterInstanceFinder.GetArraySyncProblemsOfFilterInstance();
        }

        /// <summary>
        /// Checks the array synchronization of variant end ports.
        /// </summary>
        /// <param name="macrofilterVariant">The macrofilter variant.</param>
        /// <param name="inputsWithoutArraySync">The inputs without array sync.</param>
        /// <exception cref="WelreVio.ProgramAnalysis.MetadataAnalysisException">macrofilterVariant</exception>
        public static bool CheckArraySyncOfVariantEndPorts(MacrofilterVariant macrofilterVariant, out List<InputsArraySynchronization> inputsWithoutArraySync)
        {
            // A null variant is reported as a MetadataAnalysisException that wraps an
            // ArgumentNullException, not as a bare argument exception.
            if (macrofilterVariant == null)
            {
                throw new MetadataAnalysisException(new ArgumentNullException("macrofilterVariant"));
            }

            // Delegates to the resolver of the variant's program, which is created and subscribed
            // to change events on first use.
            return ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(macrofilterVariant.ParentProgram)
                                                          .CheckArraySyncOfVariantEndPorts(macrofilterVariant, out inputsWithoutArraySync);
        }

        /// <summary>
        /// Concatenates the problems of each given instance in order. Duplicates are removed only
        /// within one instance, so the same synchronization found for two instances appears twice.
        /// </summary>
        public static IEnumerable<InputsArraySynchronization> GetArraySyncProblemsInMacroInstances(Macrofilter macrofilter, IList<MacrofilterInstance> instancesToCheck,
                                                                                                   bool checkArraySyncOfPortWithConstEmptyTables, bool writeDebugInformation)
        {
            var inputsArraysSynchronizations = new List<InputsArraySynchronization>();


            foreach (MacrofilterInstance macroInstance in instancesToCheck)
            {
                  // Throws for an instance of another macrofilter, which aborts the whole call and
                  // discards problems already collected for earlier instances.
                  var problemsInMacroInstance = GetArraySyncProblemsInMacroInstance(macroInstance, macrofilter, checkArraySyncOfPortWithConstEmptyTables);
                if (problemsInMacroInstance.Any())
                {
                    inputsArraysSynchronizations.AddRange(problemsInMacroInstance);
                }
            }

            return inputsArraysSynchronizations;
        }

        /// <summary>
        /// For one macro instance, checks every variant of the macrofilter: first its enabled
        /// filter instances, then its end ports. Results are merged without duplicates, using
        /// List.Contains and therefore the equality of InputsArraySynchronization.
        /// </summary>
        private static IList<InputsArraySynchronization> GetArraySyncProblemsInMacroInstance(MacrofilterInstance macroInstance, Macrofilter macrofilter,
                                                                                             bool checkArraySyncOfPortWithConstEmptyTables)
        {
            if (macroInstance.MacrofilterClass != macrofilter)
            {
                throw new MetadataAnalysisException(new ArgumentException("One of given macrofilter instances belong to another macrofilter."));
            }

            var inputsArraysSynchronizations = new List<InputsArraySynchronization>();

            foreach (MacrofilterVariant macrofilterVariant in macrofilter.Variants)
            {
                // Effectively disabled filter instances are skipped, so their inputs never produce
                // problems.
                foreach (FilterInstance filterInstance in macrofilterVariant.Instances.Where(i => !i.IsEffectivelyDisabled))
                {
                    IList<InputsArraySynchronization> problemsInFilterInstance = GetArraySyncProblemsOfFilterInstance(filterInstance, macroInstance,
                                                                                                                      checkArraySyncOfPortWithConstEmptyTables);

                    if (problemsInFilterInstance.Any())
                    {
                        foreach (InputsArraySynchronization synchronization in problemsInFilterInstance)
                        {
                            if (!inputsArraysSynchronizations.Contains(synchronization))
                            {
                                inputsArraysSynchronizations.Add(synchronization);
                            }
                        }
                    }
                }
                // check also variant end ports
                List<InputsArraySynchronization> problemsWithVariantEndPorts;
                // The end-port check returns false when it finds problems. Only then is its out
                // list read and merged.
                if (!CheckArraySyncOfVariantEndPorts(macrofilterVariant, out problemsWithVariantEndPorts))
                {
                    foreach (InputsArraySynchronization synchronization in problemsWithVariantEndPorts)
                    {
                        if (!inputsArraysSynchronizations.Contains(synchronization))
                        {
                            inputsArraysSynchronizations.Add(synchronization);
                        }
                    }
                }
            }
            return inputsArraysSynchronizations;
        }
    }

    /// <summary>
    /// Finds array synchronization problems among the inputs of one filter instance, optionally as
    /// seen through a concrete macrofilter instance.
    /// </summary>
    class ArraySyncProblemsInFilterInstanceFinder
    {
        private readonly FilterInstance filterInstance;
        private readonly MacrofilterInstance macroInstance;
        private readonly bool checkArraySyncOfPortWithConstEmptyTables;

        public ArraySyncProblemsInFilterInstanceFinder(FilterInstance filterInstance, MacrofilterInstance macroInstance, bool checkArraySyncOfPortWithConstEmptyTables)
        {
            this.filterInstance = filterInstance;
            this.macroInstance = macroInstance;
            this.checkArraySyncOfPortWithConstEmptyTables = checkArraySyncOfPortWithConstEmptyTables;
        }

        public IList<InputsArraySynchronization> GetArraySyncProblemsOfFilterInstance()
        {
            IList<InputsArraySynchronization> inputsWithoutArraySync;

            // Results are cached per filter instance and macro instance. The cache key does not
            // include checkArraySyncOfPortWithConstEmptyTables, so only results computed with the
            // flag set, as the studio asks, are cached; with it unset they are always computed afresh.
            if (!checkArraySyncOfPortWithConstEmptyTables)
            {
                // This path neither reads nor writes the cache.
                return FindArraySyncProblemsOfFilterInstance().ToList();
            }
            // The cache is looked up by the filter instance and macro instance pair. On a miss the
            // result is computed once and stored, and it stays until ClearCache runs on a program
            // change.
            if (!FilterInstanceProblemCache.TryGetInputsWithoutArraySync(filterInstance, macroInstance, out inputsWithoutArraySync))
            {
                inputsWithoutArraySync = FindArraySyncProblemsOfFilterInstance().ToList();
                FilterInstanceProblemCache.AddToCache(filterInstance, macroInstance, inputsWithoutArraySync);
            }
            return inputsWithoutArraySync;
        }

        public const bool TreatUnknownBecauseOfNotSupportedMultimensionalAnalysisAsProblem = true;

        /// <summary>
        /// Builds the candidate input sets and reports each set's problem. A set with fewer than
        /// two inputs is dropped, because a single array has nothing to be synchronized with.
        /// </summary>
        IEnumerable<InputsArraySynchronization> FindArraySyncProblemsOfFilterInstance()
        {
            var inputsToCheck = new List<Repo.FilterInstanceInputsSet>();

            //array synchronization of Filter Instance inputs
            if (filterInstance.InstanceMode.IsValid)
            {
                if (filterInstance.InstanceMode.IsAnyArray)
                {
                    // When the instance itself runs in an array mode, every input connected in any
                    // array mode forms one set, since all of them are iterated together.
                    var anyArrayInputs = new Repo.FilterInstanceInputsSet(filterInstance.Inputs.Where(inp => inp.ConnectionMode.IsValid && inp.ConnectionMode.IsAnyArray));
                    if (anyArrayInputs.Count > 1)
                    {
                        inputsToCheck.Add(anyArrayInputs);
                    }
                }
            }


            // array synchronization inside Filter Instance
            foreach (var synchronizedInputsSet in ProgramMetadataAnalysis.GetSynchonizedPortsSets(filterInstance, false))
            {
                // The metadata sets list input types, so matching inputs are found by InputType.
                // The list is materialized once for the Contains calls below.
                var inputTypes = synchronizedInputsSet.Inputs.ToList();

                var synchronizedInputs = new FilterInstanceInputsSet(filterInstance.Inputs.Where(inp => inputTypes.Contains(inp.InputType)));

                // empty or Nil inputs cannot be connected to the inputs and will not influence array synchronization problem
                synchronizedInputs.RemoveAll(inp => inp.DataType.IsOptional && !inp.IsConnected && (inp.DefaultData == null || inp.DefaultData.IsNil));

                // at least when using scripting mode, a macro can easily mess-up correctness of delegate input array synchronization, since
                // there is no checking whatsoever of the delegate input properties
                synchronizedInputs.RemoveAll(inp => inp.IsExpanded);

                if (!checkArraySyncOfPortWithConstEmptyTables)
                {
                    // With the flag off, inputs holding a constant empty array or Nil are also
                    // dropped. With it on they stay and can be reported as desynchronized.
                    synchronizedInputs.RemoveAll(inp => inp.HasValueConstEmptyArrayOrNil());
                }

                if (synchronizedInputs.Count > 1)
                {
                    inputsToCheck.Add(synchronizedInputs);
                }
            }

            var arraySynchronizationProblems = new List<InputsArraySynchronization>();

            // Each candidate set yields at most one InputsArraySynchronization, so the result has
            // at most one entry per set.
            foreach (FilterInstanceInputsSet inputs in inputsToCheck)
            {
                var inputsWithoutArraySync = FindArraySyncProblemsOfFilterInstanceInputs(inputs);
                if (inputsWithoutArraySync.Any())
                {
                    arraySynchronizationProblems.AddRange(inputsWithoutArraySync);
                }
            }

            return arraySynchronizationProblems;
        }

        /// <summary>
        /// The cross product of the set with itself is filtered by an ordinal name comparison, so
        /// each unordered pair is checked once and no input is compared with itself. For {A, B, C}
        /// the pairs are (A,B), (A,C) and (B,C). Inputs that share a name are never compared.
        /// </summary>
        private IList<InputsArraySynchronization> FindArraySyncProblemsOfFilterInstanceInputs(FilterInstanceInputsSet inputsSet)
        {
            var inputsWithoutArrays = new FilterInstanceInputsSet();
            var arrayIncompatiblity = ArraysSynchronization.Synchronized;

            // check if sizes of arrays are the same
            foreach (var inputsTuple in inputsSet.SelectMany(_ => inputsSet, Tuple.Create).Where(tuple => string.CompareOrdinal(tuple.Item1.Name, tuple.Item2.Name) < 0))
            {
                FilterInstanceInput arrayInput1 = inputsTuple.Item1;
                FilterInstanceInput arrayInput2 = inputsTuple.Item2;

                ArraysSynchronization arraysSynchronization;
                // With a real macro instance, the inputs are mapped to that instance's ports so
                // the check can use instance-specific data. With a null or ghost instance, the
                // filter-instance inputs are checked directly.
                if (macroInstance != null && !macroInstance.IsGhostInstance)
                {
                    arraysSynchronization = ProgramMetadataAnalysis.CheckArraysSynchronization( macroInstance.GetInstancePort(arrayInput1), macroInstance.GetInstancePort(arrayInput2), true);
                }
                else
                {
                    arraysSynchronization = ProgramMetadataAnalysis.CheckArraysSynchronization(arrayInput1, arrayInput2, true);
                }

                // Only these three results count as problems. Each failing pair overwrites the
                // status, so the reported status is that of the last failing pair. For example,
                // (A,B) Desynchronized followed by (B,C) UnknownBecauseNonInstancedPorts is
                // reported as UnknownBecauseNonInstancedPorts.
                if (arraysSynchronization == ArraysSynchronization.Desynchronized ||
                    arraysSynchronization == ArraysSynchronization.UnknownBecauseNonInstancedPorts ||
                    arraysSynchronization == ArraysSynchronization.UnknownBecauseOfNotSupportedMultimensionalAnalysis)
                {
                    inputsWithoutArrays.AddIfNotContains(arrayInput1);
                    inputsWithoutArrays.AddIfNotContains(arrayInput2);
                    arrayIncompatiblity = arraysSynchronization;
                }
            }

            var arraySynchronizationProblems = new List<InputsArraySynchronization>();

            if (inputsWithoutArrays.Any())
            {
                // A manual mark on any failing input replaces the status, but the problem is still
                // returned with that status rather than dropped. The parent-macro marking is
                // consulted only when no input is marked directly.
                if (inputsWithoutArrays.Any(inp => inp.ArraysSynchronizedMarkedManually))
                {
                    arrayIncompatiblity = ArraysSynchronization.ManuallyMarkedAsSynchronized;
                }
                else
                {
                    foreach (var inp in inputsWithoutArrays)
                    {
                        // Stops at the first input marked as synchronized in its parent macro,
                        // because one such input is enough to set the status.
                        if (ArraysSynchronizationResolverCache.GetArraysSynchronizationResolver(inp.ParentProgram).IsMarkedAsSynchronizedInParentMacro(inp, macroInstance))
                        {
                            arrayIncompatiblity = ArraysSynchronization.ManuallyMarkedAsSynchronizedInParentMacro;
                            break;
                        }
                    }
                }

                // All inputs from every failing pair go into one InputsArraySynchronization, with
                // no duplicates because AddIfNotContains was used.
                arraySynchronizationProblems.Add(new InputsArraySynchronization(inputsWithoutArrays, arrayIncompatiblity));
            }
            return arraySynchronizationProblems;
        }
    }

    /// <summary>
    /// A Port that is attached to no program, macro or module, is never connected and has an
    /// unknown data type. It is described only by the fixed array size passed to its constructor.
    /// </summary>
    class FakeMetadataSourcePort : Port
    {
        private readonly int arraySize;

        public FakeMetadataSourcePort(int arraySize)
        {
            this.arraySize = arraySize;
        }

        public override string Name
        {
            // With arraySize 5 this gives "Fixed Size (5) Array Data Source Port".
            // ShortLocationDescription, FullLocationDescription, ItemType and Tip all return this
            // same text.
            get { return string.Format("Fixed Size ({0}) Array Data Source Port", arraySize); }
        }

        public override string ShortLocationDescription
        {
            get { return Name; }
        }

        public override string FullLocationDescription
        {
            get { return Name; }
        }

        public override PortPropertyName Property
        {
            get { return PortPropertyName.Empty; }
        }

        public override IDescribedItem ParentDescription
        {
            get { return null; }
        }

        public override string ItemType
        {
            get { return Name; }
        }

        public override bool IsConnected
        {
            get { return false; }
        }

        public override string Tip
        {
            get { return Name; }
        }

        public override MacrofilterVariant ParentMacroVariant
        {
            get { return null; }
        }

        public override MacrofilterVariantSection ParentMacroSection
        {
            get { return null; }
        }

        public override Macrofilter ParentMacro
        {
            get { return null; }
        }

        public override ProgramModule ParentModule
        {
            get { return null; }
        }

        public override ProgramModel ParentProgram
        {
            get { return null; }
        }

        public override PinDataType DataType
        {
            get { return PinDataType.UnknownType; }
        }

        public override bool IsDiagnostic
        {
            get { return false; }
        }

        public override ZENLEVIO.Common.PortStreamRef LockDataStream(int instanceId, int timeout)
        {
            // The port has no data stream, so PortStreamRef.Empty is returned regardless of
            // instanceId and timeout.
            return ZENLEVIO.Common.PortStreamRef.Empty;
        }

        public override Port FindSibling(ProgramModel clonedModel)
        {
            // The port belongs to no model, so the same object stands for itself in any cloned
            // model.
            return this;
        }

        public override IUndoPortLocator CreatePortLocator()
        {
            // The port has no location in the program, so no undo locator can be built and the
            // call always throws.
            throw new InvalidOperationException();
        }
    }
}
