namespace WelreVio
{
    /// <summary>
    /// Provides program's path that has been edited recently.
    /// </summary>
    public interface ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Read-only; the contract does not say whether the value may be null or empty.
        /// </summary>
        string CurrentProgramFilePath { get; }
    }
}
