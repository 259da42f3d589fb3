namespace WelreVio.Program
{
	/// <summary>
	/// These levels help define criticalness of problem.
	/// </summary>
	public enum ProgramProblemLevel
    {
        /// <summary>
        /// No problem.
        /// </summary>
        None = 0,

        /// <summary>
        /// Informational message.
        /// </summary>
        Info = 1,

        /// <summary>
        /// Question message.
        /// </summary>
        Question = 2,

        /// <summary>
        /// Warning message.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Error message.
        /// </summary>
        Error = 4
    }
}
