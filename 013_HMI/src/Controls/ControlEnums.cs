using System;

namespace HMI.Controls
{
  /// <summary>
  /// Logical operation used for aggregation of boolean values.
  /// </summary>
  internal enum BooleanAggregatorMode
  {
    /// <summary>
    /// NotAnd and NotOr give the negated results of And and Or.
    /// </summary>
    And,
    NotAnd,
    Or,
    NotOr
  }

  /// <summary>
  /// Startup position of a helper window.
  /// </summary>
  public enum HelperWindowStartupPosition
  {
    /// <summary>
    /// Values are implicit with Default at 0, so inserting a member renumbers every member after
    /// it.
    /// </summary>
    Default,
    PrimaryScreenCenter,
    SecondaryScreenDefault,
    SecondaryScreenCenter,
    SecondaryScreenMaximized,
    SecondaryScreenFullscreen,
    TertiaryScreenDefault,
    TertiaryScreenCenter,
    TertiaryScreenMaximized,
    TertiaryScreenFullscreen
  }

  /// <summary>
  /// Range of controls affected by a state control.
  /// </summary>
  public enum StateControlRange
  {
    Global,
    InContainer
  }

  /// <summary>
  /// Location of the directory holding stored state.
  /// </summary>
  public enum StateDirectoryLocation
  {
    None,
    ProjectDir,
    MyDocuments,
    UserLocalSettings
  }
}
