/*
 * Connects the properties grid to the program model. Edits made in the grid are written into the
 * selected filter input or global parameter. When a filter variant changes, the grid rows are
 * rebuilt. The methods also compute how each port is shown, find grid rows for dotted port names,
 * and move stored plugin configuration between port attributes and open editor plugins or dialogs.
 * CurrentPropertiesOwner decides which target a call acts on: SelectedInputsContainer or
 * SelectedGlobalParameter. While values are being written, the flags supressInputDataChanged and
 * supressGlobalParameterChanges are raised; RefreshPropertiesAndHelp does nothing while the first
 * one is set.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using TallaRo.Data.InlineEditors;
using TallaRo.Results;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Data;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.Tools;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using SkinSoft.VisualStyler;
using ZENLEVIO.Controls.PropertyType;
using TallaRo.ProgramEditor.Drawing;
using HMI;
using HMI.Design;
using Translator = ZENLEVIO.Common.Translator;

namespace WelreVio
{
    partial class MainWindow
    {

        /// <summary>
        /// Applies one grid edit in two passes. The first pass updates port attributes from the
        /// change reason. The second pass writes the value itself, either into the global
        /// parameter's default data or into the filter input's DefaultData and hidden state.
        /// </summary>
        public void OnPropertyChanged(object o, PropertyChangedArgs e)
        {
            // While the HMI designer owns the grid, its edits are not applied to the program here.
            if (IsHMIOwningPropertyGrid)
                return;

            // Attributes are updated before the value is written. The attribute target is the
            // filter input looked up by PortName, or the selected global parameter. An input that
            // does not carry port attributes is skipped at this step only.
            if (CurrentPropertiesOwner == PropertiesWindowOwner.Filter && SelectedInputsContainer != null)
            {
                var ip = SelectedInputsContainer.FindInput(e.PortName) as IPortAttributesContainer;

                if (ip != null)
                    UpdateAttributesOnPropertyChange(ip, e.Reason, e.AffectedPortName);

            }
            else if (CurrentPropertiesOwner == PropertiesWindowOwner.GlobalParameter
                     && SelectedGlobalParameter != null)
            {
                UpdateAttributesOnPropertyChange(SelectedGlobalParameter, e.Reason,
                                                 e.AffectedPortName);
            }

            if (CurrentPropertiesOwner == PropertiesWindowOwner.GlobalParameter)
            {
                // The flag is raised only while the default data is converted and stored, and the
                // finally block clears it even if the conversion throws. This branch returns
                // without calling TryToCollectSomeMemory.
                supressGlobalParameterChanges = true;
                try
                {
                    if (SelectedGlobalParameter != null)
                        SelectedGlobalParameter.SetDefaultData(Garmetra.Type.CreateDataFromRValue(
                            SelectedGlobalParameter.DataType.ToGarmetraType(), e.Value));
                }
                finally
                {
                    supressGlobalParameterChanges = false;
                }
                return;
            }
            else
            {
                if (SelectedInputsContainer == null)
                    return;


                var input = SelectedInputsContainer.FindInput(e.PortName);

                if (input == null)
                    return;

                // A change service transaction is opened only when a hideable input's hidden state
                // actually flips. For example, IsHiddable is true, IsHidden is false and
                // e.IsHidden is true. The hide toggle and the value write are then grouped
                // together.
                bool useTransaction = input.IsHiddable && input.IsHidden != e.IsHidden;
                if (useTransaction)
                    input.ParentProgram.ChangeService.BeginTransaction();

                // While this flag is set, RefreshPropertiesAndHelp returns early, so the grid is
                // not rebuilt in the middle of the write.
                supressInputDataChanged = true;
                try
                {
                    if (input.IsHiddable)
                        input.IsHidden = e.IsHidden;

                    // Editor and plugin changes only alter attributes, which the first pass
                    // already handled. Their value is not converted and written back.
                    if (e.Reason != ChangeReason.EditorChanged && e.Reason != ChangeReason.PluginChanged)
                    {
                        Garmetra.Data d = Garmetra.Type.CreateDataFromRValue(input.DataType.ToGarmetraType(), e.Value);
                        input.DefaultData = d;
                    }
                }
                catch (Exception)
                {
                    // The program editors are invalidated for the input before the exception is
                    // passed on. This lets them redraw even though the write did not complete.
                    macrofiltersNavigator.InvalidateAllProgramEditors(input);
                    throw;
                }
                finally
                {
                    supressInputDataChanged = false;
                    // With a transaction, EndTransaction closes the group started above. Without
                    // one, the editors are invalidated directly.
                    if (useTransaction)
                        input.ParentProgram.ChangeService.EndTransaction();
                    else
                        macrofiltersNavigator.InvalidateAllProgramEditors(input);
                }
            }

            // Reached only for filter edits where the input was found.
            TryToCollectSomeMemory();
        }


        /// <summary>
        /// Handles the StartDragFromProperties event of the filter properties control
        /// </summary>
        public void OnStartDragFromProperties(object sender, BaseProperty data)
        {
            // Dragging is ignored when the HMI owns the grid, when nothing is selected, or when
            // the current instance is missing or is a ghost instance.
            if (IsHMIOwningPropertyGrid ||
                SelectedInputsContainer == null || CurrentMacrofilterInstance == null ||
                CurrentMacrofilterInstance.IsGhostInstance)
                return;

            var properties = sender as PropertiesControl;
            var rValue = data as RowPresenter;
            if (properties == null || rValue == null)
                return;

            var input = SelectedInputsContainer.FindInput(rValue.Name);
            if (input == null)
                return;

            // The drag data holds both the port and its instanced counterpart, each stored under
            // its own type as key, and is offered as a link.
            var d = new DataObject();
            d.SetData(typeof(Port), input);
            d.SetData(typeof(InstancedPort), CurrentMacrofilterInstance.GetInstancePort(input));
            properties.DoDragDrop(d, DragDropEffects.Link);
        }

        #region private methods
        /// <summary>
        /// Handles the OnHideProperty event of the filter properties control
        /// </summary>
        public void OnHideProperty(object o, out bool canHide)
        {
            // Every property may be hidden; no check is made.
            canHide = true;

        }

        /// <summary>
        /// Computes the default data.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        private Garmetra.Data getDefaultData(GarmetraTypedInput input)
        {
            // Returns null when the input has no InputType. Otherwise it starts from the type's
            // default, which the rules below may discard. For example, a nil default on a type
            // that is not conditional, optional or generic becomes null.
            var t = input.InputType;
            Garmetra.Data result = null;
            if (t != null)
                result = t.DefaultData;

            // A nil default is dropped unless the type is conditional, optional or generic, where
            // nil is a meaningful value. Likewise an Garmetra.Null default is kept only for conditional
            // or optional types.
            if (result != null && result.IsNil &&
                !t.Type.IsConditional && !t.Type.IsOptional && !t.Type.IsGeneric)
                result = null;
            if (t != null && !t.Type.IsConditional && !t.Type.IsOptional && result is Garmetra.Null)
                result = null;

            return result;
        }

        /// <summary>
        /// The row value shown in the grid is the input's current DefaultData, converted to the
        /// grid's RValue form.
        /// </summary>
        private Garmetra.Struct getInputValue(GarmetraTypedInput input)
        {
            return Garmetra.Type.WriteDataToRValue(input.DefaultData);
        }

        /// <summary>
        /// Reports active for every application status other than NotStarted and Running.
        /// </summary>
        private void GetProgramStatus(object o, out bool active)
        {
            active = (ApplicationStatus != ApplicationStatus.NotStarted && ApplicationStatus != ApplicationStatus.Running);
        }

        /// <summary>
        /// Switches the selected macrofilter to another variant of its group and rebuilds the grid
        /// rows. Returns true only when the switch is done. It returns false when grouping is
        /// disabled, the program stop is refused, the sender is not a VariantSelector, the
        /// selection is not a macrofilter, or no repository item matches.
        /// </summary>
        private bool FilterVariantChanged(object o, string newName)
        {
            if (!AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled)
                return false;
            if (!RequestProgramStop())
                return false;

            var selector = o as VariantSelector;
            if (selector == null)
                return false;

            if (selectionRepresentative.Type != ProgramElementType.Macrofilter)
                return false;

            // Takes the first repository item whose group name matches the current filter type's
            // group and whose option equals the chosen variant.
            var repoItem = programModel.Repository.Items.FirstOrDefault(
                    i => i.Group.Name == selectionRepresentative.FilterInstance.FilterType.Group.Name && i.Group.Option == selector.SelectedVariant);

            if (repoItem == null)
                return false;

            // Redrawing is suspended for the whole rebuild. The finally block resumes it even if
            // the variant change throws.
            propertiesControl.SuspendRedrawing();
            try
            {
                supressInputDataChanged = true;
                // The variant selector row is kept and added back first. Every other row and the
                // help text are cleared.
                var helpRow = propertiesControl.GetPropertyByName(VariantSelector.PropertyName);
                propertiesControl.ClearHelp();
                propertiesControl.ClearProperties(false);
                propertiesControl.AddProperty(helpRow);

                // The variant is changed with the current type parameter and editor visibility
                // level. Afterwards all macrofilter instances in the parent program are checked
                // for consistency.
                var v = ProgramModifier.GetEditorVisibilityLevel();
                selectionRepresentative.FilterInstance.ChangeFilterVariant(repoItem, selectionRepresentative.FilterInstance.TypeParam, v);
                selectionRepresentative.FilterInstance.ParentProgram.CheckAllMacrofilterInstancesConsistency();
                supressInputDataChanged = false;

                UpdateRerunStateForFilter(SelectedInputsContainer);

                // The selector row is selected again, so the focus stays on the control the user
                // just used.
                propertiesControl.SelectedItem = helpRow;
                foreach (var input in SelectedInputsContainer.Inputs)
                {
                    try
                    {
                        var instanceInput = input;

                        var state = GetPortState(instanceInput);

                        // Invalid or generic ports get a null type, so the factory builds the row
                        // without a concrete data type.
                        var item = PropertiesFactory.Produce(
                                    propertiesControl, instanceInput.Name,
                                    !state.IsValid || state.IsGeneric
                                        ? null
                                        : instanceInput.DataType.ToGarmetraType(),
                                    getInputValue(instanceInput),
                                    getDefaultData(instanceInput),
                                    state, instanceInput.Tip
                                    );

                        propertiesControl.AddProperty(item);

                        // For mandatory inputs, value rows are marked when they still hold the
                        // default.
                        if (item is RValue && input.InputType.IsMandatory)
                            ((RValue)item).MarkIfDefault = true;
                    }
                    catch (Exception exc)
                    {
                        // A row that fails to build is logged and skipped. The rows for the
                        // remaining inputs are still added.
                        Log.Instance.WriteMessage(
                            LogLevel.Error,
                            "Unable to show property for entry: " + input.Name + "\nReason: " + exc.Message);

                    }
                }
            }
            finally
            {
                propertiesControl.ResumeRedrawing();

            }
            // The title is updated after redrawing has resumed.
            UpdatePropertiesControlTitle();

            return true;
        }

        /// <summary>
        /// Computes the property state of the port.
        /// </summary>
        /// <param name="instanceInput">The instance input.</param>

        private static PropertiesFactory.PropertyState GetPortState(GarmetraTypedInput instanceInput)
        {
            // Copies the input's flags into the state that PropertiesFactory uses to decide how
            // the row looks and behaves.
            var state = new PropertiesFactory.PropertyState()
                        {
                            IsConnected = instanceInput.IsConnected,
                            IsHidden = instanceInput.IsHidden,
                            IsValid = instanceInput.IsValid,
                            IsGeneric = instanceInput.DataType.IsGeneric,
                            IsHideable = instanceInput.IsHiddable
                        };

            // For connected inputs, InfoPath describes where the value comes from.
            if (instanceInput.IsConnected)
            {
                state.IsConnectionBroken = instanceInput.Connection.IsBroken;

                // For a linked parameter port, only the file name part of its path is shown.
                var p = instanceInput.Connection.SourcePort as LinkParameterPort;
                if (p != null)
                    state.InfoPath = Path.GetFileName(p.Path);
                else
                {
                    var sp = instanceInput.Connection.SourcePort;
                    var fs = sp as FilterInstanceOutput;
                    if (fs != null)
                    {
                        // A filter output shows its data source label if it has one. Otherwise it
                        // shows the instance index in parentheses and the output name; instance 3
                        // with output Out gives "(3).Out".
                        state.InfoPath = string.IsNullOrEmpty(fs.DataSourceLabel) ?
                            string.Format("({0}).{1}", fs.ParentFilter.FindInstanceIndex(), fs.Name) : fs.DataSourceLabel;
                    }
                    else if (sp is GlobalParameterBase)
                    {
                        state.InfoPath = sp.FullLocationDescription;
                        // The "HMI." prefix is removed, so "HMI.Button1.Value" becomes
                        // "Button1.Value".
                        if (state.InfoPath.StartsWith("HMI."))
                            state.InfoPath = state.InfoPath.Substring(4);
                    }
                    else
                        state.InfoPath = sp.Name;
                }

            }
            return state;
        }





        /// <summary>
        /// Shows the help for the selected element and rebuilds the grid. It does nothing while an
        /// input write is in progress.
        /// </summary>
        private void RefreshPropertiesAndHelp()
        {
            if (supressInputDataChanged)
                return;
            ShowRepoItemHelp(selectionRepresentative);
            RefreshPropertiesControl();
        }



        /// <summary>
        /// Finds the grid row for a port whose name may be nested with dots. It walks prefix rows
        /// from the outside inward. Only ports of the currently selected container are searched.
        /// </summary>
        private BaseProperty FindPropertyGridPortItem(GarmetraTypedInput port)
        {
            if (port == null || port.ParentContainer != SelectedInputsContainer)
                return null;

            BaseProperty parent = null;

            string name = port.Name;
            int index = 0;
            // The search for a dot starts at position 1. For "a.b.c" the loop looks up "a" and
            // then "a.b", each under the previously found row. It stops at the first prefix that
            // has no row.
            while ((index = name.IndexOf('.', index + 1)) > 0)
            {
                BaseProperty p;
                if (parent != null)
                    p = propertiesControl.GetPropertyByName(parent, name.Substring(0, index));
                else
                    p = propertiesControl.GetPropertyByName(name.Substring(0, index));
                if (p == null)
                    break;
                parent = p;
            }

            // The full name is looked up under the deepest parent row found. If no prefix row
            // exists, it is looked up at the top level.
            if (parent != null)
                return propertiesControl.GetPropertyByName(parent, name);
            return propertiesControl.GetPropertyByName(name);
        }


        /// <summary>
        /// Logs the exception message and a request to restart the application.
        /// </summary>
        private void OnOutOfMemoryException(OutOfMemoryException ex)
        {
            Log.Instance.WriteMessage(LogLevel.Error, ex.Message);
            Log.Instance.WriteMessage(LogLevel.Error, "Out of memory error. Please restart the application.");
        }

        /// <summary>
        /// Handles the GlobalParameterChanged event of the GARMETRASystem.Instance.ChangeService control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GlobalParameterEventArgs"/> instance containing the event data.</param>
        private void ChangeService_GlobalParameterChanged(object sender, GlobalParameterEventArgs e)
        {
            // The grid is refreshed only if the changed parameter is the one currently selected.
            if (selectionService.IsSelected(ModelElementHost.CreateGlobalParameter(e.GlobalParameter)))
            {
                RefreshPropertiesControl();
            }
        }

        /// <summary>
        /// Clears every row, shows the header, hides the properties tool strip and updates the
        /// title.
        /// </summary>
        internal void ResetPropertiesWindowState()
        {
            propertiesControl.ClearProperties(true);
            propertiesControl.HeaderVisible = true;
            propertiesToolStrip.Visible = false;
            UpdatePropertiesControlTitle();
        }

        /// <summary>
        /// Loads a port's stored plugin configuration into a plugin or dialog. If the input name
        /// has a child part, the matching child's configuration is used instead. Nothing is sent
        /// when that child or its configuration is missing.
        /// </summary>
        private static void GetPluginConfig(IPortAttributesContainer port, IAttributeContainer containter,
                                           string inputName, string containerName)
        {


            var tup = PortChildrenData.SplitName(inputName);
            if (!String.IsNullOrEmpty(tup.Item2))
                port = port.ChildrenAttributes.FirstOrDefault(c => c.Name == tup.Item2);

            if (port == null)
                return;

            if (port.PluginConfig == null)
                return;

            containter.SetAttribute(
                  port.PluginConfig.Type.Name,
                  port.PluginConfig.Value,
                  port.PluginConfig.AdditionalData);
        }

        /// <summary>
        /// Saves the attributes reported by a plugin or dialog back onto the port. Each tuple gives
        /// the attribute type name, the value and the additional data. Because every attribute
        /// overwrites PluginConfig, the last attribute in the sequence is the one kept.
        /// </summary>
        private static void StorePluginConfig(IPortAttributesContainer port, IAttributeContainer containter,
                                           string inputName, string containerName)
        {
            if (port == null)
                return;

            var attributes = containter.Attributes();

            if (attributes == null)
                return;



            foreach (var i in attributes)
            {
                var target = port;

                var tup = PortChildrenData.SplitName(inputName);
                if (!String.IsNullOrEmpty(tup.Item2))
                {
                    // If the input name addresses a child that has no entry yet, a new children
                    // entry is created and added to the port.
                    target = target.ChildrenAttributes.FirstOrDefault(c => c.Name == tup.Item2);
                    if (target == null)
                    {
                        var cd = new PortChildrenData(tup.Item2, port);
                        port.ChildrenAttributes.Add(cd);
                        target = cd;
                    }

                }
                else
                {
                    // Without a child part, the configuration is stored on the port itself.
                    port.PluginConfig = new Program.Attribute(
                         new AttributeType(i.Item1),
                         inputName,
                         i.Item2,
                         i.Item3
                         );
                    continue;
                }


                target.PluginConfig = new Program.Attribute(
                     new AttributeType(i.Item1),
                     inputName,
                     i.Item2,
                     i.Item3
                     );

            }
        }

        /// <summary>
        /// Sends stored configuration to an editor as it opens. For a filter, the port is found by
        /// the part of the name before '[', so "Points[2]" looks up "Points". The full name is
        /// still passed on so that SplitName can pick the child.
        /// </summary>
        private void SendConfigToPlugin(IAttributeContainer containter, string name)
        {

            if (CurrentPropertiesOwner == PropertiesWindowOwner.GlobalParameter)
            {
                if (SelectedGlobalParameter == null)
                    return;

                GetPluginConfig(SelectedGlobalParameter, containter, name,
                                SelectedGlobalParameter.Name);
                return;
            }

            if (CurrentPropertiesOwner == PropertiesWindowOwner.Filter && SelectedInputsContainer != null)
            {
                var n = name.Split('[');
                var port = SelectedInputsContainer.FindInput(n[0]);
                if (port == null)
                    return;

                var ip = port as IPortAttributesContainer;
                if (ip == null)
                    return;

                GetPluginConfig(ip, containter, name, SelectedInputsContainer.Name);
            }
        }

        /// <summary>
        /// Stores the editor's configuration when it closes. The target is chosen the same way as
        /// in SendConfigToPlugin. A port that does not carry attributes reaches StorePluginConfig
        /// as null and is ignored there.
        /// </summary>
        private void GetConfigFromPlugin(IAttributeContainer containter, string name)
        {

            if (CurrentPropertiesOwner == PropertiesWindowOwner.GlobalParameter)
            {
                if (SelectedGlobalParameter == null)
                    return;

                StorePluginConfig(SelectedGlobalParameter, containter, name,
                                  SelectedGlobalParameter.Name);
                return;
            }
            if (CurrentPropertiesOwner == PropertiesWindowOwner.Filter)
            {
                if (SelectedInputsContainer == null)
                    return;
                var n = name.Split('[');
                var port = SelectedInputsContainer.FindInput(n[0]);
                if (port == null)
                    return;

                StorePluginConfig(port as IPortAttributesContainer, containter, name, port.Name);
            }
        }

        /// <summary>
        /// Opening an editor plugin or a data dialog sends the configuration to it. Closing one
        /// reads the configuration back. Editors that do not hold attributes are ignored.
        /// </summary>
        private void OnPropertyPluginOpened(object sender, string name, IEditPlugin plugin)
        {
            var container = plugin as IAttributeContainer;
            if (container == null)
                return;

            SendConfigToPlugin(container, name);
        }

        private void OnPropertyPluginClosed(object sender, string name, IEditPlugin plugin)
        {
            var container = plugin as IAttributeContainer;
            if (container == null)
                return;

            GetConfigFromPlugin(container, name);
        }

        private void OnPropertyEditorClosed(object sender, string name, IDataDialog dialog)
        {
            var container = dialog as IAttributeContainer;
            if (container == null)
                return;

            GetConfigFromPlugin(container, name);
        }

        private void OnPropertyEditorOpened(object sender, string name, IDataDialog dialog)
        {
            var container = dialog as IAttributeContainer;
            if (container == null)
                return;

            SendConfigToPlugin(container, name);
        }
        #endregion

        #region events
        /// <summary>
        /// If the selected macrofilter's type changed, the grid and help are refreshed. The
        /// observers for that instance and its outputs are then removed while observer events are
        /// suspended.
        /// </summary>
        private void ChangeService_FilterTypeChanged(object sender, FilterInstanceEventArgs e)
        {
            var fi = selectionRepresentative;
            if (fi.Type == ProgramElementType.Macrofilter && fi.FilterInstance == e.Instance)
            {
                RefreshPropertiesControl();
                ShowRepoItemHelp(selectionRepresentative);
            }

            selectionPortObservers.SuspendEvents();
            selectionPortObservers.RemoveAll<FilterInstanceObserver>(o => o.FilterInstance == e.Instance);
            selectionPortObservers.RemoveAll<FilterInstanceOutputObserver>(o => o.Output.ParentFilter == e.Instance);
            selectionPortObservers.ResumeEvents(false);
        }

        /// <summary>
        /// Handles the PortTypeChanged event of the FilterInstance control.
        /// </summary>
        private void ChangeService_PortTypeChanged(object sender, Program.PortEventArgs e)
        {
            // Drops observers whose port has become invalid or whose type has just changed.
            selectionPortObservers.RemoveAll<PortObserver>(observer => (!observer.Port.IsValid || e.Port == observer.Port));
        }


        /// <summary>
        /// Handles the RequestProgramStop event of the propertiesControl control.
        /// </summary>
        private bool propertiesControl_RequestProgramStop(object sender)
        {
            return RequestProgramStop();
        }

        /// <summary>
        /// Handles the SettingsChanged event of the propertiesControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void propertiesControl_SettingsChanged(object sender, EventArgs e)
        {
            // Saves the help panel's visibility to the settings, so it is restored the next time.
            AVSSettings.Instance.Options.FilterPropertiesSettings.IsBottomHelpVisible = 
                propertiesControl.ContextHelpVisible;
        }

        /// <summary>
        /// Handles the RequestHelpPage event of the propertiesControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="url">The URL.</param>
        private void propertiesControl_RequestHelpPage(object sender, string url)
        {
            HelpTools.Show(url);
        }
        #endregion


        #region Mainwindow event implementation (shared also by HMIDesiner)
        /// <summary>
        /// Forwards the request to ProcessPropertiesIOperations; the sender and input name are not
        /// used.
        /// </summary>
        public object PropertiesControlRequestIoOperation(object sender, string inputName, IoOperation type, object data)
        {
            return ProcessPropertiesIOperations(type, data);
        }

        /// <summary>
        /// Each operation expects a specific tuple in data. If data has a different shape, the
        /// result is null, and for loading an error box is shown as well.
        /// </summary>
        internal static object ProcessPropertiesIOperations(IoOperation type, object data)
        {
            switch (type)
            {
                case IoOperation.CopyValueToClipboard:
                    {
                        var d = data as Tuple<Garmetra.Data, Garmetra.Type>;
                        return d != null ? CopyHelper.CopyValue(d.Item1, d.Item2) : null;
                    }
                case IoOperation.LoadDataFromAvdata:
                    {
                        // The start time is used to collect only the errors logged during this
                        // load for the message box.
                        var s = DateTime.Now;
                        var d = data as Tuple<string, Garmetra.Type>;
                        if (d != null)
                        {
                            var res = DataHelper.LoadFromFile(d.Item1, d.Item2);
                            if (res != null)
                                return res;
                        }

                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Data could not be loaded"),
                                              Log.Instance.GetRecentErrors(s),
                                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                case IoOperation.PasteData:
                    {
                        var d = data as Tuple<IDataObject, Garmetra.Type>;
                        return d != null ? CopyHelper.PasteValue(d.Item1, d.Item2) : null;
                    }
                case IoOperation.TryPasteData:
                    {
                        var d = data as Tuple<IDataObject, Garmetra.Type>;
                        // Returns the result of the paste check rather than pasted data.
                        return d != null ? CopyHelper.CanPasteValue(d.Item1, d.Item2) : null;
                    }
                case IoOperation.SaveDataToFile:
                    {
                        var d = data as Tuple<string, Garmetra.Data, Garmetra.Type>;
                        if (d == null)
                            return null;

                        // The compression level configured for binary project files is passed as
                        // an integer to the export.
                        int compression = (int)AVSSettings.Instance.Options.ProjectBinaryFilesSettings.BinaryFilesCompressionLevel;
                        return DataHelper.ExportToAvdataFile(d.Item1, d.Item2, d.Item3, compression);
                    }
                default:
                    return null;
            }
        }
        #endregion

    }
}
