/*
 * Internal facade over array-synchronization metadata: builds per-filter sync info and port sets,
 * checks whether an input or two ports in given macrofilter instances are synchronized, and finds
 * a port's array source.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    internal interface IMetadataInformationProvider
    {
        FilterInstanceArraySyncInfo CreateFilterInstanceArraySyncInfo(FilterInstance filterInstance, bool returnAlsoSinglePortSets);

        IFilterInstanceMetadataInfo GetSynchonizedPortsSets(FilterInstance filterInstance, bool returnAlsoSinglePortSets);

        bool IsInputSynchronizedInFilterInstance(GarmetraTypedInput input);

        bool CheckPortsSynchronized(Port port1, MacrofilterInstance macroInstance1, Port port2, MacrofilterInstance macroInstance2, bool searchingOutsideVariantAllowed);

        MetadataSource FindPortArraySource(Port port, MacrofilterInstance sourceInstance);
    }
}
