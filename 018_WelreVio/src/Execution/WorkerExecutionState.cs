/*
 * Lists a worker's execution states: none, stopped, running or paused.
 */
namespace WelreVio.Execution
{
    public enum WorkerExecutionState
    {
        None,
        Stopped,
        Running,
        Paused
    }
}
