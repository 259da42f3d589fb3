/*
 * Outcomes run from unknown, with specific reasons for non-instanced ports or unsupported
 * multidimensional cases, to synchronized, desynchronized or manually marked.
 */
namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Result of arrays synchronization analysis.
    /// </summary>
    public enum ArraysSynchronization
    {
        Unknown = 0,
        UnknownBecauseNonInstancedPorts = 1,
        Synchronized = 2,
        Desynchronized = 3,
        ManuallyMarkedAsSynchronized = 4,
        ManuallyMarkedAsSynchronizedInParentMacro = 5,
        UnknownBecauseOfNotSupportedMultimensionalAnalysis = 6
    }
}
