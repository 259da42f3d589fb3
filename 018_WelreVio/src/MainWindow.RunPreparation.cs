/*
 * Prepares the loaded program for execution, starts it, and keeps previews, the results grid and
 * the editors in step with execution results. RunProgram and RunUntilHere first pass
 * PrepareProgramRun, set ApplicationStatus to Running and then call PrepareToExecution; if
 * preparation or RunAsync fails, the status returns to NotStarted. PrepareToExecution does a full
 * reset and hands the program to the executor only while the executor state is Unset. On every
 * call it installs the tracked worker, the breakpoints and the visualization mode. CanRun gathers
 * program issues and decides whether the run goes ahead silently, after a prompt, or not at all.
 * The Update* methods walk macrofilter instances recursively to refresh the displayed results.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using SkinSoft.VisualStyler;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Results;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using ProgramEditor = WelreVio.Controls.ProgramEditor;
using Problems = WelreVio.Program.Problems;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio {
	public partial class MainWindow: Form, IHMIServiceProvider, ITranslatableControl, ProgramEditor.IProgramProblemVisualizer, Execution.IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider {

		/// <summary>
		/// Refreshes results for port observers whose port is an output of the given filter. With a
		/// null macrofilterInstance, outputs under any parent instance match; otherwise only
		/// outputs whose output instance belongs to that macro instance match. A null filter does
		/// nothing.
		/// </summary>
		void UpdateExecutionResults(FilterInstance instance, MacrofilterInstance macrofilterInstance) {
			if(instance == null)
				return;
			UpdateExecutionResults(po => {
				var filterOutput = po.Port as FilterInstanceOutput;
				return filterOutput != null && filterOutput.ParentFilter == instance && (macrofilterInstance == null || po.OutputInstance.ParentInstance == macrofilterInstance);
			});
		}

		/// <summary>
		/// Refreshes previews and result rows for one location. Empty locations and ghost instances
		/// are skipped.
		/// </summary>
		void UpdateSingleInstancePreview(ExecutionModelLocation location) {
			if(location.IsEmpty || location.MacrofilterInstance.IsGhostInstance)
				return;
			var filterInstance = location.GetFilterInstance();
			if(filterInstance != null) {
				dataPreviewsPanel.UpdateViewsOfPin(PortFinder.GetInstancePortFinder(filterInstance, location.MacrofilterInstance));
				// The flag passed is true whenever the executor's running mode is anything other
				// than Run.
				resultsGrid.InvalidateRowData(observer => observer is FilterInstanceOutputObserver && ((FilterInstanceOutputObserver)observer).Output.ParentFilter == filterInstance, programExecutor.RunningMode != RunningMode.Run);
			} else if(location.MacrofilterVariant != null) {
				ModelElementHost macroElementHost = location.GetElementHost();
				if(macroElementHost.Type == ProgramElementType.MacrofilterRegister)
					dataPreviewsPanel.UpdateViewsOfPin(PortFinder.GetMacroRegisterPortFinder(location.MacrofilterInstance));
				else if(macroElementHost.Type == ProgramElementType.MacrofilterInput)
					dataPreviewsPanel.UpdateViewsOfPin(PortFinder.GetMacroInputPortFinder(location.MacrofilterInstance));
				else if(macroElementHost.Type == ProgramElementType.MacrofilterOutputs)
					dataPreviewsPanel.UpdateViewsOfPin(PortFinder.GetMacroEndPortFinder(location.MacrofilterInstance));
				resultsGrid.InvalidateRowData(observer => observer is VariantStartPortObserver && ((VariantStartPortObserver)observer).ParentMacroInstance == location.MacrofilterInstance, programExecutor.RunningMode != RunningMode.Run);
			}
		}

		/// <summary>
		/// Recursive refresh. It invalidates the navigator entry by class name, then walks the
		/// initialization section and every section of every variant.
		/// </summary>
		void UpdateAllMacroExecutionResults(MacrofilterInstance macrofilterInstance) {
			if(macrofilterInstance == null)
				return;
			macrofiltersNavigator.InvalidateExecutionResults(macrofilterInstance.MacrofilterClass.Name);
			UpdateSectionExecutionResults(macrofilterInstance, macrofilterInstance.MacrofilterClass.SectionInitialization);
			foreach(MacrofilterVariant variant in macrofilterInstance.MacrofilterClass.Variants)
				foreach(MacrofilterVariantSection variantSection in variant.Sections)
					UpdateSectionExecutionResults(macrofilterInstance, variantSection);
		}

		void UpdateSectionExecutionResults(MacrofilterInstance macrofilterInstance, MacrofilterVariantSection section) {
			foreach(FilterInstance instance in section.Instances) {
				if(instance.FilterType.FilterKind == FilterKind.MacroFilter) {
					// Nested macrofilters are refreshed before the filter's own outputs. Instances
					// with Task structure are not descended into, so their inner results are left
					// as they are.
					MacrofilterInstance subMacrofilterInstance = macrofilterInstance.GetFilterStaticItem(instance, false) as MacrofilterInstance;
					if(subMacrofilterInstance != null && subMacrofilterInstance.MacrofilterClass.Structure != MacroStructure.Task)
						UpdateAllMacroExecutionResults(subMacrofilterInstance);
				}
				UpdateExecutionResults(instance, macrofilterInstance);
			}
		}

		void UpdateAllMacroPortsPreviews(MacrofilterInstance macroInstance) {
			// Covers all three macro pin kinds (input, register, end) of this one instance in a
			// single pass.
			dataPreviewsPanel.UpdateViewsOfPin(pp => pp.ParentInstance == macroInstance && (pp.Type == InstancedPortType.MacroPinInput || pp.Type == InstancedPortType.MacroPinRegister || pp.Type == InstancedPortType.MacroPinEnd));
			resultsGrid.InvalidateRowData(o => o is VariantStartPortObserver && ((VariantStartPortObserver)o).ParentMacroInstance == macroInstance, programExecutor.RunningMode != RunningMode.Run);
		}

		/// <summary>
		/// Rebuilds every inspection subscription from scratch. The manager is cleared first, so
		/// ports no longer previewed or observed stop being inspected. Each previewed port, active
		/// observer port and editor canvas is then subscribed again, followed by the HMI readers
		/// and writers.
		/// </summary>
		void RecreateInspectionPoints() {
			ProgramExecutorInspectionManager manager = programExecutor.ProgramInspections;
			manager.Clear();
			foreach(DataPreviewDocument doc in dataPreviewsPanel.DataPreviewWindows)
				foreach(InstancedPort instancedPort in doc.PreviewedPorts)
					SubscribePreviewedPort(instancedPort.OriginalPort);
			foreach(PortObserver po in ActivePortObservers)
				SubscribePreviewedPort(po.Port);
			foreach(ProgramCanvas canvas in macrofiltersNavigator.EditorPanels)
				UpdateInspectedMacrofilter(canvas);
			if(hmiPanel != null) {
				foreach(string reader in hmiPanel.GetReadingMacrofilters())
					manager.AddHMIReader(reader);
				foreach(string writer in hmiPanel.GetWritingMacrofilters())
					manager.AddHMIWriter(writer);
			}
		}

		/// <summary>
		/// Returns false, after cancelling the executor with ExecutionError and showing a message,
		/// on any exception. When the executor is not Unset, as when resuming from a pause, only
		/// the tracked worker, breakpoints and visualization mode are refreshed.
		/// </summary>
		bool PrepareToExecution(ModelElementHost runUntilHerePoint, Macrofilter macroToRun, MacrofilterInstance trackingPoint) {
			try {
				if(programExecutor.ExecutionState == ExecutionState.Unset) {
					programExecutor.Reset();
					programStartTime = DateTime.Now;
					isFirstIterationCompleted = false;
					dataPreviewsPanel.ResetAllViews();
					foreach(PortObserver po in ActivePortObservers)
						po.ResetArraySizeCache();
					if(!macrofiltersNavigator.PrepareToExecution())
						return false;
					if(hmiPanel != null)
						hmiPanel.ResetTestBinders();
					// In one-worker mode with no explicit macro, the start macrofilter is passed
					// so the executor is given a concrete worker.
					if(macroToRun == null && runOneWorkerMode)
						macroToRun = programModel.StartMacrofilter;
					try {
						if(!programExecutor.SetProgram(programModel, macroToRun))
							throw new ApplicationException(@"Error during setting program to executor module.");
					} catch(InvalidFilterInstanceException ex) {
						var filter = ex.Instance;
						var rootMacroInstance = filter.ParentMacro.Instances.First( i => i.ExecutorId != -1 );
						macrofiltersNavigator.SelectedContainer = new ProgramEditor.FilterContainer( filter, rootMacroInstance );
						selectionService.Select( ModelElementHost.CreateFilterInstance( filter, rootMacroInstance ) );
						throw;
					}
					if(trackingPoint != null)
						programExecutor.SetTrackedWorker(trackingPoint);
					SetExecutionParameters();
					// The HMI form is activated only if test mode was entered and the
					// SimulateExecutorHMI option is off; editor selection is cleared whenever the
					// HMI document has a parent form.
					if(hmiPanel != null && hmiPanel.SwitchToTestMode(GetProgramData(), CurrentProgramFilePath))
						if(hmiDocument != null && hmiDocument.ParentForm != null) {
							if(!AVSSettings.Instance.Options.SimulateExecutorHMI)
								hmiDocument.ParentForm.Activate();
							macrofiltersNavigator.ClearSelection();
						}
					// Inspection points are rebuilt after SetProgram and before UpdateAllViews, so
					// the refreshed previews read from the newly set program.
					RecreateInspectionPoints();
					dataPreviewsPanel.UpdateAllViews();
					UpdateStartupMacrofilterCombo();
				}
				// A run-until-here target replaces any tracking point set in the block above.
				if(!runUntilHerePoint.IsEmpty)
					programExecutor.SetTrackedWorker(runUntilHerePoint.MacrofilterInstance);
				InitializeBreakPoints(runUntilHerePoint);
				programModel.SyncExecutionResults();
				executionStatusBar.ClearCallStack();
				// In once-per-iteration mode during a run, live updates are suspended: previews
				// are locked, the console is paused, the execution marker is hidden and editor
				// results are cleared. Otherwise results are only invalidated.
				if(AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.UpdateOnceAnIteration && ApplicationStatus == ApplicationStatus.Running) {
					foreach(DataPreviewDocument doc in dataPreviewsPanel.DataPreviewWindows)
						doc.SuspendUpdate();
					dataPreviewsPanel.PreviewsVisualizationLocked = true;
					consoleWindow.Console.SuspendUpdate();
					ExecutionMarkerAppearance = ProgramEditor.ExecutionMarkerAppearance.None;
					macrofiltersNavigator.ClearExecutionResults();
					macrofiltersNavigator.Refresh();
				} else
					macrofiltersNavigator.InvalidateExecutionResults();
				return true;
			} catch(OutOfMemoryException oom) {
				programExecutor.Cancel(StopReason.ExecutionError);
				MessageBox.Show(this, "", Translator.Tr("Out of memory"), Translator.Tr("Failed to initialize program execution due to out of memory exception.") + Environment.NewLine + oom.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			} catch(HMI.Data.BadGarmetraConversionException ex) {
				programExecutor.Cancel(StopReason.ExecutionError);
				ShowDetailedMessage(Translator.Tr("Cannot execute program"), Translator.Tr("Failed to initialize program execution due to incompatible connection with HMI"), ex.Message, MessageBoxIcon.Error, false, null);
				Log.Instance.WriteMessage(LogLevel.Error, @"[Runtime] " + ex.Message, null);
				return false;
			} catch(Exception ex) {
				// Log errors recorded since programStartTime are appended to the exception text.
				// For example, message "A" and logged text "B" give "A B". programStartTime is set
				// only on a fresh start.
				string errorMsg = Log.Instance.GetRecentErrors(programStartTime);
				if(String.IsNullOrEmpty(errorMsg)) {
					errorMsg = ex.Message;
				} else {
					errorMsg = string.Format(@"{0} {1}", ex.Message, errorMsg);
				}
				programExecutor.Cancel(StopReason.ExecutionError);
				ShowDetailedMessage(Translator.Tr("Cannot execute program"), Translator.Tr("Failed to initialize program execution"), errorMsg, MessageBoxIcon.Error, false, null);
				return false;
			}
		}

		bool PrepareToExecution() {
			return PrepareToExecution(ModelElementHost.Empty, null, null);
		}

		/// <summary>
		/// Returns true with no dialog when there are no problems or only non-blocking warnings.
		/// Non-blocking problems above warning level bring up a Close/Run Anyway prompt. Blocking
		/// problems get an error dialog with Close only. Either way the result is true only if the
		/// dialog returns Yes.
		/// </summary>
		bool CanRun() {
			if(programModel == null || programModel.IsStartUpProgramEmpty) {
				MessageBox.Show(this, "", Translator.Tr("Program is empty"), Translator.Tr("There are no filters in the program. Please, add at least one filter."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			// Each editor service and action column is asked to deactivate. Any refusal cancels
			// the run, and because Any stops at the first refusal, later services are not asked.
			if(macrofiltersNavigator.EditorPanels.SelectMany( e => e.Services ).Any( service => !service.Deactivate( false ) ))
				return false;
			if(resultsGrid.Columns.OfType<IActionGridColumn>().Any(column => !column.Deactivate(false)))
				return false;
			ProblemFiltrationOptions options = new ProblemFiltrationOptions() {
				IgnoreNotUsedMacrofilters = true,
				IgnoreWarningsInDisabledMacrofilters = AVSSettings.Instance.Options.ProgramEditorSettings.IgnoreWarningsInDisabledMacrofilters
			};
			List<IProgramProblem> problems = programModel.GetIssues(options).ToList();
			ProgramProblemsDlg.MessageType imageType = ProgramProblemsDlg.MessageType.Warning;
			string infoText = null, headerText = null;
			ProgramProblemsDlg.Buttons? buttons = null;
			// Array synchronization problems are added only when the option is on, and they take
			// part in the same classification as the other issues.
			if(AVSSettings.Instance.Options.ProgramEditorSettings.CheckArraySyncBeforeProgramStart) {
				IList<InputsArraySynchronization> arrReqProblems = ProgramMetadataAnalysis.GetArraySyncProblems(programModel, true, false, false);
				if(arrReqProblems != null && arrReqProblems.Count > 0)
					problems.AddRange(arrReqProblems);
			}
			if(problems.Count == 0)
				return true;
			// Example: two warnings that do not prevent execution return true at once, but a
			// warning plus a non-preventing error-level problem falls through to the Run Anyway
			// prompt.
			if(problems.All( problem => !problem.PreventsProgramExecution && problem.Level == ProgramProblemLevel.Warning )) {
				return true;
			}
			if(problems.All( problem => !problem.PreventsProgramExecution )) {
				infoText = problems.Count > 1 ? Translator.Tr( "Program contains following issues:" ) : Translator.Tr( "Program contains a following issue:" );
				headerText = Translator.Tr( "Do you really want to execute this program?" );
				buttons = ProgramProblemsDlg.Buttons.Close | ProgramProblemsDlg.Buttons.RunAnyway;
				Log.Instance.WriteMessage( LogLevel.Info, MessageHelper.GetInvalidItemsMessage( problems, infoText, false ) );
			} else {
				infoText = problems.Count > 1 ? Translator.Tr( "Program contains invalid elements and cannot be executed:" ) : Translator.Tr( "Program contains an invalid element and cannot be executed:" );
				headerText = Translator.Tr( "Cannot execute program" );
				buttons = ProgramProblemsDlg.Buttons.Close;
				imageType = ProgramProblemsDlg.MessageType.Error;
				Log.Instance.WriteMessage( LogLevel.Error, MessageHelper.GetInvalidItemsMessage( problems, infoText, false ) );
			}
			// Clicking a problem in the dialog marks it in the program editor while the dialog is
			// still open.
			using(ProgramProblemsDlg dlg = new ProgramProblemsDlg()) {
				dlg.HeaderText = headerText;
				dlg.InformationText = infoText;
				dlg.ButtonsVisible = buttons.Value;
				dlg.SetProblems(problems);
				dlg.ImageType = imageType;
				dlg.ProgramProblemSelected += (sender, args) => MarkProgramProblem(args.Problem);
				return dlg.ShowDialog(this) == DialogResult.Yes;
			}
		}
		
		/// <summary>
		/// Passes true to ReleasePlugin, forcing the plugin editor in the properties control to
		/// close.
		/// </summary>
		public void CloseEditingPlugin() {
			// force close plugin editing
			propertiesControl.ReleasePlugin( true );
		}

		/// <summary>
		/// The status is set to Running before preparation, and the code reverts it to NotStarted
		/// if either PrepareToExecution or RunAsync reports failure.
		/// </summary>
		public void RunProgram(Macrofilter macroToRun = null) {
			if(!PrepareProgramRun())
				return;
			Executor.SetReversedEnumerationDirection(false);
			ApplicationStatus = ApplicationStatus.Running;
			if(PrepareToExecution(ModelElementHost.Empty, macroToRun, null) && programExecutor.RunAsync(RunningMode.Run))
				return;
			ApplicationStatus = ApplicationStatus.NotStarted;
		}

		public void RunUntilHere(ModelElementHost element) {
			if(element.IsEmpty)
				return;
			// Only filter instances, macrofilters and macrofilter outputs can be targets; these
			// are the kinds InitializeBreakPoints turns into a run-until-here breakpoint.
			if (element.Type != ProgramElementType.FilterInstance && element.Type != ProgramElementType.Macrofilter && element.Type != ProgramElementType.MacrofilterOutputs)
				return;
			MacrofilterInstance macrofilterInstance = element.MacrofilterInstance;
			if(macrofilterInstance == null || macrofilterInstance.IsGhostInstance)
				return;
			Macrofilter startingMacrofilter = macrofilterInstance.StartingMacrofilter;
			// The target's starting macrofilter must be startable. A non-start one is also
			// rejected when its worker task is disabled or one-worker mode is active.
			if(startingMacrofilter == null || !startingMacrofilter.IsStartable || (!startingMacrofilter.IsStart && (startingMacrofilter.WorkerTaskDisabled || runOneWorkerMode)))
				return;
			// While paused, the target's own worker must also be paused; otherwise the request is
			// ignored.
			if(programExecutor.ExecutionState == ExecutionState.Paused && programExecutor.GetWorkerState(startingMacrofilter.Name) != WorkerExecutionState.Paused)
				return;
			if(!PrepareProgramRun())
				return;
			Executor.SetReversedEnumerationDirection(false);
			ApplicationStatus = ApplicationStatus.Running;
			if(PrepareToExecution(element, null, null) && programExecutor.RunAsync(RunningMode.Run))
				return;
			ApplicationStatus = ApplicationStatus.NotStarted;
		}

		/// <summary>
		/// Acts only when exactly one element is selected.
		/// </summary>
		public void RunUntilHere(IProgramSelectionService selectionProvider) {
			if(selectionProvider != null && selectionProvider.Size == 1)
				RunUntilHere(selectionProvider.SelectedElements.First());
		}
		/// <summary>
		/// Running is allowed from the NotStarted and Paused states only.
		/// </summary>
		bool IProgramRunner.CanRun { get { return ApplicationStatus == ApplicationStatus.NotStarted || ApplicationStatus == ApplicationStatus.Paused; } }

		/// <summary>
		/// Records the diagnostics-mode option in LastExecutionParameters at the moment the program
		/// starts.
		/// </summary>
		void SetExecutionParameters() {
			var param =  new LastExecutionParams() {
				isDiagnosticMode = AVSSettings.Instance.Options.ExecutionInDiagnosticsMode
			};
			LastExecutionParameters = param;
		}

		/// <summary>
		/// Works only while paused with a loaded model, and only if the executor accepts the worker
		/// name. The editor then shows the tracked location if its macrofilter is browsable.
		/// Otherwise it shows a root macrofilter of that name that has exactly one variant. If
		/// neither applies, the selection is left as it is, but the editors are still invalidated.
		/// </summary>
		void SwitchTrackedWorker(string name) {
			if(programExecutor.ExecutionState != ExecutionState.Paused || programModel == null)
				return;
			if(!programExecutor.SetTrackedWorker(name))
				return;
			macrofiltersNavigator.UpdateExecutionMarker();
			UpdateIterationButtonsState();
			UpdateStatusBarText();
			FilterContainer newContainer = FilterContainer.Empty;
			ExecutionModelLocation location = programExecutor.GetTrackedWorkerLocation().ToModelLocation(programModel);
			if(!location.IsEmpty && location.Macrofilter.IsBrowsable)
				newContainer = new FilterContainer(location.MacrofilterVariant, location.MacrofilterInstance);
			else {
				Macrofilter macrofilter = programModel.FindMacrofilter(name);
				if(macrofilter != null && macrofilter.IsRoot && macrofilter.Variants.Count == 1)
					newContainer = new FilterContainer(macrofilter.Variants[0], macrofilter.StartingInstance);
			}
			if(!newContainer.IsEmpty) {
				macrofiltersNavigator.SelectedContainer = newContainer;
				macrofiltersNavigator.CurrentEditor.ScrollToExecution();
			}
			macrofiltersNavigator.InvalidateAllProgramEditors();
		}

		/// <summary>
		/// Builds the complete breakpoint list on each call and hands it to the executor, replacing
		/// the previous set. The list holds the run-until-here point, mandatory-input breakpoints
		/// and user breakpoints.
		/// </summary>
		void InitializeBreakPoints(ModelElementHost runUntilHerePoint) {
			var breakPoints = new List<ProgramBreakPoint>();
			if(!runUntilHerePoint.IsEmpty) {
				// For macrofilter outputs the breakpoint is placed on the parent variant rather
				// than on a filter instance.
				if(runUntilHerePoint.Type == ProgramElementType.FilterInstance || runUntilHerePoint.Type == ProgramElementType.Macrofilter)
					breakPoints.Add(new RunUntilHereBreakPoint(runUntilHerePoint.FilterInstance, runUntilHerePoint.MacrofilterInstance));
				else if(runUntilHerePoint.Type == ProgramElementType.MacrofilterOutputs)
					breakPoints.Add(new RunUntilHereBreakPoint(runUntilHerePoint.ParentMacrofilterVariant, runUntilHerePoint.MacrofilterInstance));
			}
			ProblemFiltrationOptions problemFiltrationOptions = new ProblemFiltrationOptions() {
				IgnoreNotUsedMacrofilters = true,
				IgnoreWarningsInDisabledMacrofilters = AVSSettings.Instance.Options.ProgramEditorSettings.IgnoreWarningsInDisabledMacrofilters,
				ProblemLevels = ProgramProblemLevel.Error.AndHigher(),
			};
			var mandatoryInputNotSetProblems = programModel.GetIssues(problemFiltrationOptions).OfType<Program.Problems.MandatoryInputNotSet>().ToList();
			if(mandatoryInputNotSetProblems.Any()) {
				var filterMandatoryInputs = new Dictionary<FilterInstance, List<FilterInstanceInput>>();
				foreach(Program.Problems.MandatoryInputNotSet problem in mandatoryInputNotSetProblems) {
					var input = problem.Port as FilterInstanceInput;
					// The problem is rechecked against the current input state. Inputs are grouped
					// by filter, so two missing inputs on the same filter give one
					// MandatoryInputBreakPoint with both inputs.
					if(input != null && input.HasMandatoryInputNotSet()) {
						var filter = input.ParentFilter;
						if(!filterMandatoryInputs.ContainsKey(filter))
							filterMandatoryInputs[filter] = new List<FilterInstanceInput>();
						filterMandatoryInputs[filter].Add(input);
					}
				}
				foreach(var item in filterMandatoryInputs)
					if(item.Value.Count > 0)
						breakPoints.Add(new MandatoryInputBreakPoint(item.Key, item.Value));
			}
			// User breakpoints are taken only from macrofilters in unlocked modules. At least one
			// non-ghost instance must run under a root starting macrofilter that is the start, is
			// an event handler, or has its worker task enabled.
			foreach(Macrofilter macrofilter in programModel.AllMacrofilters)
				if(!macrofilter.ParentModule.IsLocked)
					if(macrofilter.Instances.Any(instance =>
						!instance.IsGhostInstance && instance.StartingMacrofilter is var startingMacro && startingMacro != null && startingMacro.IsRoot
						&& (startingMacro.IsStart || startingMacro.UseType == MacroUseType.EventHandler || !startingMacro.WorkerTaskDisabled)))
						breakPoints.AddRange(UserBreakPoint.FromMacrofilter(macrofilter));
			programExecutor.SetBreakPoints(breakPoints);
		}
		
	}
}
