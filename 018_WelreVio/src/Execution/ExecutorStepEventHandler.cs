/*
 * Declares the handler delegate for executor step events.
 */
namespace WelreVio.Execution
{
    public delegate void ExecutorStepEventHandler(object sender, ExecutorStepEventArgs e);
}
