using Garmetra;

using TallaRo.Data.InlineEditors;
using TallaRo.Data.Dialogs;

using WelreVio.Data;

using System;

namespace ZENLEVIO.Controls
{
  /// <summary>
  /// Lets an editor or plugin read and write one property without going through the control.
  /// </summary>
  public interface IPluginDataProvider
  {
    /// <summary>
    /// Does the property has an editor connected?
    /// </summary>
    bool HasEditor { get; }

    /// <summary>
    /// Does the property has a plugin connected?
    /// </summary>
    bool HasPlugin { get; }

    /// <summary>
    /// Name of the property.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Reference to the Property.
    /// </summary>
    BaseProperty Property { get; }

    /// <summary>
    /// Allows to set a new value of the property.
    /// </summary>
    void SetValueFromData(Data data);

    /// <summary>
    /// Returns the value of the property.
    /// </summary>
    Struct GetValue();

    /// <summary>
    /// Returns the svalue of the property as unwrapped Data, so no optional/conditional/parameter data.
    /// </summary>
    Data GetValueAsUnwrappedData();

    /// <summary>
    /// Returns an GARMETRA-type of the property.
    /// </summary>
    Garmetra.Type GetGarmetraType();

    /// <summary>
    /// Opens the property editor, if such is present.
    /// </summary>
    void OpenEditor();

    /// <summary>
    /// Opens the plugin, if such is present.
    /// </summary>
    /// <param name="fastOpen">Open plugin faster and with lower visual quality</param>
    void OpenPlugin(bool fastOpen = false);

    /// <summary>
    /// Returns the full name of the property: path from root element.
    /// </summary>
    string GetFullName();
  }
}
