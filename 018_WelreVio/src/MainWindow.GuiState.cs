/*
 * Drives the main window's execution-related UI from the application status. InitExecutionSection
 * builds the executor with its event handlers and a 200 ms info timer, and subscribes to the
 * visualization and preview-quality settings. UpdateGUIState is the central switch that maps each
 * ApplicationStatus to command enablement, read-only mode, execution markers and HMI panel state,
 * then runs the dependent refreshes in a fixed order. Menu clicks write only to the shared
 * settings singleton, and the settings change handlers re-sync checkmarks and previews from it.
 * The remaining methods fill the startup macrofilter combo and gather per-variant timing
 * statistics from the executor for the statistics dialog.
 */
#region Using directives

using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Linq;
using System.Resources;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using static ZENLEVIO.Forms.StatisticsForm;
using Settings;
using Repository = WelreVio.Repository;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using WelreVio;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.ProgramAnalysis;
using TallaRo;
using TallaRo.Controls;
using System.Drawing.Printing;
using System.Diagnostics.CodeAnalysis;
using PortsEventHandler = WelreVio.Execution.PortsEventHandler;
using MacrofilterEventHandler = WelreVio.Execution.MacrofilterEventHandler;

#endregion

namespace WelreVio
{
    /// <summary>
    /// The main program form
    /// </summary>
    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
	{
		/// <summary>
		/// Only this class can assign it; OpenExecutionStats reads its isDiagnosticMode when
		/// building the statistics dialog, so it needs a value before statistics are opened.
		/// </summary>
		public LastExecutionParams LastExecutionParameters { get; private set; }

		/// <summary>
		/// Creates the timer that refreshes time, iterations per second and call stack every 200
		/// ms, the notifications object bound to this form, and the executor built on that object.
		/// The executor's events are attached right after construction so that step, pause, end,
		/// error and worker reports reach this form. Menu checkmarks are synced to the current
		/// settings before subscribing to the change events that keep them in sync afterwards.
		/// </summary>
		private void InitExecutionSection()
		{
            executionInfoTimer = new System.Windows.Forms.Timer();
            executionInfoTimer.Tick += new EventHandler(ExecutionInfoTimer_Tick);
            executionInfoTimer.Interval = 200;

            // The notifications object is passed into the executor's constructor, so it has to be
            // created first.
            programNotifications = new ProgramExecutorThreadNotifications(this);
            programExecutor = new ProgramExecutor(programNotifications);
            programExecutor.Stepped += new ExecutorStepEventHandler(programExecutor_Stepped);
            programExecutor.SteppedInto += new MacrofilterEventHandler(programExecutor_SteppedInto);
            programExecutor.SteppedOut += new MacrofilterEventHandler(programExecutor_SteppedOut);
            programExecutor.ProgramEnded += new ProgramEndedEventHandler(programExecutor_ProgramEnded);
            programExecutor.ProgramPaused += new ExecutorPausedEventHandler(programExecutor_ProgramPaused);
            programExecutor.ProgramExceptionOccured += new ProgramExceptionOccuredEventHandler(programExecutor_OnErrorOccured);
            programExecutor.SkippedPortsUpdateChanceOccured += new PortsEventHandler(programExecutor_SkippedPortsUpdateChanceOccured);
            programExecutor.BusyChanged += new EventHandler(programExecutor_BusyChanged);
            programExecutor.WorkerStateChanged += new MacrofilterEventHandler(ProgramExecutor_WorkerStateChanged);
            programExecutor.TrackedWorkerChanged += new MacrofilterEventHandler(ProgramExecutor_TrackedWorkerChanged);
            programExecutor.ItemRerunCompleted += new ItemRerunCompletedEventHandler(programExecutor_ItemRerunCompleted);
            // Starts in run-all mode; UpdateIterationButtonsState and
            // UpdateStartupMacrofiltersState both read this flag.
            runOneWorkerMode = false;

            UpdatePreviewSettingsToolStripMenuItems();
            UpdatePreviewQualityMenuItems();

            // From here on, any change of these settings, including those made by the menu click
            // handlers below, re-syncs the menus and previews.
            AVSSettings.Instance.Options.ProgramVisualizationChanged += Options_EnableVisualEffectsChanged;
            AVSSettings.Instance.Options.PreviewsSettings.PreviewQualityChanged += Options_PreviewQualityChanged;

            executionStatusBar.UpdateCallStack();
		}

        /// <summary>
        /// Checks the visualization menu item that matches the stored mode and unchecks the other
        /// two; e.g. UpdateOnceAnIteration checks only the middle item.
        /// </summary>
        private void UpdatePreviewSettingsToolStripMenuItems()
        {
            var mode = AVSSettings.Instance.Options.ProgramVisualization;
            updateAfterEachFilterToolStripMenuItem.Checked = mode == ProgramVisualizationMode.UpdateAfterEachFilter;
            updateOnceAnIterationToolStripMenuItem.Checked = mode == ProgramVisualizationMode.UpdateOnceAnIteration;
            disableVisualizationToolStripMenuItem.Checked = mode == ProgramVisualizationMode.DisableVisualization;
        }

        /// <summary>
        /// Same scheme for preview quality: the item matching the stored level is checked, the
        /// others are unchecked.
        /// </summary>
        private void UpdatePreviewQualityMenuItems()
        {
            var quality = AVSSettings.Instance.Options.PreviewsSettings.PreviewQuality;
            previewFastQualityToolStripMenuItem.Checked = quality == PreviewQualityLevel.Fast;
            previewBalancedQualityToolStripMenuItem.Checked = quality == PreviewQualityLevel.Balanced;
            previewHighQualityToolStripMenuItem.Checked = quality == PreviewQualityLevel.High;
        }

        /// <summary>
        /// Changes only the setting; checkmarks and previews are refreshed in
        /// Options_EnableVisualEffectsChanged, which is subscribed to this setting's change event.
        /// </summary>
        private void DisableVisualizationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProgramVisualization = ProgramVisualizationMode.DisableVisualization;
        }

        /// <summary>
        /// Like the other visualization items, this writes the setting and leaves the checkmarks to
        /// the change handler.
        /// </summary>
        private void UpdateOnceAnIterationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProgramVisualization = ProgramVisualizationMode.UpdateOnceAnIteration;
        }

        private void UpdateAfterEachFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProgramVisualization = ProgramVisualizationMode.UpdateAfterEachFilter;
        }

        /// <summary>
        /// Changes only the quality setting; the checkmarks are refreshed by
        /// Options_PreviewQualityChanged.
        /// </summary>
        private void PreviewFastQualityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.PreviewsSettings.PreviewQuality = PreviewQualityLevel.Fast;
        }

        private void PreviewBalancedQualityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.PreviewsSettings.PreviewQuality = PreviewQualityLevel.Balanced;
        }

        private void PreviewHighQualityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.PreviewsSettings.PreviewQuality = PreviewQualityLevel.High;
        }

        /// <summary>
        /// Reads AnimateExecution, so UpdateGUIState calls it only after setting that flag for
        /// Running or RerunningFilter. When animation is off, previews are locked and each preview
        /// window stops updating, then the whole form and its children are invalidated. With
        /// animation on it does nothing, and previews keep updating.
        /// </summary>
        private void HandlePreviewsOnProgramStart()
        {
            if (!AnimateExecution)
            {
                dataPreviewsPanel.PreviewsVisualizationLocked = true;
                foreach (DataPreviewDocument preview in dataPreviewsPanel.DataPreviewWindows)
                {
                    preview.SuspendUpdate();
                }
                Invalidate(true);
            }
        }

        /// <summary>
        /// Reacts to a visualization mode change, which can happen while a program runs. Animation
        /// is on only when the mode is not DisableVisualization and the status is Running or
        /// RerunningFilter; e.g. switching to UpdateOnceAnIteration while Paused leaves
        /// AnimateExecution false but still resumes every preview.
        /// </summary>
        private void Options_EnableVisualEffectsChanged(object sender, System.EventArgs e)
		{
            bool isOptionEnabled = AVSSettings.Instance.Options.ProgramVisualization != ProgramVisualizationMode.DisableVisualization;
			bool isProgramRunning = appStatus == ApplicationStatus.Running || 
                appStatus == ApplicationStatus.RerunningFilter;

			AnimateExecution = isOptionEnabled && isProgramRunning;

			// Previews are locked exactly when visualization is disabled, the same lock
			// HandlePreviewsOnProgramStart applies at program start.
			dataPreviewsPanel.PreviewsVisualizationLocked = !isOptionEnabled;
            foreach (DataPreviewDocument preview in dataPreviewsPanel.DataPreviewWindows)
            {
                // Enabling resumes every preview. Disabling suspends them except while Paused, so
                // a paused program keeps showing its current previews.
                if (isOptionEnabled)
                {
                    preview.ResumeUpdate();
                }
                else if (ApplicationStatus != ApplicationStatus.Paused)
                {
                    preview.SuspendUpdate();
                }
            }

			// Editors are invalidated so they redraw for the new mode, then the menu checkmarks
			// are re-synced to the setting.
			macrofiltersNavigator.InvalidateAllProgramEditors();
            UpdatePreviewSettingsToolStripMenuItems();
            Invalidate(true);
        }

        private void Options_PreviewQualityChanged(object sender, System.EventArgs e)
        {
            UpdatePreviewQualityMenuItems();
        }

		/// <summary>
		/// Maps the status to its display text. RerunningFilter inserts the executor's rerun filter
		/// name into the statusRerunning format string, and any status not listed yields an empty
		/// string.
		/// </summary>
		private string GetApplicationStatusText()
		{
			switch (ApplicationStatus)
			{
				case ApplicationStatus.NoProgram:
					return statusNoProgram;
				case ApplicationStatus.Loading:
					return statusLoading;
				case ApplicationStatus.NotStarted:
					return statusNotStarted;
				case ApplicationStatus.Opening:
					return statusOpening;
				case ApplicationStatus.Paused:
					return statusPaused;
				case ApplicationStatus.Pausing:
					return statusPausing;
				case ApplicationStatus.Running:
					return statusRunning;
				case ApplicationStatus.Iterating:
					return statusIterating;
				case ApplicationStatus.SteppingInto:
					return statusSteppingInto;
				case ApplicationStatus.SteppingOver:
					return statusSteppingOver;
				case ApplicationStatus.SteppingOut:
					return statusSteppingOut;
				case ApplicationStatus.Stopping:
					return statusStopping;
                case ApplicationStatus.RerunningFilter:
                    return string.Format(statusRerunning, programExecutor.GetRerunFilterName());
                default:
                    return "";
			}
		}

		/// <summary>
		/// Pushes the status and its text to the status bar. The call stack is shown only when no
		/// filter is being rerun, the call stack has entries and the executor is active; otherwise
		/// it is cleared, e.g. an empty call stack while Running clears the display.
		/// </summary>
		private void UpdateStatusBarText()
		{
			executionStatusBar.ApplicationStatus = ApplicationStatus;
			executionStatusBar.ExecutionState = GetApplicationStatusText();
			
			if (ApplicationStatus != ApplicationStatus.RerunningFilter
				&& !CallStack.IsEmpty
				&& programExecutor.Active)
            {
				executionStatusBar.UpdateCallStack();
            }
			else
			{
				executionStatusBar.ClearCallStack();
			}
		}

        /// <summary>
        /// True when the result row factory does not freeze array items. The setter pushes the
        /// value to each active port observer and then stores its inverse in the factory, so the
        /// getter always reflects the last value set.
        /// </summary>
        private bool TrackArrayElements
		{
            get { return !resultRowFactory.FreezeArrayItems; }
			set
			{
                foreach (PortObserver observer in ActivePortObservers)
				{
                    observer.TrackArrayElements = value;
				}

                resultRowFactory.FreezeArrayItems = !value;
			}
		}

		/// <summary>
		/// Computes the enablement of the iterate, step and reverse-step commands from the status
		/// and the macrofilter selected in the navigator, then writes it to both toolbar and menu.
		/// </summary>
		void UpdateIterationButtonsState()
		{
			if (programModel is null)
			{
				return;
			}

			// While a model change transaction is open, the check is deferred by raising
			// pendingIterationStateCheck; a completed pass clears the flag again.
			if (programModel.ChangeService.IsInTransaction)
			{
				pendingIterationStateCheck = true;
				return;
			}

			bool iterateEnabled;
			bool stepIntoEnabled;
			bool stepOverEnabled;
			bool stepOutEnabled;
			bool stepIntoBackEnabled;

			MacrofilterInstance startWorkerInstance = null;

			var appStatus = ApplicationStatus;

			// A start instance for stepping is looked up only in NoProgram, NotStarted and Paused;
			// in every other status startWorkerInstance stays null.
			if (appStatus == ApplicationStatus.NoProgram || appStatus == ApplicationStatus.NotStarted || appStatus == ApplicationStatus.Paused)
			{
				MacrofilterInstance selectedInstance = macrofiltersNavigator.SelectedInstance;
				// Selected a macrofilter (not program) with a start that can be started...
				if (selectedInstance != null && !selectedInstance.IsGhostInstance)
				{
					// The selection qualifies if its starting macrofilter is startable and is
					// either a Start, or has WorkerTaskDisabled false while run-all mode is on and
					// the parallel addon is licensed. E.g. with run-one mode selected, only a
					// Start qualifies.
					Macrofilter startingMacrofilter = selectedInstance.StartingMacrofilter;
					if (startingMacrofilter != null && startingMacrofilter.IsStartable &&
						// ...that is a Start or Virtual Start on enabled worker
						(startingMacrofilter.IsStart || (!startingMacrofilter.WorkerTaskDisabled
							// ...or run parallel is enabled...
							&& !this.runOneWorkerMode
							// ...and parallel addon is active
							&& CLILicenser.IsParallelAddon)))
					{
						// Stepping begins from the starting macrofilter's own starting instance,
						// not from the selected instance.
						startWorkerInstance = startingMacrofilter.StartingInstance;
					}
				}
			}

			switch (appStatus)
			{
				case ApplicationStatus.NoProgram:
				case ApplicationStatus.NotStarted:
					iterateEnabled = true;
					stepOutEnabled = false;
					// Before a run, iterating is always allowed, stepping needs a qualifying start
					// instance, and reverse stepping additionally needs that instance's class to
					// be a Start whose metadata allows reverse enumeration.
					stepOverEnabled = stepIntoEnabled = startWorkerInstance != null;
					stepIntoBackEnabled = startWorkerInstance != null && startWorkerInstance.MacrofilterClass.IsStart 
						&& ProgramMetadataAnalysis.CheckReverseEnumerationAllowed(startWorkerInstance);
					break;
				case ApplicationStatus.Paused:
					// When paused, forward commands depend on the executor allowing forward
					// running; stepping into a macrofilter also needs the chosen worker itself to
					// be Paused, and step-out follows the executor's CanStepOut.
					if (programExecutor.IsForwardRunningAllowed())
					{
						iterateEnabled = true;
						stepIntoEnabled =
							startWorkerInstance != null &&
                            programExecutor.GetWorkerState(startWorkerInstance.MacrofilterClass.Name) == WorkerExecutionState.Paused;
						stepOverEnabled = true;
						stepOutEnabled = programExecutor.CanStepOut;
					}
					else
					{
						iterateEnabled = false;
						stepIntoEnabled = false;
						stepOverEnabled = false;
						stepOutEnabled = false;
					}
					// Reverse stepping is decided by the executor regardless of whether forward
					// running is allowed.
					stepIntoBackEnabled = programExecutor.IsReverseEnumerationAllowed();
					break;
				default:
					// In every busy status only iterate can stay enabled, and only while Running.
					iterateEnabled = appStatus == ApplicationStatus.Running;
					stepIntoEnabled = false;
					stepOverEnabled = false;
					stepOutEnabled = false;
					stepIntoBackEnabled = false;
					break;
			}

			// Each command's value drives both its toolbar button and its menu item.
			iterateToolStripButton.Enabled = iterateToolStripMenuItem.Enabled = iterateEnabled;
			iterateMacroToolStripButton.Enabled = iterateMacroToolStripMenuItem.Enabled = stepIntoEnabled;
			stepIntoToolStripButton.Enabled = stepIntoToolStripMenuItem.Enabled = stepOverEnabled;
			stepOverToolStripButton.Enabled = stepOverToolStripMenuItem.Enabled = stepOverEnabled;
			stepOutToolStripButton.Enabled = stepOutToolStripMenuItem.Enabled = stepOutEnabled;
            iterateBackToolStripButton.Enabled = iterateBackToolStripMenuItem.Enabled = stepIntoBackEnabled;
            
            // Clearing the flag marks any deferred check as served.
            pendingIterationStateCheck = false;
		}

        /// <summary>
        /// A program counts as multi-start when more than one macrofilter is startable and the
        /// parallel addon is licensed; e.g. two startable macrofilters without the addon do not
        /// count. Only then are the run-mode items checked to match runOneWorkerMode and shown,
        /// with the dropdown copying the image of the chosen mode's item.
        /// </summary>
        void UpdateStartupMacrofiltersState()
        {
            if (programModel == null)
            {
                return;
            }

            bool isMultiStartProgram = programModel.AllMacrofilters.Where(macro => macro.IsStartable).Count() > 1
                                        && CLILicenser.IsParallelAddon;
            if (isMultiStartProgram)
            {
                runOneModeMenuItem.Checked = runOneWorkerMode;
                runAllModeMenuItem.Checked = !runOneWorkerMode;
                runModeDropDownButton.Image = runOneWorkerMode ? runOneModeMenuItem.Image : runAllModeMenuItem.Image;
            }

            // The startup combo is hidden only for the Basic user level on a program that is not
            // multi-start.
            startupMacroToolStripComboBox.Visible = (AVSSettings.Instance.UserLevel != UserLevel.Basic) || isMultiStartProgram;
            runModeSeparator.Visible = runModeDropDownButton.Visible = isMultiStartProgram;

            UpdateStartupMacrofilterCombo();
        }

        /// <summary>
        /// Sort comparer for the startup combo: equal references give 0, null sorts first, then
        /// Main, then higher MacroUseType values before lower ones, then names compared
        /// case-insensitively. E.g. for a with UseType 1 and b with UseType 2, Math.Sign(2 - 1) is
        /// 1, so a sorts after b.
        /// </summary>
        private static int MacroDisplayOrderComparer(Macrofilter a, Macrofilter b)
        {
            if (ReferenceEquals(a, b))
            {
                return 0;
            }
            if (a is null)
            {
                return -1;
            }
            if (b is null)
            {
                return +1;
            }

            // Main should always be at the top
            if (a.IsMain)
            {
                return -1;
            }
            if (b.IsMain)
            {
                return +1;
            }

            // Order first by use type: Main -> Worker tasks -> Start/Virtual Start
            if (a.UseType != b.UseType)
            {
                return Math.Sign((int)b.UseType - (int)a.UseType);
            }

            // Order second by display name
            return string.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Rebuilds the startup combo inside BeginUpdate and EndUpdate.
        /// startupMacroComboBoxUpdating is true for the duration, so code reading it can tell that
        /// the combo is being refilled, and the finally block restores both the flag and drawing
        /// even if filling throws.
        /// </summary>
        private void UpdateStartupMacrofilterCombo()
        {
            if (programModel == null)
            {
                return;
            }

            startupMacroToolStripComboBox.BeginUpdate();
            startupMacroComboBoxUpdating = true;
            try
            {
                // Repopulate items
                startupMacroToolStripComboBox.Items.Clear();
                // With no execution state set, the list is every startable macrofilter in display
                // order, with the program's start macrofilter selected.
                if (programExecutor.ExecutionState == ExecutionState.Unset)
                {
                    Macrofilter[] macrofiltersToShow = programModel.AllMacrofilters
                        .Where(macro => macro.IsStartable).ToArray();
                    Array.Sort(macrofiltersToShow, MacroDisplayOrderComparer);
                    startupMacroToolStripComboBox.Items.AddRange(macrofiltersToShow);
                    startupMacroToolStripComboBox.SelectedItem = programModel.StartMacrofilter;
                }
                else
                {
                    // During execution, the list is the worker tasks whose state is Running or
                    // Paused, plus the macrofilter of the current HMI handler when that name
                    // resolves to one.
                    IEnumerable<Macrofilter> tasksToShow = programModel.AllMacrofilters
                        .Where(macro => 
                        {
                            if (macro.UseType != MacroUseType.WorkerTask)
                            {
                                return false;
                            }
                            var state = programExecutor.GetWorkerState(macro.Name);
                            return state == WorkerExecutionState.Running || state == WorkerExecutionState.Paused;
                        });

                    string currentHandler = programExecutor.GetCurrentHMIHandlerName();
                    if (!string.IsNullOrEmpty(currentHandler))
                    {
                        Macrofilter instanceHandlerMacro = programModel.FindMacrofilter(currentHandler);
                        if (instanceHandlerMacro != null)
                        {
                            tasksToShow = Enumerable.Append(tasksToShow, instanceHandlerMacro);
                        }
                    }

                    string activeTaskName = programExecutor.GetTrackedWorkerName();
                    var tasksToShowArray = tasksToShow.ToArray();
                    Array.Sort(tasksToShowArray, MacroDisplayOrderComparer);
                    startupMacroToolStripComboBox.Items.AddRange(tasksToShowArray);
                    // Selects the tracked worker by name; FindIndex returns -1 when it is not in
                    // the list, which leaves the combo with no selection.
                    startupMacroToolStripComboBox.SelectedIndex = Array.FindIndex(tasksToShowArray, t => t.Name == activeTaskName);
                }
            }
            finally
            {
                startupMacroComboBoxUpdating = false;
                startupMacroToolStripComboBox.EndUpdate();
            }
        }

		/// <summary>
		/// Central status-to-UI mapping: each case sets run, stop and pause enablement, read-only
		/// mode, markers, execution modes and the HMI panel for that status. Afterwards the
		/// iteration buttons, HMI designer, status bar and rerun state are refreshed from the flags
		/// just set.
		/// </summary>
		private void UpdateGUIState()
		{
			switch (ApplicationStatus)
			{
				case ApplicationStatus.NoProgram:
				case ApplicationStatus.NotStarted:
                    // Run is blocked only when the program has several startup macros and the
                    // parallel addon is absent.
                    RunEnabled = CLILicenser.IsParallelAddon || !HasMultipleStartUpMacros;
					TrackArrayElements = true;
					StopEnabled = false;
					PauseEnabled = false;
					ProgramStatsEnabled = true;
					displayHmiInStandaloneWindowToolStripMenuItem.Enabled = true;
					startupMacroToolStripComboBox.Enabled = true;
					runModeDropDownButton.Enabled = true;
					Readonly = false;
					ExecutionMarkerAppearance = ExecutionMarkerAppearance.None;
					ExecutionMode = false;
					PluginsExecutionMode = false;
					AnimateExecution = false;
					AddEnabled = true;
                    KeepPreviewsUpdated = true;
                    UpdateUndoRedoEnabledState(true);
					AllowExecutionSensitiveSettingsChange = true;
					if (hmiPanel != null)
					{
						hmiPanel.SetProgramExecutionState(
                            isExecuting: false,
                            canStart: true,
                            canIterate: true,
                            canStop: false);
					}

                    // The execution time measurement is reset whenever the program returns to an
                    // idle status.
                    executionTime.Reset();
                    break;

				case ApplicationStatus.Opening:
                    // While opening, all execution commands, statistics and adding are off, and
                    // the HMI panel allows nothing.
                    RunEnabled = StopEnabled = PauseEnabled = ProgramStatsEnabled = false;
                    TrackArrayElements = true;
                    AddEnabled = false;
					Readonly = true;
					ExecutionMarkerAppearance = ExecutionMarkerAppearance.None;
					ExecutionMode = false;
					PluginsExecutionMode = false;
					AnimateExecution = false;
					startupMacroToolStripComboBox.Enabled = false;
					runModeDropDownButton.Enabled = false;
					if (hmiPanel != null)
					{
						hmiPanel.SetProgramExecutionState(
                            isExecuting: false,
                            canStart: false,
                            canIterate: false,
                            canStop: false);
					}
					break;

				case ApplicationStatus.Paused:
					// Resuming depends on the executor allowing forward running, the same test
					// UpdateIterationButtonsState applies to the iterate command.
					RunEnabled = programExecutor.IsForwardRunningAllowed();
					AddEnabled = false;
					TrackArrayElements = true;
                    UpdateUndoRedoEnabledState(false);
					StopEnabled = true;
					PauseEnabled = false;
					ProgramStatsEnabled = true;
					displayHmiInStandaloneWindowToolStripMenuItem.Enabled = false;
					Readonly = true;
					// Full markers are used only while Paused or stepping; iterating uses
					// MacroOnly and all other statuses use None.
					ExecutionMarkerAppearance = ExecutionMarkerAppearance.Full;
					ExecutionMode = true;
					PluginsExecutionMode = false;
					runModeDropDownButton.Enabled = false;
					AnimateExecution = false;
                    KeepPreviewsUpdated = true;
                    startupMacroToolStripComboBox.Enabled = true;
					AllowExecutionSensitiveSettingsChange = true;
					if (hmiPanel != null)
					{
						hmiPanel.SetProgramExecutionState(
                            isExecuting: true,
                            canStart: true,
                            canIterate: true,
                            canStop: true);
					}
					break;

				case ApplicationStatus.Pausing:
                    RunEnabled = PauseEnabled = false;
                    TrackArrayElements = false;
					StopEnabled = true;
					ProgramStatsEnabled = false;
					Readonly = true;
					ExecutionMarkerAppearance = ExecutionMarkerAppearance.None;
					ExecutionMode = true;
					PluginsExecutionMode = true;
					AnimateExecution = true;
					KeepPreviewsUpdated = true;
					startupMacroToolStripComboBox.Enabled = false;
					runModeDropDownButton.Enabled = false;
                    //  When pausing, disable the following operations to improve performance
					AllowExecutionSensitiveSettingsChange = false;
					if (hmiPanel != null)
					{
						hmiPanel.SetProgramExecutionState(
                            isExecuting: true,
                            canStart: false,
                            canIterate: false,
                            canStop: false);
					}
					break;
				
				case ApplicationStatus.Running:
				case ApplicationStatus.RerunningFilter:
                    RunEnabled = false;
					TrackArrayElements = false;
					StopEnabled = true;
					// Pause is offered while Running but not while a single filter is rerun; the
					// HMI panel's iterate follows the same split.
					PauseEnabled = !(ApplicationStatus == ApplicationStatus.RerunningFilter);
					ProgramStatsEnabled = false;
					displayHmiInStandaloneWindowToolStripMenuItem.Enabled = false;
					Readonly = true;
					ExecutionMarkerAppearance = ExecutionMarkerAppearance.None;
					ExecutionMode = true;
					PluginsExecutionMode = true;
					// Animation and preview updating follow the visualization setting;
					// HandlePreviewsOnProgramStart comes after this assignment because it reads
					// AnimateExecution.
					AnimateExecution = 
						AVSSettings.Instance.Options.ProgramVisualization != ProgramVisualizationMode.DisableVisualization;
                    KeepPreviewsUpdated =
                        AVSSettings.Instance.Options.ProgramVisualization != ProgramVisualizationMode.DisableVisualization;
                    HandlePreviewsOnProgramStart();
					AddEnabled = false;
                    UpdateUndoRedoEnabledState(false);
					AllowExecutionSensitiveSettingsChange = false;
					startupMacroToolStripComboBox.Enabled = false;
					runModeDropDownButton.Enabled = false;
					if (hmiPanel != null)
					{
						hmiPanel.SetProgramExecutionState(
                            isExecuting: true,
                            canStart: false,
                            canIterate: ApplicationStatus == ApplicationStatus.Running,
                            canStop: true);
					}
					break;
				
				case ApplicationStatus.Iterating:
				case ApplicationStatus.SteppingInto:
				case ApplicationStatus.SteppingOver:
				case ApplicationStatus.SteppingOut:
                    RunEnabled = false;
					// Array elements are tracked while stepping but not while iterating, and
					// iterating shows only the macrofilter marker.
					TrackArrayElements = (ApplicationStatus != ApplicationStatus.Iterating);
					StopEnabled = PauseEnabled = true;
					ProgramStatsEnabled = false;
					displayHmiInStandaloneWindowToolStripMenuItem.Enabled = false;
					Readonly = true;
					ExecutionMarkerAppearance = ApplicationStatus == ApplicationStatus.Iterating ? ExecutionMarkerAppearance.MacroOnly : ExecutionMarkerAppearance.Full;
					ExecutionMode = true;
					PluginsExecutionMode = true;
					AnimateExecution = true;
					KeepPreviewsUpdated = true;
					AddEnabled = false;
                    UpdateUndoRedoEnabledState(false);
					AllowExecutionSensitiveSettingsChange = false;
					startupMacroToolStripComboBox.Enabled = false;
					if (hmiPanel != null)
					{ 
						hmiPanel.SetProgramExecutionState(
                            isExecuting: true,
                            canStart: false,
                            canIterate: false,
                            canStop: true);
					}
					break;

				case ApplicationStatus.Stopping:
                    RunEnabled = StopEnabled = PauseEnabled = ProgramStatsEnabled = false;
					TrackArrayElements = false;
					Readonly = true;
					ExecutionMode = true;
					PluginsExecutionMode = true;
					AnimateExecution = AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.DisableVisualization;
					KeepPreviewsUpdated = AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.DisableVisualization;
					ExecutionMarkerAppearance = ExecutionMarkerAppearance.None;
					startupMacroToolStripComboBox.Enabled = false;
					runModeDropDownButton.Enabled = false;
                    // disable the following operations to improve performance
					AllowExecutionSensitiveSettingsChange = false;
					if (hmiPanel != null)
					{
						hmiPanel.SetProgramExecutionState(
                            isExecuting: true,
                            canStart: false,
                            canIterate: false,
                            canStop: false);
					}
					break;
			}

			// These refreshes run for every status and read the flags set above, so they have to
			// come after the switch.
			UpdateIterationButtonsState();
			UpdateHMIDesignerEnableState();
			UpdateStatusBarText();
			UpdatePropertiesControlRerunState();

			// Project explorer icon refresh
            projectExplorer.ProgramPaused = ApplicationStatus == ApplicationStatus.Paused &&
                programExecutor.ExecutionState == ExecutionState.Paused;

            //Part of selected element in PropertyControl(ComboBox list) may need to be invalidated to disable/enable item in the combobox.
            //Its definitely related to memorizedInspections filter. This is a quick fix for this filter.
            if (selectionRepresentative.Type == ProgramElementType.FilterInstance)
            {
                propertiesControl.Invalidate();
            }

            // previousStatus records the status whose UI was just applied.
            previousStatus = ApplicationStatus;
		}

        /// <summary>
        /// Wraps the executor's raw timing stats for one item, looked up by its pointer and the
        /// instance's executor id; returns null when the executor has none.
        /// </summary>
        public FilterInstanceExecutionStatistics GetElementStatistics(IntPtr ptr, MacrofilterInstance macrofilterInstance)
        {
            var timeStats = Executor.GetItemStats(ptr, macrofilterInstance.ExecutorId);
            if (timeStats == null)
            {
                return null;
            }
            return new FilterInstanceExecutionStatistics(timeStats);
        }

        /// <summary>
        /// Fires every 200 ms while the timer is enabled and does nothing when visualization is
        /// disabled. Status bar alignment is suspended around the updates and resumed in the
        /// finally block, so an exception cannot leave it suspended.
        /// </summary>
        private void ExecutionInfoTimer_Tick(object sender, EventArgs e)
        {
            if (AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.DisableVisualization)
            {
                return;
            }

            executionTime.OnExecutionTimerTick();

            executionStatusBar.SuspendAlignment();
            programExecutor.UpdateCallStack();
            try
            {
                // Both numbers use the invariant culture and two decimals, e.g. 12.3456 becomes
                // 12.35; iterations per second is shown blank when it has no value.
                executionStatusBar.SetTimeAndIps(
                    FormattableString.Invariant($"{executionTime.LoopTime:#0.00}"),
                    executionTime.IterationsPerSecond.HasValue ? FormattableString.Invariant($"{executionTime.IterationsPerSecond.Value:#0.00}") : string.Empty);
                UpdateStatusBarText();
            }
            finally
            {
                executionStatusBar.ResumeAlignment();
            }
        }

        /// <summary>
        /// Collects statistics for the selected variant and shows them in a modal dialog together
        /// with the program-wide HMI time. The auto-show option is passed into the dialog and
        /// written back after it closes, so the user's choice there is kept. Any exception is
        /// logged and reported in an error box.
        /// </summary>
        private void OpenExecutionStats(object sender, EventArgs e)
        {
            try
            {
                // For an instance not used in the program, a warning is shown first.
                if (macrofiltersNavigator.SelectedInstance?.IsGhostInstance ?? false)
                {
                    MessageBox.Show(
                        this,
                        "",
                        Translator.Tr("Program statistics could not be read"),
                        Translator.Tr("Unable to show statistics for macrofilter not used in program."),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                var selectedVariant = macrofiltersNavigator.SelectedMacrofilterVariant;
                List<ItemStatistics> statistics = GetStatisticsForVariant(selectedVariant, out float missedTime);
                using (var statsForm = new StatisticsForm(programModel, statistics, toolboxAndCatalog.GetToolboxFilters(), LastExecutionParameters.isDiagnosticMode, missedTime))
                {
                    // Total HMI time sums every macrofilter instance enumerated from the start
                    // instance, plus the start instance itself.
                    double totalHmiTime = 0;
                    var program = programModel.StartMacrofilter.StartingInstance;
                    foreach (var macrofilterInstance in program.EnumerateMacrofilterInstances())
                    {
                        totalHmiTime += macrofilterInstance.TotalHmiTime;
                    }
                    totalHmiTime += program.TotalHmiTime;
                    statsForm.SetTotalTime(programExecutor.GetExecutionStatistics(), macrofiltersNavigator.SelectedInstance.AverageHmiReadTime(), macrofiltersNavigator.SelectedInstance.AverageHmiUpdateTime(), totalHmiTime);
                    statsForm.IsAutoShown = AVSSettings.Instance.Options.AutoStats;
                    statsForm.ShowDialog(this);
                    AVSSettings.Instance.Options.AutoStats = statsForm.IsAutoShown;
                }
                statistics.Clear();
            }
            catch (Exception ex)
            {
                Log.Instance.WriteMessage(LogLevel.Error, $"{nameof(MainWindow)}.StatProgram: {ex.Message}");
                MessageBox.Show(
                    this,
                    "",
                    Translator.Tr("Error occurred while reading program statistics"),
                    ex.Message,
                    ex.ToString(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // After the error is logged and shown to the user, the handler returns.
                return;
            }

        }


        /// <summary>
        /// Returns statistics for each non-comment instance with initialization in the variant that
        /// has executor stats, and through missedTime the summed average time of executor items
        /// that none of those instances map to. A null variant or a locked parent module yields an
        /// empty list and zero.
        /// </summary>
        private List<ItemStatistics> GetStatisticsForVariant(MacrofilterVariant variant, out float missedTime)
        {
            missedTime = 0.0f;
            List<ItemStatistics> statistics = new List<ItemStatistics>();
            if (variant == null || variant.ParentModule.IsLocked)
            {
                return statistics;
            }
            // Pointers of the matched instances, used below to pick out executor items that no
            // program instance maps to.
            HashSet<IntPtr> used = new HashSet<IntPtr>();
            var instancesWithInit = variant.InstancesWithInitialization;
            foreach (var filterInstance in instancesWithInit)
            {
                if (filterInstance.FilterType.FilterKind == WelreVio.Repository.FilterKind.CommentBlock)
                    continue;

                FilterInstanceExecutionStatistics filterStats = filterInstance.GetExecutorStatistics(macrofiltersNavigator.SelectedInstance);
                if (filterStats != null)
                {
                    used.Add(filterInstance.ExecutorInstancePtr);
                    statistics.Add(new ItemStatistics(filterStats, filterInstance));
                }
            }
            List<FilterInstanceExecutionStatistics> missedStatistics = new List<FilterInstanceExecutionStatistics>();
            // Executor items are counted and fetched by the parent macro's name and this variant's
            // index.
            int index = variant.FindVariantIndex();
            int instancesCount = Executor.GetItemsCount(variant.ParentMacro.Name, index);
            for (int i = 0; i < instancesCount; i++)
            {
                var ptr = Executor.GetItemPointer(variant.ParentMacro.Name, index, i - 1);
                if (ptr != IntPtr.Zero && !used.Contains(ptr))
                //executor has a state not used in program
                {
                    var timeStats = GetElementStatistics(ptr, macrofiltersNavigator.SelectedInstance);
                    if (timeStats != null)
                    {
                        missedStatistics.Add(timeStats);
                    }
                }
            }
            // missedTime adds the average of each unmatched item; e.g. two items averaging 1.5 and
            // 2.0 give 3.5.
            foreach (var e in missedStatistics)
            {
                if (e != null)
                    missedTime += e.Avg;
            }
            return statistics;
        }

        /// <summary>
        /// Refreshes only the active port observers that pass the predicate, leaving the others as
        /// they are.
        /// </summary>
        private void UpdateExecutionResults(Func<PortObserver, bool> predicate)
        {
            //Update which ResultsRow observer to show
            foreach (PortObserver observer in ActivePortObservers.OfType<PortObserver>().Where(predicate))
            {
                observer.Update();
            }
        }
    }
}
