/*
 * Keeps one main program editor, held by the navigator, in step with a list of undocked editor
 * panels. It pushes shared display settings to every editor and forwards each canvas's events out
 * through its own events. The Editors sequence yields the main editor first and then each undocked
 * panel's editor, and most broadcast methods walk that set or pick editors by macro, variant or
 * name. Undocked panels are built by CreateNewUndockedProgramEditorPanel, wired to the same
 * handlers as the main canvas, and dropped from the list when disposed.
 * MainProgramEditorHeldByNavigator must hold an editor before most methods run, since they use it
 * directly.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.Controls.ProgramEditor
{
	internal class ProgramEditorsManager : IUndockedProgramEditorPanelBuilder
	{
		/// <summary>
		/// Main editor. Its canvas is the only one whose navigate-forward and navigate-backward
		/// requests are passed on.
		/// </summary>
		private ProgramEditor mainProgramEditorHeldByNavigator;

		/// <summary>
		/// Stored setting values. New undocked editors copy them at creation, and each setter also
		/// pushes its value to every current editor.
		/// </summary>
		private bool readonlyMode;

		private ExecutionMarkerAppearance executionMarkerAppearance;

		private bool showExecutionAnimator;
		private bool animateExecution;

		private readonly IProgramSelectionService selectionService;
		private readonly IProgramHighlightService highlightService;
		private readonly IProgramRunner programRunner;

		private readonly DataSourceColorProvider dataSourceColorProvider;

		/// <summary>
		/// Persistent undocked panels. Preview panels are never added, and undockedPanel_Disposed
		/// removes a panel once it is disposed.
		/// </summary>
		private List<UndockedProgramEditorPanel> undockedEditors = new List<UndockedProgramEditorPanel>();

		internal event UndockEditorPanelRequestEventHandler UndockEditorPanelRequest;

		internal event UndockEditorPanelRequestEventHandler CloseUndockedEditorPanelRequest;

		public event DragEventHandler CustomDragOver;

		public event DragEventHandler CustomDragDrop;

		internal ProgramEditorsManager(
			IProgramSelectionService selectionService,
			IProgramHighlightService highlightService,
			IProgramRunner programRunner,
			DataSourceColorProvider dataSourceColorProvider)
		{
			this.selectionService = selectionService;
			this.highlightService = highlightService;
			this.programRunner = programRunner;
			this.dataSourceColorProvider = dataSourceColorProvider;
		}

		/// <summary>
		/// Lazy sequence, so it reflects the list at enumeration time. It yields the main editor
		/// even when that field is null, so callers that reach .Canvas need it to be set.
		/// </summary>
		internal IEnumerable<ProgramEditor> Editors
		{
			get
			{
				yield return mainProgramEditorHeldByNavigator;
				foreach (var panel in undockedEditors)
				{
					yield return panel.ProgramEditorPanel;
				}
			}
		}

		internal ProgramEditor MainProgramEditorHeldByNavigator
		{
			get
			{
				return mainProgramEditorHeldByNavigator;
			}
			// Each assignment of a non-null editor adds a new set of subscriptions. Assigning the
			// same editor twice makes its events forward twice.
			set
			{
				mainProgramEditorHeldByNavigator = value;
				if (mainProgramEditorHeldByNavigator != null)
				{
					SubscribeToProgramEditorEvents(mainProgramEditorHeldByNavigator.Canvas);
				}
			}
		}

		internal bool Readonly
		{
			get
			{
				return readonlyMode;
			}
			// Later undocked editors take this stored value when they are created. Changing it
			// also updates every existing canvas.
			set
			{
				readonlyMode = value;
				foreach (var editor in Editors)
				{
					editor.Canvas.Readonly = value;
				}
			}
		}


		internal ExecutionMarkerAppearance ExecutionMarkerAppearance
		{
			get
			{
				return executionMarkerAppearance;
			}
			// Undocked editors created for an empty container keep ExecutionMarkerAppearance.None
			// and never receive this value.
			set
			{
				executionMarkerAppearance = value;
				foreach (var editor in Editors)
				{
					editor.Canvas.ExecutionMarkerAppearance = value;
				}
			}
		}

		internal bool ShowExecutionAnimator
		{ 
			get
			{
				return showExecutionAnimator;
			}
			set
			{
				showExecutionAnimator = value;
				foreach(var editor in Editors)
				{
					editor.ShowExecutionAnimator = value;
				}
			}
		}			

		internal bool AnimateExecution
		{
			get
			{
				return animateExecution;
			}
			set
			{
				animateExecution = value;
				foreach (var editor in Editors)
				{
					editor.AnimateExecution = value;
				}
			}
		}

		internal event ProgramStopRequestEventHandler ProgramStopRequested;

		private void programEditor_ProgramStopRequested(object sender, ProgramStopRequestEventArgs args)
		{
			if (ProgramStopRequested != null)
			{
				ProgramStopRequested.Invoke(sender, args);
			}
		}

		/// <summary>
		/// Add and remove go straight to the main canvas's event, so the main editor must be set
		/// before subscribing. Handlers stay on whichever canvas was main at subscription time, and
		/// undocked canvases never raise this event.
		/// </summary>
		internal event EventHandler BlockPortModified
		{
			add
			{
				mainProgramEditorHeldByNavigator.Canvas.BlockPortModified += value;
			}
			remove
			{
				mainProgramEditorHeldByNavigator.Canvas.BlockPortModified -= value;
			}
		}

		public event Action<IRepoItem> HelpActionRequested;

		private void programEditor_HelpActionRequested(IRepoItem item)
		{
			HelpActionRequested?.Invoke(item);
		}


		public event EventHandler<FilterEditRequestEventArgs> FilterEditRequested;

		private void ProgramEditor_FilterEditRequested(object sender, FilterEditRequestEventArgs e)
		{
			FilterEditRequested?.Invoke(sender, e);
		}

		public event EventHandler<FilterInputEditRequestEventArgs> FilterInputEditRequested;

		private void ProgramEditor_FilterInputEditRequested(object sender, FilterInputEditRequestEventArgs e)
		{
			FilterInputEditRequested?.Invoke(sender, e);
		}

		public event EventHandler<CanEditFilterInputRequestEventArgs> CanEditFilterInputRequested;

		private void ProgramEditor_CanEditFilterInputRequested(object sender, CanEditFilterInputRequestEventArgs e)
		{
			CanEditFilterInputRequested?.Invoke(sender, e);
		}

		public event EventHandler<CanEditFilterRequestEventArgs> CanEditFilterRequested;

		private void ProgramEditor_CanEditFilterRequested(object sender, CanEditFilterRequestEventArgs e)
		{
			CanEditFilterRequested?.Invoke(sender, e);
		}


		internal event EventHandler<PortViewEventArgs> PortShowInNewViewReuqested;

		private void programEditor_PortShowInNewViewReuqested(object sender, PortViewEventArgs e)
		{
			if (PortShowInNewViewReuqested != null)
			{
				PortShowInNewViewReuqested.Invoke(sender, e);
			}
		}

		internal event PortEventHandler PortShowInCurrentViewReuqested;

		private void programEditor_PortShowInCurrentViewReuqested(object sender, PortEventArgs e)
		{
			if (PortShowInCurrentViewReuqested != null)
			{
				PortShowInCurrentViewReuqested.Invoke(sender, e);
			}
		}

		internal event EventHandler RequestedNavigateForward;

		/// <summary>
		/// Undocked canvases are subscribed to this event too, but their requests are dropped here.
		/// Only the main canvas can move navigation forward or backward.
		/// </summary>
		private void programEditor_RequestedNavigateForward(object sender, EventArgs e)
		{
			if (!ReferenceEquals(sender, MainProgramEditorHeldByNavigator?.Canvas))
			{
				return;
			}

			if (RequestedNavigateForward != null)
			{
				RequestedNavigateForward.Invoke(sender, e);
			}
		}

		internal event EventHandler RequestedNavigateBackward;

		private void programEditor_RequestedNavigateBackward(object sender, EventArgs e)
		{
			if (!ReferenceEquals(sender, MainProgramEditorHeldByNavigator?.Canvas))
			{
				return;
			}

			if (RequestedNavigateBackward != null)
			{
				RequestedNavigateBackward.Invoke(sender, e);
			}
		}

		internal event Action<ProgramCanvas> MacrofilterVariantChanged;

		private void programEditor_MacrofilterVariantChanged(ProgramCanvas sender)
		{
			MacrofilterVariantChanged?.Invoke(sender);
		}

		internal event EventHandler UndockedEditorClosed;

		/// <summary>
		/// Wires one canvas to the manager's forwarding handlers. It is used both for the main
		/// editor and for every undocked editor, so listeners cannot tell them apart except by
		/// sender.
		/// </summary>
		private void SubscribeToProgramEditorEvents(ProgramCanvas programEditor)
		{
			programEditor.PortShowInCurrentViewReuqested += new EventHandler<PortEventArgs>(programEditor_PortShowInCurrentViewReuqested);
			programEditor.PortShowInNewViewReuqested += new EventHandler<PortViewEventArgs>(programEditor_PortShowInNewViewReuqested);
			programEditor.RequestedNavigateBackward += new EventHandler(programEditor_RequestedNavigateBackward);
			programEditor.RequestedNavigateForward += new EventHandler(programEditor_RequestedNavigateForward);
			programEditor.FilterEditRequested += new EventHandler<FilterEditRequestEventArgs>(ProgramEditor_FilterEditRequested);
			programEditor.FilterInputEditRequested += new EventHandler<FilterInputEditRequestEventArgs>(ProgramEditor_FilterInputEditRequested);
			programEditor.CanEditFilterInputRequested += new EventHandler<CanEditFilterInputRequestEventArgs>(ProgramEditor_CanEditFilterInputRequested);
			programEditor.CanEditFilterRequested += new EventHandler<CanEditFilterRequestEventArgs>(ProgramEditor_CanEditFilterRequested);
			programEditor.HelpActionRequested += new Action<IRepoItem>(programEditor_HelpActionRequested);
			programEditor.ProgramStopRequested += new ProgramStopRequestEventHandler(programEditor_ProgramStopRequested);
			programEditor.CustomDragOver += this.customDragOver;
			programEditor.CustomDragDrop += this.customDragDrop;

			// The lambda captures the canvas, so the forwarded MacrofilterVariantChanged carries
			// the canvas whose view source changed.
			programEditor.ViewSourceChanged += () => programEditor_MacrofilterVariantChanged(programEditor);
		}

		private void customDragOver(Object sender, DragEventArgs drgevent)
		{
			if(CustomDragOver!=null)
				CustomDragOver(sender, drgevent);
		}

		private void customDragDrop(Object sender, DragEventArgs drgevent)
		{
			if (CustomDragDrop != null)
				CustomDragDrop(sender, drgevent);
		}

		/// <summary>
		/// Matches panels by canvas reference. Each match gets a new view source built from the
		/// variant and instance, and its window title is refreshed to match.
		/// </summary>
		internal void NavigateUndockedProgramEditorToVariant(ProgramCanvas programEditor, MacrofilterVariant variant, MacrofilterInstance instance)
		{
			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				if (ReferenceEquals(panel.ProgramEditorPanel.Canvas, programEditor))
				{
					panel.ProgramEditorPanel.Canvas.ViewSource = new ProgramViewSource(variant, instance);
					panel.UpdateWindowTitle();
				}
			}
		}

		/// <summary>
		/// The main canvas is tested first, then each undocked canvas. Only canvases the predicate
		/// accepts reload their view.
		/// </summary>
		internal void UpdateProgramEditors(Predicate<ProgramCanvas> programEditorPredicate)
		{
			if (programEditorPredicate.Invoke(mainProgramEditorHeldByNavigator.Canvas))
			{
				mainProgramEditorHeldByNavigator.Canvas.ReloadView();
			}

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				if (programEditorPredicate.Invoke(panel.ProgramEditorPanel.Canvas))
				{
					panel.ProgramEditorPanel.Canvas.ReloadView();
				}
			}
		}

		/// <summary>
		/// A null macro reloads every editor. Otherwise only canvases whose current variant belongs
		/// to that macro reload, and canvases with no variant are skipped.
		/// </summary>
		internal void UpdateProgramEditors(Macrofilter macro)
		{
			if (macro == null
				|| (mainProgramEditorHeldByNavigator.Canvas.MacrofilterVariant != null
					&& macro == mainProgramEditorHeldByNavigator.Canvas.MacrofilterVariant.ParentMacro))
			{
				mainProgramEditorHeldByNavigator.Canvas.ReloadView();
			}

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				if (macro == null
					|| (panel.ProgramEditorPanel.Canvas.MacrofilterVariant != null
						&& macro == panel.ProgramEditorPanel.Canvas.MacrofilterVariant.ParentMacro))
				{
					panel.ProgramEditorPanel.Canvas.ReloadView();
				}
			}
		}

		/// <summary>
		/// If a panel's instance has been removed from its class's Instances, the panel keeps its
		/// variant but switches to the class's ghost instance. Each undocked canvas must have a
		/// non-null MacrofilterInstance here.
		/// </summary>
		internal void UpdateMacrofilterInstances()
		{
			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				MacrofilterInstance instanceToCheck = panel.ProgramEditorPanel.Canvas.MacrofilterInstance;
				if (!instanceToCheck.MacrofilterClass.Instances.Contains(instanceToCheck))
				{
					panel.ProgramEditorPanel.Canvas.ViewSource = new ProgramViewSource(panel.ProgramEditorPanel.Canvas.ViewSource.MacrofilterVariant, instanceToCheck.MacrofilterClass.GhostInstance);
				}
			}
		}

		/// <summary>
		/// A null variant re-lays out every editor. Otherwise only editors showing that exact
		/// variant are laid out again.
		/// </summary>
		internal void ResetProgramEditorsLayout(MacrofilterVariant variant)
		{
			if (variant == mainProgramEditorHeldByNavigator.Canvas.MacrofilterVariant || variant == null)
			{
				mainProgramEditorHeldByNavigator.Canvas.PerformLayout();
			}

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				if ((panel.ProgramEditorPanel.Canvas.MacrofilterVariant != null && variant == panel.ProgramEditorPanel.Canvas.MacrofilterVariant) || variant == null)
				{
					panel.ProgramEditorPanel.Canvas.PerformLayout();
				}
			}
		}

		/// <summary>
		/// Builder entry point. It makes an empty, persistent panel that is tracked by the manager
		/// from then on.
		/// </summary>
		public UndockedProgramEditorPanel CreateNewUndockedProgramEditorPanel()
		{
			return CreateNewUndockedProgramEditorPanel(FilterContainer.Empty, addToUndockedPersistentList: true, readOnly: true);
		}

		/// <summary>
		/// The preview panel is not added to undockedEditors, so broadcasts skip it. It still
		/// forwards canvas events and runs the Disposed handler.
		/// </summary>
		public UndockedProgramEditorPanel CreateNewProgramEditorPanelForPreview()
		{
			return CreateNewUndockedProgramEditorPanel(FilterContainer.Empty, addToUndockedPersistentList: false, readOnly: true);
		}

		/// <summary>
		/// Builds the editor and applies global settings, Readonly and event wiring while layout is
		/// suspended. It then wraps the editor in a panel and loads the container. Execution
		/// display settings are copied only for a non-empty container, and layout resumes for the
		/// editor before the panel.
		/// </summary>
		private UndockedProgramEditorPanel CreateNewUndockedProgramEditorPanel(FilterContainer item, bool addToUndockedPersistentList, bool readOnly)
		{
			UndockedProgramEditorPanel panel = null;
			ProgramEditor programEditor = new ProgramEditor(selectionService, highlightService, programRunner, dataSourceColorProvider)
			{
				Name = "UndockedEditorPanel"
			};

			programEditor.SuspendLayout();
			programEditor.Canvas.Settings = AVSSettings.Instance.Options.ProgramEditorSettings;
			programEditor.Padding = new Padding(5);
			programEditor.BackColor = SystemColors.AppWorkspace;
			programEditor.Canvas.Readonly = this.Readonly;
			// Starts with no marker. The manager's own appearance replaces it below only when the
			// container is not empty.
			programEditor.Canvas.ExecutionMarkerAppearance = ExecutionMarkerAppearance.None;
			SubscribeToProgramEditorEvents(programEditor.Canvas);

			panel = new UndockedProgramEditorPanel(programEditor);
			panel.SuspendLayout();

			panel.SetMacrofilterVariant(item);

			if (!item.IsEmpty)
			{
				programEditor.Canvas.ExecutionMarkerAppearance = this.ExecutionMarkerAppearance;
				programEditor.ShowExecutionAnimator = this.ShowExecutionAnimator;
				programEditor.AnimateExecution = this.AnimateExecution;
			}

			if (addToUndockedPersistentList)
			{
				this.undockedEditors.Add(panel);
			}
			programEditor.ResumeLayout(true);

			// Disposal removes the panel from undockedEditors and raises UndockedEditorClosed.
			panel.Disposed += this.undockedPanel_Disposed;
			
			panel.ResumeLayout(true);

			return panel;
		}

		/// <summary>
		/// A panel is created only when something listens for UndockEditorPanelRequest. It is added
		/// to the list first, then handed to the listener to host.
		/// </summary>
		internal void UndockMacrofilter(FilterContainer modelItem)
		{
			if (UndockEditorPanelRequest != null)
			{
				UndockedProgramEditorPanel panel = this.CreateNewUndockedProgramEditorPanel(modelItem, addToUndockedPersistentList: true, readOnly: this.Readonly);
				UndockEditorPanelRequest.Invoke(this, new UndockingProgramEditorPanelEventArgs { Panel = panel });
			}
		}

		/// <summary>
		/// Walks backwards so that a listener disposing a panel synchronously, which triggers
		/// RemoveAll in undockedPanel_Disposed, leaves the indices below i valid. Each inline edit
		/// is closed with Reloading before the close request. The list is cleared at the end
		/// whatever the listener did.
		/// </summary>
		internal void CloseAllUndockedMacrofiltersDialogs()
		{
			for (int i = undockedEditors.Count - 1; i >= 0; i--)
			{
				UndockedProgramEditorPanel panel = undockedEditors[i];
				panel.ProgramEditorPanel.Canvas.EndEditSession(InlineEditorCloseReason.Reloading, EventArgs.Empty);

				CloseUndockedEditorPanelRequest?.Invoke(this, new UndockingProgramEditorPanelEventArgs { Panel = panel });
			}

			undockedEditors.Clear();
		}


		/// <summary>
		/// Walks backwards for the same reason as CloseAllUndockedMacrofiltersDialogs. Here the
		/// list is not cleared: panels leave it only through their Disposed handler. Nothing
		/// happens when CloseUndockedEditorPanelRequest has no listener.
		/// </summary>
		internal void CloseAllUndockedEditors(Func<ProgramCanvas, bool> predicate)
		{
			for (int i = this.undockedEditors.Count - 1; i >= 0; i--)
			{
				UndockedProgramEditorPanel panel = this.undockedEditors[i];
				if (predicate(panel.ProgramEditorPanel.Canvas) && CloseUndockedEditorPanelRequest != null)
				{
					CloseUndockedEditorPanelRequest.Invoke(this, new UndockingProgramEditorPanelEventArgs { Panel = panel });
				}
			}
		}

		/// <summary>
		/// String.Equals(string) is ordinal and case-sensitive, so "Main" does not match "main".
		/// </summary>
		internal void InvalidateAllProgramEditors(string macroName)
		{
			foreach (ProgramEditor editor in Editors)
			{
				if (editor.Canvas.MacrofilterVariant != null && editor.Canvas.MacrofilterVariant.ParentMacro.Name.Equals(macroName))
				{
					editor.Canvas.Invalidate();
				}
			}
		}

		/// <summary>
		/// A null or empty name selects every editor with a non-empty view source. A name such as
		/// "Main" selects only editors whose macrofilter is named exactly "Main".
		/// </summary>
		internal void InvalidateExecutionResults(string macroName = null)
		{
			foreach (ProgramEditor editor in Editors)
			{
				if (!editor.Canvas.ViewSource.IsEmpty)
				{
					if (! string.IsNullOrEmpty(macroName))
					{
						if (!editor.Canvas.ViewSource.Macrofilter.Name.Equals(macroName))
						{
							continue;
						}
					}

					editor.Canvas.InvalidateExecutionBlocks();
				}
			}
		}

		/// <summary>
		/// Same selection rule as InvalidateExecutionResults. Here the stored results are cleared
		/// from the view instead of redrawn.
		/// </summary>
		internal void ClearExecutionResults(string macroName = null)
		{
			foreach (ProgramEditor editor in Editors)
			{
				if (!editor.Canvas.ViewSource.IsEmpty)
				{
					if (!string.IsNullOrEmpty(macroName))
					{
						if (!editor.Canvas.ViewSource.Macrofilter.Name.Equals(macroName))
						{
							continue;
						}
					}

					editor.Canvas.View.ClearExecutionResults();
				}
			}
		}

		internal void InvalidateAllProgramEditors(GarmetraTypedInput input)
		{
			mainProgramEditorHeldByNavigator.Canvas.InvalidateDefaultValue(input);

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				panel.ProgramEditorPanel.Canvas.InvalidateDefaultValue(input);
			}
		}

		/// <summary>
		/// Redraws both the canvas and the execution margin of the main editor and of each undocked
		/// editor.
		/// </summary>
		internal void InvalidateAllProgramEditors()
		{
			mainProgramEditorHeldByNavigator.Canvas.Invalidate();
			mainProgramEditorHeldByNavigator.ExecutionMargin.Invalidate();

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				panel.ProgramEditorPanel.Canvas.Invalidate();
				panel.ProgramEditorPanel.ExecutionMargin.Invalidate();
			}
		}

		internal void ClearExecutionErrorMarker()
		{
			mainProgramEditorHeldByNavigator.Canvas.ClearExecutionErrorMarker();
			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				panel.ProgramEditorPanel.Canvas.ClearExecutionErrorMarker();
			}
		}

		internal void ClearExecutionErrorMarkerOnFilter(FilterInstance instance)
		{
			foreach (ProgramEditor editor in Editors)
			{
				editor.Canvas.ClearExecutionErrorMarkerOnFilter(instance);
			}
		}

		/// <summary>
		/// Only the main canvas shows program problems. Undocked canvases are not marked.
		/// </summary>
		internal void MarkProgramProblem(IProgramProblem problem)
		{
			mainProgramEditorHeldByNavigator.Canvas.MarkProgramProblem(problem);
		}

		/// <summary>
		/// A filter in an initialize section is marked in every editor. Any other filter is marked
		/// only where the canvas shows its parent variant. Each chosen canvas clears its previous
		/// error marker before the new one is set.
		/// </summary>
		internal void MarkInstanceWithExecutionErrorMarker(FilterInstance instance)
		{
			if (instance.ParentSection.IsInitialize || mainProgramEditorHeldByNavigator.Canvas.MacrofilterVariant == instance.ParentVariant)
			{
				mainProgramEditorHeldByNavigator.Canvas.ClearExecutionErrorMarker();
				mainProgramEditorHeldByNavigator.Canvas.MarkErroneousFilter(instance);
			}

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				if (instance.ParentSection.IsInitialize || (panel.ProgramEditorPanel.Canvas.MacrofilterVariant != null && panel.ProgramEditorPanel.Canvas.MacrofilterVariant == instance.ParentVariant))
				{
					panel.ProgramEditorPanel.Canvas.ClearExecutionErrorMarker();
					panel.ProgramEditorPanel.Canvas.MarkErroneousFilter(instance);
				}
			}
		}

		internal void MarkMacroOutpuBlockWithExecutionErrorMarker(MacrofilterVariant variant)
		{
			if (mainProgramEditorHeldByNavigator.Canvas.MacrofilterVariant == variant)
			{
				mainProgramEditorHeldByNavigator.Canvas.MarkErroneousMacroOutputsBlock();
			}

			foreach (UndockedProgramEditorPanel panel in undockedEditors)
			{
				if (panel.ProgramEditorPanel.Canvas.MacrofilterVariant != null && panel.ProgramEditorPanel.Canvas.MacrofilterVariant == variant)
				{
					panel.ProgramEditorPanel.Canvas.MarkErroneousMacroOutputsBlock();
				}
			}
		}

		/// <summary>
		/// Select is lazy and All stops at the first false. Once one editor refuses to end its edit
		/// session, later editors are not asked. DefaultIfEmpty(true) makes an empty sequence count
		/// as ready.
		/// </summary>
		internal bool PrepareToExecution()
		{
			return Editors.
					Select(editor => editor.Canvas.EndEditSession(InlineEditorCloseReason.Executing, EventArgs.Empty)).
					DefaultIfEmpty(true).
					All(result => result);
		}

		internal void UpdateExecutionMarker()
		{
			foreach (var e in Editors)
			{
				e.Canvas.UpdateExecutionMarker();
			}
		}

		internal void HighlightConnection(Connection connection)
		{
			mainProgramEditorHeldByNavigator.Canvas.HighlightConnection(connection);
			foreach (var p in undockedEditors)
			{
				p.ProgramEditorPanel.Canvas.HighlightConnection(connection);
			}
		}

		internal void HighlightElements(ArrayList elements)
		{
			mainProgramEditorHeldByNavigator.Canvas.HighlightElements(elements);
			foreach (var p in undockedEditors)
			{
				p.ProgramEditorPanel.Canvas.HighlightElements(elements);
			}
		}

		/// <summary>
		/// Removes by reference and passes the disposed panel on as sender.
		/// </summary>
		private void undockedPanel_Disposed(object sender, EventArgs e)
		{
			this.undockedEditors.RemoveAll(x => x == sender);
			UndockedEditorClosed?.Invoke(sender, EventArgs.Empty);
		}
	}
}
