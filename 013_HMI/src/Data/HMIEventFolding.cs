using System;

namespace HMI.Data
{
  /// <summary>
  /// Kind of folding applied to HMI events.
  /// </summary>
  public enum HMIEventFolding
  {
    /// <summary>
    /// Global is 0, so an unset folding value reads as Global.
    /// </summary>
    Global,
    Individual,
    Action,
    Serializable
  }
}
