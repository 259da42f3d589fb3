/*
 * Drives program execution from the main window. The run, iterate forward or back,
 * iterate-one-macrofilter and step commands all pass through PrepareProgramRun, set
 * ApplicationStatus, and then ask programExecutor to start; if preparation or the start request
 * fails, the status goes back to NotStarted. Breakpoint edits reach the executor only while its
 * state is Unset. Executor notifications arrive as a dedicated window message that WndProc hands
 * to programNotifications, and the event handlers below refresh previews, the results grid, HMI
 * bindings, the project explorer and error markers. The fields delayedRerunChanges and
 * isFirstIterationCompleted carry state from one event to the next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Linq;
using System.Xml.Serialization;
using System.IO.Compression;

using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;

using TallaRo;
using TallaRo.Results;

using TallaRo.Controls;

using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using WelreVio.Execution;
using MacrofilterEventArgs = WelreVio.Execution.MacrofilterEventArgs;
using PortsEventArgs = WelreVio.Execution.PortsEventArgs;
using WelreVio.Repository;
using WelreVio.Properties;
using System.Management;
using SelectionType = WelreVio.Controls.ProgramEditor.SelectionType;

namespace WelreVio
{
	public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
	{
		/// <summary>
		/// Compares the previous and new breakpoint flags bit by bit and adds or removes only the
		/// breakpoints whose flag actually changed, so a flag that stays set or stays clear causes
		/// no call. For example, going from BeforeStepExecution alone to both flags adds only the
		/// after-breakpoint.
		/// </summary>
		private void ChangeService_BreakpointChanged(object sender, BreakPointEventArgs e)
		{
			// Breakpoint edits are forwarded only while the executor state is Unset; edits made in
			// any other state are not passed on here.
			if (programExecutor.ExecutionState != ExecutionState.Unset)
				return;
			ModelElementHost element = e.Element;
			switch (element.Type)
			{
				case ProgramElementType.FilterInstance:
					// These local functions are declared inside the FilterInstance case but are
					// also called by the MacrofilterOutputs case, which works because the whole
					// switch block is one scope.
					bool HasBefore(ExecutionBreakPointLocation value)
					{
						return (value & ExecutionBreakPointLocation.BeforeStepExecution) != 0;
					}

					bool HasAfter(ExecutionBreakPointLocation value)
					{
						return (value & ExecutionBreakPointLocation.AfterStepExecution) != 0;
					}

					if (!HasBefore(e.PrevValue) && HasBefore(e.NewValue))
						programExecutor.AddBreakPoint(UserBreakPoint.CreateBeforeInstance(e.Element.FilterInstance));
					else if (HasBefore(e.PrevValue) && !HasBefore(e.NewValue))
						programExecutor.RemoveBreakPoint(UserBreakPoint.CreateBeforeInstance(e.Element.FilterInstance));

					if (!HasAfter(e.PrevValue) && HasAfter(e.NewValue))
						programExecutor.AddBreakPoint(UserBreakPoint.CreateAfterInstance(e.Element.FilterInstance));
					else if (HasAfter(e.PrevValue) && !HasAfter(e.NewValue))
						programExecutor.RemoveBreakPoint(UserBreakPoint.CreateAfterInstance(e.Element.FilterInstance));
					break;
				// For the outputs node, breakpoints attach to the parent macrofilter variant
				// rather than to a filter instance. Element types other than these two are
				// ignored.
				case ProgramElementType.MacrofilterOutputs:
					if (!HasBefore(e.PrevValue) && HasBefore(e.NewValue))
						programExecutor.AddBreakPoint(UserBreakPoint.CreateBeforeVariantOutputs(e.Element.ParentMacrofilterVariant));
					else if (HasBefore(e.PrevValue) && !HasBefore(e.NewValue))
						programExecutor.RemoveBreakPoint(UserBreakPoint.CreateBeforeVariantOutputs(e.Element.ParentMacrofilterVariant));

					if (!HasAfter(e.PrevValue) && HasAfter(e.NewValue))
						programExecutor.AddBreakPoint(UserBreakPoint.CreateAfterVariantOutputs(e.Element.ParentMacrofilterVariant));
					else if (HasAfter(e.PrevValue) && !HasAfter(e.NewValue))
						programExecutor.RemoveBreakPoint(UserBreakPoint.CreateAfterVariantOutputs(e.Element.ParentMacrofilterVariant));
					break;
			}
		}

		/// <summary>
		/// Common gate for every run command. It first ends inline edit sessions, and a refusal
		/// aborts the run. With save-before-run on, a fresh start with unsaved changes saves first,
		/// and a failed save aborts; resuming from Paused never saves. It returns true only if the
		/// status is still NotStarted or Paused after the previous error marker is cleared and the
		/// status bar is prepared.
		/// </summary>
		private bool PrepareProgramRun()
		{
			if(!EndInlineEditSessions(InlineEditorCloseReason.Executing, EventArgs.Empty))
			{
				return false;
			}
			CloseEditingPlugin();
			// Proceeds when the status is Paused, or when it is NotStarted and CanRun() allows it.
			// Every other status, such as Iterating, Pausing or Stopping, rejects the command.
			if(ApplicationStatus != ApplicationStatus.Paused && (!(ApplicationStatus == ApplicationStatus.NotStarted) || !CanRun()))
			{
				return false;
			}
			if(DRAMEVANSettings.Instance.Options.SaveBeforeRun && IsProgramChanged && (ApplicationStatus == ApplicationStatus.NotStarted))
			{
				if(SaveProgram() == ProgramSaveResult.Failed)
				{
					return false;
				}
			}

			ClearExecutionErrorMarker();
			executionStatusBar.PrepareForExecution();

			return ApplicationStatus == ApplicationStatus.NotStarted || ApplicationStatus == ApplicationStatus.Paused;
		}

		/// <summary>
		/// Passes null as the start macrofilter, whereas the project explorer handler below passes
		/// the macrofilter the user chose.
		/// </summary>
		private void Run(object sender, EventArgs args)
		{
			RunProgram(null);
		}

		/// <summary>
		/// Starting from the project explorer is allowed only for a startable macrofilter of the
		/// loaded program, and only from NotStarted; a paused or running program ignores the
		/// request.
		/// </summary>
		private void projectExplorerTree_StartMacrofilter(Macrofilter macrofilter)
		{
			if(macrofilter == null || programModel == null || !Equals(macrofilter.ParentProgram, programModel) || !macrofilter.IsStartable)
				return;
			if(!(ApplicationStatus == ApplicationStatus.NotStarted))
				return;
			RunProgram(macrofilter);
		}

		/// <summary>
		/// While already iterating, preparation is skipped and the executor is asked for the next
		/// iteration directly. Otherwise the run is prepared, enumeration is set to forward and the
		/// status becomes Iterating before PrepareToExecution. A failure at any point, including
		/// IterateProgram returning false, resets the status to NotStarted.
		/// </summary>
		private void IterateProgramForward(object sender, EventArgs args)
		{
			if(ApplicationStatus == ApplicationStatus.Iterating)
			{
				ApplicationStatus = ApplicationStatus.Iterating;
			}
			else
			{
				if(!PrepareProgramRun())
					return;
				Executor.SetReversedEnumerationDirection(false);
				ApplicationStatus = ApplicationStatus.Iterating;
				if(!PrepareToExecution())
				{
					ApplicationStatus = ApplicationStatus.NotStarted;
					return;
				}
			}
			if(!programExecutor.IterateProgram())
			{
				ApplicationStatus = ApplicationStatus.NotStarted;
			}
		}

		/// <summary>
		/// Unlike forward iteration, there is no shortcut for an iteration already in progress. A
		/// back-iteration requested while the status is Iterating is therefore rejected by
		/// PrepareProgramRun.
		/// </summary>
		private void IterateProgramBack(object sender, EventArgs args)
		{
			if(!PrepareProgramRun())
				return;
			Executor.SetReversedEnumerationDirection(true);
			ApplicationStatus = ApplicationStatus.Iterating;

			// Because || short-circuits, RunAsync is called only after PrepareToExecution
			// succeeds; either failure resets the status.
			if(!PrepareToExecution() || !programExecutor.RunAsync(RunningMode.IterateBack))
			{
				ApplicationStatus = ApplicationStatus.NotStarted;
			}
		}

		/// <summary>
		/// Ghost instances and instances with no starting macrofilter are rejected before any
		/// preparation, so in those cases the status and the editors are left untouched.
		/// </summary>
		private void IterateCurrentMacro(object sender, EventArgs args)
		{
			MacrofilterInstance selectedInstance = macrofiltersNavigator.SelectedInstance;
			if(selectedInstance == null || selectedInstance.IsGhostInstance || selectedInstance.StartingMacrofilter == null)
				return;

			if(!PrepareProgramRun())
				return;
			Executor.SetReversedEnumerationDirection(false);
			ApplicationStatus = ApplicationStatus.Iterating;

			if(!PrepareToExecution() || !programExecutor.IterateMacroAsync(selectedInstance))
			{
				ApplicationStatus = ApplicationStatus.NotStarted;
			}
		}

		/// <summary>
		/// The navigator selection is read before preparation and passed to PrepareToExecution as
		/// the instance context, together with an empty element host. A mode other than the three
		/// step modes returns after the run has been prepared but before the status changes.
		/// </summary>
		private void Step(RunningMode mode)
		{
			MacrofilterInstance selectedInstance = macrofiltersNavigator.SelectedInstance;

			if(!PrepareProgramRun())
				return;
			Executor.SetReversedEnumerationDirection(false);

			switch(mode)
			{
				case RunningMode.StepInto: ApplicationStatus = ApplicationStatus.SteppingInto; break;
				case RunningMode.StepOut: ApplicationStatus = ApplicationStatus.SteppingOut; break;
				case RunningMode.StepOver: ApplicationStatus = ApplicationStatus.SteppingOver; break;
				default: return;
			}

			if(!PrepareToExecution(ModelElementHost.Empty, null, selectedInstance) || !programExecutor.RunAsync(mode))
			{
				ApplicationStatus = ApplicationStatus.NotStarted;
			}
		}

		/// <summary>
		/// Chooses the mode by which control raised the event. Any other sender, including the
		/// step-over controls, falls through to StepOver.
		/// </summary>
		private void Step(object sender, EventArgs args)
		{
			if(sender == stepIntoToolStripMenuItem || sender == stepIntoToolStripButton)
			{
				Step(RunningMode.StepInto);
			}
			else if(sender == stepOutToolStripButton || sender == stepOutToolStripMenuItem)
			{
				Step(RunningMode.StepOut);
			}
			else
			{
				Step(RunningMode.StepOver);				
			}
		}

		/// <summary>
		/// Only requests the pause. The status becomes Pausing here and turns into Paused in
		/// programExecutor_BusyChanged, once the executor is no longer busy and its state is
		/// Paused.
		/// </summary>
		private void Pause(object sender, EventArgs args)
		{
			CloseEditingPlugin();
			if(!PauseEnabled)
				return;
			ApplicationStatus = ApplicationStatus.Pausing;
			programExecutor.PauseAsync();
		}

		/// <summary>
		/// Ignored unless the executor state is Unset. Only runOneModeMenuItem as sender sets
		/// runOneWorkerMode; any other sender clears it.
		/// </summary>
		private void ProgramRunModeButton_Click(object sender, EventArgs e)
		{
			if(programExecutor.ExecutionState != ExecutionState.Unset)
				return;
			runOneWorkerMode = sender == runOneModeMenuItem;
			UpdateStartupMacrofiltersState();
			UpdateIterationButtonsState();			
		}
		/// <summary>
		/// Returns true when the caller may go on with an operation that needs a stopped program.
		/// An inactive executor returns true with no dialog, and with the warning disabled the
		/// program is cancelled without asking. Ticking the checkbox disables the warning even if
		/// the dialog is then cancelled.
		/// </summary>
		private bool RequestProgramStop()
		{
			if(programExecutor.Active)
			{
				if(DRAMEVANSettings.Instance.Options.DisabledDialogsSettings.WarningOnModifyingRunningProgram)
				{
					var parameters = new MessageBoxParameters
					{
						Owner = this,
						Header = ZENLEVIO.Common.Translator.Tr("Do you want to stop the program?"),
						Message = ZENLEVIO.Common.Translator.Tr("Program has to be stopped for requested operation."),
						CheckboxText = ZENLEVIO.Common.Translator.Tr("Do not show this warning again"),
						Buttons = MessageBoxButtons.OKCancel,
						Icon = MessageBoxIcon.Exclamation,
						CustomOKText = ZENLEVIO.Common.Translator.Tr("&Stop"),
					};
					var result = ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
					if(parameters.CheckboxChecked)
					{
						DRAMEVANSettings.Instance.Options.DisabledDialogsSettings.WarningOnModifyingRunningProgram = false;
					}
					if(result != DialogResult.OK)
					{
						return false;
					}
				}
				// Uses Cancel with UserAbort, whereas the Stop command calls StopAsync with
				// UserStop.
				programExecutor.Cancel(StopReason.UserAbort);
			}
			return true;
		}
		/// <summary>
		/// The Stopping status is shown only while the executor is busy, but StopAsync is requested
		/// in every case.
		/// </summary>
		private void Stop(object sender, EventArgs args)
		{
			CloseEditingPlugin();
			propertiesControl.ReleasePlugin(false); // need to release plugin.
			if(programExecutor.Busy)
			{
				ApplicationStatus = ApplicationStatus.Stopping;
			}
			programExecutor.StopAsync(StopReason.UserStop);
		}

		#region Program execution message handling
		/// <summary>
		/// Messages with the executor notification id go to programNotifications and never reach
		/// the base handler; all other messages get the default form processing.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if(m.Msg == ProgramExecutorThreadNotifications.MessageId)
			{
				programNotifications.NotificationReceived();
				return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Each preview pair refreshes only the view of its own port, and pairs with no document
		/// are skipped.
		/// </summary>
		private void programExecutor_SkippedPortsUpdateChanceOccured(object sender, PortsEventArgs e)
		{
			foreach(PortPreviewPair preview in e.Previews)
			{
				if(preview.Document != null)
				{
					preview.Document.UpdateViewOfPin(p => p == preview.Port);
				}
			}
		}
		/// <summary>
		/// When execution becomes busy, this starts timing and the info timer. When it stops, the
		/// timer is turned off and one tick is run by hand so the shown info matches the final
		/// state; that tick is skipped if the timer was already off.
		/// </summary>
		private void programExecutor_BusyChanged(object sender, EventArgs e)
		{
			if(programExecutor.Busy)
			{
				executionTime.OnExecutionStarted();
				executionInfoTimer.Enabled = true;
				return;
			}
			executionTime.OnExecutionStopped();
			if(executionInfoTimer.Enabled)
			{
				executionInfoTimer.Enabled = false;
				ExecutionInfoTimer_Tick(this, null);
			}
			if(ApplicationStatus == ApplicationStatus.Pausing && programExecutor.ExecutionState == ExecutionState.Paused)
			{
				ApplicationStatus = ApplicationStatus.Paused;
			}
		}

		private void ProgramExecutor_WorkerStateChanged(object sender, MacrofilterEventArgs e)
		{
			projectExplorer.projectExplorerTree.UpdateWorkersState(programExecutor, e.MacrofilterName);
		}
		/// <summary>
		/// While execution is active, selects the startup combo box item whose macrofilter name
		/// matches the tracked worker; when no item matches, the index stays -1 and the selection
		/// is cleared.
		/// </summary>
		private void ProgramExecutor_TrackedWorkerChanged(object sender, MacrofilterEventArgs e)
		{
			projectExplorer.projectExplorerTree.SetTrackedWorker(e.MacrofilterName);

			if(programExecutor.ExecutionState != ExecutionState.Unset)
			{
				int macroIndex = -1;

				for(int i = 0; i < startupMacroToolStripComboBox.Items.Count; i++)
				{
					Macrofilter macro = startupMacroToolStripComboBox.Items[i] as Macrofilter;
					if(macro != null && macro.Name == e.MacrofilterName)
					{
						macroIndex = i;
						break;
					}
				}

				// The flag is set only for the duration of the assignment, so any code that reads
				// it during the SelectedIndex change sees an update in progress.
				startupMacroComboBoxUpdating = true;
				startupMacroToolStripComboBox.SelectedIndex = macroIndex;
				startupMacroComboBoxUpdating = false;
			}
		}
		#endregion

		/// <summary>
		/// A port needs refreshing after filter parent runs if it is an input connected to one of
		/// parent's outputs, or an expanded structured input with a sub-port connected to those
		/// outputs. It also does if it is an output of parent, or lies under a non-ghost
		/// macroInstance. The last two tests need the port to have a parent instance.
		/// </summary>
		private bool portShouldBeUpdated(InstancedPort port, FilterInstance parent, MacrofilterInstance macroInstance)
		{
			var inputPort = port.OriginalPort as InputPort;
			if(inputPort != null && inputPort.IsConnected && parent.Outputs.Any(p => p == inputPort.Connection.SourcePort))
				return true;
			GarmetraTypedInput structuredInput = port.OriginalPort as GarmetraTypedInput;
			if(structuredInput != null && structuredInput.IsExpanded && structuredInput.ParentContainer.ExpandedPorts(structuredInput).Any(q => q.IsConnected && parent.Outputs.Contains(q.Connection.SourcePort)))
				return true;
			if(port.ParentInstance != null)
			{
				FilterInstanceOutput output = port.OriginalPort as FilterInstanceOutput;
				if(output != null && output.ParentFilter == parent)
					return true;
				if(macroInstance != null && !macroInstance.IsGhostInstance && macroInstance.IsParentOf(port.ParentInstance))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Matches only outputs whose filter has a static item in the port's instance with status
		/// ACTIVE_DESYNCHRONIZED; null ports, non-output ports and filters without a static item
		/// are skipped.
		/// </summary>
		bool UpdateAfterRerunPredicate(InstancedPort port)
		{
			if(port == null)
				return false;

			var outputPort = port.OriginalPort as FilterInstanceOutput;
			if(outputPort == null)
				return false;

			var staticItem = port.ParentInstance.GetFilterStaticItem(outputPort.ParentFilter, false);
			if(staticItem == null)
				return false;

			return staticItem.ExecutionResults.Status == ZENLEVIO.Common.Executor.ItemStatus.ACTIVE_DESYNCHRONIZED;
		}

		/// <summary>
		/// A finished rerun inside a named macro resynchronizes that macro and refreshes its
		/// desynchronized outputs. For filter instances and macrofilter inputs, preview updates
		/// then happen at once, or are queued in delayedRerunChanges when the rerun is unfinished
		/// and per-filter visualization is off.
		/// </summary>
		private void programExecutor_ItemRerunCompleted(object sender, ItemRerunCompletedEventArgs e)
		{
			if(e.RerunFinished && !String.IsNullOrEmpty(e.ParentMacro))
			{
				Macrofilter macro = programModel.FindMacrofilter(e.ParentMacro);
				macro.DesynchronizeMacroState();
				macro.SyncExecutionResults();
				macrofiltersNavigator.InvalidateExecutionResults(macro.Name);
				dataPreviewsPanel.UpdateViewsOfPin(UpdateAfterRerunPredicate);
			}
			UpdateStatusBarText();

			ExecutionModelLocation parentFilterLocation = e.ParentFilter.ToModelLocation(programModel);
			// An empty parent filter location stops processing here, after the status bar has
			// already been refreshed.
			if(e.ParentFilter.IsEmpty)
				return;
			ModelElementHost hostModel = parentFilterLocation.GetElementHost();
			ProgramElementType elementType = hostModel.Type;
			switch(elementType)
			{
				case ProgramElementType.FilterInstance:
				case ProgramElementType.MacrofilterInputs:
					FilterInstance filterInstance = null;
					if(elementType == ProgramElementType.FilterInstance)
						filterInstance = parentFilterLocation.GetFilterInstance();
					// Flushing also covers every filter queued by earlier unfinished reruns, then
					// empties the queue. For example, if unfinished reruns of filters A and B were
					// queued, the finishing rerun of C updates the ports affected by A, B or C
					// together.
					if(e.RerunFinished || DRAMEVANSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.UpdateAfterEachFilter)
					{
						dataPreviewsPanel.UpdateViewsOfPin(port =>
						{
							foreach(FilterInstance delayedRerunChange in delayedRerunChanges)
							{
								if(portShouldBeUpdated(port, delayedRerunChange, parentFilterLocation.MacrofilterInstance))
									return true;
							}
							return filterInstance != null && portShouldBeUpdated(port, filterInstance, parentFilterLocation.MacrofilterInstance);
						});
						delayedRerunChanges.Clear();
					}
					else if(filterInstance != null)
					{
						delayedRerunChanges.Add(filterInstance);
					}
					// Macrofilter inputs have no filter instance, so they stop after the preview
					// step. Filters in an Initialize section likewise skip the HMI binding,
					// results update and error markers.
					if(filterInstance == null)
						return;
					if(filterInstance.ParentSection.IsInitialize)
						return;
					if(hmiPanel != null)
					{
						hmiPanel.UpdateMacroInputBinding(parentFilterLocation.Macrofilter.Name, filterInstance.ParentVariant.FindVariantIndex(), parentFilterLocation.MacrofilterInstance.ExecutorId);
					}
					UpdateExecutionResults(filterInstance, parentFilterLocation.MacrofilterInstance);
					// An error is logged with a link to the filter, and it is marked in the
					// navigator only for non-ghost instances. Any other status except PROCESS_NONE
					// clears an earlier marker, while PROCESS_NONE leaves markers as they are.
					if(e.RerunStatus == ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ERROR)
					{
						Log.Instance.WriteMessage(LogLevel.Error, ZENLEVIO.Common.Translator.Tr("Error in execution of instance #{0} in {1}", filterInstance.FindInstanceIndex(), filterInstance.ParentSection.ShortLocationDescription), new ConsoleSelectionObject(filterInstance, ZENLEVIO.Common.SelectionType.Error));
						if(!parentFilterLocation.MacrofilterInstance.IsGhostInstance)
						{
							macrofiltersNavigator.MarkInstanceWithExecutionErrorMarker(filterInstance, parentFilterLocation.MacrofilterInstance);
						}
					}
					else if(e.RerunStatus != ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_NONE)
						macrofiltersNavigator.ClearExecutionErrorMarkerOnFilter(filterInstance);
					break;
			}
		}

		/// <summary>
		/// Both HMI synchronization handlers pass the executor's binding data to the panel and do
		/// nothing when no HMI panel exists.
		/// </summary>
		private void programExecutor_HMIOutputsSynchronization(object sender, MacrofilterEventArgs e)
		{
			if(hmiPanel != null)
			{
				hmiPanel.UpdateMacroOutputBinding(e.MacrofilterName, e.MacrofilterInstance);
			}
		}
		private void programExecutor_HMIInputsSynchronization(object sender, MacrofilterEventArgs e)
		{
			if(hmiPanel != null)
			{
				hmiPanel.UpdateMacroInputBinding(e.MacrofilterName, e.VariantIndex, e.MacrofilterInstance);
			}
		}

		/// <summary>
		/// Acts only in StepOver mode, and only when the found instance is the executor's macro
		/// breakpoint; the navigator is invalidated only if SyncExecutionResults returned true.
		/// </summary>
		private void programExecutor_SteppedInto(object sender, MacrofilterEventArgs e)
		{
			// Handle sync go to macro after Step Into.
			if(programExecutor.RunningMode == RunningMode.StepOver)
			{
				MacrofilterInstance instance = programModel.FindMacrofilterInstance(e.MacrofilterName, e.MacrofilterInstance);
				if(instance != null && programExecutor.MacroBreakPoint == instance && instance.SyncExecutionResults())
				{
					macrofiltersNavigator.InvalidateExecutionResults(e.MacrofilterName);
				}
			}
		}
		private void programExecutor_SteppedOut(object sender, MacrofilterEventArgs e)
		{
			MacrofilterInstance instance = programModel.FindMacrofilterInstance(e.MacrofilterName, e.MacrofilterInstance);
			if(instance == null)
				return;
			// Because && binds tighter than ||, not having completed a first iteration is enough
			// on its own. After that, only Step-structured macrofilters with per-filter
			// visualization are resynced.
			if(!isFirstIterationCompleted || instance.MacrofilterClass.Structure == MacroStructure.Step && DRAMEVANSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.UpdateAfterEachFilter)
			{
				if(instance.SyncExecutionResults())
				{
					macrofiltersNavigator.InvalidateExecutionResults(e.MacrofilterName);
				}
			}
		}

		/// <summary>
		/// Logs warnings, then refreshes views according to the running mode and the visualization
		/// option. Step Into and Step Over resync the current instance. They then update either the
		/// single stepped filter or, for a macrofilter call in the displayed macro, every port of
		/// its child instances. Completion flags then drive timing and bulk refreshes.
		/// </summary>
		private void programExecutor_Stepped(object sender, ExecutorStepEventArgs e)
		{
			var modelLocation = e.Location.ToModelLocation(programModel);
			if(modelLocation.IsEmpty)
				return;
			FilterInstance filterInstance = modelLocation.GetFilterInstance();
			if(e.WarningOccured && filterInstance != null)
			{
				Log.Instance.WriteMessage(LogLevel.Warning, ZENLEVIO.Common.Translator.Tr("Warning in execution of instance #{0} in {1}", filterInstance.FindInstanceIndex(), filterInstance.ParentSection.ShortLocationDescription), new ConsoleSelectionObject(filterInstance));
			}
			if(programExecutor.RunningMode == RunningMode.StepInto || programExecutor.RunningMode == RunningMode.StepOver)
			{
				// Sync go to macro after Step Into and Step Over. Step Out is handled in SteppedOut event
				if(modelLocation.MacrofilterInstance.SyncExecutionResults())
				{
					if(programExecutor.MacroBreakPoint != modelLocation.MacrofilterInstance)
					{
						macrofiltersNavigator.InvalidateExecutionResults(modelLocation.Macrofilter.Name);
					}
					if(DRAMEVANSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.UpdateAfterEachFilter ||
						(modelLocation.Macrofilter == macrofiltersNavigator.CurrentMacrofilter && filterInstance != null && filterInstance.FilterType.FilterKind != FilterKind.MacroFilter))
					{
						UpdateSingleInstancePreview(modelLocation);
						UpdateExecutionResults(filterInstance, modelLocation.MacrofilterInstance);
					}
					else if(modelLocation.Macrofilter == macrofiltersNavigator.CurrentMacrofilter && filterInstance != null && filterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
					{
						// Matches a port when its parent macro name equals a child instance name,
						// or when it is an output of that child instance. The same predicate
						// serves both the previews and the results grid.
						Func<Port, bool> updatePredicate =
							port =>
							{
								foreach(FilterInstance childInstance in modelLocation.Macrofilter.EnumerateInstances(true))
								{
									if(childInstance != null && port.ParentMacro != null && port.ParentMacro.Name == childInstance.Name)
										return true;
									FilterInstanceOutput outputPort = port as FilterInstanceOutput;
									if(outputPort != null && outputPort.ParentFilter == childInstance)
										return true;
								}
								return false;
							};
						dataPreviewsPanel.UpdateViewsOfPin(p => updatePredicate(p.OriginalPort));
						UpdateExecutionResults(
							observer => observer.OutputInstance.ParentInstance == modelLocation.MacrofilterInstance && updatePredicate(observer.Port));
					}
				}
			}
			else if(DRAMEVANSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.UpdateAfterEachFilter)
			{
				// Before the first iteration has completed, main-thread steps resync the whole
				// instance and invalidate the navigator. Later, only conditional or optional
				// filters invalidate it.
				if(!isFirstIterationCompleted && e.IsMainThread)
				{
					modelLocation.MacrofilterInstance.SyncExecutionResults();
					macrofiltersNavigator.InvalidateExecutionResults(modelLocation.Macrofilter.Name);
				}
				else if(filterInstance != null)
				{
					if(filterInstance.InstanceMode.IsConditionalOrOptional)
					{
						macrofiltersNavigator.InvalidateExecutionResults(modelLocation.Macrofilter.Name);
					}
				}
				UpdateSingleInstancePreview(modelLocation);
				UpdateExecutionResults(filterInstance, modelLocation.MacrofilterInstance);
			}
			// Only the main thread's iteration completion counts for timing and for
			// isFirstIterationCompleted, which the handlers above use to stop resyncing on every
			// step.
			if(e.ProgramIterationComplete && e.IsMainThread)
			{
				executionTime.OnIterationCompleted();
				isFirstIterationCompleted = true;
			}

			// With animation on, a finished task iteration in a step mode refreshes every preview
			// and every port row, including array elements except under Step Into.
			// Once-an-iteration visualization refreshes only this macrofilter instance's ports and
			// rows.
			if(e.TaskIterationComplete && AnimateExecution)
			{
				modelLocation.MacrofilterInstance.SyncExecutionResults();
				UpdateAllMacroExecutionResults(modelLocation.MacrofilterInstance);
				if(programExecutor.RunningMode == RunningMode.StepInto || programExecutor.RunningMode == RunningMode.StepOut || programExecutor.RunningMode == RunningMode.StepOver)
				{
					dataPreviewsPanel.UpdateAllViews();
					resultsGrid.InvalidateRowData(
						observer => observer is PortObserver,
						includeArrayElements: programExecutor.RunningMode != RunningMode.StepInto);
				}
				else if(DRAMEVANSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.UpdateOnceAnIteration)
				{
					UpdateAllMacroPortsPreviews(modelLocation.MacrofilterInstance);
					resultsGrid.InvalidateRowData(
						observer => observer is PortObserver portObserver && portObserver.OutputInstance.ParentInstance == modelLocation.MacrofilterInstance,
						includeArrayElements: programExecutor.RunningMode != RunningMode.StepInto);
				}
			}
		}
	}
}
