/*
 * Rebuilds the results grid's observer rows from either the current selection or the macrofilter
 * variant shown in the navigator, and keeps the properties control's rerun state and nil-restore
 * behaviour in step with what is selected. UpdateSelectedPortObservers gathers instanced ports
 * from macrofilter inputs, acquisition registers and filter outputs. It discards the old observers
 * through ClearSelectedPortObservers, which unsubscribes their previewed ports, then creates group
 * observers and port observers and refreshes the new ones while row layout is suspended. Observer
 * events feed back into the grid through Observer_CanExpandChanged and
 * Observer_IsValidatedChanged. The rerun methods set Rerun and RerunReason from the properties
 * owner, filter type, section and application status.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.PortLinq;
using TallaRo.Results;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace WelreVio
{
	public partial class MainWindow : Form, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor,
		ICurrentProgramFilePathProvider, IHMIServiceProvider
	{

		#region Program model event handlers

		/// <summary>
		/// A non-null updateReason makes this a request tied to one results mode, and it is ignored
		/// unless that mode is the one currently shown; with null the call gets past this first
		/// guard.
		/// </summary>
		private void UpdateSelectedPortObservers(ResultsContentMode? updateReason = null)
		{
			// Don't update selected port observers if the update concerns another results content mode
			if (updateReason != null && updateReason != AVSSettings.Instance.Options.ResultsSettings.Mode)
			{
				return;
			}

			// Don't update selected port observers if programModel is not created
			if (programModel == null)
			{
				return;
			}

			// Don't update selected port observers if Program Model is in transaction
			if (programModel.ChangeService.IsInTransaction)
			{
				return;
			}

			// Every action column is deactivated before the rows under it are rebuilt, even when
			// the method later returns without building any rows.
			foreach (IActionGridColumn column in resultsGrid.Columns.OfType<IActionGridColumn>())
			{
				column.Deactivate(true);
			}

			IEnumerable<ModelElementHost> selected = null;

			if (AVSSettings.Instance.Options.ResultsSettings.Mode == ResultsContentMode.Selection)
			{
				// In Selection mode only selected elements that have a filter instance and a
				// macrofilter instance that is not a ghost are used.
				selected = selectionService.SelectedElements
					.Where(e => e.FilterInstance != null)
					.Where(e => e.MacrofilterInstance != null && !e.MacrofilterInstance.IsGhostInstance);
			}
			else if (macrofiltersNavigator.SelectedMacrofilterVariant != null)
			{
				List<ModelElementHost> list = macrofiltersNavigator.SelectedMacrofilterVariant.InstancesWithInitialization
					.Select(instance => instance.ToElementHost(CurrentMacrofilterInstance)).ToList();

				// Both inserts go to index 0, so the inputs host ends up first, then the
				// acquisition register, then the instances: [A, B] becomes [Reg, A, B] and then
				// [Inputs, Reg, A, B].
				list.Insert(0, ModelElementHost.CreateAcquisitionRegister(macrofiltersNavigator.SelectedMacrofilterVariant, CurrentMacrofilterInstance));
				list.Insert(0, ModelElementHost.CreateMacrofilterInputs(macrofiltersNavigator.SelectedMacrofilterVariant, CurrentMacrofilterInstance));
				selected = list;
			}

			// Selected stays null when the mode is not Selection and the navigator has no variant,
			// so the old rows are dropped and the grid only repaints.
			if (selected == null)
			{
				ClearSelectedPortObservers();
				resultsGrid.Invalidate();
				return;
			}

			// With results disabled the existing observers are left in place; only a repaint
			// happens.
			if (IsResultsEnabled == false)
			{
				resultsGrid.Invalidate();
				return; // The results are disabled
			}

			try
			{
				bool showOnlyVisible = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyVisible;
				bool showOnlyLabeled = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyLabeled;
				bool showOnlyChecked = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyChecked;
				bool showOnlyTextual = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyTextual;
				bool flatList = AVSSettings.Instance.Options.ResultsSettings.FlatList;

				// Clear Category column cache
				resultsGrid.Columns.OfType<CategoryColumn>().FirstOrDefault()?.InvalidateCache();

				// Prevent events Observer_CanExpandChanged from ClearSelectedPortObservers()
				selectionPortObservers.SuspendEvents();
				ClearSelectedPortObservers();

				// Each GroupBy followed by SelectMany keeps every port but moves ports with the
				// same base name next to each other, ordered by where each name first appears:
				// base names x, y, x come out as x, x, y.
				List<InstancedPort> selectedPorts = selected.Where(e => e.Type == ProgramElementType.MacrofilterInputs).SelectMany(e =>
					e.ParentMacrofilterVariant.VariantStartPorts.Where(p => GetMacroBlockTypeHandlingVariants(p) == MacrofilterBlockType.Inputs)
						.Select(p => e.MacrofilterInstance.GetInstancePort(p))).GroupBy(p => p.OriginalPort.GetBaseName()).SelectMany(group => group).ToList();
				// Register ports are grouped separately and appended after the input ports, so
				// ports from the two blocks are never merged into one name group.
				selectedPorts.AddRange(selected.Where(e => e.Type == ProgramElementType.AcquisitionRegister).SelectMany(e =>
					e.ParentMacrofilterVariant.VariantStartPorts.Where(p => GetMacroBlockTypeHandlingVariants(p) == MacrofilterBlockType.PrevRegisters)
						.Select(p => e.MacrofilterInstance.GetInstancePort(p))).GroupBy(p => p.OriginalPort.GetBaseName()).SelectMany(group => group));
				// Status and statistics outputs are always skipped, and diagnostic outputs are
				// kept only when execution runs in diagnostics mode.
				selectedPorts.AddRange(selected.Where(e => e.Type == ProgramElementType.FilterInstance).SelectMany(element =>
					element.FilterInstance.Outputs.Where(o => !o.IsStatusPort && !o.IsStatisticsPort &&
						(o.IsDiagnostic == false || AVSSettings.Instance.Options.ExecutionInDiagnosticsMode)).Select(output =>
						element.MacrofilterInstance.GetInstancePort(output))).GroupBy(p => p.OriginalPort.GetBaseName()).SelectMany(group => group));

				// Only newly created observers go into this set, so only they get Update() at the
				// end; an observer found again gets SyncPropertyPorts instead.
				HashSet<PortObserver> updated = new HashSet<PortObserver>();
				// Variant group rows are built for the parent variant of the first host that is a
				// macrofilter-inputs or acquisition-register element.
				MacrofilterVariant variant = selected.FirstOrDefault(e => e.IsAnyOf(ProgramElementType.MacrofilterInputs, ProgramElementType.AcquisitionRegister)).ParentMacrofilterVariant;
				if (variant != null)
				{
					// Variant start ports are grouped by block type, and only the Inputs and
					// PrevRegisters groups produce rows.
					foreach (var blockType in selectedPorts.Where(o => o.OriginalPort is VariantStartPort).ToLookup(port => GetMacroBlockTypeHandlingVariants(port.OriginalPort as VariantStartPort)))
					{
						if (blockType.Key == MacrofilterBlockType.Inputs || blockType.Key == MacrofilterBlockType.PrevRegisters)
						{
							List<InstancedPort> elementSelectedPorts = blockType.Where(p => showOnlyVisible == false || p.IsVisible).ToList();
							// A group observer is created only when at least one port passes the
							// ShowOnlyVisible filter, so no header appears without children.
							if (elementSelectedPorts.Any())
							{
								MacrofilterVariantObserver macrofilterVariant = new MacrofilterVariantObserver(variant, blockType.Key);
								// The group observer is added before its port observers and is
								// passed to each of them as their parent.
								selectionPortObservers.Add(macrofilterVariant);

								foreach (InstancedPort port in elementSelectedPorts)
								{
									VariantStartPortObserver observer = new VariantStartPortObserver(port.OriginalPort as VariantStartPort, port.ParentInstance,
										macrofilterVariant);
									SubscribePreviewedPort(observer.StartPort);
									updated.Add(observer);
									selectionPortObservers.Add(observer);
								}
							}
						}
					}
				}

				// Filter outputs are grouped by their parent filter, giving one group per filter.
				foreach (var element in selectedPorts.Where(o => o.OriginalPort is FilterInstanceOutput).ToLookup(port => ((FilterInstanceOutput)port.OriginalPort).ParentFilter))
				{
					List<InstancedPort> elementSelectedPorts = element.Where(p => showOnlyVisible == false || p.IsVisible).ToList();
					if (elementSelectedPorts.Any())
					{
						FilterInstanceObserver filterObserver = null;
						// With flat list display the outputs get no parent filter row, so a
						// null parent is passed on to each output observer.
						if (flatList == false)
						{
							filterObserver = new FilterInstanceObserver(element.Key);
							selectionPortObservers.Add(filterObserver);
						}
						foreach (InstancedPort port in elementSelectedPorts)
						{
							// If an observer for the same instanced port already exists, for
							// example because the port appears twice in selectedPorts, it is
							// reused instead of adding a second row.
							FilterInstanceOutputObserver observer = selectionPortObservers.OfType<FilterInstanceOutputObserver>().Where(po => po.OutputInstance.Equals(port)).FirstOrDefault();
							if (observer == null)
							{
								observer = new FilterInstanceOutputObserver(port.OriginalPort as FilterInstanceOutput, port.ParentInstance, filterObserver);
								// A validation change is copied to the other observers of the same
								// output, an expandability change resets the grid rows, and an
								// edit request is routed to RequestProgramStop.
								observer.IsValidatedChanged += Observer_IsValidatedChanged;

								observer.CanExpandChanged += Observer_CanExpandChanged;
								observer.TrackArrayElements = this.TrackArrayElements;

								observer.CanEditProgram += this.RequestProgramStop;

								SubscribePreviewedPort(observer.Output);

								updated.Add(observer);
								selectionPortObservers.Add(observer);
							}
							else
							{
								observer.SyncPropertyPorts(); // PropertyPort might have changed
							}
						}
					}
				}
				// Row layout is suspended while each new observer updates and is resumed once
				// afterwards, rather than laying out after every observer.
				resultsGrid.SuspendRowLayout();
				foreach (var item in updated)
				{
					item.Update();
				}
				resultsGrid.ResumeRowLayout(true);
			}
			finally
			{
				// Being in finally, events resume even if building the observers throws.
				selectionPortObservers.ResumeEvents(true);
			}
			// Runs after events resume, and drops collapsed row entries that no longer have any
			// child rows.
			selectionPortObservers.RowFactory.RemoveCollapsedEntries((RowEntry entry) => entry.DescendantCount == 0);
			resultsGrid.Invalidate();
		}

		private void Observer_CanExpandChanged(object sender, EventArgs e)
		{
			// The whole row set is rebuilt whenever any output observer's expandability changes.
			this.resultsGrid.ResetRows();
		}
		#endregion

		private void propertiesControlWindow_HelpRequested(object sender, HelpEventArgs e)
		{
			// The filter-properties help is shown only when no other handler has handled the
			// request, and the event is then marked handled before the base handler runs.
			if (!e.Handled)
			{
				TallaRoHelp.Show(filterPropertiesUrl);
			}
			e.Handled = true;

			base.OnHelpRequested(e);
		}

		private void ClearSelectedPortObservers()
		{
			// Only entries that are PortObservers have a previewed port to release, and they are
			// unsubscribed before the collection is emptied.
			foreach (PortObserver observer in selectionPortObservers.OfType<PortObserver>())
			{
				UnsubscribePreviewedPort(observer.Port);
			}

			selectionPortObservers.Clear();
		}

		private void Observer_IsValidatedChanged(object sender, EventArgs e)
		{
			FilterInstanceOutputObserver portObserverSender = sender as FilterInstanceOutputObserver;
			// The casts to object force a reference comparison, so the sender is skipped while
			// other observers of the same Output take over its IsValidated value.
			foreach (FilterInstanceOutputObserver observer in selectionPortObservers.OfType<FilterInstanceOutputObserver>().Where(o => ((object)o != (object)portObserverSender) && (o.Output == portObserverSender.Output)))
			{
				observer.IsValidated = portObserverSender.IsValidated;
			}
		}

		/// <summary>
		/// The checks run in priority order: no container or a non-executable type, the Initialize
		/// section, a non-PureFunction type, a selected variant, and finally the application
		/// status; the first match decides the state.
		/// </summary>
		private void UpdateRerunStateForFilter(IGarmetraInputsContainer inputsContainer)
		{
			if (inputsContainer == null || inputsContainer.FilterType.FilterType == FilterType.Other
				|| inputsContainer.FilterType.FilterType == FilterType.StaticObject)
			{
				// No input container selected - disable rerun
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
				this.propertiesControl.RerunReason = string.Empty;
				return;
			}

			// Rerun control is disabled for Initialize filters.
			FilterInstance filterInstance = inputsContainer as FilterInstance;
			// The section check applies only when the container is a FilterInstance; other
			// containers skip it.
			if (filterInstance != null && filterInstance.ParentSection.IsInitialize)
			{
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
				this.propertiesControl.RerunReason = Translator.Tr("Filters in initialize section does not perform rerun.");
				return;
			}

			// Any filter type other than PureFunction shows the control but blocks rerun, with a reason.
			// The Other and StaticObject cases repeat types that were already caught above.
			if (inputsContainer.FilterType.FilterType != FilterType.PureFunction)
			{
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
				string rerunReason;

				switch (inputsContainer.FilterType.FilterType)
				{
					case FilterType.LoopAccumulator:
						rerunReason = Translator.Tr("Filters which accumulated data in next macro iterations cannot be executed in rerun mode.");
						break;

					case FilterType.IOFunction:
					case FilterType.IOLoopGenerator:
						rerunReason = Translator.Tr("Filters which uses external resources cannot be executed in rerun mode.");
						break;

					case FilterType.LoopGenerator:
						rerunReason = Translator.Tr("Loop generators cannot be executed in rerun mode.");
						break;

					case FilterType.Other:
					case FilterType.StaticObject:
						rerunReason = Translator.Tr("Objects like comment block cannot be executed in rerun mode.");
						break;

					default:
						// A filter type not listed here throws instead of leaving the reason
						// unset.
						throw new ArgumentOutOfRangeException();
				}
				this.propertiesControl.RerunReason = rerunReason;

				return;

			}


			// This reads SelectedInputsContainer rather than the inputsContainer argument; the
			// call from UpdatePropertiesControlRerunState passes that same property.
			if (SelectedInputsContainer is MacrofilterVariant)
			{
				// Variant selected
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
				this.propertiesControl.RerunReason = Translator.Tr("Changing values on macrofilter variant block does not perform rerun.");
				return;
			}

			// Rerun becomes Active only while the application is paused or has not started.
			if (ApplicationStatus == ApplicationStatus.Paused
				|| ApplicationStatus == ApplicationStatus.NotStarted)
			{
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Active;
				this.propertiesControl.RerunReason = string.Empty;
			}
			else
			{
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
				this.propertiesControl.RerunReason = Translator.Tr("Application is not started.");
			}
		}

		private void UpdateRerunStateForGlobalParameter()
		{
			// Rerun is Inactive in both branches for global parameters; only the displayed reason
			// depends on whether the application is paused.
			if (ApplicationStatus == ApplicationStatus.Paused)
			{
				this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
				this.propertiesControl.RerunReason =
					 Translator.Tr("Global parameters cannot be modified when application is running.");
				return;
			}

			this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
			this.propertiesControl.RerunReason = string.Empty;
		}

		private void UpdatePropertiesControlRerunState()
		{
			// Owner values not listed here leave the current rerun state unchanged.
			switch (CurrentPropertiesOwner)
			{
				case PropertiesWindowOwner.None:
					// No input container selected - disable rerun
					this.propertiesControl.Rerun = PropertiesControl.RerunState.Inactive;
					this.propertiesControl.RerunReason = string.Empty;
					break;
				case PropertiesWindowOwner.GlobalParameter:
					// global parameter
					this.UpdateRerunStateForGlobalParameter();
					this.propertiesControl.Invalidate();
					break;
				case PropertiesWindowOwner.Filter:
					// filter or macrofilter
					this.UpdateRerunStateForFilter(SelectedInputsContainer);
					break;
			}
		}

		/// <summary>
		/// PropertiesControl doesn't allow to provide language specific default values (translated default values).
		/// This event handler restores language specific default values.
		/// </summary>
		public void PropertyRestoreFromNil(object sender, RestoreFromNilArgs e)
		{
			// Nothing is done if an earlier handler already supplied data or the HMI currently
			// owns the property grid.
			if (e.Handled || IsHMIOwningPropertyGrid)
			{
				return;
			}

			if (SelectedInputsContainer == null)
			{
				return;
			}

			GarmetraTypedInput port = SelectedInputsContainer.FindInput(e.Name);

			if (port == null)
			{
				return;
			}

			// Only nillable inputs are restored, and only when a last non-nil default exists that
			// is not itself nil; otherwise e is left untouched.
			if (!port.DataType.IsNillable)
			{
				return;
			}

			Garmetra.Data nonNilData = port.LastNonNilDefaultData;
			if (nonNilData == null || nonNilData.IsNil)
			{
				return;
			}

			e.Data = nonNilData;
			e.Handled = true;
		}

		public static void UpdateAttributesOnPropertyChange(IPortAttributesContainer port, ChangeReason reason, string portName)
		{
			if (port == null || string.IsNullOrEmpty(portName))
			{
				return;
			}

			// Item2 of the split name is used as the attribute child's name in every case below.
			var nameSplit = PortChildrenData.SplitName(portName);

			switch (reason)
			{
				case ChangeReason.NilValueSet:
					PortAttributesContainer.RemoveChild_PreserveOrder(port, nameSplit.Item2);
					break;

				// Tracking array elements removes the child like a nil value does and also drops
				// the plugin configuration, coordinate system and background image.
				case ChangeReason.TrackedArrayElements:
					PortAttributesContainer.RemoveChild_PreserveOrder(port, nameSplit.Item2);
					if (port.PluginConfig != null)
					{
						port.PluginConfig.Clear();
					}
					port.PluginConfig = null;
					port.CoordinateSystem = null;
					port.BackgroundImage = null;
					break;

				case ChangeReason.RestoreFromNil:
					// Restoring from nil adds a new attribute child for the port; reasons not
					// listed in this switch change nothing.
					var attribute = new PortChildrenData(nameSplit.Item2, port);
					PortAttributesContainer.AddChild_PreserveOrder(port, attribute);
					break;
			}
		}
	}
}
