/*
 * Lists the execution states: running, rerunning, unset and paused.
 */
namespace WelreVio.Execution
{
    public enum ExecutionState
    {
        Running,
        Rerunning,
        Unset,
        Paused
    }
}
