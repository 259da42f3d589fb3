namespace ZENLEVIO.Common
{
    /// <summary>
    /// State of the studio or of a remote executor; sent as one byte in a broadcast response.
    /// </summary>
    public enum ApplicationStatus : byte
    {
        NoProgram,
        Loading,
        NotStarted,
        Opening,
        Paused,
        Pausing,
        Running,
        Iterating,
        SteppingInto,
        SteppingOver,
        SteppingOut,
        Stopping,
        RerunningFilter
    }
}
