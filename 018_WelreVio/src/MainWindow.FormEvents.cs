/*
 * Wires up the main window's controls when the form starts and handles its form-level events.
 * PrepareControls scales tool strips to the DPI and links the project tree, filter catalog,
 * navigator and console to this window's handlers. LayoutToolStrips then places the strips when
 * the form loads, and PrepareLocalDirectories sets up the per-user folders. Other handlers cover
 * closing, help, dropping project files, keyboard shortcuts and docking changes.
 * GetObjectForLogItem turns console error messages into Error-type ConsoleSelectionObjects, which
 * SelectObjectFromConsole consumes to navigate to and mark the matching program element.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Data;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.Tools;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TD.SandDock;
using System.ComponentModel;

using WelreVio.SandDockDPIAware;
using UserFiltersLibraryLoadingEventArgs = WelreVio.LocalUserFiltersManager.UserFiltersLibraryLoadingEventArgs;
using SelectionType = WelreVio.Controls.ProgramEditor.SelectionType;

namespace WelreVio
{
    using ProgramEditor = WelreVio.Controls.ProgramEditor;

    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, ProgramEditor.IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Must run before the tool strips are laid out. Each strip's image size is a base size in
        /// pixels times HighDPIHelper.RelativeDPI, cut down to an int. The method then connects the
        /// project explorer tree, catalog, navigator and console to handlers on this window.
        /// </summary>
        private void PrepareControls()
        {
            // Disable auto size of tool bars to avoid setting their sizes before calculating 
            // relative dpi to adjust size to new DPI
            this.topToolStrip.AutoSize = false;
            this.topMenuStrip.AutoSize = false;
            this.previewsToolStrip.AutoSize = false;
            this.executionStatusBar.AutoSize = false;

            // Resize according to DPI            
            topToolStrip.ImageScalingSize = new Size((int)(HighDPIHelper.RelativeDPI * 22), (int)(HighDPIHelper.RelativeDPI * 22));
            topMenuStrip.ImageScalingSize = new Size((int)(HighDPIHelper.RelativeDPI * 16), (int)(HighDPIHelper.RelativeDPI * 16));
            previewsToolStrip.ImageScalingSize = new Size((int)(HighDPIHelper.RelativeDPI * 22), (int)(HighDPIHelper.RelativeDPI * 22));
            executionStatusBar.ImageScalingSize = new Size((int)(HighDPIHelper.RelativeDPI * 16), (int)(HighDPIHelper.RelativeDPI * 16));

            // Restore auto size of tool bars after DPI related customizations            
            this.topToolStrip.AutoSize = true;
            this.topMenuStrip.AutoSize = true;
            this.previewsToolStrip.AutoSize = true;
            this.executionStatusBar.AutoSize = true;

            // Only the height of the status bar's minimum size is scaled and the width is kept; at
            // RelativeDPI 1.5 the minimum height becomes 37 (37.5 cut down).
            this.executionStatusBar.MinimumSize = new Size(this.executionStatusBar.MinimumSize.Width, (int)(HighDPIHelper.RelativeDPI * 25));

            // The properties control and the project tree (below) each get their own
            // EditorResourceService, built over the same navigator and selection service.
            propertiesControl.ImageProvider = new EditorResourceService(this.macrofiltersNavigator, this.selectionService);
            // When the connection selector hides itself automatically, the Connected column is
            // shown here.
            if (propertiesControl.AutomaticHideConnectionSelector)
            {
                propertiesControl.ShowColumn(ColumnName.Connected);
            }

            // The console calls GetObjectForLogItem to map a log line to a selectable program
            // object, or to null when the line can't be mapped.
            consoleWindow.SetLogItemObjectDelegate(GetObjectForLogItem);

            var prj = this.projectExplorer.projectExplorerTree;
            prj.ImportExistingModule += new ImportModuleDelegate(this.LoadExistingModule);
            prj.StartMacrofilter += projectExplorerTree_StartMacrofilter;

            // This is the same handler that the catalog's double-click uses below, so both routes
            // end in AddFilterInstanceToCurrentMacro.
            prj.AddItemFilterInstance += filtersCatalog_AddItemFilterInstance;

            prj.SelectMacrofilter += projectExplorerTree_SelectMacrofilter;
            prj.SelectMacrofilterVariant += projectExplorerTree_SelectMacrofilterVariant;
            prj.SwitchTrackedWorker += SwitchTrackedWorker;
            prj.FindItemUsages += FindItemUsages;

            // The tree receives its path provider and image provider before InitProgramModifier is
            // called on it.
            prj.ImagesProvider = new EditorResourceService(this.macrofiltersNavigator, this.selectionService);
            prj.ProgramFilePathProvider = this;
            prj.InitProgramModifier();

            prj.ProjectReload += this.ReloadCurrentProgram;
            // The lambda adapts the parameterless event to a SaveProgram call with no arguments.
            prj.SavingProgramRequested += () => SaveProgram();

            dataPreviewsPanel.Initialize(this, sandDockManager, this, macrofiltersNavigator);
            toolboxAndCatalog.FilterItemDoubleClick += filtersCatalog_AddItemFilterInstance;
            toolboxAndCatalog.ItemHelpRequested +=
                (s, e) =>
                {
                    HelpTools.OpenHelpForRepoItem(e.RepoItem);
                };

            macrofiltersNavigator.HelpActionRequested += HelpTools.OpenHelpForRepoItem;
            macrofiltersNavigator.ProgramFilePathProvider = this;
            // Opens the project explorer and selects the tree node that matches the navigator's
            // current container. Matching goes by display text against the macrofilter name, and
            // for variants also against the variant name. An Invalid container does nothing. When
            // no node matches, FirstOrDefault yields null and the tree selection is set to null.
            macrofiltersNavigator.FindInTreeRequested += () =>
            {
                if (macrofiltersNavigator.SelectedContainer.Kind != FilterContainerKind.Invalid)
                {
                    this.projectExplorerWindow.Open();

                    switch (macrofiltersNavigator.SelectedContainer.Kind)
                    {
                        case FilterContainerKind.Macrofilter:
                            {
                                // Searches only macro items that sit directly under module items
                                // and takes the first macro whose text equals the macrofilter
                                // name.
                                this.projectExplorer.projectExplorerTree.SelectedItem =
                                    this.projectExplorer.projectExplorerTree.Items.OfType<ProjectExplorerModuleItem>().SelectMany(module => module.Items)
                                    .OfType<ProjectExplorerMacro>().Where(item => item.Text == macrofiltersNavigator.SelectedContainer.Macrofilter.Name)
                                    .FirstOrDefault();

                                break;
                            }
                        case FilterContainerKind.Variant:
                            {
                                // Finds the macro nodes by name first, then their variant child
                                // nodes by variant name. A variant with the same name under a
                                // different macrofilter is therefore never picked.
                                this.projectExplorer.projectExplorerTree.SelectedItem =
                                    this.projectExplorer.projectExplorerTree.Items.OfType<ProjectExplorerModuleItem>().SelectMany(module => module.Items)
                                    .OfType<ProjectExplorerMacro>().Where(item => item.Text == macrofiltersNavigator.SelectedContainer.Macrofilter.Name).SelectMany(item => item.Items)
                                    .OfType<ProjectExplorerVariantItem>().Where(variantItem => variantItem.Text == macrofiltersNavigator.SelectedContainer.MacrofilterVariant.Name)
                                    .FirstOrDefault();

                                break;
                            }
                    }
                }
            };

            macrofiltersNavigator.ShowHideSectionsRequested += () =>
            {
                // The modifier is given only this window; the other three constructor arguments
                // are null, and only ToggleSectionsVisibility is called on it.
                var modifier = new ProgramEditor.ProgramModifier(null, this, null, null);
                modifier.ToggleSectionsVisibility(macrofiltersNavigator.CurrentMacrofilter);
            };

            // The menu item toggles itself on click and starts out mirroring the saved
            // diagnostics-mode option. Both Checked and CheckState are set from that option.
            this.diagnosticModeToolStripMenuItem.CheckOnClick = true;
            this.diagnosticModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ExecutionInDiagnosticsMode;
            this.diagnosticModeToolStripMenuItem.CheckState = AVSSettings.Instance.Options.ExecutionInDiagnosticsMode ? CheckState.Checked : CheckState.Unchecked;

            // Subscribes to the HMI setting so that later changes reach
            // GroupPropertiesInCategoriesChanged.
            AVSSettings.Instance.Options.HMISettings.GroupPropertiesInCategoriesChanged += GroupPropertiesInCategoriesChanged;
        }

        /// <summary>
        /// A request from the tree is ignored when the macrofilter's module is locked, so locked
        /// modules are never opened in the navigator from here.
        /// </summary>
        private void projectExplorerTree_SelectMacrofilter(Macrofilter macro, MacrofilterInstance instance)
        {
            if (macro.ParentModule.IsLocked)
            {
                return;
            }

            this.macrofiltersNavigator.Select(instance);
        }

        /// <summary>
        /// Same lock rule as for a macrofilter, checked on the variant's own parent module.
        /// </summary>
        private void projectExplorerTree_SelectMacrofilterVariant(MacrofilterVariant variant, MacrofilterInstance instance)
        {
            if (variant.ParentModule.IsLocked)
            {
                return;
            }

            this.macrofiltersNavigator.Select(variant, instance);
        }

        /// <summary>
        /// Both forms read the program path through a static provider, so any instance opened later
        /// sees this window.
        /// </summary>
        private void PrepareForms()
        {
            SelectingFileForm.CurrentProgramPathProvider = this;
            AddAttachmentForm.CurrentProgramPathProvider = this;
        }

        /// <summary>
        /// Detaches the three strips from any current parent and rejoins them to the top panel. The
        /// menu goes at (0,0). The tool strip goes at x = 3 below the menu. The previews strip goes
        /// to its right: with a tool strip 400 wide it starts at x = 403. Layout is suspended
        /// across the moves and resumed once.
        /// </summary>
        private void LayoutToolStrips()
        {
            this.toolStripContainer1.SuspendLayout();

            if (this.topMenuStrip.Parent != null)
            {
                this.topMenuStrip.Parent.Controls.Remove(this.topMenuStrip);
            }
            if (this.topToolStrip.Parent != null)
            {
                this.topToolStrip.Parent.Controls.Remove(this.topToolStrip);
            }
            if (this.previewsToolStrip.Parent != null)
            {
                this.previewsToolStrip.Parent.Controls.Remove(this.previewsToolStrip);
            }

            toolStripContainer1.TopToolStripPanel.Join(topMenuStrip, 0, 0);
            toolStripContainer1.TopToolStripPanel.Join(topToolStrip, 3, topMenuStrip.Height);
            toolStripContainer1.TopToolStripPanel.Join(previewsToolStrip, 3 + topToolStrip.Width, topMenuStrip.Height);
            this.toolStripContainer1.ResumeLayout(true);

            // A previews strip with no items stays hidden.
            this.previewsToolStrip.Visible = this.previewsToolStrip.Items.Count > 0;
        }

        /// <summary>
        /// Creates the per-user Plugins, Filters, Filters\x64 and HMIControls folders;
        /// Directory.CreateDirectory leaves existing folders untouched. It then copies the Sources
        /// folder from the application's start-up folder over the user's local Sources, and finally
        /// empties the temporary directory.
        /// </summary>
        private void PrepareLocalDirectories()
        {
            Directory.CreateDirectory(Path.Combine(AVSSettings.LocalDirectory, "Plugins"));
            Directory.CreateDirectory(Path.Combine(AVSSettings.LocalDirectory, "Filters"));
            Directory.CreateDirectory(Path.Combine(AVSSettings.LocalDirectory, "Filters", "x64"));
            Directory.CreateDirectory(Path.Combine(AVSSettings.LocalDirectory, "HMIControls"));

            string localUserSourceFiltersPath = Path.Combine(AVSSettings.LocalDirectory, "Sources");
            var appSettingsDir = new DirectoryInfo(Path.Combine(Application.StartupPath, "Sources"));
            if (appSettingsDir.Exists)
            {
                // A copy failure is logged as an error and start-up goes on. Files copied before
                // the failure stay in place.
                try
                {
                    UpdateDirectoryRecursively(appSettingsDir, new DirectoryInfo(localUserSourceFiltersPath));
                }
                catch
                {
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Error, Translator.Tr("Can't write source files of user filters to '{0}'.", localUserSourceFiltersPath), null);
                }
            }

            ClearTempDir();
        }

        /// <summary>
        /// Deletes the temporary directory with all of its contents. Any exception is swallowed, so
        /// a file that can't be deleted leaves the directory partly removed with no message.
        /// </summary>
        internal static void ClearTempDir()
        {
            try
            {
                if (Directory.Exists(AVSSettings.TemporaryDirectory))
                {
                    Directory.Delete(AVSSettings.TemporaryDirectory, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies files from one directory to another
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public static void UpdateDirectoryRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            // A missing source folder means nothing is copied and the target is not created.
            if (!source.Exists)
            {
                return;
            }

            if (!target.Exists)
            {
                target.Create();
            }

            // Files already in the target are overwritten. Target files with no match in the
            // source are kept, so the target only gains or refreshes files.
            foreach (FileInfo fileInfo in source.GetFiles())
            {
                fileInfo.CopyTo(Path.Combine(target.FullName, fileInfo.Name), true);
            }

            foreach (DirectoryInfo sourceDirectory in source.GetDirectories())
            {
                // CreateSubdirectory returns the existing folder when it is already there.
                // Example: source\a\b.txt ends up as target\a\b.txt whether or not target\a
                // existed.
                DirectoryInfo targetDirectory = target.CreateSubdirectory(sourceDirectory.Name);
                UpdateDirectoryRecursively(sourceDirectory, targetDirectory);
            }
        }

        #region event handler for HMI related events

        /// <summary>
        /// Opens the HMI controls help only if no earlier handler took the request. The event is
        /// then marked handled before the base help handling runs.
        /// </summary>
        private void contextHmiControls_HelpRequested(object sender, HelpEventArgs e)
        {
            if (!e.Handled)
            {
                tsMenuHmiControlsHelp_Click(this, EventArgs.Empty);
            }

            e.Handled = true;
            base.OnHelpRequested(e);
        }

        #endregion

        #region event handlers for visual objects

        /// <summary>
        /// A catalog event with no repository item is ignored.
        /// </summary>
        private void filtersCatalog_AddItemFilterInstance(object sender, FiltersCatalog.RepoItemEventArgs e)
        {
            if (e.RepoItem != null)
            {
                this.macrofiltersNavigator.AddFilterInstanceToCurrentMacro(e.RepoItem);
            }
        }

        /// <summary>
        /// Stores the console's last used directory under the Console entry of the recent-directory
        /// list.
        /// </summary>
        private void consoleWindow_LastConsoleDirChanged(object sender, EventArgs e)
        {
            SetLastDir(consoleWindow.LastConsoleDir, RecentDirType.Console);
        }

        #endregion

        #region Private form methods
        /// <summary>
        /// Any exception that reaches this handler is logged with its full text, and then the
        /// application exits.
        /// </summary>
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "UnhandledExceptionHandler: Unhandled exception occurred: " + e, null);
            Application.Exit();
        }

        #endregion

        #region form event handler overrides
        /// <summary>
        /// The strips are laid out after the base load, once PrepareControls has set their DPI
        /// sizes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LayoutToolStrips();
        }

        /// <summary>
        /// Closing runs in a fixed order. A running program must first be stopped. The user is then
        /// asked about unsaved data, and either step can cancel the close and set closingAborted.
        /// Only then is the window torn down, and settings are saved last unless a reset was
        /// requested. Any exception in the sequence is logged and rethrown.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            try
            {
                if (programExecutor.Active)
                {
                    // RequestProgramStop returning false keeps the window open.
                    if (!RequestProgramStop())
                    {
                        e.Cancel = true;
                        closingAborted = true;
                        return;
                    }
                }
                CheckForUnsavedData(out bool cancel, null);
                e.Cancel = cancel;
                if (e.Cancel)
                {
                    closingAborted = true;
                    return;
                }

                Log.Info(Translator.Tr("Closing application"));
                // The previews strip is unregistered from PreviewToolStripManager before the
                // program and libraries are released.
                PreviewToolStripManager.UnregisterToolStrip(previewsToolStrip);

                projectFileManager.Close();

                programModel?.ResetExecutionState();

                Executor.ReleaseProgram();

                // LoadNewProgram runs before FiltersLibraryLoader.UnloadAll, so the loaded program
                // is replaced before the filter libraries go away.
                LoadNewProgram();

                FiltersLibraryLoader.UnloadAll();

                if (programExecutor != null)
                {
                    programExecutor.Dispose();
                }
                if (programNotifications != null)
                {
                    programNotifications.Dispose();
                }

                // When a reset was requested the current settings are not written back, so they
                // don't overwrite the reset.
                if (!resetRequested)
                {
                    SaveProgramSettings();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Applying settings file: {0}", ex.Message);
                throw;
            }

            Log.Info("****** APPLICATION CLOSED *******\n");
        }

        /// <summary>
        /// Opens the general help only if nothing handled the request yet, then marks it handled
        /// before base processing.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (!hevent.Handled)
            {
                viewHelp_Click(this, EventArgs.Empty);
            }

            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// Shows the Copy cursor only for a single dropped file whose name ends in avproj or
        /// avlite, compared case-insensitively. Anything else leaves the effect as the base handler
        /// set it. Nothing is accepted while the form can't take focus.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            if (!CanFocus)
            {
                return;
            }
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] paths = (string[])drgevent.Data.GetData(DataFormats.FileDrop);
                if (paths.Length == 1)
                {
                    if (paths[0].EndsWith("avproj", StringComparison.OrdinalIgnoreCase) || paths[0].EndsWith("avlite", StringComparison.OrdinalIgnoreCase))
                    {
                        drgevent.Effect = DragDropEffects.Copy;
                    }
                }
            }
        }

        /// <summary>
        /// Any file drop first asks to stop a running program, before the file count or extension
        /// is checked. A refused stop ends the drop.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (!RequestProgramStop())
                {
                    return;
                }
                string[] paths = (string[])drgevent.Data.GetData(DataFormats.FileDrop);
                if (paths.Length == 1)
                {
                    if (paths[0].EndsWith("avproj", StringComparison.OrdinalIgnoreCase) || paths[0].EndsWith("avlite", StringComparison.OrdinalIgnoreCase))
                    {
                        // The user may cancel at the unsaved-data prompt. Otherwise the file is
                        // loaded and its path is stored as the recent Program directory.
                        CheckForUnsavedData(out var cancel, null);
                        if (cancel)
                        {
                            return;
                        }
                        LoadProgramsFromFile(paths[0]);
                        SetLastDir(paths[0], RecentDirType.Program);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a key code in a synthetic Message aimed at this form's handle, so shortcuts can be
        /// run through the standard ProcessCmdKey path without a real window message.
        /// </summary>
        bool ProcessCmdKey(Keys keys)
        {
            Message m = new Message { Msg = 0x100, WParam = (IntPtr)(int)keys, HWnd = this.Handle };
            return ProcessCmdKey(ref m, keys);
        }

        /// <summary>
        /// The shortcuts are matched against the full KeyData, so modifiers must match exactly:
        /// Ctrl+Shift+F does not trigger the Ctrl+F search. Most shortcuts are stored as an action
        /// and run only after inline edit sessions are ended.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Keys keys = e.KeyData;
            // Keys.Cancel is re-sent as Pause with the same modifiers through the command-key
            // path. If that handles it, the switch below is skipped.
            if (e.KeyCode == Keys.Cancel)
            {
                e.Handled = ProcessCmdKey(Keys.Pause | e.Modifiers);
            }
            Action action = null;
            if (!e.Handled)
            {
                e.Handled = true;
                switch (keys)
                {
                    case Keys.Control | Keys.F:
                        action = OpenSearch;
                        break;
                    case Keys.Control | Keys.Shift | Keys.K:
                        action = addCommentMenuItem.PerformClick;
                        break;
                    case Keys.Control | Keys.Shift | Keys.E:
                        action = addFormulaMenuItem.PerformClick;
                        break;
                    // While the program is running, paused, stepping, iterating or rerunning a
                    // filter, saving first needs the user to confirm a stop. Cancel keeps the
                    // program running and skips the save. OK cancels execution with UserAbort and
                    // then saves.
                    case Keys.Control | Keys.S:
                        action = () =>
                        {
                            if (ApplicationStatus == ApplicationStatus.Pausing
                                || ApplicationStatus == ApplicationStatus.Iterating
                                || ApplicationStatus == ApplicationStatus.SteppingInto
                                || ApplicationStatus == ApplicationStatus.SteppingOver
                                || ApplicationStatus == ApplicationStatus.SteppingOut
                                || ApplicationStatus == ApplicationStatus.RerunningFilter
                                || ApplicationStatus == ApplicationStatus.Running
                                || ApplicationStatus == ApplicationStatus.Paused)
                            {
                                if (ZENLEVIO.Forms.MessageBox.ShowCustom(
                                    new MessageBoxParameters
                                    {
                                        Owner = this,
                                        Header = Translator.Tr("Do you want to stop the program to save the project?"),
                                        Message = Translator.Tr("The project cannot be saved while running."),
                                        Buttons = MessageBoxButtons.OKCancel,
                                        Icon = MessageBoxIcon.Question,
                                        CustomOKText = Translator.Tr("&Stop")
                                    }) != DialogResult.OK)
                                {
                                    return;
                                }
                                programExecutor.Cancel(WelreVio.Execution.StopReason.UserAbort);
                            }
                            SaveProgram();
                        };
                        break;
                    // When running is disabled, the key stays marked handled but no action is set,
                    // so F5 is consumed without effect.
                    case Keys.F5:
                        if (!RunEnabled)
                        {
                            break;
                        }
                        action = () => RunProgram(null);
                        break;
                    case Keys.Control | Keys.F9:
                        action = () => RunUntilHere(selectionService);
                        break;
                    // Inside an inline edit session, Ctrl+Z is left unhandled so the editor gets
                    // its own undo. Otherwise undo runs at once, not through the deferred action.
                    case Keys.Control | Keys.Z:
                        if (IsInInlineEditSession())
                        {
                            e.Handled = false;
                            break;
                        }
                        undo_Click(this, e);
                        e.Handled = true;
                        break;
                    case Keys.Control | Keys.Y:
                        if (IsInInlineEditSession())
                        {
                            e.Handled = false;
                            break;
                        }
                        redo_Click(this, e);
                        e.Handled = true;
                        break;
                    default:
                        e.Handled = false;
                        break;
                }
            }

            // Inline edit sessions are abandoned only for handled keys. The stored action runs
            // only if EndInlineEditSessions reports success.
            if (e.Handled && EndInlineEditSessions(ProgramEditor.InlineEditorCloseReason.Abandoned, e))
            {
                action?.Invoke();
            }

            // The base handler runs for every key, handled or not.
            base.OnKeyDown(e);
        }
        #endregion

        /// <summary>
        /// Refreshes the window title and, for floating windows, hooks the floating form's KeyDown
        /// and turns on KeyPreview so that form sees keys before its child controls. That work is
        /// posted with BeginInvoke and runs only once the handle exists. Float permission is
        /// updated right away, only for windows listed in menuItems.
        /// </summary>
        private void DockableWindowDockSituationChanged(object sender, EventArgs e)
        {
            var window = sender as DockableWindow;
            if (window == null)
            {
                return;
            }

            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new Action(() =>
                {
                    // Assigning Text to itself makes the title redraw.
                    window.Text = window.Text; // to refresh window title
                    if (window.DockSituation == DockSituation.Floating)
                    {
                        var form = window.FindForm();
                        if (form == null)
                        {
                            return;
                        }

                        form.KeyDown += DockableWindow_KeyDown;
                        form.KeyPreview = true;
                    }
                }));
            }
            // A listed window that is docked may no longer float, and one that is floating may
            // keep floating.
            if (menuItems.ContainsKey(window) && window.DockSituation == DockSituation.Docked)
            {
                window.DockingRules.AllowFloat = false;
            }
            if (menuItems.ContainsKey(window) && window.DockSituation == DockSituation.Floating)
            {
                window.DockingRules.AllowFloat = true;
            }
        }

        /// <summary>
        /// All four library events (load failure, unload, load and property change) mark the
        /// program as changed.
        /// </summary>
        private void NativeFiltersRepository_UserFiltersLibraryLoadingFailed(object sender, UserFiltersLibraryLoadingEventArgs e)
        {
            MarkProgramAsChanged();
        }

        private void NativeFiltersRepository_UserFiltersLibraryUnloaded(object sender, UserFiltersLibraryLoadingEventArgs e)
        {
            MarkProgramAsChanged();
        }

        private void NativeFiltersRepository_UserFiltersLibraryLoaded(object sender, UserFiltersLibraryLoadingEventArgs e)
        {
            MarkProgramAsChanged();
        }

        private void NativeFiltersRepository_UserFiltersLibraryPropertiesChanged(object sender, UserFiltersLibraryLoadingEventArgs e)
        {
            MarkProgramAsChanged();
        }

        /// <summary>
        /// The console hands back the selected log object, and SelectObjectFromConsole does the
        /// navigation.
        /// </summary>
        private void consoleWindow_LogItemSelected(object o, LogObjectRequestEventArgs eventArgs)
        {
            SelectObjectFromConsole(eventArgs.LogObject);
        }

        /// <summary>
        /// Selects an object from program
        /// </summary>
        /// <param name="selectionObject">Object to be selected</param>
        private void SelectObjectFromConsole(ZENLEVIO.Common.ConsoleSelectionObject selectionObject)
        {
            // A null selection does nothing.
            if (selectionObject == null)
            {
                return;
            }

            // The object is recognised by its runtime type: a port, filter instance, macrofilter
            // variant or raw execution location. An object that belongs to a different program
            // than the current one is removed from the console log instead of being selected.
            var o = selectionObject.SelectionObject;

            object obj = null;

            Program.Macrofilter macrofilter = null;
            Program.FilterInstance filter = null;
            Program.MacrofilterVariant macroVariant = null;
            Program.MacrofilterInstance macroInstance = null;
            Program.ModelElementHost item = default(Program.ModelElementHost);

            try
            {
                // Try to select port
                if (o is Program.Port)
                {
                    Program.Port selectedPort = o as Program.Port;
                    if (selectedPort.ParentProgram != programModel)
                    {
                        consoleWindow.RemoveLogObject(o);
                    }
                    else
                    {
                        obj = selectedPort;
                        macrofilter = selectedPort.ParentMacro;
                        macroVariant = selectedPort.ParentMacroVariant;
                    }
                }
                else //Try to select filter instance
                if (o is Program.FilterInstance)
                {
                    filter = o as Program.FilterInstance;
                    if (filter.ParentProgram != programModel)
                    {
                        filter = null;
                        consoleWindow.RemoveLogObject(o);
                    }
                    else
                    {
                        obj = filter;
                        macrofilter = filter.ParentMacro;
                        macroVariant = filter.ContainingVariant;
                    }
                }
                else
                if (o is Program.MacrofilterVariant)
                {
                    macroVariant = o as Program.MacrofilterVariant;
                    if (macroVariant.ParentProgram != programModel)
                    {
                        macroVariant = null;
                        consoleWindow.RemoveLogObject(o);
                    }
                    else
                    {
                        macrofilter = macroVariant.ParentMacro;
                    }
                }
                else
                if (o is Execution.ExecutionRawLocation executionLocation)
                {
                    // A raw execution location is converted against the current program, which
                    // also supplies the macrofilter instance. The other kinds have no such
                    // instance.
                    var mle = executionLocation.ToModelLocation(programModel);

                    macroInstance = mle.MacrofilterInstance;
                    filter = mle.GetFilterInstance();
                    macrofilter = mle.Macrofilter;
                    macroVariant = mle.MacrofilterVariant;

                    // Without a filter there is nothing to select; otherwise the filter is wrapped
                    // as an element host for the instance it ran in.
                    obj = filter is null ? (Program.ModelElementHost?)null : Program.ModelElementHostProvider.ToElementHost(filter, macroInstance);
                }

                // Error selections only mark the failing filter instance in the navigator. If
                // there is no filter, the log entry is dropped.
                if (selectionObject.SelectionType == ZENLEVIO.Common.SelectionType.Error)
                {
                    if (filter == null)
                    {
                        consoleWindow.RemoveLogObject(o);
                    }
                    else
                    {
                        // Filters in the initialize section keep variant index 0, while others
                        // look up their variant's index. A negative index from either lookup skips
                        // the marker.
                        int variantIndex = 0;
                        if (!filter.ParentSection.IsInitialize)
                        {
                            variantIndex = filter.ParentVariant.FindVariantIndex();
                        }

                        if (filter.FindInstanceIndex() >= 0 && variantIndex >= 0)
                        {
                            // The instance from the execution location is used when present;
                            // otherwise it is looked up from the filter's macrofilter.
                            macrofiltersNavigator.MarkInstanceWithExecutionErrorMarker(filter, macroInstance ?? Program.MacrofilterHelper.GetMacrofilterInstance(filter.ParentMacro));
                        }
                    }
                }
                else
                {
                    if (macroVariant != null)
                    {
                        // Falls back to the macrofilter's GhostInstance when no instance can be
                        // found for the variant's macrofilter.
                        if (macroInstance == null)
                        {
                            macroInstance = Program.MacrofilterHelper.GetMacrofilterInstance(macroVariant.ParentMacro) ?? macroVariant.ParentMacro.GhostInstance;
                        }

                        // A locked module stops the whole selection, including the highlight
                        // below.
                        if (macroVariant.ParentModule.IsLocked)
                        {
                            return;
                        }

                        macrofiltersNavigator.Select(macroVariant, macroInstance);
                    }
                    else if (macrofilter != null)
                    {
                        if (macrofilter.ParentModule.IsLocked)
                        {
                            return;
                        }
                        macrofiltersNavigator.Select(Program.MacrofilterHelper.GetMacrofilterInstance(macrofilter));
                    }

                    // Selection happens inside one transaction: clear, select the new item, then
                    // scroll to it and focus it in the first editor panel, if there is one.
                    if (obj != null && Program.ModelElementHost.TryCreate(obj, macroInstance, out item))
                    {
                        using (selectionService.BeginTransaction())
                        {
                            selectionService.Clear();
                            selectionService.Select(item);
                            macrofiltersNavigator.EditorPanels.FirstOrDefault()?.ScrollToSelection(true);
                            macrofiltersNavigator.EditorPanels.FirstOrDefault()?.Focus();
                        }
                    }

                    // Highlights the object in the navigator, wrapped in a one-element list.
                    macrofiltersNavigator.HighlightElements(new ArrayList { obj });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The logger's level follows the level chosen in the console.
        /// </summary>
        private void consoleWindow_LogLevelChanged(object sender, LogLevelEventArgs e)
        {
            Log.Instance.SetLevel(e.LogLevel);
        }

        /// <summary>
        /// Delegate used to get logging object to be set in a console window
        /// </summary>
        /// <param name="logItem">Item to log.</param>
        /// <returns></returns> 
        private ConsoleSelectionObject GetObjectForLogItem(LogItem logItem)
        {
            // Matches messages of the form:
            // Error (in|during) < Method > of instance #< Instance Number > in < groupA >( handler )?(\(< groupB >\))?
            Match m = Regex.Match(logItem.Message,
                "Error (?:in|during) \\w+ of instance #" +
                "(?<instanceNumber>\\d+)" +
                " in " +
                "(?<groupA>[a-zA-Z_0-9]+)" +
                "((?<errorHandler> handler )?)" +
                "(?:\\((?<groupB>.+)\\))?");
            // Log lines that don't fit the pattern yield no selection. The pattern is not
            // anchored, so it may match anywhere in the message.
            if (!m.Success)
            {
                return null;
            }
            int instanceNumber;
            // \d+ already ensures digits, but a number too large for an int, such as 99999999999,
            // fails TryParse and yields null.
            if (!int.TryParse(m.Groups["instanceNumber"].Value, out instanceNumber))
            {
                return null;
            }
            // Example: "Error in Execute of instance #3 in Foo(Bar)" gives instance 3, groupA Foo,
            // groupB Bar. "Error during Invoke of instance #2 in V1 handler (Foo)" sets the
            // handler group, so Foo is read as the macrofilter and V1 as the variant.
            bool errorHandlerPresent = m.Groups["errorHandler"].Success;
            // For normal instance files <groupA> is a macrofilter and <groupB> is a macrofilter variant.
            // For instances in error handlers <groupA> is a macrofilter variant and <groupB> is a macrofilter.
            // Switch <groupA> and <groupB> for instances in error handlers.
            string macroReferenceGroup = "groupA";
            string macroVariantReferenceGroup = "groupB";
            if (errorHandlerPresent)
            {
                macroReferenceGroup = "groupB";
                macroVariantReferenceGroup = "groupA";
            }

            // An unknown macrofilter name yields no selection.
            Macrofilter macrofilter = programModel.FindMacrofilter(m.Groups[macroReferenceGroup].Value);
            if (macrofilter == null)
            {
                return null;
            }
            MacrofilterVariant macrofilterVariant = null;
            // When the message names no variant, a macrofilter without variants falls back to its
            // first variant; a variant macrofilter keeps a null variant, which makes this method
            // return null further down.
            if (!m.Groups[macroVariantReferenceGroup].Success && macrofilter.Structure != MacroStructure.VariantStep)
            {
                macrofilterVariant = macrofilter.Variants[0];
            }
            else if (m.Groups[macroVariantReferenceGroup].Success)
            {
                // A named variant that the macrofilter doesn't contain yields no selection.
                macrofilterVariant = macrofilter.FindVariant(m.Groups[macroVariantReferenceGroup].Value);
                if (macrofilterVariant == null)
                {
                    return null;
                }
            }

            // The instance number is a zero-based index into the variant: with 3 instances, #2 is
            // the last valid one and #3 yields null.
            if (macrofilterVariant != null && instanceNumber < macrofilterVariant.InstancesCount)
            {
                return new ConsoleSelectionObject(macrofilterVariant.GetInstance(instanceNumber), ZENLEVIO.Common.SelectionType.Error, true);
            }
            else
            {
                return null;
            }
        }
    }
}
