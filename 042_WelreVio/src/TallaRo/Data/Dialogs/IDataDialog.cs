using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs
{
  /// <summary>
  /// Interface for dialogs that enable user to edit a value of a data type.
  /// </summary>
  public interface IDataDialog : IDisposable
  {
    /// <summary>
    /// Sets the data for the dialog.
    /// </summary>
    /// <param name="data">Data to be set.</param>
    void SetData(object data, string displayName);

    /// <summary>
    /// Shows the dialog.
    /// </summary>
    /// <returns>The dialog result.</returns>
    DialogResult ShowDialog(Control owner);

    /// <summary>
    /// Retrieves the data.
    /// </summary>
    object GetData();

    /// <summary>
    /// Gets the data types that are supported by the dialog.
    /// </summary>
    string[] DataTypes { get; }

    /// <summary>
    /// Sets the native coordinate system that is used by the plugin.
    /// </summary>
    /// <param name="resources">The native system resource (of this plugin) and all other coordinate systems that are used within the plugin</param>
    void SetResources(List<IDataResource> resources);

    /// <summary>
    /// Retrieves the native coordinate system that is used by the plugin.
    /// </summary>
    List<IDataResource> GetResources();

    /// <summary>
    /// Gets or sets island state - inputDataDependencies and ROI to use in the dialog.
    /// </summary>
    IEditorState State { get; set; }
  }

  /// <summary>
  /// Interface for validation of data in dialogs.
  /// Implement this interface in your dialog to enable control of the Ok button state (enabled / disabled) in ParameterEditorDialog.
  /// </summary>
  public interface IDialogValidator
  {
    /// <summary>
    /// Event notifying parameter editor dialog of accept button state change (enabling / disabling).
    /// </summary>
    event EventHandler AcceptButtonEnabledChanged;

    /// <summary>
    /// Gets dialog validation result (based on parent island state).
    /// </summary>
    bool AcceptButtonEnabled { get; }
  }

  /// <summary>
  /// Interface for validation of data in dialogs.
  /// Implement this interface in your dialog to enable control of closing of it.
  /// </summary>
  public interface IDialogCloseBlocker
  {
    /// <summary>
    /// Validates data in the dialog.
    /// </summary>
    bool AllowClosing();
  }
}
