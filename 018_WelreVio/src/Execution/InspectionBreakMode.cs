/*
 * Lists when inspection breaks: always, every iteration, every program iteration, or never.
 */
namespace WelreVio.Execution
{
    public enum InspectionBreakMode
    {
        Always,
        EveryIteration,
        EveryProgramIteration,
        Never
    }
}
