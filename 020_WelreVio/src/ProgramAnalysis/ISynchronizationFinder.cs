/*
 * Classifies array synchronization by comparing metadata sources, checks two ports of one filter
 * instance, and exposes its library and flow map.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    internal interface ISynchronizationFinder
    {
        ArraysSynchronization FindArraySourcesSynchronization(MetadataSourcesComparingData comp);

        IGlobalMetadataSourceLibrary MetadataSourceLibrary { get; }

        bool CheckSynchronizationOfTwoPortsOfFilterInstance(IFilterInstancePort port1, IFilterInstancePort port2);

        ProgramMetadataFlowMap MetadataFlowMap { get; }
    }
}
