/*
 * Keeps the main window in step with edits to the loaded program model. Most handlers react to
 * change-service events: they mark the program dirty, refresh the properties control when the
 * selected element is affected, and drop selection entries, port observers and console log objects
 * for elements about to be removed. While the executor is active, default-data and output changes
 * are passed on to it. Two fields defer work to ChangeService_ProgramChanged: many handlers set
 * pendingIterationStateCheck, and locking a module sets pendingProgramModuleLockChanged. The rest
 * wires data previews, undocked editors, floating navigator lists and filter-editor requests to
 * the executor's inspections and the properties control.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Timers;
using System.Windows.Forms;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.MRI;
using TallaRo.MRI.Generator;
using TallaRo.Results;
namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ZENLEVIO.Common.ITranslatableControl, WelreVio.Controls.ProgramEditor.IProgramProblemVisualizer, WelreVio.Execution.IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        #region private void UndoEngine_EndUndo(object sender, UndoEngine.EndUndoEventArgs e)
        /// <summary>
        /// Runs after an undo or redo and moves the selection to what it touched. The sorter groups
        /// the affected objects, and the first non-null group wins: plain program elements, then a
        /// macrofilter boundary, then a variant boundary. For a boundary, the navigator first
        /// switches to the owning macrofilter instance, and the elements are selected inside it.
        /// HMI elements are checked separately afterwards, so one undo can both select program
        /// elements and highlight HMI items.
        /// </summary>
        private void UndoEngine_EndUndo(object sender, UndoEngine.EndUndoEventArgs e)
        {
            UndoAffectedObjectsSorter undoObjectsSorter = new UndoAffectedObjectsSorter();
            undoObjectsSorter.AddRange(e.AffectedObjects);
            if (undoObjectsSorter.ProgramElements != null) {
                SelectAffectedElements(undoObjectsSorter.ProgramElements);
            } else if (undoObjectsSorter.MacrofilterBoundary != null) {
                macrofiltersNavigator.Select(undoObjectsSorter.MacrofilterBoundary.GetMacrofilterInstance());
                SelectAffectedElements(undoObjectsSorter.MacrofilterElements);
            } else if (undoObjectsSorter.VariantBoundary != null) {
                macrofiltersNavigator.Select(undoObjectsSorter.VariantBoundary,
                                             undoObjectsSorter.VariantBoundary.ParentMacro.GetMacrofilterInstance());
                SelectAffectedElements(undoObjectsSorter.VariantElements);
                // Only the variant branch does this. Limit changes made during the undo
                // transaction are skipped by ChangeService_FilterInstancePortAttributeChanged, so
                // here the observers' limits and the results rows are rebuilt whenever filter
                // outputs were among the affected objects.
                if (e.AffectedObjects.OfType<WelreVio.Program.FilterInstanceOutput>().Any()) {
                    foreach (FilterInstanceOutputObserver ob in ActivePortObservers.OfType<FilterInstanceOutputObserver>()) {
                        ob.RefreshLimits();
                    }
                    resultsGrid.ResetRows();
                }
            }
            // hmiPanel can be null, and then HMI elements are ignored. Otherwise the panel is
            // shown first so the highlighted items are visible.
            if (undoObjectsSorter.HMIElements != null && hmiPanel != null) {
                ShowHmiPanel();
                hmiPanel.Designer.HighlightElements(undoObjectsSorter.HMIElements);
            }
        }
        #endregion
        #region private void ChangeService_FilterInstancePortAttributeChanged(object sender, Program.AttributeEventArgs e)
        /// <summary>
        /// Keeps the limit display of each active output observer and the results grid current when
        /// a port's limit attribute changes during normal editing.
        /// </summary>
        private void ChangeService_FilterInstancePortAttributeChanged(object sender, Program.AttributeEventArgs e)
        {
            // On undo or redo observers need to be refreshed if limits are changed
            if (programModel.ChangeService.IsInTransaction) {
                // Inside a transaction this handler does nothing; after an undo,
                // UndoEngine_EndUndo refreshes the limits when filter outputs were affected.
                return;
            }
            // Only the two limit-related attribute types lead to a refresh; every other attribute
            // change leaves observers and the grid as they are.
            if (e.AttributeType == Program.AttributeType.LimitedPort ||
                e.AttributeType == Program.AttributeType.LimitedPortArrayElement) {
                foreach (FilterInstanceOutputObserver ob in ActivePortObservers.OfType<FilterInstanceOutputObserver>()) {
                    ob.RefreshLimits();
                }
                resultsGrid.ResetRows();
            }
        }
        #endregion
        #region private void ChangeService_AttachmentChanged(object sender, AttachmentEventArgs e)
        private void ChangeService_AttachmentChanged(object sender, Program.AttachmentEventArgs e)
        {
            // An attachment change only marks the program dirty; no view is refreshed.
            MarkProgramAsChanged();
        }
        #endregion
        #region private void ChangeService_GlobalParameterAdded(object sender, GlobalParameterEventArgs e)
        private void ChangeService_GlobalParameterAdded(object sender, Program.GlobalParameterEventArgs e)
        {
            // A new global parameter marks the program dirty and refreshes the properties control,
            // so it can show the added parameter.
            MarkProgramAsChanged();
            RefreshPropertiesControl();
        }
        #endregion
        #region private void ChangeService_ModuleUserTypeAdded(object sender, ModuleUserTypeEventArgs e)
        private void ChangeService_ModuleUserTypeAdded(object sender, Program.ModuleUserTypeEventArgs e)
        {
            // A new module user type only invalidates the explorer's search results and does not
            // mark the program as changed here.
            projectExplorer.ResetSearchResults();
        }
        #endregion
        #region private void ChangeService_QueueAdded(object sender, Program.QueueEventArgs e)
        private void ChangeService_QueueAdded(object sender, Program.QueueEventArgs e)
        {
            // Same handling as a new global parameter: dirty flag plus properties refresh.
            MarkProgramAsChanged();
            RefreshPropertiesControl();
        }
        #endregion
        #region private void ChangeService_GlobalParameterDefaultDataChanged(object sender, GlobalParameterEventArgs e)
        private void ChangeService_GlobalParameterDefaultDataChanged(object sender, Program.GlobalParameterEventArgs e)
        {
            // The program is always marked dirty. The properties refresh happens only when
            // supressGlobalParameterChanges is off and the changed parameter is exactly the one
            // currently selected.
            MarkProgramAsChanged();
            if (!supressGlobalParameterChanges &&
                selectionRepresentative.Type == Program.ProgramElementType.GlobalParameter &&
                selectionRepresentative.GlobalParameter == e.GlobalParameter) {
                RefreshPropertiesControl();
            }
            // The new default is pushed to the executor only while it is active, for a non-null
            // parameter with no writes. In every other case the handler stops after the dirty flag
            // and the optional refresh.
            if (!programExecutor.Active || e.GlobalParameter == null || e.GlobalParameter.HasWrites) {
                return;
            }
            e.GlobalParameter.SendDefaultDataToExecutor();
            // When execution is paused, the results already on screen were computed with the old
            // default. The connected objects are desynchronized, and previews and editor results
            // are invalidated, so stale data is not shown as current.
            if (programExecutor.ExecutionState == Execution.ExecutionState.Paused) {
                e.GlobalParameter.DesynchronizeConnectedObjects();
                dataPreviewsPanel.UpdateAllViews();
                macrofiltersNavigator.InvalidateExecutionResults(null);
            }
        }
        #endregion
        #region private void ChangeService_ModuleUserTypeRemoved(object sender, ModuleUserTypeEventArgs e)
        private void ChangeService_ModuleUserTypeRemoved(object sender, Program.ModuleUserTypeEventArgs e)
        {
            // After a user type is removed, the properties window state is reset rather than
            // refreshed.
            ResetPropertiesWindowState();
        }
        #endregion
        #region private void ChangeService_BeforeModuleUserTypeRemoved(object sender, ModuleUserTypeEventArgs e)
        private void ChangeService_BeforeModuleUserTypeRemoved(object sender, Program.ModuleUserTypeEventArgs e)
        {
            // Before the type disappears, open inline edits are closed with reason Abandoned
            // instead of being committed; the event args are passed along to
            // EndInlineEditSessions.
            EndInlineEditSessions(WelreVio.Controls.ProgramEditor.InlineEditorCloseReason.Abandoned, e);
        }
        #endregion
        #region private void ChangeService_BeforeProgramModuleRemoved(object sender, ProgramModuleEventArgs e)
        private void ChangeService_BeforeProgramModuleRemoved(object sender, Program.ProgramModuleEventArgs e)
        {
            // Stops the project file manager from watching the module's file, in the event raised
            // before the module is removed.
            projectFileManager.UnwatchFile(e.ProgramModule.Path);
        }
        #endregion
        #region private void ChangeService_StartMacrofilterChanged(object sender, StartingMacrofilterEventArgs e)
        private void ChangeService_StartMacrofilterChanged(object sender, Program.StartingMacrofilterEventArgs e)
        {
            // Deferred: ChangeService_ProgramChanged checks this flag and then updates the
            // iteration buttons. Changing the start macrofilter also updates the startup combo
            // right away.
            pendingIterationStateCheck = true;
            UpdateStartupMacrofilterCombo();
        }
        #endregion
        #region private void ChangeService_BeforeMacrofilterVariantRemoved(object sender, MacrofilterVariantEventArgs e)
        private void ChangeService_BeforeMacrofilterVariantRemoved(object sender, Program.MacrofilterVariantEventArgs e)
        {
            // Removes from the selection every element whose parent variant is the one being
            // removed.
            selectionService.Clear((element => element.ParentMacrofilterVariant == e.Variant));
        }
        #endregion
        #region private void ChangeService_MacrofilterSetChanged(object sender, EventArgs e)
        private void ChangeService_MacrofilterSetChanged(object sender, EventArgs e)
        {
            // After the macrofilter set changes, startup state and GUI state are updated. Then any
            // selected macrofilter that is no longer in the current program is deselected.
            UpdateStartupMacrofiltersState();
            UpdateGUIState();
            selectionService.Clear(host => host.Type == Program.ProgramElementType.Macrofilter && !host.IsInCurrentProgram);
        }
        #endregion
        #region private void ChangeService_MacrofilterVariantChanged(object sender, MacrofilterVariantEventArgs macrofilterVariantEventArgs)
        private void ChangeService_MacrofilterVariantChanged(object sender, Program.MacrofilterVariantEventArgs macrofilterVariantEventArgs)
        {
            // A variant change refreshes both the properties and the help view.
            RefreshPropertiesAndHelp();
        }
        #endregion
        #region private void ChangeService_MacrofilterVariantRemoved(object sender, EventArgs e)
        private void ChangeService_MacrofilterVariantRemoved(object sender, EventArgs e)
        {
            // A removed variant only sets the deferred iteration-state check.
            pendingIterationStateCheck = true;
        }
        #endregion
        #region private void ChangeService_MacrofilterChanged(object sender, MacrofilterEventArgs e)
        private void ChangeService_MacrofilterChanged(object sender, Program.MacrofilterEventArgs e)
        {
            // Every instance of the changed macrofilter loses its execution state and its ports'
            // execution state, so results from before the change are not shown against the new
            // definition.
            foreach (Program.MacrofilterInstance instance in e.Macrofilter.Instances) {
                instance.ResetExecutionState();
                instance.ResetPortsExecutionState();
            }
            // The properties control is refreshed only when at least one selected element is a
            // variant, a filter instance or a macrofilter; selections of ports or connections
            // alone do not trigger it.
            if (selectionService.SelectedElements.Any((element => element.Type == Program.ProgramElementType.MacrofilterVariant 
                || element.Type == Program.ProgramElementType.FilterInstance
                || element.Type == Program.ProgramElementType.Macrofilter))) {
                RefreshPropertiesControl();
            }
        }
        #endregion
        #region private void ChangeService_MacrofilterRenamed(object sender, MacrofilterRenamedEventArgs e)
        private void ChangeService_MacrofilterRenamed(object sender, Program.MacrofilterRenamedEventArgs e)
        {
            // Keeps the library generation list in step with renames; nothing happens when the
            // settings are default or have no list. Example: for ["A","B","D"], renaming B to C
            // removes "B" and appends "C", giving ["A","D","C"], so the renamed entry moves to the
            // end. If the previous name is not in the list, Remove returns false and the array is
            // left unchanged.
            if (!libraryGenerationSettings.IsDefault && libraryGenerationSettings.Macrofilters != null) {
                List<string> macrofilters = libraryGenerationSettings.Macrofilters.ToList();
                if (macrofilters.Remove(e.PreviousName)) {
                    macrofilters.Add(e.NewName);
                    libraryGenerationSettings.Macrofilters = macrofilters.ToArray();
                }
            }
        }
        #endregion
        #region private void ChangeService_ProgramChanged(object sender, EventArgs e)
        private void ChangeService_ProgramChanged(object sender, EventArgs e)
        {
            // Central handler for any program change; it also consumes the deferred flags set by
            // the other handlers.
            MarkProgramAsChanged();
            // The selection type is a flag set; the bitwise test is true when the selection
            // includes blocks, even mixed with other kinds. Port observers are rebuilt in that
            // case, and also whenever results follow the current macrofilter.
            if (AVSSettings.Instance.Options.ResultsSettings.Mode == ResultsContentMode.CurrentMacrofilter ||
                (selectionService.GetSelectionType() & WelreVio.Controls.ProgramEditor.SelectionType.Blocks) != WelreVio.Controls.ProgramEditor.SelectionType.None) {
                UpdateSelectedPortObservers();
            }
            if (pendingIterationStateCheck) {
                UpdateIterationButtonsState();
            }
            // Applies a module lock recorded by ChangeService_ProgramModuleLockedChanged. The flag
            // is cleared first so this runs once per lock. If the restored history lands in a
            // locked module, the navigator jumps to Main's starting instance, or to Main's first
            // instance when there is no starting instance.
            if (pendingProgramModuleLockChanged) {
                pendingProgramModuleLockChanged = false;
                macrofiltersNavigator.RestoreHistory(programModel);
                if (macrofiltersNavigator.CurrentMacrofilter.ParentModule.IsLocked) {
                    if (programModel.Main.StartingInstance != null) {
                        macrofiltersNavigator.SelectedContainer = new WelreVio.Controls.ProgramEditor.FilterContainer(programModel.Main.StartingInstance);
                    } else {
                        macrofiltersNavigator.SelectedContainer = new WelreVio.Controls.ProgramEditor.FilterContainer(programModel.Main.Instances.First());
                    }
                }
                // After a lock, the selection, port observers and manual previews may still refer
                // to locked content, so they are all cleared.
                selectionService.Clear();
                UpdateSelectedPortObservers();
                foreach (ManualDataPreviewDocument doc in
                    dataPreviewsPanel.DataPreviewWindows.OfType<ManualDataPreviewDocument>()) {
                    // ToList takes a snapshot before the loop, so removing views does not change
                    // the collection being enumerated.
                    foreach (Program.InstancedPort port in doc.PreviewedPorts.ToList()) {
                        doc.RemoveViewsOfPort(port);
                    }
                }
            }
        }
        #endregion
        #region private void MarkProgramAsChanged()
        /// <summary>
        /// Change events can arrive on other threads. The call marshals itself onto the UI thread
        /// with a synchronous Invoke and returns, so IsProgramChanged is only ever set on the UI
        /// thread.
        /// </summary>
        private void MarkProgramAsChanged()
        {
            if (InvokeRequired) {
                Invoke(new MethodInvoker(MarkProgramAsChanged));
                return;
            }
            IsProgramChanged = true;
        }
        #endregion
        #region private void ChangeService_InputDefaultDataChanged(object sender, InstanceInputEventArgs e)
        /// <summary>
        /// Handles edits to an input's default value. Each edit marks the program dirty and tells
        /// the change service that the owning macrofilter is affected. While executing, an edit to
        /// an unconnected input of the selected container is queued for a rerun; otherwise all
        /// editors are invalidated for that port.
        /// </summary>
        private void ChangeService_InputDefaultDataChanged(object sender, Program.InstanceInputEventArgs e)
        {
            MarkProgramAsChanged();
            var selectedInputsContainer = SelectedInputsContainer;
            Program.MacrofilterInstance instance = selectionRepresentative.MacrofilterInstance;
            // The properties control is refreshed only when supressInputDataChanged is off and the
            // edited input belongs to the container whose inputs are shown.
            if (!supressInputDataChanged && selectedInputsContainer != null && e.InputPort.ParentFilter == selectedInputsContainer) {
                RefreshPropertiesControl();
            }
            if (e.InputPort != null) {
                programModel.ChangeService.MacrofilterAffected(e.InputPort.ParentMacro);
            }
            if (programExecutor.Active && !e.InputPort.IsConnected
                && selectedInputsContainer != null && instance != null
                     && e.InputPort.ParentFilter == selectedInputsContainer) {
                // Because of short-circuiting, EnqueueInputChange is called only when both the
                // container and the selected instance are initialized in the executor. The status
                // becomes RerunningFilter only if the change was queued and the executor reports
                // Rerunning. When this inner test fails, nothing is queued and editors are not
                // invalidated either.
                if (selectedInputsContainer != null && selectedInputsContainer.InitializedInExecutor && 
                        instance.InitializedInExecutor
                    && programExecutor.EnqueueInputChange(e.InputPort, instance)
                    && programExecutor.ExecutionState == Execution.ExecutionState.Rerunning) {
                    ApplicationStatus = ZENLEVIO.Common.ApplicationStatus.RerunningFilter;
                }
            } else {
                // This path is reached when execution is inactive, the input is connected, or it
                // belongs to another container; then the editors redraw the port.
                macrofiltersNavigator.InvalidateAllProgramEditors(e.InputPort);
            }
        }
        #endregion
        #region private void ChangeService_VariantEndPortDefaultDataChanged(object sender, VariantEndPortEventArgs e)
        private void ChangeService_VariantEndPortDefaultDataChanged(object sender, Program.VariantEndPortEventArgs e)
        {
            // Variant end ports only get the dirty flag and a properties refresh when their
            // variant is the selected container; nothing is forwarded to the executor.
            MarkProgramAsChanged();
            var selectedInputsContainer = SelectedInputsContainer;
            if (!supressInputDataChanged && selectedInputsContainer == e.VariantEndPort.ParentMacroVariant) {
                RefreshPropertiesControl();
            }
        }
        #endregion
        #region private void ChangeService_InstanceAdded(object sender, FilterInstanceEventArgs e)
        private void ChangeService_InstanceAdded(object sender, Program.FilterInstanceEventArgs e)
        {
            // A newly added instance may report that its filter is deprecated, and it schedules
            // the iteration-state check.
            e.Instance.MaybeWarnAboutDeprecation();
            pendingIterationStateCheck = true;
        }
        #endregion
        #region private void ChangeService_InstanceChanged(object sender, FilterInstanceEventArgs e)
        private void ChangeService_InstanceChanged(object sender, Program.FilterInstanceEventArgs e)
        {
            // The properties control is refreshed only when the changed instance is the selected
            // representative and input-change suppression is off.
            if (!supressInputDataChanged && selectionRepresentative.Type == Program.ProgramElementType.FilterInstance &&
                selectionRepresentative.FilterInstance == e.Instance) {
                RefreshPropertiesControl();
            }
            if (!ExecutionMode) {
                // Instance changes made in execution mode do not schedule the iteration-state
                // check.
                pendingIterationStateCheck = true;
            }
        }
        #endregion
        #region private void ChangeService_BeforePortRemoved(object sender, PortEventArgs e)
        private void ChangeService_BeforePortRemoved(object sender, Program.PortEventArgs e)
        {
            // Observer events are suspended so that deselecting the port, removing its observers
            // and removing collapsed rows do not each trigger an update; ResumeEvents(false) ends
            // the suspension. The console then drops log entries tied to the port.
            selectionPortObservers.SuspendEvents();
            selectionService.Clear((host => host.IsPort && host.Port == e.Port));
            selectionPortObservers.RemoveAll<PortObserver>((observer => e.Port == observer.Port));
            selectionPortObservers.RowFactory.RemoveCollapsedEntries((entry => entry.Observer is PortObserver portObserver && portObserver.Port == e.Port));
            selectionPortObservers.ResumeEvents(false);
            consoleWindow.RemoveLogObject(e.Port);
        }
        #endregion
        #region private void ChangeService_OutputPropertyAdded(object sender, InstanceOutputEventArgs e)
        private void ChangeService_OutputPropertyAdded(object sender, Program.InstanceOutputEventArgs e)
        {
            // A new output property of the selected macrofilter is sent to the executor when its
            // filter is already initialized there.
            var selectedMacrofilterInstance = selectionRepresentative.MacrofilterInstance;
            if (e.OutputPort.ParentFilter.InitializedInExecutor && selectedMacrofilterInstance != null
             && e.OutputPort.ParentMacro == selectedMacrofilterInstance.MacrofilterClass) {
                 // The else branch runs both when queuing fails and when the executor is not
                 // Rerunning. In either case the parent filter's execution state is deactivated,
                 // so no result is shown that the executor never produced.
                 if (programExecutor.EnqueueProperyOutput(e.OutputPort, selectedMacrofilterInstance) && programExecutor.ExecutionState == Execution.ExecutionState.Rerunning)
                 {
                    ApplicationStatus = ZENLEVIO.Common.ApplicationStatus.RerunningFilter;
                }
                else
                {
                    e.OutputPort.ParentFilter.DeactivateExecutionState();
                }
            }
        }
        #endregion
        #region private void ChangeService_BeforeInstanceRemoved(object sender, FilterInstanceEventArgs e)
        private void ChangeService_BeforeInstanceRemoved(object sender, Program.FilterInstanceEventArgs e)
        {
            // Builds the host for this instance within the current macrofilter instance and
            // removes it from the selection before the instance goes away.
            selectionService.Deselect(Program.ModelElementHost.CreateFilterInstance(e.Instance, CurrentMacrofilterInstance));
            selectionPortObservers.RemoveAll<FilterInstanceObserver>((observer => e.Instance == observer.FilterInstance));
            // Collapsed rows are matched in two steps. A FilterInstanceOutputObserver is matched
            // on the parent filter of its output, and that result is returned without trying the
            // second test. Otherwise the row matches when its FilterInstanceObserver watches this
            // instance.
            selectionPortObservers.RowFactory.RemoveCollapsedEntries((entry =>
                                                                          {
                                                                              var fioo = entry.Observer as FilterInstanceOutputObserver;
                                                                              if (fioo != null) {
                                                                                  return fioo.Output.ParentFilter == e.Instance;
                                                                              }
                                                                              var fio = entry.Observer as FilterInstanceObserver;
                                                                              return fio != null && fio.FilterInstance == e.Instance;
                                                                          }
                                                           ));
            consoleWindow.RemoveLogObject(e.Instance);
        }
        #endregion
        #region private void ChangeService_InstanceRemoved(object sender, FilterInstanceEventArgs e)
        private void ChangeService_InstanceRemoved(object sender, Program.FilterInstanceEventArgs e)
        {
            // Removing an instance can change iteration, so the check is scheduled.
            pendingIterationStateCheck = true;
        }
        #endregion
        #region private void ChangeService_ConnectionAdded(object sender, ConnectionEventArgs e)
        private void ChangeService_ConnectionAdded(object sender, Program.ConnectionEventArgs e)
        {
            // A new connection schedules the iteration-state check. It refreshes the properties
            // control when the connection targets an input of the selected container, because that
            // input is now fed by the connection.
            pendingIterationStateCheck = true;
            var selectedInputsContainer = SelectedInputsContainer;
            if (selectedInputsContainer != null && selectedInputsContainer.Inputs.Contains(e.Connection.DestinationPort)) {
                RefreshPropertiesControl();
            }
        }
        #endregion
        #region private void ChangeService_BeforeConnectionRemoved(object sender, ConnectionEventArgs e)
        private void ChangeService_BeforeConnectionRemoved(object sender, Program.ConnectionEventArgs e)
        {
            // && binds tighter than ||, so a host is cleared when it is a line or label of this
            // connection, or a connections root that contains it.
            selectionService.Clear((host => (host.Type == Program.ProgramElementType.ConnectionLine || host.Type == Program.ProgramElementType.ConnectionLabel)
                                            && host.Connection == e.Connection
                                            || host.Type == Program.ProgramElementType.ConnectionsRoot && host.Connections.Contains(e.Connection)));
        }
        #endregion
        #region private void ChangeService_ConnectionRemoved(object sender, RemovedConnectionEventArgs e)
        private void ChangeService_ConnectionRemoved(object sender, Program.RemovedConnectionEventArgs e)
        {
            // Mirrors ChangeService_ConnectionAdded, but uses the destination port carried by the
            // event args, since the connection is already removed.
            pendingIterationStateCheck = true;
            var selectedInputsContainer = SelectedInputsContainer;
            if (selectedInputsContainer != null && selectedInputsContainer.Inputs.Contains(e.DestinationPort)) {
                RefreshPropertiesControl();
            }
        }
        #endregion
        #region private void ChangeService_ProgramModuleLockedChanged(object sender, ProgramModuleEventArgs e)
        private void ChangeService_ProgramModuleLockedChanged(object sender, Program.ProgramModuleEventArgs e)
        {
            // Unlocking is ignored. Locking only sets a flag, and the UI reset waits for the next
            // ChangeService_ProgramChanged, so it runs after the whole change.
            if (e.ProgramModule.IsLocked == false) {
                return;
            }
            pendingProgramModuleLockChanged = true;
        }
        #endregion

        #region private Garmetra.Struct GetProgramData()
        private Garmetra.Struct GetProgramData()
        {
            // Builds a Garmetra snapshot of the whole program model through SaveToGarmetra,
            // passing null and false.
            return programModel.SaveToGarmetra(null, false);
        }
        #endregion
        #region private byte[] GetSerializedProgramData()
        private byte[] GetSerializedProgramData()
        {
            // Convenience overload that captures the current program and serializes it in one
            // step.
            return GetSerializedProgramData(GetProgramData());
        }
        #endregion
        #region private byte[] GetSerializedProgramData(Garmetra.Struct programData)
        private byte[] GetSerializedProgramData(Garmetra.Struct programData)
        {
            // Turns an already built snapshot into bytes through DataHelper, so a caller holding a
            // snapshot need not rebuild it.
            return DataHelper.SerializeGarmetra(programData);
        }
        #endregion

        #region private void executionStatusBar_NavigationRequested(object sender, CallStackNavigationRequestEventArgs e)
        private void executionStatusBar_NavigationRequested(object sender, CallStackNavigationRequestEventArgs e)
        {
            // Call-stack entries with no variant cannot be navigated to, and variants in locked
            // modules are not opened.
            if (e.MacrofilterVariant == null) {
                return;
            }
            if (e.MacrofilterVariant.ParentModule.IsLocked) {
                return;
            }
            // The navigator opens the variant in the context of the calling instance. The element
            // is then found by its executor index in that variant and selected.
            macrofiltersNavigator.SelectedContainer = new WelreVio.Controls.ProgramEditor.FilterContainer(e.MacrofilterVariant, e.MacrofilterInstance);
            selectionService.Select(WelreVio.Program.ExecutorMapping.GetModelElementHostFromIndex(e.InstanceIndex, e.MacrofilterVariant, e.MacrofilterInstance));
        }
        #endregion

        #region private void dataPreviewsPanel_PortPreviewRemoved(object sender, PortEventArgs e)
        private void dataPreviewsPanel_PortPreviewRemoved(object sender, PortEventArgs e)
        {
            // While executing, the previewed port's macrofilter is unsubscribed from the
            // inspections.
            if (programExecutor.Active) {
                UnsubscribePreviewedPort(e.Port.OriginalPort);
            }
            // Another preview may still show the same port, so issue ignoring is lifted only when
            // no preview remains. Editors reload only if UnignoreNotUsedPortIssues reports a
            // change.
            if (!dataPreviewsPanel.IsPortOnPreview(e.Port.OriginalPort)
                    && e.Port.OriginalPort.UnignoreNotUsedPortIssues()) {
                macrofiltersNavigator.EditorPanels.ToList().ForEach(panel => panel.View.Reload());
            }
        }
        #endregion

        #region private void dataPreviewsPanel_PortPreviewAdded(object sender, PortEventArgs e)
        private void dataPreviewsPanel_PortPreviewAdded(object sender, PortEventArgs e)
        {
            if (programExecutor.Active) {
                // While executing, the port's macrofilter is subscribed. A port whose data is not
                // yet up to date is registered with the sending document; "as" yields null when
                // the sender is not a DataPreviewDocument.
                SubscribePreviewedPort(e.Port.OriginalPort);
                if (!e.Updated) {
                    programExecutor.AddNonUpdatedPort(e.Port, sender as DataPreviewDocument);
                }
            }
            // Mirror of removal: once the port is shown, its not-used issues are ignored, and
            // editors reload only when that call reports a change.
            if (dataPreviewsPanel.IsPortOnPreview(e.Port.OriginalPort)
                    && e.Port.OriginalPort.IgnoreNotUsedPortIssues()) {
                macrofiltersNavigator.EditorPanels.ToList().ForEach(panel => panel.View.Reload());
            }
        }
        #endregion

        #region private void dataPreviewsPanel_CurrentDocumentViewChanged(object sender, EventArgs e)
        private void dataPreviewsPanel_CurrentDocumentViewChanged(object sender, EventArgs e)
        {
            // Sets the flag directly instead of calling MarkProgramAsChanged, so there is no
            // thread marshaling here. It then repaints every editor panel.
            IsProgramChanged = true;
            foreach (WelreVio.Controls.ProgramEditor.ProgramCanvas panel in macrofiltersNavigator.EditorPanels) {
                panel.Invalidate();
            }
        }
        #endregion

        #region private void SubscribePreviewedPort(Port port)
        
        private void SubscribePreviewedPort(Program.Port port)
        {
            // Subscriptions are keyed by the parent macrofilter's name. Ports without a parent
            // macro, or calls while the executor is inactive, are skipped.
            if (programExecutor.Active && port.ParentMacro != null)
            {
                programExecutor.ProgramInspections.AddPreviewedMacrofilter(port.ParentMacro.Name);
            }
        }
        #endregion

        #region private void UnsubscribePreviewedPort(Port port)
        private void UnsubscribePreviewedPort(Program.Port port)
        {
            // Counterpart of SubscribePreviewedPort, with the same guards, removing by macrofilter
            // name.
            if (programExecutor.Active && port.ParentMacro != null)
            {
                programExecutor.ProgramInspections.RemovePreviewedMacrofilter(port.ParentMacro.Name);
            }
        }
        #endregion

        private void macrofiltersNavigator_UndockedEditorClosed(object sender, System.EventArgs e)
        {
            // When an undocked editor closes during execution, its canvas is dropped from the
            // inspected editor views.
            if (programExecutor.Active)
            {
                if (sender is WelreVio.Controls.ProgramEditor.UndockedProgramEditorPanel editor)
                {
                    programExecutor.ProgramInspections.RemoveEditorView(editor.ProgramEditorPanel.Canvas);
                }
            }
        }

        private void UpdateInspectedMacrofilter(WelreVio.Controls.ProgramEditor.ProgramCanvas editor)
        {
            if (programExecutor.Active)
            {
                if (editor != null)
                {
                    // A canvas is registered as an inspected view only while execution is active
                    // and its variant has an instance with a valid mode that is conditional or
                    // optional, or any array. Otherwise it is removed. A null editor changes
                    // nothing.
                    bool hasOptionalOrConditionalMacroInstance = editor.MacrofilterVariant.Instances.Any(instance => instance.InstanceMode.IsValid &&
                                                                            (instance.InstanceMode.IsConditionalOrOptional || instance.InstanceMode.IsAnyArray));
                    if (hasOptionalOrConditionalMacroInstance)
                    {
                        programExecutor.ProgramInspections.SetEditorView(editor);
                    }
                    else
                    {
                        programExecutor.ProgramInspections.RemoveEditorView(editor);
                    }
                }
            }
        }

        private void macrofiltersNavigator_ShowPortInCurrentViewReuqested(object sender, WelreVio.Controls.ProgramEditor.PortEventArgs e)
        {
            // The false argument shows the port in the current view, while the handler below
            // passes true for a new view of the requested type.
            dataPreviewsPanel.ShowPortInView(e.Port, e.Instance, false);
        }

        private void macrofiltersNavigator_ShowPortInNewViewReuqested(object sender, WelreVio.Controls.ProgramEditor.PortViewEventArgs e)
        {
            dataPreviewsPanel.ShowPortInView(e.Port, e.Instance, true, e.ViewType);
        }

        #region private void macrofiltersNavigator_UndockEditorPanelRequest(object sender, WelreVio.Controls.ProgramEditor.UndockingProgramEditorPanelEventArgs e)
        private void macrofiltersNavigator_UndockEditorPanelRequest(object sender,
                                                                    WelreVio.Controls.ProgramEditor.UndockingProgramEditorPanelEventArgs e)
        {
            // The panel is wrapped in a document sized from the navigator's current editor bounds,
            // added to the preview panel and then undocked from it. ViewChanged is hooked so each
            // new view can answer whether a port is previewed.
            var undockedEditor = new UndockedProgramEditorDocument(e.Panel, macrofiltersNavigator.GetProgramEditorBounds());
            dataPreviewsPanel.AddDocument(undockedEditor);
            dataPreviewsPanel.UndockDocument(undockedEditor);
            undockedEditor.Editor.Canvas.ViewChanged += EditorPanel_ViewChanged;
        }

        private void EditorPanel_ViewChanged(object sender, EventArgs e)
        {
            // Every time the canvas changes its view, the new View gets the port-previewed query
            // wired. A canvas without a view is ignored.
            if (sender is WelreVio.Controls.ProgramEditor.IProgramCanvas editorPanel && editorPanel.View != null)
            {
                editorPanel.View.IsPortPreviewedRequested += View_IsPortPreviewedRequested;
            }
        }

        private bool View_IsPortPreviewedRequested(Program.Port port)
        {
            // True when any preview document shows a port whose OriginalPort is this model port.
            return dataPreviewsPanel.DataPreviewWindows.SelectMany(doc => doc.PreviewedPorts).Where(p => p.OriginalPort == port).Any();
        }

        #endregion

        #region private void macrofiltersNavigator_CloseUndockedEditorPanelRequest(object sender, WelreVio.Controls.ProgramEditor.UndockingProgramEditorPanelEventArgs e)
        private void macrofiltersNavigator_CloseUndockedEditorPanelRequest(object sender,
                                                                           WelreVio.Controls.ProgramEditor.UndockingProgramEditorPanelEventArgs e)
        {
            // Only panels hosted in a BasePreviewDocument are handled. The document closed is
            // exactly the panel's parent, so other previews stay open.
            if (e.Panel != null && e.Panel.Parent is BasePreviewDocument) {
                e.Panel.VisibleChanged -= EditorPanel_ViewChanged;
                dataPreviewsPanel.CloseAllDocuments((x => x == e.Panel.Parent));
            }
        }
        #endregion

        #region private void macrofiltersNavigator_UndockMacrosDropDownListRequest(object sender, WelreVio.Controls.ProgramEditor.UndockMacrosDropDownListEventArgs e)
        private void macrofiltersNavigator_UndockMacrosDropDownListRequest(object sender, WelreVio.Controls.ProgramEditor.UndockMacrosDropDownListEventArgs e)
        {
            System.Drawing.Rectangle macrofiltersNavigatorArea;
            // The event's initial bounds are used when given. Otherwise the list opens at the
            // navigator's screen position, as wide as the navigator and 200 pixels high, rescaled
            // for the DPI.
            if (e.InitialBounds != null) {
                macrofiltersNavigatorArea = (System.Drawing.Rectangle)e.InitialBounds;
            } else {
                macrofiltersNavigatorArea = new System.Drawing.Rectangle(macrofiltersNavigator.PointToScreen(macrofiltersNavigator.Location),
                                                          new System.Drawing.Size(macrofiltersNavigator.Width,
                                                                   HighDPIHelper.Rescale(200)));
            }
            // The floating window is prepared first, then given padding, floating metadata and
            // bounds before opening. Open tries to dock and falls back to floating.
            InitMacrofiltersNavigatorFloatingWindow();
            macrofiltersNavigatorUndockedListWindow.Padding = new Padding(4);
            macrofiltersNavigatorUndockedListWindow.SetPositionMetaData(TD.SandDock.DockSituation.Floating);
            macrofiltersNavigatorUndockedListWindow.FloatingLocation = macrofiltersNavigatorArea.Location;
            macrofiltersNavigatorUndockedListWindow.FloatingSize = macrofiltersNavigatorArea.Size;

            macrofiltersNavigatorUndockedListWindow.Open(TD.SandDock.WindowOpenMethod.AttemptDockThenFloat);
        }
        #endregion

        #region private void MacrofiltersNavigator_CanEditFilterRequested(object sender, WelreVio.Controls.ProgramEditor.CanEditFilterRequestEventArgs e)
        /// <summary>
        /// Decides whether the filter's default editor can open as a dialog. DefaultEditor is a
        /// property path, and the loop strips its last segment until an input with that name
        /// exists, collecting the stripped segments in accessorName. Example: for "A.B.C" with only
        /// an input "A", the loop ends with input "A" and accessor "B" then "C". If no prefix
        /// matches, the name becomes empty and propertyInput stays null.
        /// </summary>
        private void MacrofiltersNavigator_CanEditFilterRequested(object sender, WelreVio.Controls.ProgramEditor.CanEditFilterRequestEventArgs e)
        {
            if (e.FilterInstance.IsEditable) {
                if (e.FilterInstance.FilterType is Repository.NativeFilterRepoItem filterType) {
                    var propertyName = Program.PortPropertyName.Parse((filterType).DefaultEditor);
                    var accessorName = Program.PortPropertyName.Empty;
                    Program.FilterInstanceInput propertyInput = null;

                    while ((propertyInput = e.FilterInstance.FindInput(propertyName.ToString())) == null && !propertyName.IsEmpty) {
                        accessorName = propertyName.Last() + accessorName;
                        propertyName = propertyName.GetAncestorName();
                    }

                    if (propertyInput != null) {
                        PinDataType dataType = propertyInput.InputType.Type;
                        // A generic input type is made concrete with the instance's type
                        // parameter, but only when that parameter is itself concrete and valid.
                        if (dataType.IsGeneric && !e.FilterInstance.TypeParam.IsGeneric && e.FilterInstance.TypeParam.IsValid) {
                            dataType = dataType.Concretize(e.FilterInstance.TypeParam);
                        }
                        // The accessor walks from the input's type down to the nested field the
                        // editor targets.
                        if (!accessorName.IsEmpty) {
                            dataType = WelreVio.ProgramAnalysis.StructOutputAnalyzer.GetPortType(dataType, accessorName.ToString(), DataTypePattern.Empty);
                        }
                        // CanEdit is set only when a type was resolved; in every other path it
                        // keeps the value the event arrived with.
                        if (dataType != null) {
                            e.CanEdit = WelreVio.Data.DataHandlerManager.Instance.GetTypeEditUsage(dataType.GetTypeName()).HasFlag(WelreVio.Data.DataHandlerUsage.Dialog);
                        }
                    }
                }
            }
        }
        #endregion

        #region private void MacrofiltersNavigator_FilterEditRequested(object sender, WelreVio.Controls.ProgramEditor.FilterEditRequestEventArgs e)
        private void MacrofiltersNavigator_FilterEditRequested(object sender, WelreVio.Controls.ProgramEditor.FilterEditRequestEventArgs e)
        {
            // Only native filters have a default editor; other filter types are ignored.
            if (!(e.FilterInstance.FilterType is Repository.NativeFilterRepoItem filterType)) {
                return;
            }
            if ((filterType).HasDefaultEditor) {
                propertiesControl.TryOpenEditor((filterType).DefaultEditor);
            }
        }
        #endregion

        private void MacrofiltersNavigator_FilterInputEditRequested(object sender,
                                                                    WelreVio.Controls.ProgramEditor.FilterInputEditRequestEventArgs e)
        {
            // Opens the editor for the input through the properties control, by the input's name.
            propertiesControl.TryOpenEditor(e.FilterInstanceInput.Name);
        }

        private void MacrofiltersNavigator_CanEditFilterInputRequested(object sender,
                                                                       WelreVio.Controls.ProgramEditor.CanEditFilterInputRequestEventArgs e)
        {
            // CanEdit follows whether the properties control has an editor for the input name.
            e.CanEdit = propertiesControl.HasEditor(e.FilterInstanceInput.Name);
        }
        #region private void macrofiltersNavigator_MacroSelectionChanged()
        /// <summary>
        /// When another macro is selected, the previews follow the new variant and instance. The
        /// port observers are rebuilt for the CurrentMacrofilter results mode, and the iteration
        /// buttons are updated for the new context.
        /// </summary>
        private void macrofiltersNavigator_MacroSelectionChanged()
        {
            var container = macrofiltersNavigator.SelectedContainer;
            dataPreviewsPanel.SetSelectedMacro(container.MacrofilterVariant, container.MacrofilterInstance);
            UpdateSelectedPortObservers((ResultsContentMode.CurrentMacrofilter));
            UpdateIterationButtonsState();
        }
        #endregion
    }
}
