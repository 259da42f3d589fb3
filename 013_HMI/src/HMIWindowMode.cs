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
    FullScreenCenter,
    // Names the window and the designer use for the same modes.
    Window = WindowedSizeable,
    HostedMode = WindowedSizeable,
    FixedSize = WindowedFixedSize,
    NotResizableFixedSize = WindowedFixedSize,
    FullScreen = Maximized,
    FullScreenNoBorder = FullScreenStretch,
    FullScreenNoBorderNoTaskbar = FullScreenCenter,
    ResizableCenterControls = FullScreenCenter
  }
}
