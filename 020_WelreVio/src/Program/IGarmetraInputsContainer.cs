using System;
using System.Collections.Generic;
using WelreVio.Repository;

namespace WelreVio.Program
{
    /// <summary>
    /// This interface is implemented by filter instances and typed macrofilter variants, that accepts (can have) inputs.
    /// GARMETRA inputs are normally defined in the FilterType (get it via FilterType property) 
    /// Proper input definition in the FilterType is crucial for program editing, execution and package generation.
    /// </summary>
    public interface IGarmetraInputsContainer : IDescribedItem
    {
        /// <summary>
        /// Gets GarmetraTypedInput with specified repo type.
        /// </summary>
        /// <param name="repoType">Repo type of searched input.</param>
        GarmetraTypedInput FindInput(IRepoInput repoType);

        /// <summary>
        /// Gets GarmetraTypedInput with specified name or null if not found.
        /// </summary>
        GarmetraTypedInput FindInput(string name);

        /// <summary>
        /// Gets an instance that represents an item being executed in one filter executor for whole program.
        /// Depending on the table being executed it can return filter Executor.Instance or MacrofilterVariantExecutor.Instance
        /// These instances are initialized in each thread with the table getters.
        /// </summary>
        IntPtr ExecutorInstancePtr { get; }

        /// <summary>
        /// An enumerable of all inputs.
        /// </summary>
        IEnumerable<GarmetraTypedInput> Inputs { get; }

        /// <summary>
        /// Gets forkable input.
        /// </summary>
        IForkablePort GetForkableInput();

        /// <summary>
        /// Gets expanded (i.e. merged family) basePort.
        /// </summary>
        /// <param name="basePort">Specified basics input.</param>
        /// <returns>Expanded input.</returns>
        IEnumerable<GarmetraTypedInput> ExpandedPorts(GarmetraTypedInput basePort);

        /// <summary>
        /// If this input container is a macrofilter variant, then it returns it.
        /// Otherwise returns null.
        /// </summary>
        MacrofilterVariant ContainingVariant { get; }
        
        /// <summary>
        /// A filter type i.e. repo item of a given filter instance.
        /// </summary>
        IRepoItem FilterType { get; }
        
        /// <summary>
        /// Indicates whether do the filter instance's inputs have set values ready to be run in the execution engine
        /// </summary>
        bool InitializedInExecutor { get; }
    }
}
