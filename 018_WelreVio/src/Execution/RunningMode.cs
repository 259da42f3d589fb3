namespace WelreVio.Execution
{
    /// <summary>
    /// Run is the first member, so it is the default mode.
    /// </summary>
    public enum RunningMode
    {
        /// <summary>
        /// Running the program continuously.
        /// </summary>
        Run,
        /// <summary>
        /// Stepping into every filter in the program flow.
        /// </summary>
        StepInto,
        /// <summary>
        /// Stepping over filters in execution flow. All procedure inside composite filters are skipped.
        /// </summary>
        StepOver,
        /// <summary>
        /// Breaking execution after completion of current composite filter.
        /// </summary>
        StepOut,
        /// <summary>
        /// Stepping over subsequent program iterations.
        /// </summary>
        IterateProgram,
        /// <summary>
        /// Stepping over subsequent macro iterations.
        /// </summary>
        IterateMacro,
        /// <summary>
        /// Return to previous iteration of the program.
        /// </summary>
        IterateBack,
        /// <summary>
        /// Stop always exactly before the specified trigger condition is reached. If trigger
        /// is satisfied at program reset, execution will never enter any iteration.
        /// </summary>
        PauseAlways,
    }
}
