/*
 * Exposes a filter instance's synchronized repo port sets and narrows them to given inputs, using
 * the parent macro and a metadata library.
 */
using System.Collections.Generic;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.Repo;

namespace WelreVio.ProgramAnalysis
{
    internal interface IFilterInstanceMetadataInfo
    {
        IList<SingleFilterSynchroRepoPortsSet> Sets { get; }

        IList<SingleFilterSynchroRepoPortsSet> GetPortsSetsOfGivenInputs(List<GarmetraTypedInput> inputs, Macrofilter parentMacro, IMetadataSourceLibrary metadataSourceLibrary);
    }
}
