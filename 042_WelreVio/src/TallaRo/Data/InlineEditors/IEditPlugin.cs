namespace TallaRo.Data.InlineEditors
{
  /// <summary>
  /// Represents the type of the event raised by edit plugin.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">Additional event arguments.</param>
  public delegate void EditPluginChangeEvent(object sender, EditPluginChangeEventArgs e);

  /// <summary>
  /// Represents the change kind of the event raised by the edit plugin.
  /// </summary>
  public enum EditPluginChangeKind
  {
    /// <summary>
    /// Data is set and edited (modified but not committed).
    /// </summary>
    Intermediate,
    /// <summary>
    /// Data is changed and ready to be committed (modified and committed).
    /// </summary>
    Effective,
  }

  /// <summary>
  /// Interface for plugins used for editing values of various types inline (probably in program window).
  /// </summary>
  public interface IEditPlugin
  {
    /// <summary>
    /// Sets the data for the plugin.
    /// </summary>
    /// <param name="data">Data to be set.</param>
    void SetData(Garmetra.Data data);

    /// <summary>
    /// Retrieves the data.
    /// </summary>
    Garmetra.Data GetData();

    /// <summary>
    /// Called on every time plugin's editor is shown.
    /// </summary>
    void OnShow();

    /// <summary>
    /// Gets the data types that are supported by this plugin.
    /// </summary>
    string[] DataTypes { get; }

    /// <summary>
    /// Occurs when new data is set and edited in this plugin.
    /// </summary>
    event EditPluginChangeEvent EditChange;
  }
}
