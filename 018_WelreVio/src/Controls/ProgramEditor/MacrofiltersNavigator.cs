/*
 * Hosts the main program editor together with a toolbar and a macrofilter combo box, and keeps the
 * shown macrofilter view, the back/forward history and each view's scroll position in step with a
 * program model. The current view is held in a single-selection service of filter containers: the
 * combo box, the navigation history and this control all write to it. Its Changed handler pushes
 * the choice into the editor canvas, and the canvas's own view changes flow back into it. A
 * change-transaction counter breaks the loop this creates. Program change events retarget the
 * selection, prune history and close undocked editors, and most editing, execution and
 * highlighting calls are forwarded to a ProgramEditorsManager.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
namespace WelreVio.Controls.ProgramEditor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using TallaRo.Controls;

    using WelreVio.Execution;
    using WelreVio.Program;
    using MacrofilterEventArgs = WelreVio.Program.MacrofilterEventArgs;
    using WelreVio.Repository;

    using ZENLEVIO.Common;

    /// <summary>
    /// Most public events and members are thin pass-throughs to the ProgramEditorsManager or the
    /// nested editor's canvas, so this control mainly coordinates which macrofilter container is
    /// shown.
    /// </summary>
    internal class MacrofiltersNavigator : UserControl, IUndockedProgramEditorPanelBuilder, ITranslatableControl, IProgramProblemVisualizer
    {
        /// <summary>
        /// The one place the current container lives; the combo box is built on it, the navigation
        /// history is given it, and the MacroSelectionChanged event subscribes straight to its
        /// Changed event.
        /// </summary>
        private readonly SingleSelectionService<FilterContainer> variantSelectionService;
        private readonly DataSourceColorProvider dataSourceColorProvider;
        private readonly IProgramSelectionService selectionService;
        private readonly IProgramHighlightService highlightService;
        private readonly IProgramRunner programRunner;
        private ProgramModel programModel;
        /// <summary>
        /// Nesting depth of change transactions; any value above zero makes the selection and
        /// history handlers ignore their events, so updates made here do not feed back into
        /// themselves.
        /// </summary>
        private int changeTransactionCounter;
        private ProgramsNavigationHistory navigationHistory;
        private ProgramEditorsManager programEditorsManager;
        /// <summary>
        /// Backs the Readonly property; the same value is pushed to the editors manager so undocked
        /// editors follow it too.
        /// </summary>
        private bool lockedModyfyingProgram;
        private bool addingEmptyMacro;
        public ICurrentProgramFilePathProvider programFilePathProvider;
        private IContainer components;
        private Panel topPanel;
        private Button nextButton;
        private Button prevButton;
        private Button homeButton;
        private Button findInTreeButton;
        private DragableMacrosComboBox programComboBox;
        private ToolTip buttonsToolTips;
        private Button undockButton;
        private ProgramEditor programEditor;
        private Button findInstanceButton;
        private Button navigateParentButton;
        private Button hideSectionsButton;
        private Color bottomPartSolidBackColor;
        private Color topPartGradientStartBackColor;
        private Color topPartGradientEndBackColor;
        private bool undockMacrofilterEnabled;
        /// <summary>
        /// One entry per view source with the scroll offset it had when the canvas last left it,
        /// stored as positive numbers, so returning to a macrofilter restores where the user was.
        /// </summary>
        private List<MacroVisualizationPersistantData> macrosVisualizationPersistantData = new List<MacroVisualizationPersistantData>();

        public MacrofiltersNavigator(
            IProgramSelectionService selectionService,
            IProgramHighlightService highlightService,
            IProgramRunner programRunner,
            DataSourceColorProvider dataSourceColorProvider)
        {
            // Subscribed before anything else so that every later selection change, including
            // those made by the combo box, reaches SelectionService_Changed.
            this.variantSelectionService = new SingleSelectionService<FilterContainer>();
            this.variantSelectionService.Changed += this.SelectionService_Changed;

            this.selectionService = selectionService;
            this.highlightService = highlightService;
            this.programRunner = programRunner;
            this.dataSourceColorProvider = dataSourceColorProvider;

            this.programEditorsManager = new ProgramEditorsManager(
                                             selectionService,
                                             highlightService,
                                             programRunner,
                                             dataSourceColorProvider);

            // The history receives the same selection service the combo box uses; its events are
            // wired further down, once the buttons exist.
            this.navigationHistory = new ProgramsNavigationHistory(this.variantSelectionService);

            this.undockMacrofilterEnabled = true;

            this.bottomPartSolidBackColor = SystemColors.Control;
            this.topPartGradientStartBackColor = SystemColors.Control;
            this.topPartGradientEndBackColor = SystemColors.ControlDark;

            // Must run after the services are stored in fields, because InitializeComponent passes
            // those fields to the nested ProgramEditor constructor and the selection service to
            // the combo box.
            this.InitializeComponent();

            this.navigateParentButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.go_parent);
            this.findInstanceButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.find_instance);
            this.undockButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.undock);
            this.nextButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.next);
            this.prevButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.prev);
            this.findInTreeButton.Image = HighDPIHelper.ScaleImage(WelreVio.Properties.Resources.find_in_tree);
            this.homeButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.home2);
            this.hideSectionsButton.Image = HighDPIHelper.ScaleImage(WelreVio.Resources.MacrofiltersNavigator.hide_sections);

            // The editor exists only after InitializeComponent, so the manager can be told about
            // it only from here on.
            this.programEditorsManager.MainProgramEditorHeldByNavigator = this.programEditor;
            this.programEditorsManager.RequestedNavigateBackward += this.programEditorsManager_RequestedNavigateBackward;
            this.programEditorsManager.RequestedNavigateForward += this.programEditorsManager_RequestedNavigateForward;

            // Shares the global program editor settings object with this canvas; the resource
            // service gets this control and the selection service.
            this.programEditor.Canvas.Settings = AVSSettings.Instance.Options.ProgramEditorSettings;
            this.programEditor.Canvas.ImagesProvider = new EditorResourceService(this, selectionService);
            this.programEditor.Canvas.ViewSourceChanging += this.ProgramEditorPanel_ViewSourceChanging;
            this.programEditor.Canvas.ViewSourceChanged += this.ProgramEditorPanel_ViewSourceChanged;

            // InitializeComponent leaves this null, so the combo box can build undocked editor
            // panels only after this line.
            this.programComboBox.ProgramEditorPanelBuilder = this.programEditorsManager;

            // Avoid flickering
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            UpdateStyles();

            // Keeps the previous and next buttons enabled exactly when the history can move that
            // way; both start disabled in InitializeComponent.
            this.navigationHistory.CanNavigateBackwardChanged += this.NavigationHistory_CanNavigateBackwardChanged;
            this.navigationHistory.CanNavigateForwardChanged += this.NavigationHistory_CanNavigateForwardChanged;
            this.navigationHistory.CurrentItemChanged += this.NavigationHistory_CurrentItemChanged;

            Translator.RegisterTranslation(this);

            // Attached in code rather than in InitializeComponent; the handler turns wheel
            // movement into moving one entry up or down the macrofilter list.
            this.programComboBox.MouseWheel += this.programComboBox_MouseWheel;
        }

        /// <summary>
        /// Pushes the newly selected container into the canvas and restores that view's saved
        /// scroll offset. Setting ViewSource raises the canvas's view events, whose handler writes
        /// SelectedContainer back; the open transaction makes that re-entry return at once.
        /// </summary>
        private void SelectionService_Changed()
        {
            if (this.IsInChangeTransaction)
            {
                return;
            }

            try
            {
                this.BeginChangeTransaction();

                // Assigning the view source raises ViewSourceChanging first, which records the
                // scroll offset of the view being left before it is replaced.
                this.programEditor.Canvas.ViewSource = this.SelectedViewSource;
                // With no saved entry, FirstOrDefault returns the default struct, whose
                // AutoscrollLocation is Point.Empty, so an unvisited view opens scrolled to the
                // origin.
                this.programEditor.Canvas.AutoScrollPosition =
                    this.macrosVisualizationPersistantData
                        .FirstOrDefault(d => d.ViewSource.Equals(this.programEditor.Canvas.ViewSource))
                        .AutoscrollLocation;

                this.RefreshNavigateParentButtonEnabling();
                this.RefreshShowSectionButton();
            }
            finally
            {
                this.EndChangeTransaction();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProgramCanvas CurrentEditor
        {
            get
            {
                // Prefers editors in the active form so that, with undocked windows open, the
                // editor the user is working in wins; if none is in that form, every editor is
                // considered.
                var form = Form.ActiveForm;
                var focusEnabledEditors = this.EditorPanels.Where(editor => editor.FindForm() == form);
                if (!focusEnabledEditors.Any())
                {
                    focusEnabledEditors = this.EditorPanels;
                }

                // Returns the focused editor, or else the first candidate; First throws on an
                // empty sequence, so at least one editor must exist.
                return focusEnabledEditors.FirstOrDefault(editor => editor.Focused) ?? focusEnabledEditors.First();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DragableMacrosComboBoxDropDownPanel MacrosComboBoxDropDownPanel
        {
            get { return this.programComboBox.DropDownListView; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ProgramModel ProgramModel
        {
            get { return this.programModel;  }
            set
            {
                // Clearing first empties the canvas, scroll memory, history and undocked dialogs
                // while the old model is still in place.
                this.ClearControl();

                // Detaches from the old model's change service so a replaced model can no longer
                // drive this control.
                if (this.programModel != null)
                {
                    this.programModel.ChangeService.MacrofilterAdded -= this.ChangeService_MacrofilterAdded;
                    this.programModel.ChangeService.MacrofilterChanged -= this.ChangeService_MacrofilterChanged;
                    this.programModel.ChangeService.BeforeMacrofilterRemoved -= this.ChangeService_BeforeMacrofilterRemoved;
                    this.programModel.ChangeService.MacrofilterRemoved -= this.ChangeService_MacrofilterRemoved;
                    this.programModel.ChangeService.BeforeMacrofilterVariantRemoved -= this.ChangeService_BeforeMacrofilterVariantRemoved;
                    this.programModel.ChangeService.ProgramChanged -= this.ChangeService_ProgramChanged;
                    this.programModel.ChangeService.ProgramAffected -= this.ChangeService_ProgramAffected;
                    this.programModel.ChangeService.StartMacrofilterChanged -= this.ChangeService_StartMacrofilterChanged;
                    this.programModel.ChangeService.BeforeMacrofilterInstanceRemoved -= this.ChangeService_BeforeMacrofilterInstanceRemoved;
                    this.programModel.ChangeService.ProgramModuleLockedChanged -= this.ChangeServiceOnProgramModuleLockedChanged;
                }

                this.programModel = value;

                // A null value leaves the control cleared with no subscriptions and no selection.
                if (this.programModel != null)
                {
                    this.programModel.ChangeService.MacrofilterAdded += this.ChangeService_MacrofilterAdded;
                    this.programModel.ChangeService.MacrofilterChanged += this.ChangeService_MacrofilterChanged;
                    this.programModel.ChangeService.BeforeMacrofilterRemoved += this.ChangeService_BeforeMacrofilterRemoved;
                    this.programModel.ChangeService.MacrofilterRemoved += this.ChangeService_MacrofilterRemoved;
                    this.programModel.ChangeService.BeforeMacrofilterVariantRemoved += this.ChangeService_BeforeMacrofilterVariantRemoved;
                    this.programModel.ChangeService.ProgramChanged += this.ChangeService_ProgramChanged;
                    this.programModel.ChangeService.ProgramAffected += this.ChangeService_ProgramAffected;
                    this.programModel.ChangeService.StartMacrofilterChanged += this.ChangeService_StartMacrofilterChanged;
                    this.programModel.ChangeService.BeforeMacrofilterInstanceRemoved += this.ChangeService_BeforeMacrofilterInstanceRemoved;
                    this.programModel.ChangeService.InstanceRemoved += ChangeServiceOnInstanceRemoved;
                    this.programModel.ChangeService.ProgramModuleLockedChanged += ChangeServiceOnProgramModuleLockedChanged;
                }

                // Runs inside its own change transaction, so reloading the combo box does not move
                // the canvas.
                this.RefreshProgramComboBoxDataSource();

                // we need to set SelectedContainer here because RefreshProgramComboBoxDataSource above can trigger some changes causing SelectedContainer to be null
                if (this.programModel != null && this.programModel.StartMacrofilter.ParentModule.IsLocked)
                {
                    // When the start macrofilter lives in a locked module the view opens on Main
                    // instead, using its first variant and first instance.
                    this.SelectedContainer = new FilterContainer(this.programModel.Main.Variants.First(), this.programModel.Main.Instances.First());
                }
                else if (this.programModel != null)
                {
                    // Otherwise the view opens on the start macrofilter's first variant and first
                    // instance; this assignment goes through SelectionService_Changed and so loads
                    // the canvas.
                    this.SelectedContainer = new FilterContainer(this.programModel.StartMacrofilter.Variants.First(), this.programModel.StartMacrofilter.FirstInstance());
                }

                // Drops saved scroll entries whose macrofilter is not part of the new model.
                this.ValidateMacrosAutoscrollLocationsCollection();

                if (this.programEditor != null)
                {
                    // The images provider is only updated when it is the EditorResourceService the
                    // constructor installed; any other provider is left alone.
                    EditorResourceService imagesProvider = this.programEditor.Canvas.ImagesProvider as EditorResourceService;
                    if (imagesProvider != null)
                    {
                        imagesProvider.ProgramModel = value;
                    }
                }
            }
        }

        /// <summary>
        /// Only a module becoming locked matters: undocked editors showing a variant of that module
        /// are closed, while unlocking changes nothing here.
        /// </summary>
        private void ChangeServiceOnProgramModuleLockedChanged(object sender, ProgramModuleEventArgs e)
        {
            if (e.ProgramModule.IsLocked)
            {
                // Locked module -> close all related undocked editors
                this.programEditorsManager.CloseAllUndockedEditors(pep => pep.MacrofilterVariant.ParentModule == e.ProgramModule);
            }
        }

        /// <summary>
        /// Only removals of macrofilter instances make the manager refresh its instance data;
        /// removals of other filter types are ignored.
        /// </summary>
        private void ChangeServiceOnInstanceRemoved(object sender, FilterInstanceEventArgs filterInstanceEventArgs)
        {
            if (filterInstanceEventArgs.Instance.FilterType is Macrofilter)
            {
                this.programEditorsManager.UpdateMacrofilterInstances();
            }
        }

        public ProgramViewSource SelectedViewSource
        {
            // Same object as SelectedContainer, seen through the view source type the canvas works
            // with.
            get { return (ProgramViewSource)this.SelectedContainer; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilterContainer SelectedContainer
        {
            get
            {
                return this.variantSelectionService.Current;
            }
            set
            {
                this.variantSelectionService.Current = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Program.MacrofilterInstance SelectedInstance
        {
            get
            {
                return this.SelectedContainer.MacrofilterInstance;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Program.Macrofilter CurrentMacrofilter
        {
            get
            {
                return this.SelectedContainer.Macrofilter;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Program.MacrofilterVariant SelectedMacrofilterVariant
        {
            get
            {
                // For a Variant container the variant itself is returned; for any other kind the
                // macrofilter's first variant, or null when there is no macrofilter or no variant.
                return this.SelectedContainer.Kind != FilterContainerKind.Variant ?
                           this.SelectedContainer.Macrofilter?.Variants.FirstOrDefault() :
                           this.SelectedContainer.MacrofilterVariant;
            }
        }

        public ICurrentProgramFilePathProvider ProgramFilePathProvider
        {
            set
            {
                this.programEditor.Canvas.ProgramFilePathProvider = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool UndockMacrofilterEnabled
        {
            get
            {
                return this.undockMacrofilterEnabled;
            }

            set
            {
                this.undockMacrofilterEnabled = value;
                this.undockButton.Enabled = value;
            }
        }

        public bool IsSelectedMacroInCurrentProgram
        {
            get
            {
                // Null-propagation makes a missing instance give false, so only a real, non-ghost
                // instance counts as being in the program.
                return this.SelectedContainer.MacrofilterInstance?.IsGhostInstance == false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Readonly
        {
            get { return this.lockedModyfyingProgram; }
            set
            {
                this.lockedModyfyingProgram = value;
                // Also sets the manager's flag so every editor it owns, docked or undocked, gets
                // the same read-only state.
                this.programEditorsManager.Readonly = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal ExecutionMarkerAppearance ExecutionMarkerAppearance
        {
            get { return this.programEditorsManager.ExecutionMarkerAppearance; }
            set { this.programEditorsManager.ExecutionMarkerAppearance = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowExecutionAnimator
        {
            get { return this.programEditorsManager.ShowExecutionAnimator; }
            set { this.programEditorsManager.ShowExecutionAnimator = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AnimateExecution
        {
            get { return this.programEditorsManager.AnimateExecution; }
            set { this.programEditorsManager.AnimateExecution = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal IEnumerable<ProgramCanvas> EditorPanels
        {
            // Lazy projection; each enumeration reads the manager's current editor list, so
            // editors added later are included.
            get { return this.programEditorsManager.Editors.Select(panel => panel.Canvas); }
        }

        public event EventHandler BlockPortModified
        {
            add { this.programEditorsManager.BlockPortModified += value; }
            remove { this.programEditorsManager.BlockPortModified -= value; }
        }

        public event ProgramStopRequestEventHandler ProgramStopRequested
        {
            add { this.programEditorsManager.ProgramStopRequested += value; }
            remove { this.programEditorsManager.ProgramStopRequested -= value; }
        }

        public event Action FindInTreeRequested;
        public event Action ShowHideSectionsRequested;

        public event Action<IRepoItem> HelpActionRequested
        {
            add { this.programEditorsManager.HelpActionRequested += value; }
            remove { this.programEditorsManager.HelpActionRequested -= value; }
        }

        public event EventHandler<FilterEditRequestEventArgs> FilterEditRequested
        {
            add { this.programEditorsManager.FilterEditRequested += value; }
            remove { this.programEditorsManager.FilterEditRequested -= value; }
        }

        public event EventHandler<CanEditFilterRequestEventArgs> CanEditFilterRequested
        {
            add { this.programEditorsManager.CanEditFilterRequested += value; }
            remove { this.programEditorsManager.CanEditFilterRequested -= value; }
        }

        public event EventHandler<FilterInputEditRequestEventArgs> FilterInputEditRequested
        {
            add { this.programEditorsManager.FilterInputEditRequested += value; }
            remove { this.programEditorsManager.FilterInputEditRequested -= value; }
        }

        public event EventHandler<CanEditFilterInputRequestEventArgs> CanEditFilterInputRequested
        {
            add { this.programEditorsManager.CanEditFilterInputRequested += value; }
            remove { this.programEditorsManager.CanEditFilterInputRequested -= value; }
        }

        public void MarkProgramProblem(IProgramProblem problem)
        {
            this.programEditorsManager.MarkProgramProblem(problem);
        }

        public void ReloadEditors()
        {
            // Reloads every editor canvas; the overloads below narrow this to one macrofilter or
            // one variant by reference equality.
            this.ReloadEditors(_ => true);
        }

        public void ReloadEditors(Macrofilter macrofilter)
        {
            this.ReloadEditors(c => c.ViewSource.Macrofilter == macrofilter);
        }

        public void ReloadEditors(MacrofilterVariant variant)
        {
            this.ReloadEditors(c => c.ViewSource.MacrofilterVariant == variant);
        }

        /// <summary>
        /// Each canvas whose view source matches the predicate reloads its own view; the others are
        /// not touched.
        /// </summary>
        public void ReloadEditors(Func<ProgramCanvas, bool> predicate)
        {
            foreach (var canvas in this.EditorPanels.Where(predicate))
            {
                canvas.ReloadView();
            }
        }

        private bool IsInChangeTransaction
        {
            // True while at least one Begin/End pair is open; nesting is allowed because it counts
            // rather than flags.
            get { return this.changeTransactionCounter > 0; }
        }

        MacrofilterVariant IProgramProblemVisualizer.CurrentVariant
        {
            get { return ((IProgramProblemVisualizer)this.programEditor.Canvas).CurrentVariant; }
            set { ((IProgramProblemVisualizer)this.programEditor.Canvas).CurrentVariant = value; }
        }

        public void ClearExecutionErrorMarker()
        {
            this.programEditorsManager.ClearExecutionErrorMarker();
        }

        public void ClearExecutionErrorMarkerOnFilter(FilterInstance instance)
        {
            this.programEditorsManager.ClearExecutionErrorMarkerOnFilter(instance);
        }

        public void MarkInstanceWithExecutionErrorMarker(FilterInstance filterInstance, Program.MacrofilterInstance macrofilterInstance)
        {
            // Instances in locked modules are not shown or marked.
            if (filterInstance.ParentModule.IsLocked)
            {
                return;
            }

            // Switches the view to the failing instance's container before marking it so the
            // marker lands in a visible editor.
            this.SelectedContainer = new FilterContainer(filterInstance, macrofilterInstance);

            var element = ModelElementHost.CreateFilterInstance(filterInstance, macrofilterInstance);
            // Selection is only changed when the element is not already selected; Clear and Select
            // run in one selection transaction so listeners see a single change.
            if (!selectionService.IsSelected(element))
            {
                using (this.selectionService.BeginTransaction())
                {
                    this.selectionService.Clear();
                    this.selectionService.Select(element);
                }
            }

            // Marking is done by the manager, which reaches every editor it holds.
            this.programEditorsManager.MarkInstanceWithExecutionErrorMarker(filterInstance);
        }

        public bool PrepareToExecution()
        {
            return this.programEditorsManager.PrepareToExecution();
        }

        public void UpdateExecutionMarker()
        {
            this.programEditorsManager.UpdateExecutionMarker();
        }

        public void HighlightElements(System.Collections.ArrayList elements)
        {
            programEditorsManager.HighlightElements(elements);
        }

        public void HighlightConnection(Connection connection)
        {
            programEditorsManager.HighlightConnection(connection);
        }

        public void ClearBlockPortSelection()
        {
            this.programEditor.Canvas.ClearBlockPortSelection();
        }

        public event System.Windows.Forms.DragEventHandler CustomDragDrop
        {
            add { this.programEditorsManager.CustomDragDrop += value; }
            remove { this.programEditorsManager.CustomDragDrop -= value; }
        }

        public event System.Windows.Forms.DragEventHandler CustomDragOver
        {
            add { this.programEditorsManager.CustomDragOver += value; }
            remove { this.programEditorsManager.CustomDragOver -= value; }
        }

        public void PrepareToShow()
        {
            this.programComboBox.PrepareToShow();
        }

        public void ExpandDropDown()
        {
            this.programComboBox.ExpandDropDown();
        }

        public void RefreshDropDownListPanelFormLastUndockedBounds()
        {
            this.programComboBox.RefreshDropDownListPanelFormLastUndockedBounds();
        }

        public void SetUndockedwindowState(bool state)
        {
            this.MacrosComboBoxDropDownPanel.SetUndockToggleButtonState(state, false);
        }
        
        public void OnClosingFormContainingDropDownList()
        {
            this.programComboBox.OnClosingFormOrPanelContainingDropDownList();
        }

        public Rectangle GetProgramEditorBounds()
        {
            // The editor's bounds are relative to this control, so they are converted to screen
            // coordinates for callers positioning other windows.
            return this.RectangleToScreen(this.programEditor.Bounds);
        }

        public void AddFilterInstanceToCurrentMacro(IRepoItem repoItem)
        {
            this.programEditor.Canvas.AddFilterInstance(repoItem);
        }

        public void ExecuteCommand(string cmd)
        {
            this.programEditor.Canvas.ExecuteCommand(cmd);
        }

        /// <summary>
        /// Every call must be paired with EndChangeTransaction, usually in a finally block, or the
        /// handlers stay muted.
        /// </summary>
        private void BeginChangeTransaction()
        {
            this.changeTransactionCounter++;
        }

        private void EndChangeTransaction()
        {
            this.changeTransactionCounter--;
            // Clamps at zero so an unmatched End cannot leave a negative count that a later Begin
            // would fail to lift above zero.
            if (this.changeTransactionCounter < 0)
            {
                this.changeTransactionCounter = 0;
            }
        }

        /// <summary>
        /// Invalidates data of all program editors (including undocked ones) inside navigator.
        /// </summary>
        public void InvalidateAllProgramEditors()
        {
            this.programEditorsManager.InvalidateAllProgramEditors();
        }

        public void InvalidateAllProgramEditors(GarmetraTypedInput input)
        {
            this.programEditorsManager.InvalidateAllProgramEditors(input);
        }

        public void InvalidateAllProgramEditors(string macroName)
        {
            this.programEditorsManager.InvalidateAllProgramEditors(macroName);
        }

        public void InvalidateExecutionResults(string macroName = null)
        {
            this.programEditorsManager.InvalidateExecutionResults(macroName);
        }

        public void ClearExecutionResults(string macroName = null)
        {
            this.programEditorsManager.ClearExecutionResults(macroName);
        }

        public void ResetProgramEditorsLayout(MacrofilterVariant variant = null)
        {
            this.programEditorsManager.ResetProgramEditorsLayout(variant);
        }

        private void ProgramEditorPanel_ViewSourceChanged()
        {
            // A view change started by the canvas itself resets scrolling to the origin; one made
            // from SelectionService_Changed keeps it, since that method then applies the saved
            // offset.
            if (!this.IsInChangeTransaction)
            {
                this.programEditor.Canvas.AutoScrollPosition = Point.Empty;
            }

            // Reports the canvas's view back as the selection; inside a transaction the resulting
            // Changed event returns at once.
            this.SelectedContainer = (FilterContainer)this.programEditor.Canvas.ViewSource;
        }

        private void ProgramEditorPanel_ViewSourceChanging(object sender, EventArgs e)
        {
            // Pruning first removes entries for macrofilters no longer in the model before a new
            // one is written.
            this.ValidateMacrosAutoscrollLocationsCollection();
            var panel = sender as ProgramCanvas;
            // Only canvases with a variant loaded have a position worth saving, and this also
            // covers senders of other types.
            if (panel == null || panel.MacrofilterVariant == null)
            {
                return;
            }

            // Any earlier entry for the same view source is removed so each view has at most one
            // saved offset.
            this.macrosVisualizationPersistantData.RemoveAll(d => d.ViewSource.Equals(panel.ViewSource));
            // AutoScrollPosition reads back negative while its setter expects positive values, so
            // the offset is negated: a view scrolled to (120, 300) reads (-120, -300) and is
            // stored as (120, 300).
            this.macrosVisualizationPersistantData.Add(
                new MacroVisualizationPersistantData(panel.ViewSource, new Point(-panel.AutoScrollPosition.X, -panel.AutoScrollPosition.Y)));
        }

        private void NavigationHistory_CurrentItemChanged(object sender, EventArgs e)
        {
            if (this.IsInChangeTransaction)
            {
                return;
            }

            // An empty history item leaves the selection as it is; otherwise going back or forward
            // selects that item.
            if (this.navigationHistory.CurrentItem.IsEmpty == false)
            {
                this.SelectedContainer = (FilterContainer)this.navigationHistory.CurrentItem;
            }
        }

        private void NavigationHistory_CanNavigateForwardChanged(object sender, EventArgs e)
        {
            // The sender is the history this control subscribed to, so the cast gives its current
            // state.
            this.nextButton.Enabled = (sender as ProgramsNavigationHistory).CanNavigateForward;
        }

        private void NavigationHistory_CanNavigateBackwardChanged(object sender, EventArgs e)
        {
            this.prevButton.Enabled = (sender as ProgramsNavigationHistory).CanNavigateBackward;
        }

        private void UndockSelectedMacro()
        {
            // Undocking is blocked when UndockMacrofilterEnabled is off, whether the request comes
            // from the button or from Ctrl+U.
            var undockingEnabled = this.undockMacrofilterEnabled;

            if (!undockingEnabled)
            {
                return;
            }

            if (this.SelectedContainer.IsEmpty == false)
            {
                this.programEditorsManager.UndockMacrofilter(this.SelectedContainer);
            }
        }
        
        private void NavigateHome()
        {
            if (this.programModel == null)
            {
                return;
            }

            // Without an instance, or with a ghost instance, home is the start macrofilter's
            // starting instance; otherwise it is the root worker instance found for the current
            // instance.
            var instance = this.SelectedContainer.MacrofilterInstance == null || this.SelectedContainer.MacrofilterInstance.IsGhostInstance ?
                               this.programModel.StartMacrofilter.StartingInstance :
                               WelreVio.Program.MacrofilterHelper.GetRootWorkerInstance(this.SelectedContainer.MacrofilterInstance, this.programModel);

            // No instance found, or one whose macrofilter sits in a locked module, leaves the
            // selection unchanged.
            if (instance == null)
            {
                return;
            }

            if (instance.MacrofilterClass.ParentModule.IsLocked)
            {
                return;
            }

            this.SelectedContainer = new FilterContainer(instance);
        }

        private void NavigateParent()
        {
            // Works from the instance in the main canvas rather than SelectedContainer; a
            // top-level instance without a parent does nothing.
            var instance = this.programEditor.Canvas.MacrofilterInstance;
            if (instance?.ParentInstance == null)
            {
                return;
            }

            var parentMacro = instance.ParentInstance.MacrofilterClass;
            // For variant steps and multi-variant parents the container must name a variant: the
            // one the child was placed in, or the default label, falling back to the first variant
            // when neither is found.
            if (parentMacro.Structure == MacroStructure.VariantStep || parentMacro.Variants.Count > 1)
            {
                var parentVariant = parentMacro.FindVariant(instance.ParentVariantLabel ?? VariantLabel.Default) ?? parentMacro.Variants.First();
                this.SelectedContainer = new FilterContainer(parentVariant, instance.ParentInstance);
            }
            else
            {
                this.SelectedContainer = new FilterContainer(instance.ParentInstance);
            }

            // When the child has no matching filter instance in the parent, the parent cannot show
            // it selected, so the view goes home instead.
            FilterInstance correspondingFilterInstance = instance.GetCorrespondingFilterInstance();
            if (correspondingFilterInstance == null)
            {
                this.NavigateHome();
                return;
            }

            // Selects the child's filter instance inside the parent view and scrolls the current
            // editor so it is visible.
            this.selectionService.Select(correspondingFilterInstance, instance.ParentInstance, false);
            this.CurrentEditor.ScrollToSelection(true);
        }

        public void RenameCurrentSelection()
        {
            // Renaming is skipped when read-only, with nothing selected, or for Main.
            if (this.Readonly)
            {
                return;
            }

            if (this.SelectedContainer.IsEmpty)
            {
                return;
            }

            if (this.SelectedContainer.Macrofilter.IsMain)
            {
                return;
            }

            // The dialog is given the model, the current name and the macrofilter structure.
            string newMacroName = ProgramEditorMessages.AskForMacrofilterName(this.programModel, this.SelectedContainer.Macrofilter.Name, false, this.SelectedContainer.Macrofilter.Structure);

            // A null or empty answer means the dialog was cancelled, and an unchanged name is not
            // written back.
            if (!string.IsNullOrEmpty(newMacroName))
            {
                if (newMacroName != this.SelectedContainer.Macrofilter.Name)
                {
                    this.SelectedContainer.Macrofilter.SetName(newMacroName);
                }
            }
        }

        public void RestoreHistory(ProgramModel model)
        {
            // The transaction keeps the item added below from moving the selection through the
            // history's CurrentItemChanged event.
            this.BeginChangeTransaction();

            this.navigationHistory.Clear();

            // Uses the same start rule as the ProgramModel setter: Main when the start
            // macrofilter's module is locked, the start macrofilter otherwise, each with its first
            // variant and starting instance.
            if (model.StartMacrofilter.ParentModule.IsLocked)
            {
                this.navigationHistory.Add(new ProgramViewSource(model.Main.Variants.First(), model.Main.StartingInstance));
            }
            else
            {
                this.navigationHistory.Add(new ProgramViewSource(model.StartMacrofilter.Variants.First(), model.StartMacrofilter.StartingInstance));
            }

            this.EndChangeTransaction();
        }

        private void NavigateToPreviousMacro()
        {
            this.navigationHistory.NavigateBackward();
        }

        private void NavigateToNextMacro()
        {
            this.navigationHistory.NavigateForward();
        }

        private int? GetIncrementedIndexOfMacro1Based()
        {
            return this.programComboBox.GetIncrementedIndexOfMacro1Based();
        }

        private int? GetDecrementedIndexOfMacro1Based()
        {
            return this.programComboBox.GetDecrementedIndexOfMacro1Based();
        }

        /// <summary>
        /// A null number, for example when the combo box has no next or previous entry, selects
        /// nothing.
        /// </summary>
        private void TryToSelectMacrofilterNumber(int? number1Based)
        {
            if (number1Based.HasValue)
            {
                this.programComboBox.TryToSelectMacrofilterNumber(number1Based.Value);
            }
        }

        private void RemoveCurrentMacrofilter()
        {
            // Only whole macrofilter containers can be removed this way, and never Main.
            if (this.SelectedContainer.Kind != FilterContainerKind.Macrofilter)
            {
                return;
            }

            if (this.SelectedContainer.Macrofilter.IsMain)
            {
                return;
            }

            this.SelectedContainer.Macrofilter.Remove();
        }

        public void Select(MacrofilterVariant variant, Program.MacrofilterInstance instance)
        {
            this.SelectedContainer = new FilterContainer(variant, instance);
        }

        public void Select(Program.MacrofilterInstance instance)
        {
            this.SelectedContainer = new FilterContainer(instance);
        }

        public void ClearControl()
        {
            // Resets all per-model state: the canvas goes to an empty view, scroll memory and
            // history are emptied, and undocked macrofilter dialogs are closed.
            this.programEditor.Canvas.ViewSource = ProgramViewSource.Empty;
            this.macrosVisualizationPersistantData.Clear();
            this.navigationHistory.Clear();
            this.programEditorsManager.CloseAllUndockedMacrofiltersDialogs();
        }

        public event EventHandler<PortViewEventArgs> PortShowInNewViewReuqested
        {
            add { this.programEditorsManager.PortShowInNewViewReuqested += value; }
            remove { this.programEditorsManager.PortShowInNewViewReuqested -= value; }
        }

        public event PortEventHandler PortShowInCurrentViewReuqested
        {
            add { this.programEditorsManager.PortShowInCurrentViewReuqested += value; }
            remove { this.programEditorsManager.PortShowInCurrentViewReuqested -= value; }
        }

        public event Action MacroSelectionChanged
        {
            add { this.variantSelectionService.Changed += value; }
            remove { this.variantSelectionService.Changed -= value; }
        }

        public event UndockEditorPanelRequestEventHandler UndockEditorPanelRequest
        {
            add { this.programEditorsManager.UndockEditorPanelRequest += value; }
            remove { this.programEditorsManager.UndockEditorPanelRequest -= value; }
        }

        public event UndockEditorPanelRequestEventHandler CloseUndockedEditorPanelRequest
        {
            add { this.programEditorsManager.CloseUndockedEditorPanelRequest += value; }
            remove { this.programEditorsManager.CloseUndockedEditorPanelRequest -= value; }
        }

        public event UndockMacrosDropDownListRequestEventHandler UndockMacrosDropDownListRequest
        {
            add { this.programComboBox.UndockMacrosDropDownListRequest += value; }
            remove { this.programComboBox.UndockMacrosDropDownListRequest -= value; }
        }

        public event Action<ProgramCanvas> MacrofilterVariantChanged
        {
            add { this.programEditorsManager.MacrofilterVariantChanged += value; }
            remove { this.programEditorsManager.MacrofilterVariantChanged -= value; }
        }

        public event EventHandler UndockedEditorClosed
        {
            add { this.programEditorsManager.UndockedEditorClosed += value; }
            remove { this.programEditorsManager.UndockedEditorClosed -= value; }
        }

        public UndockedProgramEditorPanel CreateNewUndockedProgramEditorPanel()
        {
            return this.programEditorsManager.CreateNewUndockedProgramEditorPanel();
        }

        public UndockedProgramEditorPanel CreateNewProgramEditorPanelForPreview()
        {
            return this.programEditorsManager.CreateNewProgramEditorPanelForPreview();
        }

        private void ValidateMacrosAutoscrollLocationsCollection()
        {
            if (this.programModel != null)
            {
                // Keeps only entries whose view source is not empty and whose macrofilter is still
                // among the model's macrofilters; with no model every entry goes.
                this.macrosVisualizationPersistantData.RemoveAll(data => data.IsEmpty || !this.programModel.AllMacrofilters.Contains(data.ViewSource.Macrofilter));
            }
            else
            {
                this.macrosVisualizationPersistantData.Clear();
            }
        }

        private void RefreshProgramComboBoxDataSource()
        {
            // Stays null when there is no model, so the finally block then leaves the list's
            // scroll position as it is.
            Point? comboBoxListViewLocation = null;
            try
            {
                this.BeginChangeTransaction();

                this.programComboBox.SuspendLayout();

                if (this.programModel != null)
                {
                    // The list's scroll offset is read before Load and Reload rebuild the list, so
                    // the user's place in it survives a refresh.
                    comboBoxListViewLocation = this.programComboBox.ListViewAutoScrollPosition;
                    this.programComboBox.Load(this.programModel);
                    this.programComboBox.Reload();
                }
            }
            finally
            {
                if (comboBoxListViewLocation != null)
                {
                    // Same negation as for the canvas: the getter returns negative offsets and the
                    // setter expects positive ones.
                    this.programComboBox.ListViewAutoScrollPosition = new Point(-comboBoxListViewLocation.Value.X, -comboBoxListViewLocation.Value.Y);
                }
                this.programComboBox.ResumeLayout();
                // Layout is resumed and the transaction closed in finally, so an exception during
                // loading cannot leave the handlers muted.
                this.EndChangeTransaction();
            }
        }

        private void RefreshNavigateParentButtonEnabling()
        {
            var instance = this.SelectedContainer.MacrofilterInstance;
            // Enabled only when the selected instance has a parent instance whose macrofilter has
            // at least one variant.
            this.navigateParentButton.Enabled = instance?.ParentInstance != null && instance.ParentInstance.MacrofilterClass.Variants.Count > 0;
        }

        private void RefreshShowSectionButton()
        {
            var macrofilter = this.SelectedContainer.Macrofilter;
            var macrofilterVariant = this.SelectedContainer.MacrofilterVariant;

            // With no macrofilter or variant the button keeps its previous state.
            if (macrofilter == null || macrofilterVariant == null)
            {
                return;
            }

            // Event handler macrofilters and error handler variants cannot have sections, so the
            // toggle is disabled for them.
            var macrofilterCanHaveSections =
                !macrofilter.IsEventHandler && !macrofilterVariant.IsErrorHandler;

            this.hideSectionsButton.Enabled = macrofilterCanHaveSections;
        }

        private void programComboBox_EscapePressed(object sender, EventArgs e)
        {
            this.programEditor.Canvas.Focus();
        }

        private void undockButton_Click(object sender, EventArgs e)
        {
            this.UndockSelectedMacro();
        }

        private void programComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // A positive delta selects the entry before the current one and a negative delta the
            // one after it; a zero delta does nothing.
            if (e.Delta > 0)
            {
                this.TryToSelectMacrofilterNumber(this.GetDecrementedIndexOfMacro1Based());
            }
            else if (e.Delta < 0)
            {
                this.TryToSelectMacrofilterNumber(this.GetIncrementedIndexOfMacro1Based());
            }
        }

        private void ChangeService_MacrofilterRemoved(object sender, EventArgs e)
        {
            this.ValidateMacrosAutoscrollLocationsCollection();
        }

        private void ChangeService_BeforeMacrofilterVariantRemoved(object sender, MacrofilterVariantEventArgs e)
        {
            // Undocked editors showing the removed variant are closed before it disappears.
            this.programEditorsManager.CloseAllUndockedEditors(editor => editor.MacrofilterVariant == e.Variant);

            // When the shown variant is being removed, the view moves to another variant of the
            // same macrofilter with the same instance, or to the parent when no other variant
            // exists.
            if (this.SelectedViewSource.MacrofilterVariant == e.Variant)
            {
                var newVariant = e.Variant.ParentMacro.Variants.FirstOrDefault(v => v != e.Variant);
                if (newVariant != null)
                {
                    this.SelectedContainer = new FilterContainer(newVariant, this.SelectedContainer.MacrofilterInstance);
                }
                else
                {
                    this.NavigateParent();
                }
            }

            // The variant is purged from history as well, and an empty history means there is
            // nowhere to go back to, so the view goes home.
            this.navigationHistory.RemoveVariant(e.Variant);
            if (this.navigationHistory.IsEmpty)
            {
                this.NavigateHome();
            }
        }

        private void ChangeService_BeforeMacrofilterRemoved(object sender, MacrofilterEventArgs e)
        {
            // Closes undocked editors of every variant of the macrofilter before it is removed,
            // then purges it from history the same way as for variants.
            this.programEditorsManager.CloseAllUndockedEditors(editor => editor.MacrofilterVariant.ParentMacro == e.Macrofilter);

            this.navigationHistory.RemoveMacrofilter(e.Macrofilter);
            if (this.navigationHistory.IsEmpty)
            {
                this.NavigateHome();
            }
        }

        private void ChangeService_ProgramChanged(object sender, ProgramChangeEventArgs e)
        {
            this.RefreshProgramComboBoxDataSource();
        }

        private void ChangeService_ProgramAffected(object sender, ProgramModelEventArgs e)
        {
            this.InvalidateAllProgramEditors();
        }

        private void ChangeService_MacrofilterChanged(object sender, MacrofilterEventArgs e)
        {
            this.programComboBox.Invalidate();
        }

        private void ChangeService_BeforeMacrofilterInstanceRemoved(object sender, Program.MacrofilterInstance instance)
        {
            // Removing an instance purges its history entries; if none remain, the view falls back
            // to home.
            this.navigationHistory.RemoveMacrofilterInstance(instance);
            if (this.navigationHistory.IsEmpty)
            {
                this.NavigateHome();
            }
        }

        private void ChangeService_MacrofilterAdded(object sender, MacrofilterEventArgs e)
        {
            this.RefreshProgramComboBoxDataSource();
            // Only while addingEmptyMacro is set does adding a macrofilter also select its last
            // instance.
            if (this.addingEmptyMacro)
            {
                this.SelectedContainer = new FilterContainer(e.Macrofilter.LastInstance());
            }
        }

        private void ChangeService_StartMacrofilterChanged(object sender, StartingMacrofilterEventArgs e)
        {
            // Temporary start changes and non-macrofilter selections only refresh the editors and
            // combo box below.
            if (this.SelectedContainer.Kind == FilterContainerKind.Macrofilter && e.IsTemporary == false)
            {
                if (this.SelectedContainer.Macrofilter.ParentModule.IsLocked)
                {
                    // move to ghost if needed
                    if (this.SelectedInstance != null && this.SelectedInstance.IsStartingInstance && !this.SelectedContainer.Macrofilter.IsStart)
                    {
                        // In a locked module, an instance that was the starting instance of a
                        // macrofilter that is no longer start is replaced by the macrofilter's
                        // ghost instance; a macrofilter that became start moves to its starting
                        // instance.
                        this.SelectedContainer = new FilterContainer(this.SelectedContainer.Macrofilter.GhostInstance);
                    }
                    else if (this.SelectedContainer.Macrofilter.IsStart)
                    {
                        // move to starting instance if needed
                        this.SelectedContainer = new FilterContainer(this.SelectedContainer.Macrofilter.StartingInstance);
                    }
                }
            }

            // Runs for every start change so editors and the combo box reflect the new start
            // macrofilter.
            this.InvalidateAllProgramEditors();
            this.RefreshProgramComboBoxDataSource();
        }

        private void prevButton_Click(object sender, EventArgs e)
        {
            this.NavigateToPreviousMacro();
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            this.NavigateToNextMacro();
        }

        private void homeButton_Click(object sender, EventArgs e)
        {
            this.NavigateHome();
        }

        private void findInTreeButton_Click(object sender, EventArgs e)
        {
            this.FindInTreeRequested?.Invoke();
        }

        private void navigateParentButton_Click(object sender, EventArgs e)
        {
            this.NavigateParent();
        }

        private void hideSectionsButton_Click(object sender, EventArgs e)
        {
            this.ShowHideSectionsRequested?.Invoke();
        }

        private void programEditorsManager_RequestedNavigateForward(object sender, EventArgs e)
        {
            this.NavigateToNextMacro();
        }

        private void programEditorsManager_RequestedNavigateBackward(object sender, EventArgs e)
        {
            this.NavigateToPreviousMacro();
        }

        public void onFilterInstancefound(object sender, NextInstanceFoundEventArgs e)
        {
            // The main canvas selection is cleared even when the search found nothing.
            this.programEditor.Canvas.ClearSelection();
            if (e.Instance == null)
            {
                return;
            }

            var filterMacrofilter = e.Instance.ParentMacro;
            // The event's parent instance is preferred; without one the helper looks up an
            // instance of the filter's macrofilter.
            var instance = e.ParentMacrofilterInstance ?? WelreVio.Program.MacrofilterHelper.GetMacrofilterInstance(filterMacrofilter);

            this.SelectedContainer = new FilterContainer(e.Instance.ParentVariant, instance);
            this.programEditor.Canvas.SelectFilterInstance(e.Instance, true);
            this.programEditor.Canvas.ScrollToSelection(true);
        }

        private void findFilterButton_Click(object sender, EventArgs e)
        {
            (this.ParentForm as MainWindow)?.OpenSearch();
        }

        public void ClearSelection()
        {
            this.programEditor.Canvas.ClearSelection();
        }
        
        public void ClearHighlights()
        {
            this.programEditor.Canvas.ClearHighlights();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcuts apply only while no editor has a CurrentSession; otherwise every key goes
            // straight to the base handling.
            var anyControlVisible = this.EditorPanels.Where(e => e.CurrentSession != null).Any();
            if (!anyControlVisible)
            {
                // Each case passes a fixed number, 0 to 9, to TryToSelectMacrofilterNumber or
                // calls a navigation, rename, create, remove or undock action, and marks the key
                // handled.
                bool handled = false;
                switch (keyData)
                {
                case Keys.Control | Keys.ShiftKey | Keys.Space:
                    this.TryToSelectMacrofilterNumber(0);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.LButton:
                    this.TryToSelectMacrofilterNumber(1);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.RButton:
                    this.TryToSelectMacrofilterNumber(2);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.RButton | Keys.LButton:
                    this.TryToSelectMacrofilterNumber(3);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.MButton:
                    this.TryToSelectMacrofilterNumber(4);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.MButton | Keys.LButton:
                    this.TryToSelectMacrofilterNumber(5);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.MButton | Keys.RButton:
                    this.TryToSelectMacrofilterNumber(6);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.MButton | Keys.RButton | Keys.LButton:
                    this.TryToSelectMacrofilterNumber(7);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.Back:
                    this.TryToSelectMacrofilterNumber(8);
                    handled = true;
                    break;

                case Keys.Control | Keys.ShiftKey | Keys.Space | Keys.Back | Keys.LButton:
                    this.TryToSelectMacrofilterNumber(9);
                    handled = true;
                    break;

                case Keys.Alt | Keys.Space | Keys.MButton:
                    this.NavigateHome();
                    handled = true;
                    break;

                case Keys.Shift | Keys.Back | Keys.MButton | Keys.LButton:
                    this.NavigateParent();
                    handled = true;
                    break;

                case Keys.Alt | Keys.Space | Keys.MButton | Keys.LButton:
                    this.NavigateToPreviousMacro();
                    handled = true;
                    break;

                case Keys.Alt | Keys.Space | Keys.MButton | Keys.LButton | Keys.RButton:
                    this.NavigateToNextMacro();
                    handled = true;
                    break;

                case Keys.F2:
                    this.RenameCurrentSelection();
                    handled = true;
                    break;

                case Keys.Control | Keys.Shift | Keys.S:
                    this.programEditor.Canvas.CreateMacrofilterAndAddInstance(MacroStructure.Step);
                    handled = true;
                    break;

                case Keys.Control | Keys.Shift | Keys.T:
                    this.programEditor.Canvas.CreateMacrofilterAndAddInstance(MacroStructure.Task);
                    handled = true;
                    break;

                case Keys.Control | Keys.Shift | Keys.V:
                    this.programEditor.Canvas.CreateMacrofilterAndAddInstance(MacroStructure.VariantStep);
                    handled = true;
                    break;

                case Keys.Control | Keys.Shift | Keys.R:
                    this.RemoveCurrentMacrofilter();
                    handled = true;
                    break;
                
                case Keys.Control | Keys.U:
                    this.UndockSelectedMacro();
                    handled = true;
                    break;

                // Returning false here without calling the base lets Ctrl+F go unhandled by this
                // control.
                case Keys.Control | Keys.F:
                    return false;
                }

                if (handled)
                {
                    return true;
                }
            }

            // Keys not handled above, and all keys while an editor has a session, go to the base
            // implementation.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public void Retranslate()
        {
            this.Translate();
        }

        public void Translate()
        {
            // Replaces the designer tooltips with translated texts each time the language changes.
            this.buttonsToolTips.SetToolTip(this.homeButton, Translator.Tr("Navigate to Parent Worker (Alt+Home)"));
            this.buttonsToolTips.SetToolTip(this.prevButton, Translator.Tr("Navigate to Previous Macrofilter (Alt+Left)"));
            this.buttonsToolTips.SetToolTip(this.nextButton, Translator.Tr("Navigate to Next Macrofilter (Alt+Right)"));
            this.buttonsToolTips.SetToolTip(this.undockButton, Translator.Tr("Undock the Program Editor for Current Macrofilter (Ctrl+U)"));
            this.buttonsToolTips.SetToolTip(this.findInstanceButton, Translator.Tr("Find Filter Instance in Program"));
            this.buttonsToolTips.SetToolTip(this.navigateParentButton, Translator.Tr("Navigate to Parent Macrofilter (Shift+Enter)"));
            this.buttonsToolTips.SetToolTip(this.findInTreeButton, Translator.Tr("Find Current Macrofilter in Project Explorer"));
            this.buttonsToolTips.SetToolTip(this.hideSectionsButton, Translator.Tr("Hide/Show macrofilter sections"));

            this.programComboBox.Translate();
            // Invalidating makes the editor repaint so text it draws is redone.
            this.programEditor.Invalidate();
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new MacrofiltersNavigatorAccessibleObject(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // Disposes the scaled images the constructor created for each button, after the
            // component container.
            this.navigateParentButton?.Image.Dispose();
            this.hideSectionsButton?.Image?.Dispose();
            this.findInstanceButton?.Image.Dispose();
            this.undockButton?.Image.Dispose();
            this.nextButton?.Image.Dispose();
            this.prevButton?.Image.Dispose();
            this.findInTreeButton?.Image.Dispose();
            this.homeButton?.Image.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and editor: the eight 24-pixel buttons and the combo box sit in a
        /// 24-pixel top panel, the right-anchored buttons in 24-pixel steps from x 207 to 351, the
        /// sections toggle at x 0 and the combo box from x 24. The editor fills the rest. It uses
        /// the service fields and the selection service, so the constructor must store them first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.topPanel = new Panel();
            this.navigateParentButton = new Button();
            this.hideSectionsButton = new Button();
            this.findInstanceButton = new Button();
            this.undockButton = new Button();
            this.nextButton = new Button();
            this.prevButton = new Button();
            this.homeButton = new Button();
            this.findInTreeButton = new Button();
            this.buttonsToolTips = new ToolTip(this.components);
            this.programEditor = new ProgramEditor(this.selectionService, this.highlightService, this.programRunner, this.dataSourceColorProvider) { Name = "MacrofilterNavigatorNestedEditor" };
            this.programComboBox = new DragableMacrosComboBox(this.variantSelectionService);
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.BackColor = Color.Transparent;
            this.topPanel.Controls.Add(this.navigateParentButton);
            this.topPanel.Controls.Add(this.findInstanceButton);
            this.topPanel.Controls.Add(this.findInTreeButton);
            this.topPanel.Controls.Add(this.undockButton);
            this.topPanel.Controls.Add(this.nextButton);
            this.topPanel.Controls.Add(this.prevButton);
            this.topPanel.Controls.Add(this.homeButton);
            this.topPanel.Controls.Add(this.hideSectionsButton);
            this.topPanel.Controls.Add(this.programComboBox);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.ForeColor = SystemColors.ControlText;
            this.topPanel.Location = new Point(0, 0);
            this.topPanel.Margin = new Padding(0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(375, 24);
            this.topPanel.TabIndex = 1;
            // 
            // navigateParentButton
            // 
            this.navigateParentButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.navigateParentButton.BackColor = SystemColors.ButtonFace;
            this.navigateParentButton.Enabled = false;
            this.navigateParentButton.Location = new Point(327, -1);
            this.navigateParentButton.MinimumSize = new Size(24, 24);
            this.navigateParentButton.Name = "navigateParentButton";
            this.navigateParentButton.Size = new Size(24, 24);
            this.navigateParentButton.TabIndex = 5;
            this.buttonsToolTips.SetToolTip(this.navigateParentButton, "Navigate to Main macrofilter (Alt+Home)");
            this.navigateParentButton.UseVisualStyleBackColor = true;
            this.navigateParentButton.Click += this.navigateParentButton_Click;
            // 
            // findInstanceButton
            // 
            this.findInstanceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.findInstanceButton.BackColor = SystemColors.ButtonFace;
            this.findInstanceButton.Location = new Point(255, -1);
            this.findInstanceButton.MinimumSize = new Size(24, 24);
            this.findInstanceButton.Name = "findInstanceButton";
            this.findInstanceButton.Size = new Size(24, 24);
            this.findInstanceButton.TabIndex = 2;
            this.buttonsToolTips.SetToolTip(this.findInstanceButton, "Find filter instance in program");
            this.findInstanceButton.UseVisualStyleBackColor = true;
            this.findInstanceButton.Click += this.findFilterButton_Click;
            // 
            // undockButton
            // 
            this.undockButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.undockButton.BackColor = SystemColors.ButtonFace;
            this.undockButton.Location = new Point(231, -1);
            this.undockButton.MinimumSize = new Size(24, 24);
            this.undockButton.Name = "undockButton";
            this.undockButton.Size = new Size(24, 24);
            this.undockButton.TabIndex = 1;
            this.buttonsToolTips.SetToolTip(this.undockButton, "Undock the program editor for current macrofilter (Ctrl+U)");
            this.undockButton.UseVisualStyleBackColor = true;
            this.undockButton.Click += this.undockButton_Click;
            // 
            // nextButton
            // 
            this.nextButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nextButton.BackColor = SystemColors.ButtonFace;
            this.nextButton.Enabled = false;
            this.nextButton.Location = new Point(303, -1);
            this.nextButton.MinimumSize = new Size(24, 24);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new Size(24, 24);
            this.nextButton.TabIndex = 4;
            this.buttonsToolTips.SetToolTip(this.nextButton, "Navigate to next macrofilter (Alt+Right)");
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += this.nextButton_Click;
            // 
            // prevButton
            // 
            this.prevButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.prevButton.BackColor = SystemColors.ButtonFace;
            this.prevButton.Enabled = false;
            this.prevButton.Location = new Point(279, -1);
            this.prevButton.MinimumSize = new Size(24, 24);
            this.prevButton.Name = "prevButton";
            this.prevButton.Size = new Size(24, 24);
            this.prevButton.TabIndex = 3;
            this.buttonsToolTips.SetToolTip(this.prevButton, "Navigate to previous macrofilter (Alt+Left)");
            this.prevButton.UseVisualStyleBackColor = true;
            this.prevButton.Click += this.prevButton_Click;
            // 
            // findInTreeButton
            // 
            this.findInTreeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.findInTreeButton.BackColor = SystemColors.ButtonFace;
            this.findInTreeButton.Location = new Point(207, -1);
            this.findInTreeButton.MinimumSize = new Size(24, 24);
            this.findInTreeButton.Name = "findInTreeButton";
            this.findInTreeButton.Size = new Size(24, 24);
            this.findInTreeButton.TabIndex = 6;
            this.buttonsToolTips.SetToolTip(this.findInTreeButton, "Find Current Macrofilter in Project Explorer");
            this.findInTreeButton.UseVisualStyleBackColor = true;
            this.findInTreeButton.Click += this.findInTreeButton_Click;
            // 
            // homeButton
            // 
            this.homeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.homeButton.BackColor = SystemColors.ButtonFace;
            this.homeButton.Location = new Point(351, -1);
            this.homeButton.MinimumSize = new Size(24, 24);
            this.homeButton.Name = "homeButton";
            this.homeButton.Size = new Size(24, 24);
            this.homeButton.TabIndex = 6;
            this.buttonsToolTips.SetToolTip(this.homeButton, "Navigate to Main macrofilter (Alt+Home)");
            this.homeButton.UseVisualStyleBackColor = true;
            this.homeButton.Click += this.homeButton_Click;
            // 
            // hideSectionsButton
            // 
            this.hideSectionsButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.hideSectionsButton.BackColor = SystemColors.ButtonFace;
            this.hideSectionsButton.Location = new Point(0, -1);
            this.hideSectionsButton.MinimumSize = new Size(24, 24);
            this.hideSectionsButton.Name = "hideSectionsButton";
            this.hideSectionsButton.Size = new Size(24, 24);
            this.hideSectionsButton.TabIndex = 5;
            this.buttonsToolTips.SetToolTip(this.hideSectionsButton, "Hide/Show macrofilter sections");
            this.hideSectionsButton.UseVisualStyleBackColor = true;
            this.hideSectionsButton.Click += this.hideSectionsButton_Click;
            // 
            // buttonsToolTips
            // 
            this.buttonsToolTips.AutoPopDelay = 5000;
            this.buttonsToolTips.InitialDelay = 500;
            this.buttonsToolTips.ReshowDelay = 500;
            this.buttonsToolTips.ShowAlways = true;
            // 
            // programEditor
            // 
            this.programEditor.AllowDrop = true;
            this.programEditor.Dock = DockStyle.Fill;
            this.programEditor.Location = new Point(0, 24);
            this.programEditor.Name = "programEditorPanel";
            this.programEditor.Padding = new Padding(10);
            this.programEditor.Size = new Size(375, 480);
            this.programEditor.TabIndex = 0;
            // 
            // programComboBox
            // 
            this.programComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.programComboBox.BackColor = Color.Transparent;
            this.programComboBox.ListViewAutoScrollPosition = new Point(0, 0);
            this.programComboBox.LoadingLocationOfComboForProgram = false;
            this.programComboBox.Location = new Point(24, 0);
            this.programComboBox.Name = "programComboBox";
            this.programComboBox.ProgramEditorPanelBuilder = null;
            this.programComboBox.Size = new Size(184, 22);
            this.programComboBox.TabIndex = 0;
            this.programComboBox.EscapePressed += this.programComboBox_EscapePressed;
            // 
            // MacrofiltersNavigator
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.programEditor);
            this.Controls.Add(this.topPanel);
            this.Name = "MacrofiltersNavigator";
            this.Size = new Size(375, 504);
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gives accessibility clients a fixed list of children: the combo box, the undock,
        /// previous, next, home and find-in-tree buttons, then one canvas per editor.
        /// </summary>
        internal class MacrofiltersNavigatorAccessibleObject : ControlAccessibleObject
        {
            private List<AccessibleObject> childrenAccessibleObjects;
            private MacrofiltersNavigator ctrl;

            internal MacrofiltersNavigatorAccessibleObject(MacrofiltersNavigator ctrl)
                : base(ctrl)
            {
                this.ctrl = ctrl;
                // The list is built once, so editors created later do not appear among the
                // children.
                InitChildrenAccessibleObjects();
            }

            private void InitChildrenAccessibleObjects()
            {
                childrenAccessibleObjects = new List<AccessibleObject>();
                childrenAccessibleObjects.Add(this.ctrl.programComboBox.AccessibilityObject);
                childrenAccessibleObjects.Add(this.ctrl.undockButton.AccessibilityObject);
                childrenAccessibleObjects.Add(this.ctrl.prevButton.AccessibilityObject);
                childrenAccessibleObjects.Add(this.ctrl.nextButton.AccessibilityObject);
                childrenAccessibleObjects.Add(this.ctrl.homeButton.AccessibilityObject);
                childrenAccessibleObjects.Add(this.ctrl.findInTreeButton.AccessibilityObject);
                // The cast to ProgramEditor is applied to every element the manager's Editors
                // yields.
                foreach (ProgramEditor p in this.ctrl.programEditorsManager.Editors)
                {
                    childrenAccessibleObjects.Add(p.Canvas.AccessibilityObject);
                }
            }

            public override int GetChildCount()
            {
                return childrenAccessibleObjects.Count;
            }

            public override AccessibleObject GetChild(int index)
            {
                // Out-of-range indices give null instead of throwing.
                if (index >= 0 && index < childrenAccessibleObjects.Count)
                {
                    return childrenAccessibleObjects[index];
                }

                return null;
            }

            public override AccessibleRole Role
            {
                get { return AccessibleRole.None; }
            }

            public override AccessibleStates State
            {
                get
                {
                    // Reports the container as unavailable with no role, so clients turn to its
                    // children.
                    return AccessibleStates.Unavailable;
                }
            }

            public override string ToString()
            {
                return string.Format("MacrofiltersNavigatorAccessibleObject. Bounds={0}; Name={1}; ParentName={2}",
                    Bounds.ToString(), Name, (Parent != null ? Parent.Name : ""));
            }

            public override string Name
            {
                // The name is always the type name, so the empty setter drops any value assigned
                // to it.
                get
                {
                    return this.GetType().Name;
                }
                set
                {
                }
            }
        }

        /// <summary>
        /// Immutable pair of a view source and its saved scroll offset, compared by both fields.
        /// </summary>
        private struct MacroVisualizationPersistantData
        {
            private readonly Point scrollLocation;
            private readonly ProgramViewSource viewSource;

            public Point AutoscrollLocation
            {
                get { return this.scrollLocation; }
            }

            public ProgramViewSource ViewSource
            {
                get { return this.viewSource; }
            }

            public bool IsEmpty
            {
                get { return this.viewSource.IsEmpty; }
            }

            public MacroVisualizationPersistantData(ProgramViewSource viewSource, Point scrollLocation)
            {
                this.scrollLocation = scrollLocation;
                this.viewSource = viewSource;
            }

            public override string ToString()
            {
                // Formats as the view source followed by an @ and the offset.
                return string.Format("{0}@{1}", this.viewSource, this.AutoscrollLocation);
            }

            public override int GetHashCode()
            {
                // XOR of both hashes, consistent with Equals, which requires both fields to match.
                return this.viewSource.GetHashCode() ^ this.scrollLocation.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return obj is MacroVisualizationPersistantData && this.Equals((MacroVisualizationPersistantData)obj);
            }

            public bool Equals(MacroVisualizationPersistantData other)
            {
                // Equal only when both the scroll offset and the view source are equal, so lookups
                // by view source alone go through ViewSource.Equals, as the navigator does.
                return other.scrollLocation.Equals(this.scrollLocation) && other.viewSource.Equals(this.viewSource);
            }
        }
    }
}
