/*
 * Declares the delegate signatures and enums through which the property controls raise
 * notifications and ask their host for data, services and decisions. Many of the delegates return
 * a value or fill out or ref parameters, so whoever raises the event reads back what the handler
 * supplied. The enums name the grid columns, the reasons for a value change, data transfer
 * requests and whether a port's sub-properties are shown.
 */
using System;
using System.Collections.Generic;

namespace ZENLEVIO.Controls
{
  /// <summary>
  /// Event handlers used by SetFunction
  /// </summary>
  public delegate void SingleParamFunction(Object o);

  /// <summary>
  /// Void function without any arguments
  /// </summary>
  public delegate void NoParamFunction();

  public enum ColumnName
  {
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so None is 0 and is the value of
    /// any ColumnName field left unassigned.
    /// </summary>
    None,
    Name,
    HiddenSelector,
    /// <summary>
    /// Structure.GetFontStyle can return a bold font only for this column, and only while the
    /// property is not connected.
    /// </summary>
    Value,
    OptionalSelector,
    TypeDetailsHidden,
    OptionalType,
    Tip,
    Type,
    PropertyType,
    Connected,
    Default
  }

  public enum ChangeReason
  {
    PluginChanged, EditorChanged, ValueInserted, ValueAdded, ValueRemoved, ValuePasted, ValueImported,
    DefaultValueSet, NilValueSet, ShowValue, HideValue, RestoreFromNil, RestoreFromVarious, TrackedArrayElements, Other
  }

  public delegate void PropertyChangedHandler(Object sender, PropertyChangedArgs e);
  public delegate void BeforePropertyChangedHandler(Object sender, BeforePropertyChangedArgs e);

  public delegate void RestoreFromNilEventHandler(Object sender, RestoreFromNilArgs e);

  // intens: Data Command
  public enum IoOperation
  {
    CopyValueToClipboard,
    LoadDataFromAvdata,
    TryPasteData,
    PasteData,
    SaveDataToFile
  };

  //intens: Ports command
  public enum ExpansionState
  {
    /// <summary>
    /// NotApplicable is 0, the value an unassigned ExpansionState holds.
    /// </summary>
    NotApplicable,
    PropertiesVisible,
    PropertiesHidden
  };

  public delegate void StartDragPropertyEventHandler(Object sender, BaseProperty data);

  /// <summary>
  /// The handler must assign both out parameters; with several subscribers the raiser sees only the
  /// values written by the last one invoked.
  /// </summary>
  public delegate void RequestResourcesEventHandler(object sender, string inputName,
    out List<WelreVio.Data.IDataResource> resources, out WelreVio.Data.IEditorState state);

  /// <summary>
  /// Invoking a multicast delegate yields only the last handler's return value, so several
  /// subscribers cannot each veto the connection.
  /// </summary>
  public delegate bool RequestConnectEventHandler(object sender, string inputName, string outputName);

  public delegate DataSource[] RequestConnectionsEventHandler(object sender, string inputName);

  public delegate void RequestHelpPageEventHandler(object sender, string url);
  public delegate bool RequestProgramStopEventHandler(object sender);

  /// <summary>
  /// The IoOperation selects the request, while data and the result are untyped, so the raiser and
  /// the handler must agree on their types for each operation.
  /// </summary>
  public delegate object RequestIoOperationEventHandler(object sender, string inputName, IoOperation type, object data);

  /// <summary>
  /// The result is passed by ref, so a handler that leaves it untouched keeps the caller's own
  /// string.
  /// </summary>
  public delegate void RequestStringTranslationEventHandler(string text, string context, object[] parameters, ref string result);

  public delegate void LogMessageEventHandler(object sender, string msg, bool error);

  /// <summary>
  /// The raiser's initial state is kept unless a handler overwrites it.
  /// </summary>
  public delegate void RequestPortExpansionStateEventHandler(object sender, string inputName, ref ExpansionState state);

  public delegate void RequestPortExpansionStateChangeEventHandler(object sender, string inputName, ExpansionState newState);

  /// <summary>
  /// The list is passed by ref, so a handler may append items to it or replace it.
  /// </summary>
  public delegate void RequestContextMenuElementsEventHandler(object sender, ZENLEVIO.Controls.PropertyType.RowPresenter presenter,
    ref List<System.Windows.Forms.ToolStripMenuItem> items);

  //intense: Editor/plugin recall
  public delegate void PluginStateChangedEventHandler(Object sender, String name, TallaRo.Data.InlineEditors.IEditPlugin plugin);
  public delegate void EditorStateChangedEventHandler(Object sender, String name, TallaRo.Data.Dialogs.IDataDialog dialog);
  /// <summary>
  /// Every handler must assign canEdit; when there are several, the value from the last handler
  /// invoked wins.
  /// </summary>
  public delegate void BeforeOpenEditorHandler(Object sender, string name, out bool canEdit);

  public delegate void BeforeHideEventHandler(Object sender, out bool isEnabled);
}

namespace ZENLEVIO.Controls.PropertyType
{
  /// <summary>
  /// Event delegate used to filter enumerator values after beginning to enter text in combobox.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="newValue"></param>
  /// <returns>Return false to continue filtering. If there are no active rows, autocompletion is stopped.</returns>
  public delegate bool FilterVariantChanged(Object sender, string newValue);
  /// <summary>
  /// Every handler must assign active before returning.
  /// </summary>
  public delegate void RequestProgramStatus(Object sender, out bool active);
}
