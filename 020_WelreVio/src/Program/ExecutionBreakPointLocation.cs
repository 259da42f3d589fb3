/*
 * Combinable breakpoint positions; setting both flags (3) stops before and after a step.
 */
using System;

namespace WelreVio.Program
{
    [Flags]
    public enum ExecutionBreakPointLocation
    {
        None = 0,
        BeforeStepExecution = 1,
        AfterStepExecution = 2
    }
}
