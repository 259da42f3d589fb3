namespace WelreVio.Program
{
    /// <summary>
    /// Interface for issues in filter instance inputs, outputs or filter instance itself.
    /// </summary>
    public interface IProgramProblem : ISiblingFinder<IProgramProblem>
    {
        /// <summary>
        /// True - emitting critical problem, prevents from program execution,
        /// False - otherwise.
        /// </summary>
        bool PreventsProgramExecution { get; }

        /// <summary>
        /// Problem description
        /// </summary>
        string ProblemDescription { get; }

        /// <summary>
        /// Full location description of problem (e.g. for tooltips and messages).
        /// </summary>
        string ProblemLocation { get; }

        /// <summary>
        /// Tooltip of problem.
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// Type/Level of problem.
        /// </summary>
        ProgramProblemLevel Level { get; }

        /// <summary>
        /// Gets if problem can be ignored.
        /// </summary>
        bool CanBeIgnored { get; }

        /// <summary>
        /// Gets if this problem is ignored.
        /// </summary>
        bool IsIgnored { get; }

        /// <summary>
        /// Returns macrofilter variant that contains the error. Especially useful for opening errors list and editing the problem.
        /// It returns MacrofilterVariant or null.
        /// </summary>
        MacrofilterVariant ParentMacrofilterVariant { get; }

        /// <summary>
        /// Code of the problem kind.
        /// </summary>
        ProblemErrorCodes ErrorCode { get; }
    }
}
