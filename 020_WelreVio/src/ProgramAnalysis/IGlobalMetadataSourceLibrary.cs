/*
 * Looks up the global metadata source associated with a given port.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    public interface IGlobalMetadataSourceLibrary
    {
        MetadataSource GetGlobalMetadataSource(Port port);
    }
}
