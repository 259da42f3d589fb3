namespace HMI
{
  /// <summary>
  /// Mode of the HMI main window.
  /// </summary>
  public enum HMIWindowMode
  {
    /// <summary>
    /// Implicit values start at 0, so reordering members changes stored numbers.
    /// </summary>
    WindowedSizeable,
    WindowedFixedSize,
    Maximized,
    FullScreenStretch,
    FullScreenCenter
  }
}
