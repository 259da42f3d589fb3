namespace HMI
{
  /// <summary>
  /// Provides logging of HMI messages.
  /// </summary>
  public interface IHMILogProvider
  {
    /// <summary>
    /// Severity is chosen by which method is called, not by an argument.
    /// </summary>
    void LogInfo(string message);
    void LogWarning(string message);
    void LogError(string message);
  }
}
