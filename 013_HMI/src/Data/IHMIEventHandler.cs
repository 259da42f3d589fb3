namespace HMI.Data
{
  /// <summary>
  /// Handler processing HMI events.
  /// </summary>
  public interface IHMIEventHandler
  {
    /// <summary>
    /// Takes only the handler name and returns an int.
    /// </summary>
    int InitHMIEventHandler(string handlerName);
    void ProcessHMIEvent(HMIEventItem item);
  }
}
