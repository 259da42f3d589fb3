using System;

namespace WelreVio.Data
{
  /// <summary>
  /// Represents the type of the usage of the data handler.
  /// </summary>
  [Flags]
  public enum DataHandlerUsage
  {
    /// <summary>
    /// Handler is not usable.
    /// </summary>
    None = 0,
    /// <summary>
    /// Handler is used inline.
    /// </summary>
    Inline = 1 << 0,
    /// <summary>
    /// Handler is used in dialog box.
    /// </summary>
    Dialog = 1 << 1,
    /// <summary>
    /// Handler is used for data preview.
    /// </summary>
    View = 1 << 2,
  }
}
