namespace HMI
{
  /// <summary>
  /// Provides control over the execution of the program.
  /// </summary>
  public interface IHMIProgramControlProvider
  {
    /// <summary>
    /// None of these returns a value, so callers get no success status.
    /// </summary>
    void StartProgram();
    void IterateProgram();
    void StopProgram();
  }
}
