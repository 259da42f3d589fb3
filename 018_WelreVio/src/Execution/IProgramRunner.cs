/*
 * Runs a program up to a given element or up to the current selection, and reports through CanRun
 * whether running is possible.
 */
using WelreVio.Program;

namespace WelreVio.Execution
{
    public interface IProgramRunner
    {
        void RunUntilHere(ModelElementHost element);
        void RunUntilHere(Controls.ProgramEditor.IProgramSelectionService selectionProvider);
        bool CanRun { get; }
    }
}
