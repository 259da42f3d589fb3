/*
 * Drives the main window's File menu and its matching toolbar: text helpers build tooltips with
 * shortcut labels, boolean properties switch groups of menu items and toolbar buttons together,
 * and click handlers open, save, export and exit. Each open or save handler first closes any
 * plugin being edited, shows a wait cursor, calls LoadProgram or a save routine, and restores the
 * cursor in a finally block. Before a program runs, CheckProblemsInProgram and ValidateProgram
 * collect issues from programModel, log them and show them in ProgramProblemsDlg, letting the user
 * jump to a problem through MarkProgramProblem. updateRecentProjectsSubMenu rebuilds the
 * recent-file entries in both the menu and the open button's drop-down from the settings list.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using TallaRo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Reflection;
using HMI;
using ZENLEVIO.Common;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ZENLEVIO.Common.ITranslatableControl, Controls.ProgramEditor.IProgramProblemVisualizer, Execution.IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Joins title, an optional " (shortcut)" part, a blank line and the body; for ("Save",
        /// "Ctrl+S", "Saves the program") the result is "Save (Ctrl+S)\n\nSaves the program", and a
        /// null or empty shortcut drops the parentheses.
        /// </summary>
        private string CombineToolTip(string title, string shortcut, string body)
        {
            return string.Format("{0}{1}\n\n{2}", title, string.IsNullOrEmpty(shortcut) ? "" : string.Format(" ({0})", shortcut), body);
        }

        private string CombineToolTip(string title, Keys shortcut, string body)
        {
            // Keys.None maps to an empty string, so a command without a shortcut gets no
            // parentheses.
            return CombineToolTip(title, shortcut == Keys.None ? string.Empty : FormatShortcut(shortcut), body);
        }

        /// <summary>
        /// Writes modifiers in the fixed order Shift, Ctrl, Alt, joined by '+', then the remaining
        /// key name from the enum; Keys.Control | Keys.S gives "Ctrl+S", Keys.Shift | Keys.Alt |
        /// Keys.F4 gives "Shift+Alt+F4", and Keys.Control alone gives "Ctrl+None".
        /// </summary>
        private string FormatShortcut(Keys keys)
        {
            var result = new StringBuilder();
            if ((keys & Keys.Shift) == Keys.Shift)
            {
                result.Append("Shift");
                // Each modifier bit is cleared once written so the final append prints only the
                // non-modifier key instead of a combined flags string.
                keys &= ~Keys.Shift;
            }
            if ((keys & Keys.Control) == Keys.Control)
            {
                result.AppendFormat("{0}Ctrl", result.Length > 0 ? "+" : "");
                keys &= ~Keys.Control;
            }
            if ((keys & Keys.Alt) == Keys.Alt)
            {
                result.AppendFormat("{0}Alt", result.Length > 0 ? "+" : "");
                keys &= ~Keys.Alt;
            }
            // The '+' is added only when at least one modifier was written, so a plain key like
            // Keys.F5 prints as "F5".
            result.AppendFormat("{0}{1}", result.Length > 0 ? "+" : "", keys);
            return result.ToString();
        }

        private bool NewEnabled
        {
            get { return newToolStripMenuItem.Enabled; }
            // The getter reads only the menu item, so the toolbar button must always be set
            // through this setter to stay in step.
            set { newToolStripButton.Enabled = newToolStripMenuItem.Enabled = value; }
        }

        private bool AddEnabled
        {
            get { return addToolStripMenuItem.Enabled; }
            set { addToolStripMenuItem.Enabled = value; }
        }

        private bool OpenEnabled
        {
            get { return openToolStripMenuItem.Enabled; }
            set
            {
                openToolStripButton.Enabled = openToolStripMenuItem.Enabled = openTutorialToolStripMenuItem.Enabled = openDeepLearningExampleToolStripMenuItem.Enabled = openExampleToolStripMenuItem.Enabled = value;
                // The recent-files submenu is enabled only when it also has entries, so passing
                // true can still leave it disabled.
                openRecentToolStripMenuItem.Enabled = value && openRecentToolStripMenuItem.DropDownItems.Count > 0;
            }
        }

        private bool SaveEnabled
        {
            get { return saveToolStripMenuItem.Enabled; }
            // Code generation, export, executor run and deploy are tied to saving because they all
            // need a loaded program.
            set { saveToolStripButton.Enabled = saveToolStripMenuItem.Enabled = saveAsToolStripMenuItem.Enabled = generateCppCodeToolStripMenuItem.Enabled = macroRunnerLibGenToolStripMenuItem.Enabled = exportToExecutorBinaryToolStripMenuItem.Enabled = runWithTallaRoExecutorMenuItem.Enabled = deployToolStripMenuItem.Enabled = value; }
        }

        private bool ProgramStatsEnabled
        {
            // The getter returns the Checked state while the setter changes Enabled, so reading
            // back does not return what was just set.
            get { return statsToolStripMenuItem.Checked; }
            set
            {
                statsToolStripMenuItem.Enabled = statsToolStripButton.Enabled = value;
                // Disabling stats also blanks the time and iterations-per-second fields so stale
                // figures are not left in the status bar.
                if (!value) executionStatusBar.SetTimeAndIps(string.Empty, string.Empty);
            }
        }

        private bool RunEnabled
        {
            get { return runToolStripMenuItem.Enabled; }
            set { runToolStripMenuItem.Enabled = runToolStripButton.Enabled = value; }
        }

        private bool StopEnabled
        {
            get { return stopToolStripMenuItem.Enabled; }
            set { stopToolStripMenuItem.Enabled = stopToolStripButton.Enabled = value; }
        }

        private bool PauseEnabled
        {
            get { return pauseToolStripMenuItem.Enabled; }
            set { pauseToolStripMenuItem.Enabled = pauseToolStripButton.Enabled = value; }
        }

        /// <summary>
        /// True whenever the results window is docked, floating or otherwise placed in any
        /// situation other than None.
        /// </summary>
        private bool IsResultsEnabled => resultsWindow.DockSituation != TD.SandDock.DockSituation.None;

        private bool PluginsExecutionMode
        {
            set { dataPreviewsPanel.ExecutionMode = value; }
        }

        private bool ExecutionMode
        {
            get { return this.executionMode; }
            set
            {
                // The flag is stored before UpdateWindowTitle runs, so the title reflects the new
                // mode.
                this.executionMode = value;
                macrofiltersNavigator.ShowExecutionAnimator = value;
                UpdateWindowTitle();
                if (value) macrofiltersNavigatorWindow.Text = Translator.Tr("Program Editor - Test");
                else macrofiltersNavigatorWindow.Text = Translator.Tr("Program Editor - Design");
            }
        }

        private bool AllowExecutionSensitiveSettingsChange
        {
            get { return allowExecutionSensitiveSettingsChange; }
            set
            {
                // Work is done only on a real change, so repeated sets with the same value leave
                // the open settings form and diagnostic buttons untouched.
                if (allowExecutionSensitiveSettingsChange != value)
                {
                    allowExecutionSensitiveSettingsChange = value;
                    var activeSettingsForm = ActiveSettingsForm;
                    // ActiveSettingsForm is non-null only while ShowSettingsForm has its modal
                    // dialog open; the dispose check plus the catch cover the form closing between
                    // the check and the assignment.
                    if (activeSettingsForm != null && !activeSettingsForm.IsDisposed)
                    {
                        try
                        {
                            activeSettingsForm.ExecutionSensitiveOptionsEnabled = value;
                        }
                        catch (ObjectDisposedException)
                        {
                            // user just closed the settings 'dialog' so... 
                            // ...let's not worry about changing anything!
                        }
                    }
                    // Diagnostic mode follows the same rule as execution-sensitive settings and
                    // can be toggled only when such changes are allowed.
                    diagnosticModeToolStripButton.Enabled = diagnosticModeToolStripMenuItem.Enabled = value;
                }
            }
        }

        private Controls.ProgramEditor.ExecutionMarkerAppearance ExecutionMarkerAppearance
        {
            get { return macrofiltersNavigator.ExecutionMarkerAppearance; }
            set
            {
                // A non-None appearance is applied only once the executor has an execution state;
                // None is always applied, so markers can be cleared at any time but not shown
                // before execution starts.
                if (programExecutor.ExecutionState != Execution.ExecutionState.Unset || value == global::WelreVio.Controls.ProgramEditor.ExecutionMarkerAppearance.None)
                    macrofiltersNavigator.ExecutionMarkerAppearance = value;
            }
        }

        private bool Readonly
        {
            get { return macrofiltersNavigator.Readonly; }
            set
            {
                macrofiltersNavigator.Readonly = projectExplorer.Readonly = value;
                // Category and checkbox columns are left out, so only action columns in the
                // results grid are disabled in read-only mode.
                foreach (var col in resultsGrid.Columns.OfType<TallaRo.Controls.IActionGridColumn>().Where(c => !(c is TallaRo.Controls.CategoryColumn) && !(c is TallaRo.Controls.GridCheckBoxColumn)))
                    col.Enabled = !value;
            }
        }

        private bool KeepPreviewsUpdated_backing;

        private bool KeepPreviewsUpdated
        {
            get
            {
                return KeepPreviewsUpdated_backing;
            }
            set
            {
                KeepPreviewsUpdated_backing = value;
                // The value is always stored, but previews are locked or resumed only in DisableVisualization
                // visualization mode. Resuming happens only when not running, and locking only
                // while running.
                if (AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.DisableVisualization)
                {
                    // Paused, NotStarted and NoProgram count as not running here; any status
                    // outside these branches leaves preview locking as it was.
                    if ((ApplicationStatus == ZENLEVIO.Common.ApplicationStatus.Paused || ApplicationStatus == ZENLEVIO.Common.ApplicationStatus.NotStarted || ApplicationStatus == ZENLEVIO.Common.ApplicationStatus.NoProgram) && value)
                    {
                        dataPreviewsPanel.PreviewsVisualizationLocked = false;
                        foreach (var docWindow in dataPreviewsPanel.DataPreviewWindows)
                            docWindow.ResumeUpdate();
                    }
                    else if (ApplicationStatus == ZENLEVIO.Common.ApplicationStatus.Running && !value)
                    {
                        dataPreviewsPanel.PreviewsVisualizationLocked = true;
                        foreach (var docWindow in dataPreviewsPanel.DataPreviewWindows)
                            docWindow.SuspendUpdate();
                    }
                }
            }
        }

        private bool AnimateExecution
        {
            get { return macrofiltersNavigator.AnimateExecution; }
            set { macrofiltersNavigator.AnimateExecution = value; }
        }

        /// <summary>
        /// Drops the "Trunk " part of the product name wherever it occurs, leaving any other name
        /// unchanged.
        /// </summary>
        public string FullProductNameText { get { return AVSSettings.FullProductName.Replace("Trunk ", ""); } }

        private SettingsForm ActiveSettingsForm { get; set; }

        private void ShowSettingsForm(string section = null)
        {
            // A null section reopens the settings form at the section last stored in the settings.
            using (var settingsForm = new SettingsForm(section ?? AVSSettings.Instance.LastSettingsSection))
            {
                settingsForm.ExecutionSensitiveOptionsEnabled = AllowExecutionSensitiveSettingsChange;
                settingsForm.HelpRequested += (sender, hevent) =>
                {
                    hevent.Handled = true;
                    TallaRoHelp.Show("getting_started/Settings.html");
                };
                settingsForm.ResetRequested += new EventHandler(settingsForm_resetRequested);
                PrepareLayoutSettings();
                // The reference is set before the modal ShowDialog and cleared after it, so
                // AllowExecutionSensitiveSettingsChange can reach the form only while it is on
                // screen.
                this.ActiveSettingsForm = settingsForm;
                settingsForm.ShowDialog();
                this.ActiveSettingsForm = null;
            }
        }

        /// <summary>
        /// Returns false when no problems are found; otherwise shows the problems and returns true
        /// unless the dialog ends with DialogResult.Yes, so true means the caller should not
        /// proceed.
        /// </summary>
        private bool CheckProblemsInProgram(Program.ProgramProblemLevel minimumLevel)
        {
            // Problem levels are compared by their integer value against this message type, so any
            // level numerically above Warning rules out continuing.
            const ProgramProblemsDlg.MessageType kMaxAllowedMessageTypeToContinueWithInvalidProgram = ProgramProblemsDlg.MessageType.Warning;
            // SkipIgnored keeps problems the user has marked as ignored out of the list.
            var problemFiltrationOptions = new Program.ProblemFiltrationOptions(true, false) { SkipIgnored = true };
            var probs = programModel.GetIssues(problemFiltrationOptions).ToList();
            var headerText = null as string;
            var informationText = null as string;
            var imageType = ProgramProblemsDlg.MessageType.Warning;
            if (probs.Count > 0)
            {
                // The mild branch is taken only when every problem is Info level and is either not
                // a plugin-input-not-connected error or is such an error on a located plugin
                // invocation; a single other problem switches to the error header, error image and
                // error-level log entry.
                if (probs.All(p => p.Level == Program.ProgramProblemLevel.Info &&
                    (p.ErrorCode != Program.ProblemErrorCodes.PluginInputNotConnected_Error
                    || ((Program.PortProblem)p).Port.ParentMacro is Program.MacrofilterInvocation
                    && FilterUtil.IsLocatedPlugin((Program.MacrofilterInvocation)((Program.PortProblem)p).Port.ParentMacro)
                    )))
                {
                    headerText = probs.Count > 1 ? Translator.Tr("Program contains following issues:") : Translator.Tr("Program contains a following issue:");
                    informationText = Translator.Tr("This Program Has Issues");
                    Log.Instance.WriteMessage(LogLevel.Warning, MessageHelper.GetInvalidItemsMessage(probs, headerText, false), null);
                }
                else
                {
                    headerText = probs.Count > 1 ? Translator.Tr("Program contains invalid elements and cannot be executed:") : Translator.Tr("Program contains an invalid element and cannot be executed:");
                    informationText = Translator.Tr("This Program Has Issues");
                    imageType = ProgramProblemsDlg.MessageType.Error;
                    Log.Instance.WriteMessage(LogLevel.Error, MessageHelper.GetInvalidItemsMessage(probs, headerText, false), null);
                }
            }
            // Array synchronization problems are appended after the general issues, and their
            // texts are used only when the branch above set none, so general issue wording wins in
            // the dialog.
            var arraySynchronizationProblems = ProgramMetadataAnalysis.GetArraySyncProblems(this.programModel, true);
            if (arraySynchronizationProblems != null && arraySynchronizationProblems.Count > 0)
            {
                probs.AddRange(arraySynchronizationProblems);
                if (headerText == null)
                    headerText = Translator.Tr("Array elements on the following inputs do not correspond to each other, while corresponding elements are required") + ":";
                if (informationText == null)
                    informationText = Translator.Tr("Array Synchronization Problems");
            }
            // With neither general nor synchronization problems there is nothing to show and
            // execution may go ahead.
            if (!probs.Any()) return false;
            using (var dlg = new ProgramProblemsDlg())
            {
                // The short title goes to HeaderText and the longer explanatory sentence to
                // InformationText.
                dlg.HeaderText = informationText;
                dlg.InformationText = headerText;
                dlg.ButtonsVisible = ProgramProblemsDlg.Buttons.Close;
                dlg.SetProblems(probs);
                dlg.ImageType = imageType;
                // Picking a problem in the dialog selects the matching element through
                // MarkProgramProblem.
                dlg.ProgramProblemSelected += (sender, evt) => MarkProgramProblem(evt.Problem);
                // Continue Anyway is offered only if every problem is at or below minimumLevel and
                // at or below Warning; with minimumLevel Warning, one Error problem leaves just
                // Close.
                if (probs.Any(p => p.Level > minimumLevel || (int)p.Level > (int)kMaxAllowedMessageTypeToContinueWithInvalidProgram))
                {
                    dlg.ButtonsVisible = ProgramProblemsDlg.Buttons.Close;
                }
                else
                {
                    dlg.ButtonsVisible = ProgramProblemsDlg.Buttons.Close | ProgramProblemsDlg.Buttons.ContinueAnyway;
                }
                // Any result other than Yes, including closing the dialog, is treated as a request
                // to stop.
                return dlg.ShowDialog(this) != DialogResult.Yes;
            }
        }

        private void new_Click(object sender, EventArgs e)
        {
            CloseEditingPlugin();
            NewProgram();
        }

        private void open_Click(object sender, EventArgs e)
        {
            try
            {
                CloseEditingPlugin();
                SetWaitCursor();
                var defaultPath = AVSSettings.Instance.RecentDirectories.Program;
                try
                {
                    // Walks up from the last used program folder to its nearest existing ancestor;
                    // if C:\a\b\c was deleted but C:\a\b exists, the dialog starts in C:\a\b.
                    while (!System.IO.Directory.Exists(defaultPath))
                        defaultPath = System.IO.Directory.GetParent(defaultPath).FullName;
                }
                catch
                {
                    // A null path or a walk past the root throws; the error is logged and the last
                    // path tried is still passed on to LoadProgram.
                    Log.Instance.WriteMessage(LogLevel.Warning, string.Format("Error during accessing path {0}", defaultPath), null);
                }
                LoadProgram(defaultPath, true);
            }
            finally
            {
                // The cursor is restored in finally so a failed load does not leave the wait
                // cursor showing.
                SetDefaultCursor(true);
            }
        }

        private void openExample_Click(object sender, EventArgs e)
        {
            try
            {
                CloseEditingPlugin();
                SetWaitCursor();
                LoadProgram(AVSSettings.ExamplesDirectory, false);
            }
            finally
            {
                SetDefaultCursor(true);
            }
        }

        private void openDeepLearningExample_Click(object sender, EventArgs e)
        {
            try
            {
                CloseEditingPlugin();
                SetWaitCursor();
                LoadProgram(TallaRo.DeepLearningLocator.GetDeepLearningStudioExamplesPath(), false);
            }
            finally
            {
                SetDefaultCursor(true);
            }
        }

        private void openTutorial_Click(object sender, EventArgs e)
        {
            try
            {
                CloseEditingPlugin();
                SetWaitCursor();
                LoadProgram(AVSSettings.TutorialsDirectory, false);
            }
            finally
            {
                SetDefaultCursor(true);
            }
        }

        private void save_Click(object sender, EventArgs e)
        {
            try
            {
                CloseEditingPlugin();
                // Save sets the dialog title here; Save As leaves the title to SaveProgramAs.
                saveFileDialog.Title = Translator.Tr("Save");
                SetWaitCursor();
                SaveProgram();
            }
            finally
            {
                SetDefaultCursor(true);
            }
        }

        private void saveAs_Click(object sender, EventArgs e)
        {
            try
            {
                CloseEditingPlugin();
                SetWaitCursor();
                SaveProgramAs();
            }
            finally
            {
                SetDefaultCursor(true);
            }
        }

        private void exportToExecutorBinary_Click(object sender, EventArgs e)
        {
            const string editor = "OpenCV";
            // The edition name is fixed, so this item only shows a not-supported notice and logs
            // the same text as a warning.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in {0} edition", editor), string.Format(Translator.Tr("Exporting program to Executor Binary (.avexe) is not supported in {0} edition."), editor) + "\n" +
                     Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, string.Format(Translator.Tr("Exporting program to Executor Binary (.avexe) is not supported in {0} edition."), editor)
                + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), null);
        }

        public void MarkProgramProblem(Program.IProgramProblem problem)
        {
            // A described problem with a selection object is first selected as from the console;
            // routing below still runs.
            if (problem is Program.Problems.DescribedProgramProblem && ((Program.Problems.DescribedProgramProblem)problem).SelectionObject != null)
                SelectObjectFromConsole(((Program.Problems.DescribedProgramProblem)problem).SelectionObject);
            // Port problems on global parameters are shown in the project explorer, and every
            // other problem goes to the program editor.
            if (problem is Program.PortProblem portProblem && ((Program.PortProblem)problem).Port is Program.GlobalParameterBase)
                projectExplorer.MarkProgramProblem(problem);
            else
                macrofiltersNavigator.MarkProgramProblem(problem);
        }

        Program.MacrofilterVariant Controls.ProgramEditor.IProgramProblemVisualizer.CurrentVariant
        {
            // The explicit interface member forwards the current variant to the program editor's
            // own implementation.
            get { return ((Controls.ProgramEditor.IProgramProblemVisualizer)this.macrofiltersNavigator).CurrentVariant; }
            set { ((Controls.ProgramEditor.IProgramProblemVisualizer)this.macrofiltersNavigator).CurrentVariant = value; }
        }

        /// <summary>
        /// Returns true when there are no issues; otherwise logs them as an error, shows the dialog
        /// and returns false unless allowIgnore accepts the list and the user continues.
        /// </summary>
        private bool ValidateProgram(string invalidProgramMessage, bool ignoreNotUsedMacrofiltersWhenValidatingProgram, bool includeArraySync = false, Func<System.Collections.Generic.IEnumerable<WelreVio.Program.IProgramProblem>, bool> allowIgnore = null)
        {
            var problemList = this.programModel.GetIssuesBeforeProgramExecution(ignoreNotUsedMacrofiltersWhenValidatingProgram).ToList();
            // Array synchronization checks are added only on request, so callers that skip them
            // validate only pre-execution issues.
            if (includeArraySync) problemList.AddRange(ProgramMetadataAnalysis.GetArraySyncProblems(this.programModel, true));

            if (problemList.Count > 0)
            {
                ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, MessageHelper.GetInvalidItemsMessage(problemList, invalidProgramMessage, false), null);
                using (var programProblemsDialog = new ProgramProblemsDlg())
                {
                    programProblemsDialog.HeaderText = Translator.Tr("Invalid Elements in Program");
                    programProblemsDialog.InformationText = invalidProgramMessage;
                    programProblemsDialog.ButtonsVisible = ProgramProblemsDlg.Buttons.OK;
                    // The highest level decides the icon: Error only when some problem is at Error
                    // level, Warning otherwise.
                    if (problemList.Select(p => p.Level).OrderByDescending(level => level).Select(level => level).First() == ProgramProblemLevel.Error)
                    {
                        programProblemsDialog.ImageType = ProgramProblemsDlg.MessageType.Error;
                    }
                    else
                        programProblemsDialog.ImageType = ProgramProblemsDlg.MessageType.Warning;
                    programProblemsDialog.SetProblems(problemList);
                    programProblemsDialog.ProgramProblemSelected += (sender, args) => MarkProgramProblem(args.Problem);

                    // With allowIgnore approving, the dialog shows Cancel and Continue Anyway, and
                    // OK, Yes or Ignore all count as going ahead.
                    if (allowIgnore != null && allowIgnore(problemList))
                    {
                        programProblemsDialog.ButtonsVisible = ProgramProblemsDlg.Buttons.Cancel | ProgramProblemsDlg.Buttons.ContinueAnyway;
                        var dlgResult = programProblemsDialog.ShowDialog(this);
                        return dlgResult == DialogResult.OK ||
                            dlgResult == DialogResult.Yes ||
                            dlgResult == DialogResult.Ignore;
                    }

                    // Without an ignore option the dialog only informs, and validation fails
                    // whatever button is pressed.
                    programProblemsDialog.ShowDialog(this);
                    return false;
                }
            }
            return true;
        }

        private void generateCppCodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            const string editor = "OpenCV";
            // Like the other unsupported features, C++ generation shows a notice and writes the
            // same message to the log.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in {0} edition", editor), Translator.Tr("C++ Code generation is not supported in {0} edition.", editor) + "\n" +
                     Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("C++ Code generation is not supported in {0} edition.", editor)
                + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), null);
        }

        private static Version CurrentVersion
        {
            get
            {
                // The version comes from the assembly holding this window, not from the program
                // being edited.
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        private static string GetExecutorPath()
        {
            var avsRuntimePathString = Environment.GetEnvironmentVariable("AVS_RUNTIME_PATH5_1", EnvironmentVariableTarget.Machine);
            if (string.IsNullOrEmpty(avsRuntimePathString)) throw new Exception(Translator.Tr("TallaRo Executor is not installed."));
            Version executorVersion = null;
            Version clientVersion = new Version(Application.ProductVersion);

            string executorPath;

            var avsRuntimePathArray = avsRuntimePathString.Split(new char[] { ';' });
            foreach (var avsRuntimePath in avsRuntimePathArray)
            {
                executorPath = Path.Combine(avsRuntimePath, "TallaRoExecutor.exe");
                if (File.Exists(executorPath))
                {
                    // Assembly.LoadFrom loads each candidate into this process to read its
                    // informational version; without that attribute the plain assembly version is
                    // used.
                    var attribut = Assembly.LoadFrom(executorPath).GetCustomAttribute(typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;
                    if (attribut != null)
                    {
                        // The informational version string must parse as System.Version, otherwise
                        // the constructor throws.
                        executorVersion = new Version(attribut.InformationalVersion);
                    }
                    else
                    {
                        executorVersion = AssemblyName.GetAssemblyName(executorPath).Version;
                    }

                    if (executorVersion.Major == clientVersion.Major && executorVersion.Minor == clientVersion.Minor && executorVersion.Build == clientVersion.Build)
                    {
                        return executorPath;
                    }
                }
            }
            // executorVersion holds the last executor found, so a mismatch reports that one; when
            // no candidate file exists the not-installed message is thrown instead.
            if (executorVersion != null) throw new Exception(Translator.Tr("TallaRo Executor version {0} is different from version of WelreVio {1}.", executorVersion, clientVersion));
            throw new Exception(Translator.Tr("TallaRo Executor is not installed."));
        }

        private void runWithTallaRoExecutorMenuItem_Click(object sender, EventArgs e)
        {
            // Running with the executor shows the deploy notice and logs it, without calling
            // GetExecutorPath.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in {0} edition", "OpenCV"), Translator.Tr("Code deploy is not supported in {0} edition.", "OpenCV") + "\n" +
                     Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("Code deploy is not supported in {0} edition.", "OpenCV") + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio"), null);
        }

        private void deployMenuItem_Click(object sender, EventArgs e)
        {
            // Deploy shares this notice and log text with the executor run item.
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Not supported in {0} edition", "OpenCV"), Translator.Tr("Code deploy is not supported in {0} edition.", "OpenCV") + "\n" +
                     Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("Code deploy is not supported in {0} edition.", "OpenCV") + " " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio"), null);
        }

        private void updateRecentProjectsSubMenu()
        {
            // The submenu and the tagged toolbar entries are cleared first so rebuilding never
            // duplicates recent files.
            openRecentToolStripMenuItem.DropDownItems.Clear();
            // ToList copies the matches before removal so the drop-down collection is not changed
            // while being enumerated.
            foreach (var item in openToolStripButton.DropDownItems.OfType<ToolStripItem>().Where(item => Equals(item.Tag, "recents")).ToList()) openToolStripButton.DropDownItems.Remove(item);
            // Items are created per owner because a ToolStripItem can belong to only one menu; ids
            // 1 to 9 get Alt+1 to Alt+9 via Keys.D0 + id, so id 3 yields Alt+D3 and the tenth file
            // gets no shortcut.
            ToolStripMenuItem CreateLoadItem(RecentFile doc, int id)
            {
                return new ToolStripMenuItem(Path.GetFileName(doc.Path), null, (sender, arbs) =>
                {
                    // The click does nothing while opening is disabled, and loading waits until
                    // RequestProgramStop agrees to stop any running program.
                    if (openRecentToolStripMenuItem.Enabled)
                    {
                        if (!RequestProgramStop()) return;
                        LoadRecentlySaved(doc.Path);
                    }
                }, id < 10 ? Keys.Alt | (Keys.D0 + id) : Keys.None)
                {
                    ToolTipText = doc.Path,
                    Tag = "recents"
                };
            }
            if (AVSSettings.Instance.HasRecentFiles)
            {
                var id = 1;
                foreach (var doc in AVSSettings.Instance.RecentFiles)
                {
                    openRecentToolStripMenuItem.DropDownItems.Add(CreateLoadItem(doc, id));
                    // A tagged separator goes in before the first toolbar entry, so the earlier
                    // clear removes it too.
                    if (id == 1) openToolStripButton.DropDownItems.Add(new ToolStripSeparator() { Tag = "recents" });
                    openToolStripButton.DropDownItems.Add(CreateLoadItem(doc, id));
                    ++id;
                }
            }
            // Mirrors the OpenEnabled setter: the submenu is usable only when opening is allowed
            // and recent files exist.
            openRecentToolStripMenuItem.Enabled = OpenEnabled && AVSSettings.Instance.RecentFiles.Count > 0;
        }

        /// <summary>
        /// Closing goes through the form's normal close path rather than ending the process
        /// directly.
        /// </summary>
        private void exit_Click(object sender, EventArgs e) => Close();
        private void UpdateUndoRedoEnabledState(bool enabled)
        {
            // Undo and redo are off when disabled by the caller, during execution, without a
            // program, or without an undo engine.
            if (!enabled || programExecutor.Active || programModel == null || programModel.ChangeService.UndoEngine==null)
            {
                undoToolStripMenuItem.Enabled = undoToolStripButton.Enabled = false;
                redoToolStripMenuItem.Enabled = redoToolStripButton.Enabled = false;
                return;
            }
            // Otherwise each pair follows whether the undo engine has actions to undo or redo.
            undoToolStripMenuItem.Enabled = undoToolStripButton.Enabled = programModel.ChangeService.UndoEngine.HasUndoActions;
            redoToolStripMenuItem.Enabled = redoToolStripButton.Enabled = programModel.ChangeService.UndoEngine.HasRedoActions;
        }
    }
}
