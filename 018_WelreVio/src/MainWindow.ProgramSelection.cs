/*
 * Switches the editor window from one program model to another and keeps its panels and the model
 * in step, and also holds the About dialog, the user-level menu handlers and hotkey forwarding
 * from floating dock windows. SetNewProgramModel is the central path: it clears selection, unhooks
 * every change-service and undo-engine handler from the old model, resets execution, points each
 * panel at the new model and hooks the same handlers onto the new model. Those handlers then keep
 * port observers, the results grid and the data previews current as the model changes. The
 * ChangeService transaction events bracket batched edits, and some handlers skip their work inside
 * a transaction. SelectAffectedElements marks elements with dependency highlighting so the user
 * can see what a change touches.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Management;
using System.Reflection;
using TD.SandDock;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using SkinSoft.VisualStyler;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Results;
using WelreVio.UndoEngine;
using WelreVio.Program;
using WelreVio.Data;
using WelreVio.Execution;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Repository;
using ScintillaNET;
using WelreVio.Properties;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        #region Members and related properties

        /// <summary>
        /// Returns null when the current name equals DefaultProgramName, so callers treat the
        /// default, never-named program as having no file path.
        /// </summary>
        public string CurrentProgramFilePath
        {
            get
            {
                // A null currentProgramFileName also yields null here, unless DefaultProgramName
                // is itself null.
                return currentProgramFileName != DefaultProgramName ? currentProgramFileName : null;
            }
        }
        /// <summary>
        /// Counts as saved only if every check passes: a name of at least two characters, a file
        /// that exists on disk, an extension not beginning with ".~", and an empty
        /// lastUpdatedProjectDir.
        /// </summary>
        public bool HasCurrentProjectEverBeenSaved
        {
            get
            {
                // Example: "C:\p\a.~avproj" has the extension ".~avproj", so the result is false
                // even when the file exists. A non-empty lastUpdatedProjectDir also makes it
                // false.
                return currentProgramFileName != null
                    && currentProgramFileName.Length >= 2
                    && File.Exists(currentProgramFileName)
                    && !Path.GetExtension(currentProgramFileName).StartsWith(".~")
                    && string.IsNullOrEmpty(lastUpdatedProjectDir);
            }
        }

        /// <summary>
        /// Null unless the selection representative reports itself as an inputs container, so
        /// callers must null-check before use.
        /// </summary>
        private IGarmetraInputsContainer SelectedInputsContainer
        {
            get
            {
                return selectionRepresentative.IsInputsContainer ? selectionRepresentative.InputsContainer : null;
            }
        }

        /// <summary>
        /// Null when the selection is not a global parameter, and also null when the object is not
        /// a GlobalParameterPort, because the cast uses "as".
        /// </summary>
        private GlobalParameterPort SelectedGlobalParameter
        {
            get
            {
                return selectionRepresentative.Type == ProgramElementType.GlobalParameter ?
                    selectionRepresentative.GlobalParameter as GlobalParameterPort : null;
            }
        }

        /// <summary>
        /// Reads straight through to the navigator, so its value changes whenever the navigator
        /// selection changes.
        /// </summary>
        private MacrofilterInstance CurrentMacrofilterInstance
        {
            get
            {
                return macrofiltersNavigator.SelectedInstance;
            }
        }

        /// <summary>
        /// True only when two or more macrofilters are startable. One startable macrofilter gives
        /// false, and so does having no loaded model.
        /// </summary>
        private bool HasMultipleStartUpMacros
        {
            get
            {
                return programModel != null ?
                    programModel.AllMacrofilters.Where(macro => macro.IsStartable).Count() > 1 :
                    false;
            }
        }

        #endregion

        /// <summary>
        /// Builds and shows the About dialog. It fills in HMI control info, a version string with
        /// bitness and compilation date, the exe and dll files beside the application, a
        /// name-to-version map of loaded data handlers, and the end-user-visible native filters.
        /// </summary>
        private void about_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor is reset in the finally block below, so every exit path restores
                // it.
                SetWaitCursor();
                using (AboutWindow aboutWindow = new AboutWindow())
                {
                    // HMI control info is added only when an HMI panel exists.
                    if (hmiPanel != null)
                    {
                        aboutWindow.PopulateHMIControlsInfo(HMI.ControlsManager.GetControls());
                    }
                    string appDirectory = Application.StartupPath;
                    // If a BadImageFormatException is raised while the information is gathered, it
                    // is caught with no action, and the dialog is not shown for that click.
                    try
                    {
                        // When the startup directory is missing, the version, file, plugin and
                        // filter sections are all skipped, but the dialog is still shown.
                        if (Directory.Exists(appDirectory))
                        {
                            Assembly entryAssembly = Assembly.GetEntryAssembly();
                            if (entryAssembly != null)
                            {
                                string productVersion = Application.ProductVersion;
                                // Appends " (x86)" when the process runs 32-bit under WOW64 or the
                                // OS itself is 32-bit, and " (x64)" otherwise. Example: a 32-bit
                                // build on 64-bit Windows shows "(x86)".
                                productVersion += PlatformInfo.IsWow64_32bitProcess() || !PlatformInfo.Is64BitOperatingSystem ? " (x86)" : " (x64)";
                                object[] dateAttributes = entryAssembly.GetCustomAttributes(typeof(AssemblyCompilationDate), false);
                                // The date is appended only when exactly one such attribute is
                                // present. If the cast fails, the null-conditional yields null,
                                // which concatenates as an empty string and leaves " ()".
                                if (dateAttributes.Length == 1)
                                {
                                    productVersion += " (" + (dateAttributes[0] as AssemblyCompilationDate)?.CompilationDateString + ")";
                                }
                                aboutWindow.Version = productVersion;
                            }
                            // Directory.GetFiles with a pattern searches only the top directory,
                            // so files in subfolders are not listed.
                            aboutWindow.AppendFilesList(Directory.GetFiles(appDirectory, "*.exe"));
                            aboutWindow.AppendFilesList(Directory.GetFiles(appDirectory, "*.dll"));

                            // Maps a display name to an assembly version. Each handler needs a
                            // unique key, and the branch below picks one.
                            var pluginFiles = new Dictionary<string, string>();

                            foreach (var plugin in DataHandlerManager.Instance.LoadedHandlers)
                            {
                                try
                                {
                                    // Keys are tried in order: plugin.Name, then the last two
                                    // dot-separated parts of FullName, then the whole FullName.
                                    // Example: Name "Reader" is taken and FullName
                                    // "X.Y.Io.Reader", so the key becomes "Io.Reader".
                                    if (!pluginFiles.ContainsKey(plugin.Name))
                                    {
                                        pluginFiles.Add(plugin.Name, plugin.Assembly.GetName().Version.ToString());
                                    }
                                    else
                                    {
                                        // With fewer than two segments, fullName stays as
                                        // FullName. If that key is already taken, the Add in the
                                        // else branch throws ArgumentException on the same key.
                                        var splitNames = plugin.FullName.Split('.');
                                        var fullName = plugin.FullName;
                                        if (splitNames.Length >= 2)
                                        {
                                            fullName = $"{splitNames[splitNames.Length - 2]}.{splitNames[splitNames.Length - 1]}";
                                        }
                                        if (!pluginFiles.ContainsKey(fullName))
                                        {
                                            pluginFiles.Add(fullName, plugin.Assembly.GetName().Version.ToString());
                                        }
                                        else
                                        {
                                            // If FullName is also present already, Add throws
                                            // ArgumentException, which the catch below logs before
                                            // moving on to the next handler.
                                            pluginFiles.Add(plugin.FullName, plugin.Assembly.GetName().Version.ToString());
                                        }
                                    }
                                }
                                catch (ArgumentException)
                                {
                                    // Only ArgumentException is caught, so one failing handler is
                                    // logged and skipped while the rest are still listed.
                                    ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, "Error reading type : " + plugin.Name);
                                }
                            }

                            aboutWindow.PluginFiles = pluginFiles;

                            // Filters are listed in Category order as "Category::Name" with their
                            // 16-pixel icon, and only items that RepoItemHelpers reports as
                            // accessible to end users are included.
                            foreach (var filter in NativeFiltersRepository.Instance.Items.OrderBy(o => o.Category))
                            {
                                if (RepoItemHelpers.IsItemAccessibleToEndUser(filter))
                                {
                                    aboutWindow.AddFilter(filter.Category + "::" + filter.Name, filter.Icon16);
                                }
                            }
                        }
                        // The cursor is restored before ShowDialog, because the modal dialog
                        // blocks until it closes and the wait cursor would otherwise stay visible
                        // while it is open.
                        SetDefaultCursor(true);
                        aboutWindow.ShowDialog(this);
                    }
                    catch (System.BadImageFormatException)
                    {
                    }
                }
            }
            finally
            {
                // Runs after the dialog closes and on any exception, including ones not caught
                // above.
                SetDefaultCursor(true);
            }
        }

        /// <summary>
        /// Each of these three menu handlers writes the level straight into the shared settings
        /// instance. Nothing else is updated here.
        /// </summary>
        private void userLevelBasicMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.UserLevel = UserLevel.Basic;
        }

        private void userLevelAdvancedMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.UserLevel = UserLevel.Advanced;
        }

        private void userLevelExpertMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.UserLevel = UserLevel.Expert;
        }

        #region Handling redirected hotkeys

        /// <summary>
        /// Lets hotkeys pressed inside a floating dock window reach the main window's command-key
        /// handling, and reports through e.Handled whether a command used the key.
        /// </summary>
        private void DockableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // A key that another handler has already consumed is not processed a second time.
            if (e.Handled)
            {
                return;
            }

            var window = sender as DockControl;
            // Docked windows return early. Only floating windows, and senders that are not
            // DockControl (window is null), are forwarded.
            if (window != null && window.DockSituation != DockSituation.Floating)
            {
                return;
            }

            var modifiedKeyData = e.KeyData;

            // Windows reports Ctrl+Pause as Keys.Cancel. Remapping it to Pause with the same
            // modifiers lets Ctrl+Alt+Pause match a shortcut defined on Pause.
            if (e.KeyCode == Keys.Cancel && e.Modifiers == (Keys.Control | Keys.Alt))
            {
                modifiedKeyData = Keys.Pause | e.Modifiers;
            }

            e.Handled = ProcessCmdKey(modifiedKeyData);
        }

        #endregion

        #region Program Selection

        /// <summary>
        /// Makes newProgram the window's main model. The order matters: unsubscribe from the old
        /// model, reset execution, assign, rewire the UI, subscribe to the new model, then refresh
        /// state.
        /// </summary>
        private void SetNewProgramModel(ProgramModel newProgram)
        {
            // Selection and data-source colours are reset before the cloned-model check. A
            // rejected model therefore still leaves selection cleared and colours reset, while the
            // old model stays assigned and subscribed.
            selectionService.Clear();
            dataSourceColorProvider.Reset(newProgram);

            if (newProgram.IsClonedModel)
            {
                throw new ArgumentException("Cloned model can't be used as main program model");
            }

            #region Unregister old program events

            // This list must mirror the registration block below handler for handler. A handler
            // added there but not removed here would stay attached to the old model's
            // ChangeService and keep firing into this window. MacrofilterChanged carries two
            // handlers, and both are removed.
            if (programModel != null)
            {
                programModel.ChangeService.InstanceChanged -= this.ChangeService_InstanceChanged;
                programModel.ChangeService.InputDefaultDataChanged -= this.ChangeService_InputDefaultDataChanged;
                programModel.ChangeService.VariantEndPortDefaultDataChanged -= this.ChangeService_VariantEndPortDefaultDataChanged;
                programModel.ChangeService.BeforeInstanceRemoved -= this.ChangeService_BeforeInstanceRemoved;
                programModel.ChangeService.InstanceRemoved -= this.ChangeService_InstanceRemoved;
                programModel.ChangeService.BeforePortRemoved -= this.ChangeService_BeforePortRemoved;
                programModel.ChangeService.OutputPropertyAdded -= this.ChangeService_OutputPropertyAdded;
                programModel.ChangeService.GlobalParameterDefaultDataChanged -= this.ChangeService_GlobalParameterDefaultDataChanged;
                programModel.ChangeService.GlobalParameterAdded -= this.ChangeService_GlobalParameterAdded;
                programModel.ChangeService.ModuleUserTypeAdded -= this.ChangeService_ModuleUserTypeAdded;
                programModel.ChangeService.BreakpointChanged -= this.ChangeService_BreakpointChanged;
                programModel.ChangeService.QueueAdded -= this.ChangeService_QueueAdded;
                programModel.ChangeService.OutputMonitoredChanged -= this.ChangeService_OutputMonitoredChanged;
                programModel.ChangeService.OutputCheckedChanged -= this.ChangeService_OutputCheckedChanged;
                programModel.ChangeService.FilterInstancePortAttributeChanged -= this.ChangeService_FilterInstancePortAttributeChanged;
                programModel.ChangeService.AttachmentFileAdded -= this.ChangeService_AttachmentChanged;
                programModel.ChangeService.AttachmentRemoved -= this.ChangeService_AttachmentChanged;
                programModel.ChangeService.ProgramChanged -= this.ChangeService_ProgramChanged;
                programModel.ChangeService.InstanceAdded -= this.ChangeService_InstanceAdded;
                programModel.ChangeService.BeforeMacrofilterVariantRemoved -= this.ChangeService_BeforeMacrofilterVariantRemoved;
                programModel.ChangeService.MacrofilterAdded -= this.ChangeService_MacrofilterSetChanged;
                programModel.ChangeService.MacrofilterRemoved -= this.ChangeService_MacrofilterSetChanged;
                programModel.ChangeService.MacrofilterChanged -= this.ChangeService_MacrofilterSetChanged;
                programModel.ChangeService.MacrofilterVariantLayoutChanged -= this.ChangeService_MacrofilterVariantChanged;
                programModel.ChangeService.MacrofilterVariantRemoved -= this.ChangeService_MacrofilterVariantRemoved;
                programModel.ChangeService.MacrofilterChanged -= this.ChangeService_MacrofilterChanged;
                programModel.ChangeService.MacrofilterRenamed -= this.ChangeService_MacrofilterRenamed;
                programModel.ChangeService.StartMacrofilterChanged -= this.ChangeService_StartMacrofilterChanged;
                programModel.ChangeService.GlobalParameterChanged -= this.ChangeService_GlobalParameterChanged;
                programModel.ChangeService.FilterTypeChanged -= this.ChangeService_FilterTypeChanged;
                programModel.ChangeService.PortTypeChanged -= this.ChangeService_PortTypeChanged;
                programModel.ChangeService.ConnectionAdded -= this.ChangeService_ConnectionAdded;
                programModel.ChangeService.BeforeConnectionRemoved -= this.ChangeService_BeforeConnectionRemoved;
                programModel.ChangeService.ConnectionRemoved -= this.ChangeService_ConnectionRemoved;

                // An old model may have no undo engine, so its handlers are removed only when one
                // exists.
                if (programModel.ChangeService.UndoEngine != null)
                {
                    programModel.ChangeService.UndoEngine.HasRedoActionsChanged -= this.UndoEngine_HasUndoRedoActionsChanged;
                    programModel.ChangeService.UndoEngine.HasUndoActionsChanged -= this.UndoEngine_HasUndoRedoActionsChanged;
                    programModel.ChangeService.UndoEngine.EndUndo -= this.UndoEngine_EndUndo;
                }

                programModel.ChangeService.BeforeProgramModuleRemoved -= this.ChangeService_BeforeProgramModuleRemoved;
                programModel.ChangeService.ModuleUserTypeRemoved -= this.ChangeService_ModuleUserTypeRemoved;
                programModel.ChangeService.BeforeModuleUserTypeRemoved -= this.ChangeService_BeforeModuleUserTypeRemoved;
                programModel.ChangeService.ProgramModuleLockedChanged -= this.ChangeService_ProgramModuleLockedChanged;

                programModel.ChangeService.LabelChanged -= ChangeService_LabelChanged;

                programModel.ChangeService.TransactionBegan -= ChangeService_TransactionBegan;
                programModel.ChangeService.TransactionEnded -= ChangeService_TransactionEnded;
            }

            #endregion

            // Execution state is cleared before the model reference changes, so no run continues
            // against the old program.
            programExecutor.Reset();

            RefreshPropertiesAndHelp();

            // Assigned only after the old handlers are removed and before the panels below read
            // programModel.
            programModel = newProgram;
            // Each new program starts with run-one-worker mode switched off.
            runOneWorkerMode = false;

            if (hmiPanel != null)
            {
                hmiPanel.Designer.SetProgramModel(newProgram);
            }

            dataPreviewsPanel.SetProgramModel(newProgram);
            macrofiltersNavigator.ProgramModel = newProgram;
            // If the start macrofilter's module is locked, the first instance of Main is selected
            // instead. First() throws when Main has no instances.
            if (!programModel.StartMacrofilter.ParentModule.IsLocked)
            {
                macrofiltersNavigator.Select(programModel.StartMacrofilter.StartingInstance);
            }
            else
            {
                macrofiltersNavigator.Select(programModel.Main.Instances.First());
            }

            // Only an image provider of type EditorResourceService is told about the new model.
            // Any other provider is left unchanged.
            var editorResourceService = propertiesControl.ImageProvider as EditorResourceService;
            if (editorResourceService != null)
            {
                editorResourceService.ProgramModel = newProgram;
            }

            projectExplorer.projectExplorerTree.ProgramModel = newProgram;

            executionStatusBar.ProgramModel = newProgram;

            #region Register new program events

            // Handlers are attached here, after every panel points at the new model, so events
            // they receive already see a consistent UI.
            programModel.ChangeService.InstanceChanged += this.ChangeService_InstanceChanged;
            programModel.ChangeService.InputDefaultDataChanged += this.ChangeService_InputDefaultDataChanged;
            programModel.ChangeService.VariantEndPortDefaultDataChanged += this.ChangeService_VariantEndPortDefaultDataChanged;
            programModel.ChangeService.BeforeInstanceRemoved += this.ChangeService_BeforeInstanceRemoved;
            programModel.ChangeService.InstanceRemoved += this.ChangeService_InstanceRemoved;
            programModel.ChangeService.BeforePortRemoved += this.ChangeService_BeforePortRemoved;
            programModel.ChangeService.OutputPropertyAdded += this.ChangeService_OutputPropertyAdded;
            programModel.ChangeService.GlobalParameterDefaultDataChanged += this.ChangeService_GlobalParameterDefaultDataChanged;
            programModel.ChangeService.GlobalParameterAdded += this.ChangeService_GlobalParameterAdded;
            programModel.ChangeService.ModuleUserTypeAdded += this.ChangeService_ModuleUserTypeAdded;
            programModel.ChangeService.BreakpointChanged += this.ChangeService_BreakpointChanged;
            programModel.ChangeService.QueueAdded += this.ChangeService_QueueAdded;
            programModel.ChangeService.OutputMonitoredChanged += this.ChangeService_OutputMonitoredChanged;
            programModel.ChangeService.OutputCheckedChanged += this.ChangeService_OutputCheckedChanged;
            programModel.ChangeService.FilterInstancePortAttributeChanged += this.ChangeService_FilterInstancePortAttributeChanged;
            programModel.ChangeService.AttachmentFileAdded += this.ChangeService_AttachmentChanged;
            programModel.ChangeService.AttachmentRemoved += this.ChangeService_AttachmentChanged;
            programModel.ChangeService.ProgramChanged += this.ChangeService_ProgramChanged;
            programModel.ChangeService.InstanceAdded += this.ChangeService_InstanceAdded;
            programModel.ChangeService.BeforeMacrofilterVariantRemoved += this.ChangeService_BeforeMacrofilterVariantRemoved;
            programModel.ChangeService.MacrofilterAdded += this.ChangeService_MacrofilterSetChanged;
            programModel.ChangeService.MacrofilterRemoved += this.ChangeService_MacrofilterSetChanged;
            programModel.ChangeService.MacrofilterChanged += this.ChangeService_MacrofilterSetChanged;
            programModel.ChangeService.MacrofilterVariantLayoutChanged += this.ChangeService_MacrofilterVariantChanged;
            programModel.ChangeService.MacrofilterVariantRemoved += this.ChangeService_MacrofilterVariantRemoved;
            programModel.ChangeService.MacrofilterChanged += this.ChangeService_MacrofilterChanged;
            programModel.ChangeService.MacrofilterRenamed += this.ChangeService_MacrofilterRenamed;
            programModel.ChangeService.StartMacrofilterChanged += this.ChangeService_StartMacrofilterChanged;
            programModel.ChangeService.GlobalParameterChanged += this.ChangeService_GlobalParameterChanged;
            programModel.ChangeService.FilterTypeChanged += this.ChangeService_FilterTypeChanged;
            programModel.ChangeService.PortTypeChanged += this.ChangeService_PortTypeChanged;
            programModel.ChangeService.ConnectionAdded += this.ChangeService_ConnectionAdded;
            programModel.ChangeService.BeforeConnectionRemoved += this.ChangeService_BeforeConnectionRemoved;
            programModel.ChangeService.ConnectionRemoved += this.ChangeService_ConnectionRemoved;

            // A model with no undo engine gets a new one, so the undo subscriptions below never
            // dereference null.
            if (programModel.ChangeService.UndoEngine == null)
            {
                programModel.ChangeService.UndoEngine = new UndoEngine.UndoEngine();
            }

            programModel.ChangeService.UndoEngine.HasRedoActionsChanged += this.UndoEngine_HasUndoRedoActionsChanged;
            programModel.ChangeService.UndoEngine.HasUndoActionsChanged += this.UndoEngine_HasUndoRedoActionsChanged;
            programModel.ChangeService.UndoEngine.EndUndo += this.UndoEngine_EndUndo;

            programModel.ChangeService.BeforeProgramModuleRemoved += this.ChangeService_BeforeProgramModuleRemoved;
            programModel.ChangeService.ModuleUserTypeRemoved += this.ChangeService_ModuleUserTypeRemoved;
            programModel.ChangeService.BeforeModuleUserTypeRemoved += this.ChangeService_BeforeModuleUserTypeRemoved;
            programModel.ChangeService.ProgramModuleLockedChanged += this.ChangeService_ProgramModuleLockedChanged;

            programModel.ChangeService.LabelChanged += ChangeService_LabelChanged;

            programModel.ChangeService.TransactionBegan += ChangeService_TransactionBegan;
            programModel.ChangeService.TransactionEnded += ChangeService_TransactionEnded;

            #endregion

            // State refreshes run last, once the handlers are attached and every panel holds the
            // new model.
            UpdateStartupMacrofiltersState();
            UpdateUndoRedoEnabledState(true);
            UpdateGUIState();
        }

        /// <summary>
        /// Ignored while a ChangeService transaction is open. Otherwise each active observer of the
        /// changed output copies the port's IsMonitored flag, then the results grid rows are
        /// rebuilt.
        /// </summary>
        private void ChangeService_OutputMonitoredChanged(object sender, InstanceOutputEventArgs e)
        {
            if (programModel.ChangeService.IsInTransaction)
                return;

            var observers = from o in ActivePortObservers.OfType<FilterInstanceOutputObserver>()
                            where o.Output == e.OutputPort
                            select o;

            foreach (var observer in observers)
            {
                observer.IsMonitored = observer.Output.IsMonitored;
            }

            resultsGrid.ResetRows();
        }

        /// <summary>
        /// Follows the same pattern as the monitored handler, copying IsChecked into IsValidated,
        /// but the results grid is not rebuilt.
        /// </summary>
        private void ChangeService_OutputCheckedChanged(object sender, InstanceOutputEventArgs e)
        {
            if (programModel.ChangeService.IsInTransaction)
                return;

            var observers = from o in ActivePortObservers.OfType<FilterInstanceOutputObserver>()
                            where o.Output == e.OutputPort
                            select o;

            foreach (var observer in observers)
            {
                observer.IsValidated = observer.Output.IsChecked;
            }
        }

        private void ChangeService_LabelChanged(object sender, DataSourceLabelChangedEventArgs e)
        {
            // Refreshes only the previews whose pin takes its label from the port that changed,
            // then repaints the grid so its labels follow.
            dataPreviewsPanel.UpdateViewsOfPin(port => DataSourceHelper.GetLabelSource(port.OriginalPort) == e.Port);
            resultsGrid.Invalidate();
        }

        /// <summary>
        /// Ends the selection transaction and resumes observer events, pairing with
        /// TransactionBegan. An unbalanced Began would leave observer events suspended.
        /// </summary>
        private void ChangeService_TransactionEnded()
        {
            selectionService.EndTransaction();
            selectionPortObservers.ResumeEvents(true);
        }

        /// <summary>
        /// Selection changes are batched and observer events paused for the whole model
        /// transaction, so intermediate states of a multi-step edit do not reach the observers.
        /// </summary>
        private void ChangeService_TransactionBegan()
        {
            selectionService.BeginTransaction();
            selectionPortObservers.SuspendEvents();
        }

        /// <summary>
        /// A single handler serves both the undo and the redo availability events, and it refreshes
        /// both buttons.
        /// </summary>
        private void UndoEngine_HasUndoRedoActionsChanged(object sender, EventArgs e)
        {
            UpdateUndoRedoEnabledState(true);
        }

        /// <summary>
        /// Despite its name, this method highlights rather than selects. It clears the highlights,
        /// then marks with Dependency highlighting every item that ModelElementHost can wrap
        /// relative to the current macrofilter instance. The transaction groups all these changes
        /// into one batch on the highlight service.
        /// </summary>
        private void SelectAffectedElements(ICollection items)
        {
            ModelElementHost elementInfo;

            using (var transaction = new ServiceTransaction(highlightService))
            {
                highlightService.Clear();

                foreach (var item in items)
                {
                    // Items that cannot be wrapped are skipped with no highlight.
                    if (ModelElementHost.TryCreate(item, CurrentMacrofilterInstance, out elementInfo))
                    {
                        if (elementInfo.IsInCurrentProgram)
                        {
                            switch (elementInfo.Type)
                            {
                                case ProgramElementType.MacrofilterInput:
                                    // The inputs block and the variant input are highlighted only
                                    // when the current editor shows the input's own macrofilter.
                                    if (macrofiltersNavigator.CurrentEditor.ViewSource.Macrofilter == elementInfo.ParentMacrofilter)
                                    {
                                        highlightService.Highlight(
                                            ModelElementHost.CreateMacrofilterInputs(macrofiltersNavigator.CurrentEditor.MacrofilterVariant, CurrentMacrofilterInstance),
                                            HighlightType.Dependency);
                                        highlightService.Highlight(
                                            ModelElementHost.CreateMacrofilterVariantInput(
                                                (MacrofilterVariantInput)elementInfo.MacrofilterInput.Port,
                                                CurrentMacrofilterInstance),
                                            HighlightType.Dependency);
                                    }
                                    break;
                                case ProgramElementType.MacrofilterOutput:
                                    if (macrofiltersNavigator.CurrentEditor.ViewSource.Macrofilter == elementInfo.ParentMacrofilter)
                                    {
                                        highlightService.Highlight(
                                            ModelElementHost.CreateMacrofilterOutputs(macrofiltersNavigator.CurrentEditor.MacrofilterVariant, CurrentMacrofilterInstance),
                                            HighlightType.Dependency);
                                        // First() picks the output variant that belongs to the
                                        // editor's current variant, and it throws if none does.
                                        highlightService.Highlight(
                                            ModelElementHost.CreateMacrofilterVariantOutput(
                                                elementInfo.MacrofilterOutput.Variants
                                                .OfType<MacrofilterVariantOutput>()
                                                .First(vi => vi.ParentMacroVariant == macrofiltersNavigator.CurrentEditor.MacrofilterVariant),
                                                CurrentMacrofilterInstance),
                                            HighlightType.Dependency);
                                    }
                                    break;
                                // All four port kinds highlight their owning filter instance. The
                                // port must implement IFilterInstancePort, because the "as" result
                                // is dereferenced directly.
                                case ProgramElementType.MacrofilterVariantInput:
                                case ProgramElementType.FilterInstanceInput:
                                case ProgramElementType.MacrofilterVariantOutput:
                                case ProgramElementType.FilterInstanceOutput:
                                    highlightService.Highlight(
                                        ModelElementHost.CreateFilterInstance(
                                            (elementInfo.Port as IFilterInstancePort).ParentFilter, CurrentMacrofilterInstance),
                                        HighlightType.Dependency);
                                    break;
                                case ProgramElementType.MacrofilterVariant:
                                    // A variant brings its outputs block into the highlight.
                                    highlightService.Highlight(
                                        ModelElementHost.CreateMacrofilterOutputs(elementInfo.ParentMacrofilterVariant, CurrentMacrofilterInstance),
                                        HighlightType.Dependency);
                                    break;

                            }

                            // The element itself is highlighted for every current-program element,
                            // including types with no case above.
                            highlightService.Highlight(elementInfo, HighlightType.Dependency);
                        }
                        else if (!elementInfo.IsEmpty)
                        {
                            // Elements outside the current program get only their own highlight,
                            // and only when the wrapper is not empty.
                            highlightService.Highlight(elementInfo, HighlightType.Dependency);
                        }
                    }
                }
            }
        }

        #endregion

    }
}
