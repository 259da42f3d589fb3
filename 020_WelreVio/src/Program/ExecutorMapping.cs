using System;
using System.Linq;
using Garmetra;

namespace WelreVio.Program
{
    /// <summary>
    /// Class responsible for macro instance execution by executor. It translates executor's indices to elements of the program model.
    /// Remarks. This class doesn't use Proxies. It's the only place where executor indices are translated to model elements.
    /// </summary>
    public static class ExecutorMapping
    {
        #region Indexing of FilterInstances and GARMETRAPorts

        /// <summary>Calculates the index of Macrofilter's inputs section.</summary>
        public static int GetMacrofilterInputsIndex(Macrofilter m)
        {
            // The inputs section always sits at executor index -1, before the initialization
            // instances that start at 0.
            return -1;
        }
        /// <summary>Calculates the index of Macrofilter's outputs section.</summary>
        public static int GetMacrofilterOutputsIndex(MacrofilterVariant variant)
        {
            // Example: with 3 instances counted by InstancesWithInitializationCount, outputs are
            // at 4. In a structured macro whose variant is not an error handler, the two register
            // slots push it to 6.
            int calc = variant.InstancesWithInitializationCount + 1;
            var variantStructure = variant.Structure;

            if (variant.ParentMacro.Structure == MacroStructure.Task && variantStructure != VariantStructure.ErrorHandler)
                calc += 2;
            return calc;
        }

        /// <summary>Calculates the index of Macrofilter's input acquisition register.</summary>
        /// <returns>Calculated index or -10 if not defined (at `Invalid position.`).</returns>
        public static int GetAcquireRegisterIndex(MacrofilterVariant variant)
        {
            if (variant.ParentMacro.Structure != MacroStructure.Task)
                return -10; // "Invalid position"
            if (variant.Structure == VariantStructure.ErrorHandler)
                return -10; // "Invalid position"

            // Example: 2 initialization instances, one slot, then 3 acquisition instances give
            // index 6.
            return
                variant.ParentMacro.SectionInitialization.Instances.Count +
                1 +
                variant.SectionAcquisition.Instances.Count;
        }
        /// <summary>Calculates the index of Macrofilter's input processing register.</summary>
        /// <returns>Calculated index or -10 if not defined (at `Invalid position.`).</returns>
        public static int GetProcessingRegisterIndex(MacrofilterVariant variant)
        {
            if (variant.ParentMacro.Structure != MacroStructure.Task)
                return -10; // "Invalid position"
            if (variant.Structure == VariantStructure.ErrorHandler)
                return -10; // "Invalid position"

            // This is the acquire register index plus one for that register and then the
            // processing instances. Example: 2 + 1 + 3 + 1 + 4 = 11.
            return
                variant.ParentMacro.SectionInitialization.Instances.Count +
                1 +
                variant.SectionAcquisition.Instances.Count +
                1 +
                variant.SectionProcessing.Instances.Count;
        }

        /// <summary>Calculates the index of Macrofilter Register Section (Abstract Macro).</summary>
        public static int GetRegisterInputsIndex(Macrofilter m)
        {
            return m.SectionInitialization.Instances.Count;
        }

        /// <summary>Calculates the executor index for the specified FilterInstance.
        /// The index is an offset in this.exprParams relatively to entry instance (index of ExprStart for <c>filterInstance</c>).</summary>
        /// <param name="filterInstance">The filter instance to calculate index for.</param>
        public static int FindInstanceIndex(FilterInstance filterInstance)
        {
            var parentSection = filterInstance.ParentSection;
            var parentMacro = filterInstance.ParentMacro;

            // Initialization instances are counted from 0 with no offset. Every other section
            // starts after them and one extra slot.
            if (parentSection.IsInitialize)
                return filterInstance.FindSectionScopeIndex(); //instance in initialize section
            else
            {
                int idx = 1 + parentMacro.SectionInitialization.Instances.Count;
                if (parentMacro.Structure == MacroStructure.Task)
                {
                    // Only non-error-handler variants have a register slot. Instances outside
                    // acquisition come after it, so they shift by one.
                    if (filterInstance.ParentVariant.Structure != VariantStructure.ErrorHandler && !parentSection.IsAcquire)
                        idx++;
                    // Finalization also comes after the processing register, which adds a second
                    // shift.
                    if (parentSection.IsFinalize && filterInstance.ParentVariant.Structure != VariantStructure.ErrorHandler)
                        idx++;
                }
                idx += filterInstance.ParentVariant.FindInstanceIndex(filterInstance);
                return idx;
            }
        }

        /// <summary>Finds the index of the previous instance for the specified instance.</summary>
        /// <param name="index">Index of the instance objects which previous we are looking for.</param>
        /// <returns>Index of the previous instance or -1 if there is none.</returns>
        public static int FindAntecedentIndex(int index, MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            int prevInstanceIndex = index - 1;
            // True if any initialization instance has already run.
            bool isInitializeExecuted = macrofilterInstance.InitializeSectionInstances.Any(i => i.Executed);
            ModelElementHost element = GetModelElementHostFromIndex(prevInstanceIndex, variant, macrofilterInstance);

            // When the previous slot is an initialization instance that has already run, there is
            // no antecedent to step back to.
            if (element.Type == ProgramElementType.FilterInstance && element.FilterInstance.ParentSection.IsInitialize && isInitializeExecuted)
            {
                // special optimization case for initialize
                return -1;
            }
            // In an error handler variant, the first instance after initialization and the one
            // extra slot has no antecedent.
            if (variant.Structure == VariantStructure.ErrorHandler &&
                index == macrofilterInstance.InitializeSectionInstances.Count + 1)
            {
                // special case optimization for error handler variants
                prevInstanceIndex = -1;
            }
            // Index 0, or any negative index, yields -1.
            return prevInstanceIndex <= -1 ? -1 : prevInstanceIndex;
        }

        #endregion //Indexing of FilterInstances and GARMETRAPorts



        /// <summary>
        /// Gets the <see cref="FilterInstance"/> that will be executed at the specified executor's filter index.
        /// </summary>
        /// <param name="executorIndex">Index of filter to be executed.</param>
        /// <param name="macrofilter">Macrofilter to be executed.</param>
        /// <returns>
        /// Filter instance from specified macro that will be executed at the specified filter index or null
        /// if no such filter instance exists (can be an input or output instance, or method called before initialization).
        /// </returns>
        public static FilterInstance GetInstanceFromIndex(int executorIndex, MacrofilterVariant variant, Macrofilter macrofilter)
        {
            if (macrofilter == null)
                return null;

            int startCount = macrofilter.SectionInitialization.Instances.Count;
            if (executorIndex >= 0 && executorIndex < startCount)
                return macrofilter.SectionInitialization.Instances[executorIndex];

            if (variant != null)
            {
                // Error handler variants have no register slots, so the extra decrements below are
                // skipped for them.
                bool isError = variant != null && variant.Structure == VariantStructure.ErrorHandler;

                int acquisitionCount = variant.SectionAcquisition.Instances.Count;
                int index = executorIndex - startCount;
                // This skips the one slot that sits between initialization and acquisition.
                index--; //'c' index
                if (index >= 0 && index < acquisitionCount)
                    return variant.SectionAcquisition.Instances[index];

                int processingCount = variant.SectionProcessing.Instances.Count;
                int indexP = index - acquisitionCount;
                if (variant.ParentMacro.Structure == MacroStructure.Task && !isError)
                    indexP--; //'p' index
                if (indexP >= 0 && indexP < processingCount)
                    return variant.SectionProcessing.Instances[indexP];

                int finalizeCount = variant.SectionFinalization.Instances.Count;
                int indexF = indexP - processingCount;
                if (variant.ParentMacro.Structure == MacroStructure.Task && !isError)
                    indexF--; //'p' index

                if (indexF >= 0 && indexF < finalizeCount)
                    return variant.SectionFinalization.Instances[indexF];
            }
            // Register slots, inputs, outputs and out-of-range indices all end up here.
            return null;
        }

        /// <summary>
        /// Translates the specified executor index to the model element. Thus it allows indexing of key.
        /// </summary>
        /// <param name="executorIndex">Executor's filter index to translate.</param>
        /// <param name="variant">The variant from the instance.</param>
        /// <param name="macrofilterInstance">The macrofilter instance.</param>
        /// <returns>Model element at <paramref name="executorIndex"/>.</returns>
        public static ModelElementHost GetModelElementHostFromIndex(int executorIndex, MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
            if (macrofilterInstance == null)
                return ModelElementHost.Empty;

            ModelElementHost result = ModelElementHost.Empty;
            var macro = macrofilterInstance.MacrofilterClass;

            int initializeCount = macro.SectionInitialization.Instances.Count;
            FilterInstance filterInstance = GetInstanceFromIndex(executorIndex, variant, macro);
            bool isMain = macro.IsEntryPoint;
            int index = executorIndex;

            // Instance positions are checked first, so an index that hits an instance never
            // reaches the register or port branches below.
            if (filterInstance != null) // initialize, acquisition, processing, finalization instance
            {
                // The index is resolved through the macro class, and this maps that result to the
                // FilterInstance that belongs to this particular macrofilter instance.
                WelreVio.Program.FilterInstance instance = macrofilterInstance.GetFilterStaticItem(filterInstance, false).GetCorrespondingFilterInstance();
                result = ModelElementHost.CreateFilterInstance(instance, macrofilterInstance);
            }
            else if (index < 0 && !isMain) // inputs
                result = ModelElementHost.CreateMacrofilterInputs(variant, macrofilterInstance);
            else if (index >= GetMacrofilterOutputsIndex(variant) && !isMain) // outputs
                result = ModelElementHost.CreateMacrofilterOutputs(variant, macrofilterInstance);
            else if (initializeCount == index && filterInstance == null)  // could be acquire or processing register
            {
                if (macro.Registers.Any())
                    result = ModelElementHost.CreateAcquisitionRegister(variant, macrofilterInstance);
            }
            else
            {
                // GetAcquireRegisterIndex and GetProcessingRegisterIndex return -10 for
                // unstructured or error handler variants, so those variants never match here.
                if (index == GetAcquireRegisterIndex(variant))
                    return ModelElementHost.CreateAcquisitionRegister(variant, macrofilterInstance);
                else if (index == GetProcessingRegisterIndex(variant))
                    return ModelElementHost.CreateProcessingRegister(variant, macrofilterInstance);
                else
                    result = ModelElementHost.Empty;
            }

            return result;
        }
    }
}
