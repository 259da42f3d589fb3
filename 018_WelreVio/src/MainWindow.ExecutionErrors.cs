/*
 * Responds to the executor's pause, end and error events in the main window. When execution stops,
 * it syncs execution results, resumes the views that were frozen while running, and moves the
 * editor selection or error marker to the relevant program location. An error report goes from
 * programExecutor_OnErrorOccured through GetErrorMessageParts, which picks an intro and header
 * from keywords in the error text, into ShowDetailedMessage. The dialog's button result is written
 * back onto the event args to tell the executor whether to abort or continue. The file also builds
 * the hint box HTML and fills the properties control for the selected element, one property per
 * visible filter input. Both the pause and the end handler call programModel.SyncExecutionResults
 * before touching any view, and clear cached execution results before redrawing editors.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TallaRo;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ZENLEVIO.Common.ITranslatableControl,
        Controls.ProgramEditor.IProgramProblemVisualizer, Execution.IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        #region Events and event handlers

        /// <summary>
        /// Runs after the executor pauses. The order matters: model results are synced first so
        /// that previews, the navigator and port observers read the latest data when they are
        /// resumed and refreshed below. Selection and scrolling are then decided from the running
        /// mode and from the pause reason carried by e.
        /// </summary>
        private void programExecutor_ProgramPaused(object sender, WelreVio.Execution.ExecutorPausedEventArgs e)
        {
            // Sync results must be done first.
            programModel.SyncExecutionResults();

            // Resume updates of current views.
            consoleWindow.Console.ResumeUpdate();
            // Refreshes the per-worker state shown in the project explorer tree from the executor.
            projectExplorer.projectExplorerTree.UpdateWorkersState(programExecutor);
            // Unlocks preview visualization. The previews are then resumed one by one and redrawn
            // together by UpdateAllViews.
            dataPreviewsPanel.PreviewsVisualizationLocked = false;

            foreach (var preview in dataPreviewsPanel.DataPreviewWindows)
            {
                preview.ResumeUpdate();
            }

            dataPreviewsPanel.UpdateAllViews();

            macrofiltersNavigator.InvalidateExecutionResults();                                              // clear cached execution results, because they may have been changed during the last execution
            // Redraws the execution marker at the new pause point, after the cached results were
            // cleared.
            macrofiltersNavigator.UpdateExecutionMarker();

            // Each active port observer drops its cached array size before Update, since arrays
            // may have changed length during execution. The end handler only resets the cache
            // without updating.
            foreach (var observer in ActivePortObservers)
            {
                observer.ResetArraySizeCache();
                observer.Update();
            }

            // In the continuous and iteration modes the results grid is reset. Single-step modes
            // skip this and keep the rows.
            if (programExecutor.RunningMode == Execution.RunningMode.Run ||
                programExecutor.RunningMode == Execution.RunningMode.IterateMacro ||
                programExecutor.RunningMode == Execution.RunningMode.IterateProgram ||
                programExecutor.RunningMode == Execution.RunningMode.IterateBack)
            {
                resultsGrid.ResetRows();
            }

            ApplicationStatus = ZENLEVIO.Common.ApplicationStatus.Paused;

            // Navigation happens only for the stepping modes, PauseAlways, a warning or a
            // breakpoint. A plain pause in Run mode with none of these leaves the editor where it
            // is.
            if (programExecutor.RunningMode == Execution.RunningMode.StepInto ||
                programExecutor.RunningMode == Execution.RunningMode.StepOut ||
                programExecutor.RunningMode == Execution.RunningMode.StepOver ||
                programExecutor.RunningMode == Execution.RunningMode.PauseAlways ||
                e.WarningOccured ||
                e.BreakPoint != null)
            {
                // Always set position in single-step mode.
                var location = e.Location.ToModelLocation(programModel);

                // An empty location, or one inside a non-browsable macrofilter, is not shown, so
                // the editor stays on its current container.
                if (!location.IsEmpty && location.Macrofilter.IsBrowsable)
                {
                    // Opens the macrofilter variant and instance holding the pause location in the
                    // editor before anything is selected in it.
                    macrofiltersNavigator.SelectedContainer = new Controls.ProgramEditor.FilterContainer(location.MacrofilterVariant, location.MacrofilterInstance);

                    // Three cases are checked in order: a warning wins over a breakpoint, and a
                    // breakpoint without explicit actions falls to the plain scroll-to-execution
                    // case.
                    if (e.WarningOccured)                                                                      // pause due to a warning
                    {
                        // Select the element that signaled the warning.
                        selectionService.Clear();
                        // Clearing first makes the warning element the only selection.
                        selectionService.Select(location.GetElementHost());
                        macrofiltersNavigator.CurrentEditor.ScrollToSelection(true);                           // scroll once selection is set
                    }
                    else if (e.BreakPoint != null && e.BreakPoint.HasExplicitActions)                          // pause due to a breakpoint with alternate behaviors
                    {
                        // Select executed filter.
                        var filter = Program.ExecutorMapping.GetModelElementHostFromIndex(location.ExecutorInstanceIndex + 1, location.MacrofilterVariant, location.MacrofilterInstance);
                        // filter is looked up at ExecutorInstanceIndex + 1, one past the
                        // location's index; for example, an index of 4 selects the element at
                        // index 5.
                        selectionService.Clear();
                        selectionService.Select(filter);                                                       // mark last executed filter as selected
                        macrofiltersNavigator.CurrentEditor.ScrollToSelection(true);                           // scroll once selection is set
                    }
                    else                                                                                       // normal, simple pause in single-step mode
                    {
                        // Scroll to execution.
                        macrofiltersNavigator.CurrentEditor.ScrollToExecution();
                    }
                }
            }

            // Redraws every open program editor, not just the current one, so all of them show the
            // state of this pause.
            macrofiltersNavigator.InvalidateAllProgramEditors();

            // Called after ApplicationStatus has become Paused.
            UpdateStartupMacrofilterCombo();

            // The warning dialog appears only when the BreakAfterWarning option is on and no
            // cancellation is pending. Its text is the last warning logged since programStartTime
            // on the warning's thread, and an empty result shows no dialog.
            if (e.WarningOccured && AVSSettings.Instance.Options.BreakAfterWarning && !programExecutor.CancelationPending)
            {
                var message = ZENLEVIO.Common.Log.Instance.GetLastWarning(programStartTime, e.WarningThreadId);
                if (!String.IsNullOrEmpty(message))
                {
                    ShowDetailedMessage(ZENLEVIO.Common.Translator.Tr("Program execution has been interrupted"), ZENLEVIO.Common.Translator.Tr("A filter signaled a warning that requires your attention before execution can be resumed:"), message, MessageBoxIcon.Warning);
                }
            }

            if (e.BreakPoint != null)
            {
                // The breakpoint's own post-pause step runs last, after the views and any warning
                // dialog above have been handled.
                e.BreakPoint.AfterPausedAction();
            }
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-invokes itself through Invoke,
        /// which blocks until the UI thread has run it, and then returns so the navigator marker is
        /// cleared exactly once.
        /// </summary>
        private void ClearExecutionErrorMarker()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ClearExecutionErrorMarker));
                return;
            }
            macrofiltersNavigator.ClearExecutionErrorMarker();
        }

        /// <summary>
        /// Maps the executor location onto the program model and marks the failing filter instance
        /// within its macrofilter instance. If the location has no filter instance, nothing is
        /// marked.
        /// </summary>
        private void NavigateToException(Execution.ExecutorProcessException exception)
        {
            Execution.ExecutionModelLocation modelLocation = exception.Location.ToModelLocation(programModel);
            Program.FilterInstance filterInstance;
            if ((filterInstance = modelLocation.GetFilterInstance()) != null)
            {
                macrofiltersNavigator.MarkInstanceWithExecutionErrorMarker(filterInstance, modelLocation.MacrofilterInstance);
            }
        }

        /// <summary>
        /// Builds the dialog intro and header from the break type and from keywords in
        /// errorDetails. The intro always starts with the break-type phrase. Keyword checks are
        /// case-insensitive and tried in order, so text containing both "fatal error" and "io
        /// error" gets the Fatal Error pair. Null or empty details, or text with no keyword, keep
        /// the generic Execution Error pair.
        /// </summary>
        private void GetErrorMessageParts(string errorDetails, ProgramBreakType breakType, out string intro, out string header)
        {
            string introStart;
            switch (breakType)
            {
                case ProgramBreakType.Interrupted:
                    introStart = ZENLEVIO.Common.Translator.Tr("Program execution interrupted ");
                    break;
                case ProgramBreakType.Stopped:
                    introStart = ZENLEVIO.Common.Translator.Tr("Program execution stopped ");
                    break;
                case ProgramBreakType.Uninitialized:
                // Uninitialized and any unlisted break type share the initialization wording.
                default:
                    introStart = ZENLEVIO.Common.Translator.Tr("Program could not be initialized ");
                    break;
            }

            // The start phrases end in a space so the cause can be appended. In the untranslated
            // text, Stopped with details "Domain error in filter" gives "Program execution stopped
            // due to violated precondition of a filter." with the header Domain Error.
            intro = introStart + ZENLEVIO.Common.Translator.Tr("due to inconsistent execution state.");
            header = ZENLEVIO.Common.Translator.Tr("Execution Error");
            if(!string.IsNullOrEmpty(errorDetails))
            {
                if(errorDetails.Contains("domain error", StringComparison.OrdinalIgnoreCase))
                {
                    intro = introStart + ZENLEVIO.Common.Translator.Tr("due to violated precondition of a filter.");
                    header = ZENLEVIO.Common.Translator.Tr("Domain Error");
                }
                else if(errorDetails.Contains("fatal error", StringComparison.OrdinalIgnoreCase))
                {
                    intro = introStart + ZENLEVIO.Common.Translator.Tr("due to an unexpected condition.");
                    header = ZENLEVIO.Common.Translator.Tr("Fatal Error");
                }
                else if (errorDetails.Contains("io error", StringComparison.OrdinalIgnoreCase))
                {
                    intro = introStart + ZENLEVIO.Common.Translator.Tr("due to a problem with an input/output device.");
                    header = ZENLEVIO.Common.Translator.Tr("IO Error");
                }
                else if (errorDetails.Contains("system error", StringComparison.OrdinalIgnoreCase))
                {
                    intro = introStart + ZENLEVIO.Common.Translator.Tr("due to a problem with the operating system or one of its services.");
                    header = ZENLEVIO.Common.Translator.Tr("System Error");
                }
                else if (errorDetails.Contains("license error", StringComparison.OrdinalIgnoreCase))
                {
                    intro = introStart + ZENLEVIO.Common.Translator.Tr("due to license restrictions.");
                    header = ZENLEVIO.Common.Translator.Tr("License Error");
                }
            }
        }

        /// <summary>
        /// Handles an error reported by the executor. It works out where the error happened, builds
        /// the dialog text, shows it, and stores the user's choice in e.ExecuteAfterError for the
        /// executor to act on. Pending delayed rerun changes are discarded first.
        /// </summary>
        void programExecutor_OnErrorOccured(object sender, WelreVio.Execution.ProgramExceptionOccuredEventArgs e)
        {
            delayedRerunChanges.Clear();

            // With no exception object, only a bare failure dialog is shown and ExecuteAfterError
            // is left unset.
            if (e.Exception == null)
            {
                ZENLEVIO.Forms.MessageBox.Show(this, "", ZENLEVIO.Common.Translator.Tr("Program execution failed"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only ExecutorProcessException carries a program location. Any other exception type
            // takes the else branch below and reports its own Message.
            Execution.ExecutorProcessException executionException = e.Exception as Execution.ExecutorProcessException;

            Program.FilterInstance faultyRepoFilter = null;
            Program.MacrofilterVariant faultyMacroFilterVariant = null;

            ZENLEVIO.Common.ConsoleSelectionObject selection = null;
            bool handleAsMacro = false;

            string intro, errorMessage, header;

            if (executionException != null)
            {
                Execution.ExecutionModelLocation faultyModelLocation = executionException.Location.ToModelLocation(this.programModel);
                faultyRepoFilter = faultyModelLocation.GetFilterInstance();
                faultyMacroFilterVariant = faultyModelLocation.MacrofilterVariant;
                if (faultyRepoFilter != null)
                {
                    // Built from the failing filter with the Error selection type and passed to
                    // GetLastError below.
                    selection = new ZENLEVIO.Common.ConsoleSelectionObject(faultyRepoFilter, ZENLEVIO.Common.SelectionType.Error, true);

                    // Errors inside non-browsable macrofilters are reported without navigating to the filter.
                    if (!faultyRepoFilter.ParentMacro.IsBrowsable)
                    {
                        // Clearing both means the dialog offers no help link for the filter and
                        // editor navigation is skipped. handleAsMacro still routes the error
                        // through the logged-message branch.
                        faultyRepoFilter = null;
                        faultyMacroFilterVariant = null;
                        handleAsMacro = true;
                    }
                }
            }

            // IsEnded gives Stopped, otherwise Interrupted; Uninitialized is never chosen here.
            var breakType = e.IsEnded ? ProgramBreakType.Stopped : ProgramBreakType.Interrupted;

            // For filter-level errors the message is read from the log for this thread since
            // programStartTime.
            if (executionException != null && (faultyRepoFilter != null || handleAsMacro))
            {
                // While LicenseErrorVisible is true the handler returns without a dialog, leaving
                // ExecuteAfterError unset.
                if (LicenseErrorVisible)
                {
                    return;
                }

                errorMessage = ZENLEVIO.Common.Log.Instance.GetLastError(programStartTime, e.ThreadId, selection);
                consoleWindow.Console.Invalidate(true);
                GetErrorMessageParts(errorMessage, breakType, out intro, out header);
                // Navigation happens only for browsable macrofilters; handleAsMacro cases were
                // cleared above.
                if (!handleAsMacro)
                {
                    NavigateToException(executionException);
                }
            }
            else
            {
                // The location has a macrofilter variant but no filter to report on. The message
                // is either the rethrowing error-handler notice or the last logged error.
                if (executionException != null && faultyMacroFilterVariant != null)
                {
                    // IsErrorHandlerRethrowing is decided from the variant's Label, and the
                    // message names the parent macrofilter.
                    if (Program.MacrofilterVariant.IsErrorHandlerRethrowing(faultyMacroFilterVariant.Label))
                    {
                        errorMessage = ZENLEVIO.Common.Translator.Tr("Error occurred in macrofilter {0} and execution was ended in ANY_ERROR error handler.", faultyMacroFilterVariant.ParentMacro.Name);
                    }
                    else
                    {
                        errorMessage = ZENLEVIO.Common.Log.Instance.GetLastError(programStartTime, e.ThreadId, selection);
                        consoleWindow.Console.Invalidate(true);
                    }
                }
                else
                {
                    // Non-process exceptions, or ones whose location has no macrofilter variant,
                    // fall back to the exception's own Message.
                    errorMessage = e.Exception.Message;
                }
                // Intro and header are derived from whichever message was chosen above.
                GetErrorMessageParts(errorMessage, breakType, out intro, out header);
            }

            // Continue and Close buttons are offered only while the program has not ended. Abort
            // maps to Abort; Retry, shown as Continue, maps to Continue; any other result,
            // including Close, maps to Default.
            switch (ShowDetailedMessage(header, intro, errorMessage, MessageBoxIcon.Error, !e.IsEnded, faultyRepoFilter))
            {
                case DialogResult.Abort:
                    e.ExecuteAfterError = Execution.ExecutionErrorMessageBoxResult.Abort;
                    break;
                case DialogResult.Retry:
                    e.ExecuteAfterError = Execution.ExecutionErrorMessageBoxResult.Continue;
                    // The marker is cleared only on Continue, so an aborted or closed run keeps
                    // the failing filter marked.
                    ClearExecutionErrorMarker();
                    break;
                default:
                    e.ExecuteAfterError = Execution.ExecutionErrorMessageBoxResult.Default;
                    break;
            }
        }

        /// <summary>
        /// Shows the error or warning dialog with help links chosen from substrings of details, and
        /// returns the button pressed. These checks are case-sensitive, unlike those in
        /// GetErrorMessageParts. "Domain Error" or "Runtime Error" in details replaces the header
        /// passed in. The method can be called off the UI thread.
        /// </summary>
        private DialogResult ShowDetailedMessage(string header, string intro, string details, MessageBoxIcon icon, bool addContinueIgnoreButtons = false, Program.FilterInstance filterInstance = null)
        {
            var links = new List<ZENLEVIO.Forms.MessageBox.Link>();

            // A help link for the filter's type is offered only when a filter instance is given.
            if (filterInstance != null)
            {
                links.Add(new ZENLEVIO.Forms.MessageBox.Link
                {
                    Text = string.Format(ZENLEVIO.Common.Translator.Tr("Display Help for {0}"), filterInstance.Name),
                    Handler = (o, args) => Source.Tools.HelpTools.OpenHelpForRepoItem(filterInstance.FilterType)
                });
            }

            // Domain Error takes priority over Runtime Error when both appear.
            if (details.Contains("Domain Error"))
            {
                links.Add(new ZENLEVIO.Forms.MessageBox.Link
                {
                    Text = ZENLEVIO.Common.Translator.Tr("How to Deal with Domain Errors"),
                    Handler = (o, args) => TallaRoHelp.Show("programming_tips/DomainErrors.html")
                });
                header = ZENLEVIO.Common.Translator.Tr("Domain Error");
            }
            else if (details.Contains("Runtime Error"))
            {
                header = ZENLEVIO.Common.Translator.Tr("Runtime Error");
            }

            // Adds a link to the variant macrofilter help when details mention an invalid label
            // for a variant fork.
            if (details.Contains("not valid label for variant fork"))
            {
                links.Add(new ZENLEVIO.Forms.MessageBox.Link
                {
                    Text = ZENLEVIO.Common.Translator.Tr("Variant Macrofilters"),
                    Handler = (o, args) => TallaRoHelp.Show("programming_model/Macrofilters.html#VariantSteps")
                });
            }

            // Any occurrence of HMI in details adds two HMI help links.
            if (details.Contains("HMI"))
            {
                links.Add(new ZENLEVIO.Forms.MessageBox.Link
                {
                    Text = ZENLEVIO.Common.Translator.Tr("Designing HMI"),
                    Handler = (o, args) => TallaRoHelp.Show("hmi/HmiDesigner.html")
                });
                links.Add(new ZENLEVIO.Forms.MessageBox.Link
                {
                    Text = ZENLEVIO.Common.Translator.Tr("Handling HMI Events"),
                    Handler = (o, args) => TallaRoHelp.Show("programming_tips/HandlingHmiEvents.html")
                });
            }

            // The support link is added in every case and always comes last.
            links.Add(new ZENLEVIO.Forms.MessageBox.Link
            {
                Text = ZENLEVIO.Common.Translator.Tr("Message to Support..."),
                Handler = (o, args) => sendMessage_Click(this, EventArgs.Empty)
            });

            ZENLEVIO.Forms.MessageBoxParameters parameters = new ZENLEVIO.Forms.MessageBoxParameters
            {
                Owner = this,
                Header = header,
                Message = intro,
                InlineDetails = details,
                Icon = icon,
                Links = links
            };

            // The standard AbortRetryIgnore set is relabelled: Retry reads Continue and Ignore
            // reads Close. Cancelling the dialog yields Ignore, which the error handler maps to
            // Default.
            if (addContinueIgnoreButtons)
            {
                parameters.Buttons = MessageBoxButtons.AbortRetryIgnore;
                parameters.CustomRetryText = ZENLEVIO.Common.Translator.TrContext("&Continue", "in message box with Abort Continue Close buttons");
                parameters.CustomIgnoreText = ZENLEVIO.Common.Translator.TrContext("C&lose", "in message box with Abort Continue Close buttons");
                parameters.CancellingButton = DialogResult.Ignore;
            }

            DialogResult result = DialogResult.None;
            // Off the UI thread the dialog is shown through uiContext.Send. The lambda writes the
            // captured result, which stays None if the lambda never runs.
            if (InvokeRequired)
            {
                uiContext.Send((o) => result = ZENLEVIO.Forms.MessageBox.ShowCustom(parameters), null);
            }
            else
            {
                result = ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
            }
            return result;
        }

        /// <summary>
        /// Runs when the program ends. It repeats the pause handler's resync and view resumption,
        /// then clears the tracked worker and switches the HMI back to design mode. It also resets
        /// the results grid in every mode, sets the status to NotStarted, and may open execution
        /// stats.
        /// </summary>
        void programExecutor_ProgramEnded(object sender, WelreVio.Execution.ProgramEndedEventArgs e)
        {
            // Sync results must be done first.
            programModel.SyncExecutionResults();

            // Resume updates of current views.
            consoleWindow.Console.ResumeUpdate();
            projectExplorer.projectExplorerTree.UpdateWorkersState(programExecutor);
            // Passing null stops tracking any worker in the explorer tree.
            projectExplorer.projectExplorerTree.SetTrackedWorker(null);
            dataPreviewsPanel.PreviewsVisualizationLocked = false;

            foreach (var preview in dataPreviewsPanel.DataPreviewWindows)
            {
                preview.ResumeUpdate();
            }

            dataPreviewsPanel.UpdateAllViews();

            macrofiltersNavigator.InvalidateExecutionResults();        // clear cached execution results, because they may have been changed during the last execution
            macrofiltersNavigator.InvalidateAllProgramEditors();

            // Only the array size caches are reset here; observers are not updated as they are in
            // the pause handler.
            foreach (var observer in ActivePortObservers)
            {
                observer.ResetArraySizeCache();
            }

            if (hmiPanel != null)
            {
                hmiPanel.SwitchToDesignMode();

                // Focus moves to the macrofilter navigator unless the HMI owns the properties
                // window, in which case focus is left alone.
                if (CurrentPropertiesOwner != PropertiesWindowOwner.Hmi)
                {
                    macrofiltersNavigator.Focus();
                }
            }

            resultsGrid.ResetRows();

            ApplicationStatus = ZENLEVIO.Common.ApplicationStatus.NotStarted;

            UpdateStartupMacrofilterCombo();

            // Pending delayed rerun changes are dropped at the end, as in the error handler.
            delayedRerunChanges.Clear();

            // Show stats if needed.
            if (AVSSettings.Instance.Options.AutoStats && !e.StoppedByError && !e.StoppedByAbortRequest)
            {
                // Stats open automatically only with the AutoStats option on and when the run
                // ended neither by error nor by an abort request.
                OpenExecutionStats(this, null);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Decides which kind of element owns the properties window from the selection
        /// representative's type. A global parameter counts only when it is a GlobalParameterPort;
        /// other global parameters and all other types map to None.
        /// </summary>
        PropertiesWindowOwner CurrentPropertiesOwner
        {
            get
            {
                switch (selectionRepresentative.Type)
                {
                    case Program.ProgramElementType.FilterInstance:
                        return PropertiesWindowOwner.Filter;
                    case Program.ProgramElementType.HMIDesigner:
                        return PropertiesWindowOwner.Hmi;
                    case Program.ProgramElementType.GlobalParameter:
                        if (selectionRepresentative.GlobalParameter is Program.GlobalParameterPort)
                        {
                            return PropertiesWindowOwner.GlobalParameter;
                        }
                        break;
                }
                return PropertiesWindowOwner.None;
            }
        }

        /// <summary>
        /// Builds an HTML hint for the selected element and loads it into the hint box. Element
        /// types without a case, and filter instances whose repo item matches none of the four
        /// tested kinds, load an empty string.
        /// </summary>
        void ShowRepoItemHelp(Program.ModelElementHost element)
        {
            string text = "";
            var type = element.Type;
            switch (type)
            {
                case Program.ProgramElementType.None:
                    // Show default hints.
                    text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Hints") + "</h1>";
                    text += "<p>" + ZENLEVIO.Common.Translator.Tr("Select an item in the Program Editor to display hints.") + "</p>";

                    text += "<h2>" + ZENLEVIO.Common.Translator.Tr("Quick start documentation:") + "</h2><ul>";
                    text += "<li><a href=\"getting_started/MainWindowOverview.html\">" + ZENLEVIO.Common.Translator.Tr("Main Window Overview") + "</a></li>";
                    text += "<li><a href=\"getting_started/DataFlowProgramming.html\">" + ZENLEVIO.Common.Translator.Tr("Introduction to Data Flow Programming") + "</a></li>";
                    text += "<li><a href=\"getting_started/RunningAndAnalysingPrograms.html\">" + ZENLEVIO.Common.Translator.Tr("Running and Analysing Programs") + "</a></li>";
                    text += "<li><a href=\"getting_started/AcquiringImages.html\">" + ZENLEVIO.Common.Translator.Tr("Acquiring Images") + "</a></li>";
                    text += "<li><a href=\"getting_started/FirstProgram.html\">" + ZENLEVIO.Common.Translator.Tr("First Program: Simple Blob Analysis") + "</a></li>";
                    text += "</ul>";

                    text += "<h2>" + ZENLEVIO.Common.Translator.Tr("Further documentation:") + "</h2><ul>";
                    text += "<li><a href=\".\">" + ZENLEVIO.Common.Translator.Tr("User Manual (full)") + "</a></li>";
                    text += "<li><a href=\"examples/ProgramExamples.html\">" + ZENLEVIO.Common.Translator.Tr("Program Examples") + "</a></li>";
                    text += "<li><a href=\"tutorial/index.html\">" + ZENLEVIO.Common.Translator.Tr("Program Tutorials") + "</a></li>";
                    text += "</ul>";

                    break;
                case Program.ProgramElementType.MacrofilterInputs:
                    text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Inputs") + "</h1>";
                    text += "<p>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Inputs contain ports with data coming from inputs of this macrofilter's instances.") + "</p>";
                    break;
                case Program.ProgramElementType.MacrofilterOutputs:
                    text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Outputs") + "</h1>";
                    text += "<p>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Outputs contain ports with this macrofilter's results.") + "</p>";
                    break;
                case Program.ProgramElementType.AcquisitionRegister:
                    text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Register Inputs") + "</h1>";
                    text += "<p>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Register Inputs contain ports with data from values of registers computed in the previous iteration.") + "</p>";
                    break;
                case Program.ProgramElementType.ProcessingRegister:
                    text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Register Outputs") + "</h1>";
                    text += "<p>" + ZENLEVIO.Common.Translator.Tr("Macrofilter Register Outputs contain ports with data with values of registers passed to the next iteration.") + "</p>";
                    break;
                case Program.ProgramElementType.GlobalParameter:
                    text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Global Parameter") + "</h1>";
                    text += "<p>" + ZENLEVIO.Common.Translator.Tr("Program element used to store a static data and configuration parameters.") + "</p>";
                    break;
                case Program.ProgramElementType.FilterInstance:
                    var repoItem = element.FilterInstance.FilterType;
                    if (repoItem is Repository.NativeFilterRepoItem)
                    {
                        text = "<h1>" + repoItem.Name + "</h1>";
                        // Tip and UsageTip pass through SanitizeText; Hints is appended without
                        // sanitizing.
                        text += "<p>" + HtmlToRtfConverter.SanitizeText(repoItem.Tip) + "</p>";
                        if (!string.IsNullOrEmpty(repoItem.UsageTip))
                        {
                            text += "<h2>" + ZENLEVIO.Common.Translator.Tr("Applications") + ":</h2><p>" + HtmlToRtfConverter.SanitizeText(repoItem.UsageTip) + "</p>";
                        }
                        if (!string.IsNullOrEmpty(repoItem.Hints))
                        {
                            text += "<h2>" + ZENLEVIO.Common.Translator.Tr("Hints") + ":</h2>" + repoItem.Hints;
                        }
                        text += "<p></p>";

                        // The Read more link points at the repo item's help URL.
                        var hintSource = Source.Tools.HelpTools.GetHelpURLForRepoItem(repoItem);
                        text += "<p><a href=\"" + hintSource + "\">" + ZENLEVIO.Common.Translator.Tr("Read more") + "...</a></p>";
                    }
                    else if (repoItem is Expressions.ExpressionRepoItem)
                    {
                        text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Formula") + "</h1>"
                            + "<p>" + ZENLEVIO.Common.Translator.Tr("Formula blocks define logical and mathematical calculations in a convenient, spreadsheet-like way.")
                            + "</p><h2>" + ZENLEVIO.Common.Translator.Tr("Read more:") + "</h2><ul>"
                            + "<li><a href=\"user_interface/GeneralCalculations.html\">"
                            + ZENLEVIO.Common.Translator.Tr("Performing General Calculations (User Interface)")
                            + "</a></li><li><a href=\"programming_model/Formulas.html\">"
                            + ZENLEVIO.Common.Translator.Tr("Formulas (Programming Model)")
                            + "</a></li></ul>";
                    }
                    else if (repoItem is Program.CommentBlockRepoItem)
                    {
                        text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Comment") + "</h1>"
                            + "<p>" + ZENLEVIO.Common.Translator.Tr("Comment blocks allow for adding brief documentation directly to the program. You can also use them to mark important program sections.")
                            + "</p>";
                    }
                    else if (repoItem is Program.Macrofilter)
                    {
                        text = "<h1>" + ZENLEVIO.Common.Translator.Tr("Macrofilter") + "</h1>"
                            + "<p>" + ZENLEVIO.Common.Translator.Tr("A macrofilter (sub-program) encapsulates a sequence of filters that constitutes a logical part of a program and can be re-used in multiple places.")
                            + "</p><p></p><p>" + ZENLEVIO.Common.Translator.Tr("Double-click an instance of a macrofilter to enter inside of it.")
                            + "</p><h2>" + ZENLEVIO.Common.Translator.Tr("Read more:") + "</h2><ul>"
                            + "<li><a href=\"user_interface/CreatingMacrofilters.html\">"
                            + ZENLEVIO.Common.Translator.Tr("Creating Macrofilters (User Interface)")
                            + "</a></li><li><a href=\"programming_model/Macrofilters.html\">"
                            + ZENLEVIO.Common.Translator.Tr("Macrofilters (Programming Model)")
                            + "</a></li></ul>";
                    }
                    break;
            }

            hintBox.LoadHtml(text);
        }

        /// <summary>
        /// An empty command opens the URL in TallaRoHelp. The command "external" passes it to
        /// Process.Start. Any other command is ignored.
        /// </summary>
        protected void HyperlinkClicked(object sender, string url, string command)
        {
            if (String.IsNullOrEmpty(command))
            {
                TallaRoHelp.Show(url);
            }
            else if (command == "external")
            {
                System.Diagnostics.Process.Start(url);
            }
        }

        /// <summary>
        /// Shows one property for a global parameter's default value, and adds nothing when the
        /// data type is invalid. The property refuses drops and is marked as default. It cannot be
        /// edited while the program runs if the parameter has writes. A locked parent module
        /// freezes it but keeps the value visible.
        /// </summary>
        void PopulatePropertiesControl(Program.GlobalParameterPort globalParameter)
        {
            // Converts the default data into the Struct that PropertiesFactory takes as the
            // initial value.
            Garmetra.Struct globalParameterDataObject = Garmetra.Type.WriteDataToRValue(globalParameter.DefaultData);
            if (!globalParameter.DataType.IsValid)
            {
                return;
            }
            ZENLEVIO.Controls.PropertyType.RValue globalParameterProperty = ZENLEVIO.Controls.PropertiesFactory.Produce(this.propertiesControl, globalParameter.Name, globalParameter.DataType.ToGarmetraType(), globalParameterDataObject);
            globalParameterProperty.SetState(ZENLEVIO.Controls.BaseProperty.ItemState.ALLOW_DROP_HERE, false);
            globalParameterProperty.SetState(ZENLEVIO.Controls.BaseProperty.ItemState.MARK_DEFAULT, true);
            globalParameterProperty.NotEditableWhenProgramIsRunning = globalParameter.HasWrites;
            propertiesControl.AddProperty(globalParameterProperty);
            propertiesControl.ShowHelp(
                 globalParameter.Name,
                 ZENLEVIO.Common.Translator.Tr("Global parameter"),
                 WelreVio.Source.Tools.HelpTools.GetUrlForFilterKind(WelreVio.Repository.FilterKind.ParameterAccessBlock),
                 null
            );

            propertiesControl.DetailedTypeInfoInHelp = true;

            // Set current port for property control's image provider (an intermediary between properties design and program evaluation used here to propagate selection to collection indicators).
            var service = propertiesControl.ImageProvider as EditorResourceService;
            if (service != null)
            {
                // The selected port is set only when the image provider is an
                // EditorResourceService; other providers are left untouched.
                service.SelectedPort = globalParameter;
            }
            propertiesControl.Owner = null;

            // If the parent module is locked (typically because it originates from an external package) disable editing the global parameter property.
            // (Manipulation of the property might modify the port's data type and observer creation might fail because of that.)
            if (globalParameter.ParentModule.IsLocked)
            {
                globalParameterProperty.IsFrozen = true;
                globalParameterProperty.ShowValueInFrozenState = true;
            }

            // Refreshes the rerun state after the property has been added.
            UpdateRerunStateForGlobalParameter();
        }

        /// <summary>
        /// Macrofilters show only help in the properties control, taken from the macrofilter viewed
        /// as a repo item.
        /// </summary>
        void PopulatePropertiesControl(Program.Macrofilter macro)
        {
            Repository.IRepoItem macroRepoItem = macro;
            propertiesControl.ShowHelp(macro.Name, macroRepoItem.Tip, Source.Tools.HelpTools.GetHelpURLForRepoItem(macroRepoItem), macroRepoItem.Icon16);
        }

        /// <summary>
        /// Fills the properties control with one property per input of a container, optionally
        /// limited by filter. A null container only updates the rerun state. Otherwise help is
        /// shown first, then the variant selector if grouping is on, then the inputs. A failure
        /// building one input is logged and that input skipped; out-of-memory goes to
        /// OnOutOfMemoryException.
        /// </summary>
        void PopulatePropertiesControl(Program.IGarmetraInputsContainer inputsContainer, Func<Program.GarmetraTypedInput, bool> filter = null)
        {
            // Update property control's help panel using help provided by related repo item.
            if (inputsContainer != null)
            {
                propertiesControl.ShowHelp(inputsContainer.Name, inputsContainer.FilterType.Tip, Source.Tools.HelpTools.GetHelpURLForRepoItem(inputsContainer.FilterType), inputsContainer.FilterType.Icon16);
            }
            // Called even for a null container, before the null check returns.
            UpdateRerunStateForFilter(inputsContainer);

            if (inputsContainer == null)
            {
                return;
            }

            // Help cache is used to avoid loading help topics multiple times, an important performance optimization since help topics are loaded from a directory containing thousnands of files.
            Dictionary<string, ZENLEVIO.Controls.PropertyType.Group> helpCache = new Dictionary<string, ZENLEVIO.Controls.PropertyType.Group>();

            // filterInstance is null for containers that are not filter instances, and the sorted
            // list with virtual ports is used only when it is set.
            Program.FilterInstance filterInstance = inputsContainer as Program.FilterInstance;
            // port is the container's forkable input, if it has one. The entry matching it gets a
            // fork property instead of a regular one.
            Program.IForkablePort port = inputsContainer.GetForkableInput();
            var sortedInputs = inputsContainer.Inputs;

            if (AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled)
            {
                CreateFilterVariantSelector(filterInstance);
            }

            if (filterInstance != null)
            {
                // Sort inputs (fixed and optional first, then sorted alphabetically).
                sortedInputs = filterInstance.SortedInputsWithVirtualPorts;
            }

            // Skipped entries are expanded ones, ones rejected by filter, and internal instance
            // inputs.
            foreach (var entry in sortedInputs)
            {
                if (!entry.IsExpanded)
                {
                    if (filter != null && !filter(entry))
                    {
                        continue;
                    }
                    try
                    {
                        var registerEndPort = entry as Program.RegisterVariantEndPort;
                        ZENLEVIO.Controls.BaseProperty property;

                        // && binds tighter than ||, so an entry matches port either by name or as
                        // a register end port whose Register is port itself.
                        if (port != null && (entry.Name == port.Name || registerEndPort != null && ReferenceEquals(port, registerEndPort.Register)))
                        {
                            property = CreateForkProperty(port, entry);
                        }
                        else
                        {
                            var instanceInput = entry as Program.FilterInstanceInput;
                            if (instanceInput != null && instanceInput.IsInternal)
                            {
                                continue;
                            }

                            if (instanceInput != null && instanceInput.IsVirtual)
                            {
                                // Virtual inputs share helpCache across the loop, so each help
                                // group is loaded once per call.
                                property = CreatePropertyForVirtualInput(helpCache, entry, instanceInput);
                            }
                            else
                            {
                                property = CreatePropertyForInput(entry);
                            }
                        }

                        var rValueProperty = property as ZENLEVIO.Controls.PropertyType.RValue;
                        // Only RValue properties of mandatory inputs are marked.
                        if (rValueProperty != null && entry.InputType.IsMandatory)
                        {
                            // Mark with special colour if no default value is defined for a given port and no data has been filled in by the user.
                            rValueProperty.MarkIfDefault = true;
                        }

                        // Handle broken variant ends that need special handling
                        if (entry is Program.VariantEndPort && property != null)
                        {
                            // Only register variant end ports in a Task-structured macrofilter
                            // variant get a state: hidden ones are marked unused, visible ones get
                            // a warning. Every variant end port then refuses drops, and RValue
                            // ones are locked while the program runs.
                            var originalPort = entry as Program.RegisterVariantEndPort;
                            var variant = inputsContainer as Program.MacrofilterVariant;
                            if (originalPort != null && variant != null && variant.ParentMacro.Structure == Program.MacroStructure.Task)
                            {
                                if(originalPort.IsHidden)
                                {
                                    property.SetState(ZENLEVIO.Controls.BaseProperty.ItemState.UNUSED, true);
                                }
                                else
                                {
                                    property.SetState(ZENLEVIO.Controls.BaseProperty.ItemState.WARNING, true);
                                }
                            }
                            property.SetState(ZENLEVIO.Controls.BaseProperty.ItemState.ALLOW_DROP_HERE, false);
                            var rValueProperty2 = property as ZENLEVIO.Controls.PropertyType.RValue;
                            if (rValueProperty2 != null)
                            {
                                rValueProperty2.NotEditableWhenProgramIsRunning = true;
                            }
                        }
                    }
                    catch (OutOfMemoryException ex)
                    {
                        OnOutOfMemoryException(ex);
                    }
                    catch (Exception ex)
                    {
                        // The entry's name and the exception message are logged, and the loop goes
                        // on to the next input.
                        ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "Unable to show property for entry: " + entry.Name + "\nReason: " + ex.Message, null);
                    }
                }
            }
            // Passes the container's hash code, as a string, to TryContinue after all properties
            // have been added.
            propertiesControl.TryContinue(inputsContainer.GetHashCode().ToString());
        }


        /// <summary>
        /// Creates and adds the property for a regular input. When the port state is invalid or
        /// generic, the type passed to the factory is null; otherwise it is the input's converted
        /// data type. The current value, default data, port state and tip all come from the input.
        /// </summary>
        ZENLEVIO.Controls.BaseProperty CreatePropertyForInput(Program.GarmetraTypedInput instanceInput)
        {
            ZENLEVIO.Controls.BaseProperty p;
            var portState = GetPortState(instanceInput);
            p = ZENLEVIO.Controls.PropertiesFactory.Produce(propertiesControl, instanceInput.Name,
                !portState.IsValid || portState.IsGeneric ? null :
                instanceInput.DataType.ToGarmetraType(), getInputValue(instanceInput), getDefaultData(instanceInput),
                portState, instanceInput.Tip);
            propertiesControl.AddProperty(p);
            return p;
        }
        #endregion
    }
}
