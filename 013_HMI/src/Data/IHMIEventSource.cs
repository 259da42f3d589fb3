using System;

namespace HMI.Data
{
  /// <summary>
  /// Source of HMI events.
  /// </summary>
  public interface IHMIEventSource
  {
    int HandlerId { get; }
    HMIEventFolding FoldingKind { get; }
    /// <summary>
    /// The bool result lets the source report whether initialization succeeded.
    /// </summary>
    bool InitExecutionUnit(EventArgs args);
  }
}
