/*
 * Output-port contract that extends IRepoPort with a diagnostic flag and a list of ports expanded
 * by default.
 */
using WelreVio.Program;

namespace WelreVio.Repository
{
    public interface IRepoOutput : IRepoPort
    {
        bool IsDiagnostic { get; }
        string[] PortsExpandedByDefault { get; }
    }
}
