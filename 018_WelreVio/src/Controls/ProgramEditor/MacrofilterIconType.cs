/*
 * Lists the icon kinds for macrofilters and their port blocks.
 */
namespace WelreVio.Controls.ProgramEditor
{
    public enum MacrofilterIconType
    {
        Step,
        Task,
        Variant,
        BackgroundTask,
        Inputs,
        Outputs,
        RegisterInputs,
        RegisterOutputs,
        StartPorts,
        EndPorts,
    }
}
