/*
 * Marks program problems and holds the current macrofilter variant.
 */
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IProgramProblemVisualizer
    {
        void MarkProgramProblem(IProgramProblem problem);

        MacrofilterVariant CurrentVariant { get; set; }
    }
}
