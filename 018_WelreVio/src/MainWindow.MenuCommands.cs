/*
 * Handles the main window's menu and toolbar commands: undo and redo, inserting formulas, comments
 * and macrofilters into the current program editor, choosing the start macrofilter, toggling
 * dockable tool windows, switching preview layouts and preview sets, editor display modes, and
 * help, licensing and support entries. Most handlers read shared form state such as programModel,
 * programExecutor, macrofiltersNavigator and dataPreviewsPanel, then forward the request to them.
 * Insertion handlers first make sure the program editor window is open through SwitchWindow, then
 * ask GetInsertionSlot where the new element goes. The DropDownOpening and Opening handlers
 * recompute check marks, captions and enabled states just before a menu appears, so those states
 * are derived on demand rather than kept in step continuously. SetViewTags must run before
 * preview_Click and viewSet_Click are used, because those handlers read the requested mode from
 * each item's Tag.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using TallaRo;


using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Properties;

using ZENLEVIO.Common;
using ZENLEVIO.Forms;

using TD.SandDock;

using System.ComponentModel;


using System.Windows.Forms;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Represents a menu item that opens the auto view window when pressed.
        /// </summary>
        class OpenAutoViewMenuItem : System.Windows.Forms.ToolStripMenuItem
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="OpenAutoViewMenuItem"/> class.
            /// </summary>
            /// <param name="dataPreviewsPanel">The data previews panel to which this item applies.
            /// It must not be <c>null</c>.</param>
            /// <param name="autoPageNumberIndex">Index of the auto page number that should be displayed when this item is pressed.</param>
            /// <param name="forWorker"> Determines if the settings of this menu item applies to the worker </param>
            /// <param name="text">The displayed text.</param>
            public OpenAutoViewMenuItem(DataPreviewsPanel dataPreviewsPanel, int autoPageNumberIndex, bool forWorker, string text)
                : base(text)
            {
                // The assert is compiled only into debug builds; in a release build a null panel
                // goes unnoticed here and fails later when OnClick reads CurrentPreviewSet.
                Debug.Assert(dataPreviewsPanel != null);
                this.autoPageNumberIndex = autoPageNumberIndex;
                this.dataPreviewsPanel = dataPreviewsPanel;
                this.forWorker = forWorker;
            }

            /// <summary>
            /// Zero-based index handed to ShowAutoDataPreviewWindow; SetViewTags creates items with
            /// 0 to 3 for the auto views and one more with 0 for the macrofilter view.
            /// </summary>
            private readonly int autoPageNumberIndex;
            private readonly DataPreviewsPanel dataPreviewsPanel;
            /// <summary>
            /// Chooses, together with the panel's current preview set, the flag OnClick passes; it
            /// is set only by the constructor.
            /// </summary>
            private bool forWorker;

            /// <summary>
            /// Derives the second argument of ShowAutoDataPreviewWindow from the current preview
            /// set and forWorker: it is true only when the set is Macro and the item is not for the
            /// worker, and false in every other combination, including Auto with forWorker. For
            /// example, Auto View #2 clicked while the Macro set is shown calls
            /// ShowAutoDataPreviewWindow(1, true).
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                if (DataPreviewMode.Macro == this.dataPreviewsPanel.CurrentPreviewSet && !this.forWorker)
                {
                    this.dataPreviewsPanel.ShowAutoDataPreviewWindow(autoPageNumberIndex, true);
                }
                else if (DataPreviewMode.Auto  == this.dataPreviewsPanel.CurrentPreviewSet && this.forWorker)
                {
                    this.dataPreviewsPanel.ShowAutoDataPreviewWindow(autoPageNumberIndex, false);
                }
                else
                {
                    this.dataPreviewsPanel.ShowAutoDataPreviewWindow(autoPageNumberIndex, false);
                }
                // Calling the base after the window is shown raises the item's Click event, so any
                // handlers attached to it still run.
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Runs each time the Edit menu opens, so the Undo and Redo captions name the next action
        /// and the enabled states match the current execution state and navigator selection.
        /// </summary>
        private void editToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            string undoName = null;
            string redoName = null;
            // Without a loaded model or undo engine both names stay null and the plain captions
            // are shown.
            if(programModel != null && programModel.ChangeService.UndoEngine != null)
            {
                if (programModel.ChangeService.UndoEngine.HasUndoActions)
                    undoName = programModel.ChangeService.UndoEngine.NextUndoName;
                if (programModel.ChangeService.UndoEngine.HasRedoActions)
                    redoName = programModel.ChangeService.UndoEngine.NextRedoName;
            }

            // For example, a next undo action named Add Comment gives the caption &Undo "Add
            // Comment", with only the prefix translated; a null or empty name falls back to the
            // plain caption.
            if (!string.IsNullOrEmpty(undoName))
                undoToolStripMenuItem.Text = string.Format("{0} \"{1}\"", Translator.Tr("&Undo"), undoName);
            else
                undoToolStripMenuItem.Text = Translator.Tr("&Undo");
            if (!string.IsNullOrEmpty(redoName))
                redoToolStripMenuItem.Text = string.Format("{0} \"{1}\"", Translator.Tr("&Redo"), redoName);
            else
                redoToolStripMenuItem.Text = Translator.Tr("&Redo");
            // Removing the HMI needs all three: no program running, an HMI panel present, and a
            // designer that is not empty.
            this.removeHMIToolStripMenuItem.Enabled = !this.programExecutor.Active && this.hmiPanel != null && !this.hmiPanel.Designer.IsEmpty;
            // The main macrofilter can never be renamed, and nothing can be renamed while the
            // window is read-only.
            this.renameCurrentMacroMenuItem.Enabled = !this.macrofiltersNavigator.SelectedMacrofilterVariant.ParentMacro.IsMain && !this.Readonly;
        }

        /// <summary>
        /// Returns where new elements go: the slot tracked by the view's default input interpreter,
        /// or, when that is unavailable or empty, the end of the variant's default section. For
        /// example, a default section holding 5 instances gives a slot at index 5, after the last
        /// one.
        /// </summary>
        private FilterInsertionSlot GetInsertionSlot()
        {
            IProgramView view = this.macrofiltersNavigator.CurrentEditor.View;
            FilterInsertionSlot insertionSlot = FilterInsertionSlot.Empty;
            // A view driven by another interpreter type yields null here and falls through to the
            // default end-of-section slot.
            DefaultInputInterpreter inputInterpreter = view.ViewController.InputInterpreter as DefaultInputInterpreter;
            if (inputInterpreter != null)
                insertionSlot = inputInterpreter.InsertionSlot;
            if (insertionSlot.IsEmpty)
                insertionSlot = new FilterInsertionSlot(view.MacrofilterVariant.DefaultSection, view.MacrofilterVariant.DefaultSection.Instances.Count(), 0, 0, 0);
            return insertionSlot;
        }

        /// <summary>
        /// Declared async void so the output can be awaited inside a UI event handler; an exception
        /// thrown after the await is not seen by the caller but raised on the synchronization
        /// context.
        /// </summary>
        private async void addFormulaMenuItem_Click(object sender, EventArgs e)
        {
            // SwitchWindow toggles, so it is called only when the editor is closed; calling it
            // unconditionally would close an editor that is already open.
            if(!this.macrofiltersNavigatorWindow.IsOpen)
            {
                this.SwitchWindow(this.macrofiltersNavigatorWindow);
            }
            IProgramView view = this.macrofiltersNavigator.CurrentEditor.View;
            // The formula is inserted first so AddExpressionOutput has a filter to attach its
            // output, named outName, to.
            var filt = view.ViewController.ProgramModifier.AddFormula(this.GetInsertionSlot());
            await view.ViewController.ProgramModifier.AddExpressionOutput(filt, "outName", true);
        }

        /// <summary>
        /// Inserts a comment at the slot from GetInsertionSlot, after making sure the editor window
        /// is open.
        /// </summary>
        private void addCommentMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.macrofiltersNavigatorWindow.IsOpen)
            {
                this.SwitchWindow(this.macrofiltersNavigatorWindow);
            }
            IProgramView view = this.macrofiltersNavigator.CurrentEditor.View;
            view.ViewController.ProgramModifier.AddComment(this.GetInsertionSlot());
        }

        /// <summary>
        /// Creates a new Step macrofilter and inserts an instance of it in the current editor; the
        /// variant-step and task handlers below differ only in the MacroStructure value passed.
        /// </summary>
        private void addStepMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.macrofiltersNavigatorWindow.IsOpen)
            {
                this.SwitchWindow(this.macrofiltersNavigatorWindow);
            }
            this.macrofiltersNavigator.CurrentEditor.CreateMacrofilterAndAddInstance(MacroStructure.Step);
        }

        private void addVariantStepMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.macrofiltersNavigatorWindow.IsOpen)
            {
                this.SwitchWindow(this.macrofiltersNavigatorWindow);
            }
            this.macrofiltersNavigator.CurrentEditor.CreateMacrofilterAndAddInstance(MacroStructure.VariantStep);
        }

        private void addTaskMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.macrofiltersNavigatorWindow.IsOpen)
            {
                this.SwitchWindow(this.macrofiltersNavigatorWindow);
            }
            this.macrofiltersNavigator.CurrentEditor.CreateMacrofilterAndAddInstance(MacroStructure.Task);
        }

        /// <summary>
        /// Starts interactive block insertion in the current editor instead of inserting at a
        /// computed slot.
        /// </summary>
        private void qfiMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.macrofiltersNavigatorWindow.IsOpen)
            {
                this.SwitchWindow(this.macrofiltersNavigatorWindow);
            }
            this.macrofiltersNavigator.CurrentEditor.BeginBlockInsertion();
        }

        /// <summary>
        /// Delegates to the navigator; the Edit menu keeps this item disabled for the main
        /// macrofilter and for a read-only window.
        /// </summary>
        private void renameMacro_Click(object sender, EventArgs e)
        {
            this.macrofiltersNavigator.RenameCurrentSelection();
        }

        /// <summary>
        /// Inline edit sessions are ended as abandoned even when the undo itself is then skipped
        /// because no model is loaded or the program is running.
        /// </summary>
        void undo_Click(object sender, EventArgs e)
        {
            try
            {
                EndInlineEditSessions(InlineEditorCloseReason.Abandoned, e);
                // Undo is refused while the executor is active, so the program is not changed
                // during execution.
                if (programModel != null && programModel.ChangeService.UndoEngine != null && !programExecutor.Active)
                {
                    programModel.ChangeService.UndoEngine.Undo();
                }
            }
            catch (Exception exc)
            {
                // Any failure, including one from ending inline edits, is reported in an error box
                // with the exception message instead of escaping the click handler.
                System.Windows.Forms.MessageBox.Show(this, string.Format("{0} {1}", Translator.Tr("Failed to perform undo action."), exc.Message), Translator.Tr("Undo failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Mirror of undo_Click for the redo direction, with the same guards and the same error
        /// reporting.
        /// </summary>
        void redo_Click(object sender, EventArgs e)
        {
            try
            {
                EndInlineEditSessions(InlineEditorCloseReason.Abandoned, e);
                if (programModel != null && programModel.ChangeService.UndoEngine != null && !programExecutor.Active)
                {
                    programModel.ChangeService.UndoEngine.Redo();
                }
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(this, string.Format("{0} {1}", Translator.Tr("Failed to perform redo action."), exc.Message), Translator.Tr("Redo failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The selection means different things by execution state: when nothing is running it sets
        /// the program's start macrofilter, when paused it switches the tracked worker by name, and
        /// in any other state it is ignored.
        /// </summary>
        void startupMacroToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes that arrive while this flag is set are ignored entirely.
            if (this.startupMacroComboBoxUpdating)
                return;
            Macrofilter selectedMacrofilter = startupMacroToolStripComboBox.SelectedItem as Macrofilter;
            // Items that are not Macrofilter instances are ignored.
            if (selectedMacrofilter == null)
                return;

            if (this.programExecutor.ExecutionState == ExecutionState.Unset)
            {
                // Only startable macrofilters are accepted, and choosing the one that is already
                // the start macrofilter does nothing.
                if (selectedMacrofilter.IsStartable && programModel.StartMacrofilter != selectedMacrofilter)
                {
                    this.programModel.SetStartMacrofilter(selectedMacrofilter);
                    // The editor jumps to the starting instance only when its module is not
                    // locked.
                    if (!selectedMacrofilter.ParentModule.IsLocked)
                    {
                        this.macrofiltersNavigator.Select(selectedMacrofilter.StartingInstance);
                    }
                }
            }
            else if (this.programExecutor.ExecutionState == ExecutionState.Paused)
            {
                // While paused, the chosen macrofilter's name selects the worker to follow.
                this.SwitchTrackedWorker(selectedMacrofilter.Name);
            }
        }

        /// <summary>
        /// Widens the drop-down to the widest item text so long names are not cut off; it never
        /// becomes narrower than the combo box itself. For example, with a 150 px box and items
        /// measuring 120 and 210 px, the drop-down becomes 210 px.
        /// </summary>
        private void startupMacroToolStripComboBox_DropDown(object sender, EventArgs e)
        {
            int dropDownWidth = this.startupMacroToolStripComboBox.Width;
            foreach (object item in this.startupMacroToolStripComboBox.Items)
            {
                // NoPrefix keeps an ampersand in a name from being treated as a mnemonic, which
                // would drop it and measure the text too narrow.
                int itemWidth = TextRenderer.MeasureText(item.ToString(), this.startupMacroToolStripComboBox.Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
                if (itemWidth > dropDownWidth)
                {
                    dropDownWidth = itemWidth;
                }
            }
            this.startupMacroToolStripComboBox.DropDownWidth = dropDownWidth;
        }

        private void executionSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the settings form on the page whose translated title is Program Execution.
            this.ShowSettingsForm(Translator.Tr("Program Execution"));
        }

        private void diagnosticModeToolStripButton_Click(object sender, EventArgs e)
        {
            // Stores the inverse of the button's current Checked value as the diagnostics-mode
            // option.
            AVSSettings.Instance.Options.ExecutionInDiagnosticsMode = !this.diagnosticModeToolStripButton.Checked;
        }

        /// <summary>
        /// Gives each toolbar button and its matching menu item the same Tag, which preview_Click
        /// and viewSet_Click read back, and builds the Auto View submenu. It must run once before
        /// those handlers are used; calling it again would add the submenu items a second time.
        /// </summary>
        void SetViewTags()
        {
            this.singlePreviewToolStripButton.Tag = this.singlePreviewToolStripMenuItem.Tag = LayoutMode.Mode1x1;
            this.previews2x2ToolStripButton.Tag = this.previews2x2ToolStripMenuItem.Tag = LayoutMode.Mode2x2;
            this.horizontalPreviewsToolStripButton.Tag = this.horizontalPreviewsToolStripMenuItem.Tag = LayoutMode.Mode1xN;
            this.verticalPreviewsToolStripButton.Tag = this.verticalPreviewsToolStripMenuItem.Tag = LayoutMode.ModeNx1;
            this.autoPreviewsBySelectionToolStripButton.Tag = this.autoPreviewsBySelectionToolStripMenuItem.Tag = DataPreviewMode.Auto;
            this.autoPreviewsByMacrofilterToolStripButton.Tag = this.autoPreviewsByMacrofilterToolStripMenuItem.Tag = DataPreviewMode.Macro;
            this.hmiPreviewModeToolStripButton.Tag = this.hmiPreviewModeToolStripMenuItem.Tag = DataPreviewMode.HMI;
            this.userDefinedPreviews1ToolStripButton.Tag = this.custom1PreviewModeToolStripMenuItem.Tag = DataPreviewMode.Custom1;
            this.userDefinedPreviews2ToolStripButton.Tag = this.custom2PreviewModeToolStripMenuItem.Tag = DataPreviewMode.Custom2;
            this.userDefinedPreviews3ToolStripButton.Tag = this.custom3PreviewModeToolStripMenuItem.Tag = DataPreviewMode.Custom3;

            // Four auto-view items with indexes 0 to 3 and captions #1 to #4; for example i = 2
            // gives the caption Auto View #3.
            for (int i = 0; i < 4; ++i)
            {
                OpenAutoViewMenuItem menuItem = new OpenAutoViewMenuItem(this.dataPreviewsPanel, i, false, string.Format("{0} #{1}", Translator.Tr("Auto View"), i + 1));
                this.autoPreviewWindowsToolStripMenuItem.DropDownItems.Add(menuItem);
            }

            // The extra macrofilter item reuses index 0 but is marked for the worker, which
            // changes the flag OnClick passes.
            OpenAutoViewMenuItem macrofilterMenuItem = new OpenAutoViewMenuItem(this.dataPreviewsPanel, 0, true, Translator.Tr("Macrofilter View"));
            this.autoPreviewWindowsToolStripMenuItem.DropDownItems.Add(macrofilterMenuItem);
        }

        /// <summary>
        /// Shared handler for every layout button and menu item; a sender without a LayoutMode tag
        /// is ignored, so nothing happens if SetViewTags has not run.
        /// </summary>
        private void preview_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            if (tsi == null || !(tsi.Tag is LayoutMode))
                return;
            this.dataPreviewsPanel.SetDocumentsLayout((LayoutMode)tsi.Tag);
        }

        /// <summary>
        /// Shared handler for every preview-set item; senders without a DataPreviewMode tag are
        /// ignored in the same way.
        /// </summary>
        private void viewSet_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            if (tsi == null || !(tsi.Tag is DataPreviewMode))
                return;
            this.dataPreviewsPanel.ChangePreviewSet((DataPreviewMode)tsi.Tag);
        }

        /// <summary>
        /// Sets the context menu's display-mode checks from the stored editor view type each time
        /// it opens, so exactly one is checked whenever the type is one of the three.
        /// </summary>
        private void ContextMenuMacrofilterNavigator_Opening(object sender, CancelEventArgs e)
        {
            this.tsMinimalDisplayModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Minimal;
            this.tsCompactDisplayModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Compact;
            this.tsFullDisplayModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Full;
        }

        /// <summary>
        /// Refreshes each window item's check mark from that window's open state and the
        /// display-mode checks from settings each time the View menu opens.
        /// </summary>
        private void viewToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            this.programEditorToolStripMenuItem.Checked = this.macrofiltersNavigatorWindow.IsOpen;
            this.filtersCatalogToolStripMenuItem.Checked = this.toolboxAndCatalogWindow.IsOpen;
            this.consoleToolStripMenuItem.Checked = this.consoleWindow.IsOpen;
            this.resultsToolStripMenuItem.Checked = this.resultsWindow.IsOpen;
            this.newFilterPropertiesToolStripMenuItem.Checked = this.propertiesControlWindow.IsOpen;
            this.projectExplorerToolStripMenuItem.Checked = this.projectExplorerWindow.IsOpen;
            this.hmiControlsToolStripMenuItem.Checked = this.hmiControlsWindow.IsOpen;
            this.hintsToolStripMenuItem.Checked = this.hintsWindow.IsOpen;
            this.searchToolStripMenuItem.Checked = this.searchResultsWindow.IsOpen;
            this.filmstripToolStripMenuItem.Checked = this.filmstripWindow.IsOpen;
            this.minimalDisplayModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Minimal;
            this.compactDisplayModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Compact;
            this.fullDisplayModeToolStripMenuItem.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Full;
            // Dock Windows is enabled when at least one of the six listed windows is open and
            // floating, or any preview document is undocked; the results, hints, search and
            // filmstrip windows take no part in this test.
            this.dockWindowsToolStripMenuItem.Enabled = ((this.macrofiltersNavigatorWindow.IsOpen && this.macrofiltersNavigatorWindow.DockSituation == DockSituation.Floating) ||
                                                        (this.toolboxAndCatalogWindow.IsOpen && this.toolboxAndCatalogWindow.DockSituation == DockSituation.Floating) ||
                                                        (this.consoleWindow.IsOpen && this.consoleWindow.DockSituation == DockSituation.Floating) ||
                                                        (this.propertiesControlWindow.IsOpen && this.propertiesControlWindow.DockSituation == DockSituation.Floating) ||
                                                        (this.projectExplorerWindow.IsOpen && this.projectExplorerWindow.DockSituation == DockSituation.Floating) ||
                                                        (this.hmiControlsWindow.IsOpen && this.hmiControlsWindow.DockSituation == DockSituation.Floating) ||
                                                        this.dataPreviewsPanel.Documents.Any(doc=>doc.IsUndocked));
        }

        /// <summary>
        /// Redocks each floating tool window and returns every undocked preview document to the
        /// panel through its floating host; windows that are already docked are left as they are.
        /// </summary>
        private void dockWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.macrofiltersNavigatorWindow.DockSituation == global::TD.SandDock.DockSituation.Floating)
                this.macrofiltersNavigatorWindow.OpenDocked();
            if (this.propertiesControlWindow.DockSituation == global::TD.SandDock.DockSituation.Floating)
                this.propertiesControlWindow.OpenDocked();

            if (this.toolboxAndCatalogWindow.DockSituation == global::TD.SandDock.DockSituation.Floating)
                this.toolboxAndCatalogWindow.OpenDocked();
            if (this.consoleWindow.DockSituation == global::TD.SandDock.DockSituation.Floating)
                this.consoleWindow.OpenDocked();
            if (this.projectExplorerWindow.DockSituation == global::TD.SandDock.DockSituation.Floating)
                this.projectExplorerWindow.OpenDocked();
            if (this.hmiControlsWindow.DockSituation == global::TD.SandDock.DockSituation.Floating)
                this.hmiControlsWindow.OpenDocked();

            foreach(var doc in this.dataPreviewsPanel.Documents)
            {
                if (!doc.IsUndocked)
                    continue;
                // Only documents hosted in a DocumentFloatingWindow can be redocked here; any
                // other host yields null and the document is skipped.
                var parentForm = doc.FindForm() as DocumentFloatingWindow;
                if (parentForm != null)
                    parentForm.DockDocument();
            }
        }

        /// <summary>
        /// Toggles a dockable window: closes it if open, otherwise opens it and gives it focus.
        /// Callers that only want the window open must check IsOpen first.
        /// </summary>
        void SwitchWindow(DockableWindow window)
        {
            if (window.IsOpen)
            {
                window.Close();
            }
            else
            {
                window.Open();
                window.Focus();
            }
        }

        private void programEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.macrofiltersNavigatorWindow);
        }

        private void filtersCatalogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.toolboxAndCatalogWindow);
        }

        private void consoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.consoleWindow);
        }

        private void resultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.resultsWindow);
        }

        private void newFilterPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.propertiesControlWindow);
        }

        private void projectExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.projectExplorerWindow);
        }

        private void hmiControlsStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.hmiControlsWindow);
        }

        private void hintsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SwitchWindow(this.hintsWindow);
        }

        private void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The search control is given this form and the current program model on every click,
            // whether the toggle just opened or closed the window.
            this.SwitchWindow(this.searchResultsWindow);
            this.searchResultsControl.SetParentForm(this);
            this.searchResultsControl.SetProgramModel(this.programModel);
        }

        private void filmstripToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void macroNavigatorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the item's Checked state to the navigator's undocked window.
            this.macrofiltersNavigator.SetUndockedwindowState(macroNavigatorToolStripMenuItem.Checked);
        }

        private void simulateExecutorHMIMenuItem_Click(object sender, EventArgs e)
        {
            // Shows a warning that the feature is unavailable in this edition, logs the same text,
            // and unchecks the standalone HMI item so it does not stay checked.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in {0} edition", "OpenCV"), Translator.Tr("Simulating Executor HMI is not supported in {0} edition.", "OpenCV") + "\n" + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Info, Translator.Tr("Simulating Executor HMI is not supported in {0} edition.", "OpenCV") + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."));
            this.displayHmiInStandaloneWindowToolStripMenuItem.Checked = false;
        }

        private void compactDisplayModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stores the editor view type, then updates both the View menu group and the
            // context-menu group so exactly one mode is checked in each; the Full and Minimal
            // handlers below do the same for their modes.
            AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType = EditorViewType.Compact;
            this.minimalDisplayModeToolStripMenuItem.Checked = false;
            this.compactDisplayModeToolStripMenuItem.Checked = true;
            this.fullDisplayModeToolStripMenuItem.Checked = false;

            this.tsMinimalDisplayModeToolStripMenuItem.Checked = false;
            this.tsCompactDisplayModeToolStripMenuItem.Checked = true;
            this.tsFullDisplayModeToolStripMenuItem.Checked = false;
        }

        private void fullDisplayModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType = EditorViewType.Full;
            this.minimalDisplayModeToolStripMenuItem.Checked = false;
            this.compactDisplayModeToolStripMenuItem.Checked = false;
            this.fullDisplayModeToolStripMenuItem.Checked = true;

            this.tsMinimalDisplayModeToolStripMenuItem.Checked = false;
            this.tsCompactDisplayModeToolStripMenuItem.Checked = false;
            this.tsFullDisplayModeToolStripMenuItem.Checked = true;
        }

        private void minimalDisplayModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType = EditorViewType.Minimal;
            this.minimalDisplayModeToolStripMenuItem.Checked = true;
            this.compactDisplayModeToolStripMenuItem.Checked = false;
            this.fullDisplayModeToolStripMenuItem.Checked = false;

            this.tsMinimalDisplayModeToolStripMenuItem.Checked = true;
            this.tsCompactDisplayModeToolStripMenuItem.Checked = false;
            this.tsFullDisplayModeToolStripMenuItem.Checked = false;
        }

        private void showDataDirectory_Click(object sender, EventArgs e)
        {
            // Opens the _media folder under the tutorials directory by passing its path to
            // Process.Start.
            string dataDirectory = Path.Combine(AVSSettings.TutorialsDirectory, "_media");
            Process.Start(dataDirectory);
        }

        private void openPrintableTutorial_Click(object sender, EventArgs e)
        {
            // Opens the printable tutorial by its path inside the help content.
            TallaRoHelp.Show("tutorial/tutorial.pdf");
        }

        private void licencesManager_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor covers creating and showing the dialog; the finally block
                // restores the default cursor even if either throws.
                this.SetWaitCursor();
                var registrationForm = new RegistrationForm(ZENLEVIO.Common.CLILicenser.ProductType.Professional, true, true, false, "");
                var result = registrationForm.ShowDialog();
                // The window title is refreshed only when registration returns OK, since only then
                // may the licence state have changed.
                if (result == DialogResult.OK)
                    this.UpdateWindowTitle();
            }
            finally
            {
                this.SetDefaultCursor(true);
            }
        }

        void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowSettingsForm(null);
        }

        private void hmiUsersEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The users editor is shown modally, centred on this window and kept out of the
            // taskbar; the using block disposes it once it closes.
            using (HMI.Security.EditUsersForm form = new HMI.Security.EditUsersForm())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                form.ShowDialog(this);
            }
        }

        private void macrofiltersPreviewGeneratorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives the navigator, the model, the current macrofilter and the
            // program file path, and is disposed after ShowDialog returns.
            var dlg = new MacrofiltersPreviewGeneratorDlg(this.macrofiltersNavigator, this.programModel, this.macrofiltersNavigator.CurrentMacrofilter, this.CurrentProgramFilePath);
            dlg.ShowDialog(this);
            dlg.Dispose();
        }

        private void macroRunnerLibGenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows a warning that exporting macrofilter interfaces is unavailable in this edition
            // and logs the same text.
            ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Not supported in {0} edition", "OpenCV"), Translator.Tr("Exporting .NET macrofilters interfaces is disabled in {0} edition.", "OpenCV") + "\n" + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Info, Translator.Tr("Exporting .NET macrofilters interfaces is disabled in {0} edition.", "OpenCV") + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."));
        }

        private void manageGenICamDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both device managers are shown with this window as their owner.
            GenicamManager.ShowGenTLManager(this);
        }

        private void manageGigEVisionDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GenicamManager.ShowGigEManager(this);
        }

        /// <summary>
        /// Shows and logs a message that the deep learning editor is unavailable in this edition;
        /// the catch block turns any exception from that into a detailed error report.
        /// </summary>
        private void runDeepLearningEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string editionName = "OpenCV";
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Not supported in {0} edition", editionName), Translator.Tr("Deep Learning is not supported in {0} edition.", editionName) + "\n" + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio and Deep Learning Add-on."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Log.Instance.WriteMessage(LogLevel.Info, Translator.Tr("Deep Learning is not supported in {0} edition.", editionName) + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio and Deep Learning Add-on."));
            }
            catch (Exception exception)
            {
                // The main message becomes the dialog header, and sections for the inner exception
                // and both stack traces are added only when present, each separated by a blank
                // line.
                string headerText = exception.Message;

                StringBuilder sb = new StringBuilder();

                sb.AppendLine("[Main exception]");
                sb.AppendLine(exception.Message);
                sb.AppendLine();
                if (exception.InnerException != null)
                {
                    sb.AppendLine("[Internal exception]");
                    sb.AppendLine(exception.InnerException.Message);
                    sb.AppendLine();
                }
                if (!string.IsNullOrEmpty(exception.StackTrace))
                {
                    sb.AppendLine("[Main exception stack trace]");
                    sb.AppendLine("--------------------");
                    sb.AppendLine(exception.StackTrace);
                    sb.AppendLine();
                }
                if (exception.InnerException != null && !string.IsNullOrEmpty(exception.InnerException.StackTrace))
                {
                    sb.AppendLine("[Internal exception stack trace]");
                    sb.AppendLine("--------------------");
                    sb.AppendLine(exception.InnerException.StackTrace);
                }

                ZENLEVIO.Forms.MessageBox.Show(null, "", Translator.Tr("Could not start Deep Learning Editor"), headerText, sb.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var resultLevel = ProgramProblemLevel.Warning;

            // Runs the program analysis at warning level; only when CheckProblemsInProgram returns
            // false is the confirmation that no problems were found shown.
            if (!CheckProblemsInProgram(resultLevel))
            {
                ZENLEVIO.Forms.MessageBox.Show(null, Translator.Tr("Program Analysis"), Translator.Tr("No problems were found"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        void PreviewsToolStrip_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            TallaRoHelp.Show("getting_started/PreviewAndDataPresenting.html#imagetools");
            // Marking the request handled stops it from being passed on after the previews help
            // topic opens.
            hlpevent.Handled = true;
        }

        void viewHelp_Click(object sender, EventArgs e)
        {
            TallaRoHelp.Show();
        }

        /// <summary>
        /// Gathers the console text, a temporarily saved copy of the project, its extra files and
        /// the settings directory, and passes them to the support messaging with this window's
        /// handle.
        /// </summary>
        internal void SendMessageToSupport()
        {
            // Proceeds when the stop request succeeded or nothing is running; it returns only when
            // the stop was not granted and execution is still active.
            if (!this.RequestProgramStop() && this.programExecutor.Active)
                return;

            // Extra files are each local user filter library path plus every external link
            // parameter path, resolved to a full path against the current directory.
            var programExtraFiles = new List<string>();
            foreach (UserFiltersLibraryInfo localLibraryInfo in this.localUserFiltersManager.LocalUserFiltersLibraries)
            {
                programExtraFiles.Add(localLibraryInfo.LibraryFullPath);
            }
            foreach (LinkParameterPort linkParameterPort in this.programModel.Externals.OfType<LinkParameterPort>())
            {
                programExtraFiles.Add(Path.GetFullPath(linkParameterPort.Path));
            }

            string projectTemporaryPath;
            string oldProgramFilePath;
            bool savedTemporarily;
            // The temporary path produced here is the project file handed to SendMessage.
            this.SaveProjectTemporarily(out projectTemporaryPath, out oldProgramFilePath, out savedTemporarily);

#pragma warning disable 618
            try
            {
                SupportMessaging.SendMessage(this.consoleWindow.GetConsoleText(), projectTemporaryPath, programExtraFiles, AVSSettings.SettingsDirectory, this.Handle);
            }
            catch (Exception ex)
            {
                // Failures while building the message are shown in an error box instead of
                // escaping to the caller.
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Cannot create message to support"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
#pragma warning restore 618
        }

        private void sendMessage_Click(object sender, EventArgs e)
        {
            string EditionName = "OpenCV";
            // Only shows a warning that messaging support is unavailable in this edition.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in " + EditionName + " edition"), Translator.Tr("Message to Support is not available in " + EditionName + " edition."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        private void downloadRemoteSupportClient_Click(object sender, EventArgs e)
        {
            string EditionName = "OpenCV";
            // Only shows a warning that the remote support client is unavailable in this edition.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in " + EditionName + " edition"), Translator.Tr("Remote Support Client is not available in " + EditionName + " edition."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
