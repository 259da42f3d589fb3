namespace WelreVio.Execution
{
    /// <summary>
    /// None is 0 and the members after it number from 1 upward in order: ProgramEnd = 1 through
    /// UserAbort = 5.
    /// </summary>
    public enum StopReason
    {
        /// <summary>
        /// Nie ma żadnego powodu zatrzyania, bieżący stan uruchomienia jest nieokreślony (Empty).
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Stop reason is that program reached normal termination after target asssertion
        /// was reported as reached for the last time.
        /// </summary>
        ProgramEnd,
        /// <summary>
        /// Exception occured during execution.
        /// </summary>
        ExecutionError,
        /// <summary>
        /// User, confirming an execution error, decided to abort program execution.
        /// </summary>
        UserErrorAbort,
        /// <summary>
        /// User pressed stop button.
        /// </summary>
        UserStop,
        /// <summary>
        /// User clicked on "Abort" button.
        /// </summary>
        UserAbort
    }
}
