/*
 * The possible answers from the execution error message box: Default, Continue or Abort.
 */
namespace WelreVio.Execution
{
    public enum ExecutionErrorMessageBoxResult
    {
        Default,
        Continue,
        Abort,
    }
}
