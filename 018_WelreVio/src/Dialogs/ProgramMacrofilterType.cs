/*
 * Lists the kinds of program macrofilter: task, step, variant step and worker task.
 */
namespace WelreVio.Dialogs
{
    internal enum ProgramMacrofilterType
    {
        Task,
        Step,
        VariantStep,
        WorkerTask,
    }
}
