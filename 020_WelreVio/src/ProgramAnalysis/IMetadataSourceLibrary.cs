/*
 * Maps a port to its metadata source through a library lookup.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    public interface IMetadataSourceLibrary
    {
        MetadataSource GetMetadataSource(Port port);
    }
}
