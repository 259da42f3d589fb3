/*
 * Hosts the HMI editor and swaps it between a design view and a test view. In design mode the
 * designer panel is the only child control. Port selection in the designer and the shared program
 * selection service are mirrored both ways, and the isInSelectionTransaction flag keeps the two
 * sides from echoing each other. The external properties control is filled with the data or event
 * rows of the current component and writes edits back to it. SwitchToTestMode loads the designer's
 * XML into a runtime panel, builds a service container and a runtime binder, and shows the result
 * either in place or in a separate window. The binding update methods do nothing until that has
 * happened, and SwitchToDesignMode tears it all down again under the same lock.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garmetra;
using TallaRo;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Controls.PropertyType;
using ZENLEVIO.Forms;
using HMI;
using HMI.Data;
using HMI.Design;
using HMI.Design.Data;
using PortsEventArgs = HMI.Design.PortsEventArgs;
using Panel = System.Windows.Forms.Panel;
using Array = System.Array;
using SelectionType = WelreVio.Controls.ProgramEditor.SelectionType;

namespace WelreVio
{
    /// <summary>
    /// The explicit IHMIProgramControlProvider members turn start, iterate and stop requests into
    /// events. Each request is forwarded only when the matching flag last passed to
    /// SetProgramExecutionState allows it.
    /// </summary>
    internal class HMIPanel : ScrollableControl, IHMIProgramControlProvider, ITranslatableControl
    {
        #region Fields
        /// <summary>
        /// It is held across the whole of each mode switch, so a binding update that takes it waits
        /// until the test-mode objects are fully built or fully torn down.
        /// </summary>
        private readonly object testModeLocker = new object(); // Used to synchronize access to properties and methods in test mode

        /// <summary>
        /// Set to false only after SwitchToTestMode has built the runtime view, and back to true by
        /// SwitchToDesignMode. propertiesControl_DataChange ignores grid edits while it is false.
        /// </summary>
        private bool designMode = true;
        /// <summary>
        /// Assigned through the out parameter of Loader.LoadHMI. Its client size and window mode
        /// shape the runtime panel and its host.
        /// </summary>
        private HMIGlobalOptions testModeOptions;
        /// <summary>
        /// Non-null only during a test session. While it is null, the macrofilter getters return
        /// empty arrays and the Update*Binding methods return false.
        /// </summary>
        private HMIRuntimeBindingManager testModeBinder;
        /// <summary>
        /// Created for each test session with this panel as its argument. SwitchToDesignMode gives
        /// it an all-false state and a closing notice, then drops it.
        /// </summary>
        private ProgramControllersManager programControllersManager;
        /// <summary>
        /// Created for each test session and registered in the container under both its class and
        /// its interface. It is disposed on the way back to design mode.
        /// </summary>
        private VirtualKeyboardService virtualKeyboardService;

        /// <summary>
        /// Passed unchanged into each test session's service container as the IHMIEventHandler
        /// service.
        /// </summary>
        private readonly IHMIEventHandler eventHandler;

        /// <summary>
        /// Remains the owner of the HMI model in both modes. Test mode only removes it from
        /// Controls (embedded) or disables it (simulated window), and SwitchToDesignMode puts it
        /// back.
        /// </summary>
        private readonly DesignerPanel designerPanel;
        /// <summary>
        /// May be null. Its events are subscribed only when it is supplied, and the two update
        /// methods return early when it is null.
        /// </summary>
        private readonly PropertiesControl propertiesControl;

        // ----------------------
        // Test mode fields

        private Stopwatch testModeStopwatch;
        /// <summary>
        /// Used only when the simulate-executor option is on. Closing it by hand raises StopProgram
        /// through hmiWindow_FormClosed.
        /// </summary>
        private Form hmiWindow;
        /// <summary>
        /// The root of the loaded test HMI. In embedded mode it is disposed on return to design
        /// mode; the keyboard service watches it for input.
        /// </summary>
        private RuntimePanel runtimePanel;

        /// <summary>
        /// Copied from the settings each time test mode starts. IsSimulatingExecutor reads it.
        /// </summary>
        private bool isSimulatingExecutor;

        /// <summary>
        /// These four flags cache the last program state reported from outside. A new test session
        /// replays them to its controllers manager, so controls show the right state as soon as
        /// they load.
        /// </summary>
        private bool isProgramExecuting;
        private bool canStartProgram;
        private bool canStopProgram;
        private bool canIterateProgram;

        /// <summary>
        /// The shared selection of program elements. The HMI designer counts as "owning" the
        /// property grid while its own element is selected here.
        /// </summary>
        private IProgramSelectionService selectionService;
        /// <summary>
        /// Set while this class is changing the selection itself. Changed and SelectionChanged
        /// handlers then return early instead of writing the change back to where it came from.
        /// </summary>
        private bool isInSelectionTransaction;
        #endregion

        #region Events

        /// <summary>
        /// Raised through the provider interface when canStartProgram is set.
        /// </summary>
        public event EventHandler StartProgram;
        /// <summary>
        /// Also raised when the simulated HMI window is closed.
        /// </summary>
        public event EventHandler StopProgram;
        public event EventHandler IterateProgram;
        /// <summary>
        /// Raised after each successful switch in either direction, once the title text has been
        /// updated.
        /// </summary>
        public event EventHandler TestModeChanged;

        // Fired when an event handler is added in HMI design
        public event MacrofilterEventHandler EventHandlerAdded;

        /// <summary>
        /// Raised by the "Navigate to Macrofilter" context menu item with the macrofilter bound to
        /// the chosen event.
        /// </summary>
        public event MacrofilterEventHandler MacrofilterNavigationRequested;

        /// <summary>
        /// Re-raised from the designer only for connections whose HMI side is a global parameter or
        /// an external input; other connections are dropped.
        /// </summary>
        public event WelreVio.Program.ConnectionEventHandler NavigateToConnectionRequested;

        /// <summary>
        /// Raised on retranslation and after the Name property of the selected components is
        /// changed.
        /// </summary>
        public event EventHandler SelectedObjectTextChanged;

        /// <summary>
        /// When true, the properties grid lists event handlers instead of data properties, and
        /// GetSelectionHash prefixes "E" instead of "P". This class only ever sets it to true.
        /// </summary>
        public bool EventsEditMode { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The selection service must be non-null, because its Changed event is subscribed with no
        /// check. The properties control may be null.
        /// </summary>
        public HMIPanel(PropertiesControl propertiesControl, ProgramModel programModel, IProgramSelectionService selectionService, IHMIEventHandler eventHandler)
        {
            // For hiding graphics experience
            Tag = "XC";

            // The designer is the only child in design mode and is docked to fill the panel.
            designerPanel = new DesignerPanel();
            designerPanel.SetProgramModel(programModel);
            designerPanel.Dock = DockStyle.Fill;

            // The designer and its property editor report selection, edits and event changes here.
            // Those handlers update the shared selection and the properties grid.
            designerPanel.EventsEditRequested += DesignerPanel_EventsEditRequested;
            designerPanel.SelectedPortsChanged += DesignerPanel_SelectedPortsChanged;
            designerPanel.NavigateToConnectionRequested += DesignerPanel_NavigateToConnectionRequested;
            designerPanel.PropertyEditor.SelectionChanged += PropertiesEditor_SelectionChanged;
            designerPanel.PropertyEditor.PropertyChanged += PropertiesEditor_PropertyChanged;
            designerPanel.PropertyEditor.EventChanged += PropertyEditor_EventChanged;

            // Edits, resets, nil restores and context menu requests made in the grid are routed
            // back to the selected HMI components.
            if (propertiesControl != null)
            {
                propertiesControl.PropertyChanged +=
                    propertiesControl_DataChange;
                propertiesControl.SetDefaultData +=
                    propertiesControl_SetDefaultData;
                propertiesControl.RestoreFromNil +=
                    propertiesControl_RestoreFromNil;
                propertiesControl.RequestContextMenuElements +=
                    propertiesControl_RequestContextMenuElements;
            }

            // Stored even when null; the update methods test for null before they touch it.
            this.propertiesControl = propertiesControl;
            Controls.Add(designerPanel);

            this.selectionService = selectionService;
            // Selection made elsewhere in the program is mirrored as port highlighting in the
            // designer.
            this.selectionService.Changed += SelectionService_Changed;

            this.eventHandler = eventHandler;

            HelpRequested += OnHelpRequested;

            // One stopwatch is shared by both binding update methods, which restart it under
            // testModeLocker before each update.
            this.testModeStopwatch = new Stopwatch();

            Translator.RegisterTranslation(this);
        }

        /// <summary>
        /// Builds the help page for F1. The component type name is appended as an anchor unless
        /// nothing is selected or the canvas is. For a selected type named Gauge, the path becomes
        /// "hmi/HmiControls.html#Gauge".
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            var helpUrl = "hmi/HmiControls.html";
            var type = Designer.PropertyEditor.GetComponentType();
            if (type != null && type.Name != "HMICanvas")
            {
                helpUrl = helpUrl + "#" + type.Name;
            }

            TallaRoHelp.Show(helpUrl);
        }

        /// <summary>
        /// Maps an HMI port to the matching element of the program selection. A global parameter
        /// gives a global-parameter element. A connected external input gives a collection built
        /// from the connection's source port. Anything else, including an unconnected input, gives
        /// ModelElementHost.Empty and false.
        /// </summary>
        private static bool TryCreateHMIFitcheSelectionElement(Port hmiPort, out ModelElementHost element)
        {
            if (hmiPort is GlobalParameterBase global)
            {
                element = ModelElementHost.CreateGlobalParameter(global);
                return true;
            }

            if (hmiPort is ExternalInputPort input && input.IsConnected)
            {
                element = ModelElementHost.CreateExternalInputCollection(input.Connection.SourcePort);
                return true;
            }

            element = ModelElementHost.Empty;
            return false;
        }

        /// <summary>
        /// Carries the designer's port selection into the selection service. The guard flag makes
        /// the service's resulting Changed event return without touching the designer.
        /// </summary>
        private void DesignerPanel_SelectedPortsChanged(object sender, PortsEventArgs e)
        {
            if (isInSelectionTransaction)
            {
                return;
            }

            isInSelectionTransaction = true;

            // The Clear predicate is true for HMI input or output elements whose port is not in
            // the new set, for external input collections sharing no port with it, and for every
            // other element except the HMI designer entry. Elements for the new ports are then
            // added in one transaction.
            try
            {
                // Hint: Always call Changed event, to not highlight ports for ancestor macros
                using (new ServiceTransaction(selectionService))
                {
                    // Clear variables and macro selection from fitche
                    selectionService.Clear(element => element.Type == ProgramElementType.HmiInput || element.IsHmiOutput ? !e.Ports.Contains(element.Port) :
                                                      element.Type == ProgramElementType.ExternalInputs ? !e.Ports.Any(p => element.ExternalInputs.Contains(p)) :
                                                      element.Type != ProgramElementType.HMIDesigner);

                    // Select new ones
                    foreach (var port in e.Ports)
                    {
                        // Ports that do not map to a selection element are skipped, so they are
                        // highlighted in the designer but selected nowhere else.
                        if (TryCreateHMIFitcheSelectionElement(port, out var selection))
                        {
                            selectionService.Select(selection);
                        }
                    }
                }
            }
            finally
            {
                // Reset in finally, so an exception from the selection service cannot leave the
                // mirroring switched off.
                isInSelectionTransaction = false;
            }
        }

        /// <summary>
        /// Picks the HMI-side port of a connection. That is the source when a global parameter
        /// feeds a port with a parent macro, or the destination when a macro port feeds an external
        /// input. Any other connection is ignored.
        /// </summary>
        private void DesignerPanel_NavigateToConnectionRequested(object sender, HMI.Design.ConnectionEventArgs e)
        {
            Port hmiPort;

            if (e.Connection.SourcePort is GlobalParameterBase && e.Connection.DestinationPort.ParentMacro != null)
            {
                hmiPort = e.Connection.SourcePort;
            }
            else if (e.Connection.SourcePort.ParentMacro != null && e.Connection.DestinationPort is ExternalInputPort)
            {
                hmiPort = e.Connection.DestinationPort;
            }
            else
            {
                return;
            }

            // Set before highlighting, so the selection changes made below do not reach
            // SelectionService_Changed and replace the highlight.
            isInSelectionTransaction = true;

            try
            {
                // The highlight is set before the navigation event is raised, so listeners already
                // see the port marked.
                designerPanel.HighlightElements(new[] { hmiPort });

                using (selectionService.BeginTransaction())
                {
                    // Listeners may change the selection here. The Clear and Select below then
                    // replace whatever they selected with the HMI element, all inside the same
                    // transaction.
                    NavigateToConnectionRequested?.Invoke(this, new WelreVio.Program.ConnectionEventArgs(e.Connection));

                    if (TryCreateHMIFitcheSelectionElement(hmiPort, out var selection))
                    {
                        // Note: Prevent clearing designerPanel highlight
                        selectionService.Clear();
                        selectionService.Select(selection);
                    }
                }
            }
            finally
            {
                isInSelectionTransaction = false;
            }
        }

        /// <summary>
        /// Mirrors selection made elsewhere into the designer. Only an ExternalConnectors selection
        /// highlights ports; every other selection type clears the port highlight.
        /// </summary>
        private void SelectionService_Changed(object sender, CollectionServiceChangeEventArgs<ModelElementHost> e)
        {
            if (isInSelectionTransaction)
            {
                return;
            }

            isInSelectionTransaction = true;

            try
            {
                if (selectionService.GetSelectionType() == SelectionType.ExternalConnectors)
                {
                    // First() throws on an empty sequence, so this relies on the
                    // ExternalConnectors type meaning at least one element is selected. Only that
                    // first element decides what is highlighted.
                    var element = selectionService.SelectedElements.First();

                    // Global parameters of type GlobalParameterPort fall through to the final
                    // branch and clear the highlight instead.
                    if (element.Type == ProgramElementType.GlobalParameter && !(element.GlobalParameter is GlobalParameterPort))
                    {
                        Designer.HighlightElements(new[] { element.Port });
                    }
                    else if (element.Type == ProgramElementType.ExternalInputs)
                    {
                        Designer.HighlightElements(element.ExternalInputs);
                    }
                    else
                    {
                        Designer.ClearPortSelection();
                    }
                }
                else
                {
                    Designer.ClearPortSelection();
                }
            }
            finally
            {
                isInSelectionTransaction = false;
            }
        }

        /// <summary>
        /// Called through ITranslatableControl after registration in the constructor. It refreshes
        /// the designer, the title and the text of the selected object.
        /// </summary>
        public void Retranslate()
        {
            designerPanel.Retranslate();
            updateTitleText();

            OnSelectedObjectTextChanged();

            // Only runs when the HMI designer owns the grid in events mode and has a component
            // selected. Data property rows are left as they are.
            if (IsOwningPropertyGrid && EventsEditMode && !designerPanel.PropertyEditor.IsEmpty)

                // Refresh event selection names
                ResetApplicationSelection();
        }

        // ---------------------------
        // IHMIProgramControlProvider implementation
        void IHMIProgramControlProvider.StartProgram()
        {
            // Nothing happens unless the last reported state allows a start and at least one
            // handler is subscribed.
            if (canStartProgram && StartProgram != null)
            {
                StartProgram(this, EventArgs.Empty);
            }
        }
        void IHMIProgramControlProvider.IterateProgram()
        {
            // Forwarded only when canIterateProgram was last reported true.
            if (canIterateProgram && IterateProgram != null)
            {
                IterateProgram(this, EventArgs.Empty);
            }
        }
        void IHMIProgramControlProvider.StopProgram()
        {
            // Forwarded only when canStopProgram was last reported true.
            if (canStopProgram && StopProgram != null)
            {
                StopProgram(this, EventArgs.Empty);
            }
        }

        // meant to be called by external client, do not use in HMI implementation in order to avoid infinite recursion
        public void SetProgramExecutionState(bool isExecuting, bool canStart, bool canIterate, bool canStop)
        {
            // Stores the flags under the lock, so a session that starts later replays them. If a
            // session is running, its controllers manager is notified at once.
            lock (testModeLocker)
            {
                isProgramExecuting = isExecuting;
                canStartProgram = canStart;
                canIterateProgram = canIterate;
                canStopProgram = canStop;
                if (programControllersManager != null)
                {
                    programControllersManager.OnProgramStateChanged(isExecuting, canStart, canIterate, canStop);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reflects the designMode field: false only between a successful SwitchToTestMode and the
        /// next SwitchToDesignMode.
        /// </summary>
        public bool IsInDesignMode => designMode;

        public IProgramSelectionService SelectionService => selectionService;

        public DesignerPanel Designer => designerPanel;

        /// <summary>
        /// Combines the flag with the DesignMode property inherited from Component, not with the
        /// designMode field.
        /// </summary>
        public bool IsSimulatingExecutor => !DesignMode && isSimulatingExecutor;

        #endregion

        #region Protected and Private methods

        // called on initialize and language change
        private void updateTitleText()
        {
            // Produces "HMI - " followed by the translated word for the current mode. It is called
            // after each mode switch and on retranslation.
            Text = $"HMI - {(designMode ? Translator.Tr("Design") : Translator.Tr("Test"))}";
        }

        /// <summary>
        /// Tears down the test session. The keyboard service, controllers manager and binder are
        /// released even when the panel is already in design mode. The view is swapped back only if
        /// test mode was active.
        /// </summary>
        public void SwitchToDesignMode()
        {
            lock (testModeLocker)
            {
                // A call from a thread other than the control's own returns silently, without
                // marshalling to the UI thread.
                if (Disposing || IsDisposed || InvokeRequired)
                {
                    return;
                }
                if (virtualKeyboardService != null)
                {
                    virtualKeyboardService.Dispose();
                    virtualKeyboardService = null;
                }
                if (programControllersManager != null)
                {
                    // Controllers first receive an all-false program state, and only then the
                    // closing notice, so they show the program as stopped before the application
                    // goes away.
                    programControllersManager.OnProgramStateChanged(false, false, false, false);
                    programControllersManager.OnApplicationClosing();
                    programControllersManager = null;
                }
                if (testModeBinder != null)
                {
                    testModeBinder.Clear();
                    testModeBinder = null;
                }

                if (!designMode)
                {
                    if (IsSimulatingExecutor)
                    {
                        if (hmiWindow != null)
                        {
                            // Unsubscribed first, so removing the window during teardown cannot
                            // raise StopProgram through hmiWindow_FormClosed.
                            hmiWindow.FormClosed -= hmiWindow_FormClosed;
                            hmiWindow.Dispose();
                            hmiWindow = null;
                        }
                    }
                    else
                    {
                        // In embedded mode the runtime host replaced the designer in Controls, so
                        // the designer is put back before the runtime panel is disposed.
                        Controls.Clear();
                        Controls.Add(designerPanel);
                        if (runtimePanel != null)
                        {
                            runtimePanel.Dispose();
                            runtimePanel = null;
                        }
                    }

                    designMode = true;
                    updateTitleText();
                    // Claims the property grid again for the designer, but only when it already
                    // owned it and a component is selected.
                    if (!designerPanel.PropertyEditor.IsEmpty && IsOwningPropertyGrid)

                        ResetApplicationSelection();
                    if (TestModeChanged != null)
                    {
                        TestModeChanged(this, EventArgs.Empty);
                    }
                }

                // Runs on every path, which also re-enables the designer after SwitchToTestMode
                // disabled it for an empty HMI.
                designerPanel.Enabled = true;
            }
        }

        /// <summary>
        /// Returns true only after a test session has been built. It returns false when the panel
        /// is disposed, called from another thread, already in test mode, or simulating with an
        /// empty designer.
        /// </summary>
        public bool SwitchToTestMode(Garmetra.Struct programData, string programFilePath)
        {
            lock (testModeLocker)
            {
                if (Disposing || IsDisposed || InvokeRequired)
                {
                    return false;
                }
                if (!designMode)
                {
                    return false;
                }

                if (IsOwningPropertyGrid)
                {
                    // Drops all selection while the designer owns the grid, so no HMI property
                    // rows stay editable during the test.
                    selectionService.Clear();
                }

                designerPanel.HideToolTip();

                // With an empty designer and the simulate option on, the designer is disabled and
                // no session is created. It stays disabled until SwitchToDesignMode re-enables it.
                if (Designer.IsEmpty && AVSSettings.Instance.Options.SimulateExecutorHMI)
                {
                    designerPanel.Visible = false;
                    designerPanel.Enabled = false;
                    designerPanel.Visible = true;
                    return false; // Otherwise error
                }

                // Layout stays suspended while the loader adds controls. It is resumed on the
                // panel that ends up hosting it, further below.
                runtimePanel = new RuntimePanel() { Name = "HMIPanel" };
                runtimePanel.SuspendLayout();

                {
                    // The controllers manager and keyboard service are kept in fields and also
                    // placed in the container, so SwitchToDesignMode can release the same
                    // instances the runtime controls use.
                    programControllersManager = new ProgramControllersManager(this);
                    virtualKeyboardService = new VirtualKeyboardService();
                    HMIServiceContainer container = new HMIServiceContainer();
                    container.AddService(typeof(IProgramControlService), programControllersManager);
                    container.AddService(typeof(VirtualKeyboardService), virtualKeyboardService);
                    container.AddService(typeof(IVirtualKeyboardService), virtualKeyboardService);
                    // The state manager is given the program file path and the runtime panel.
                    container.AddService(typeof(IStateManager), new HMIStateManager(programFilePath, runtimePanel));
                    container.AddService(typeof(IHMIEventHandler), eventHandler);
                    // Both the analyzer built from the program data and the designer's controls
                    // service go into the test deserializer that Loader.LoadHMI uses to build the
                    // runtime controls.
                    var analyzer = ProgramAnalyzer.FromAvsProgram(programData);
                    var testSerializer = new HMITestDeserialization(
                        designerPanel.ControlsService, runtimePanel, container, analyzer);
                    // testModeOptions is filled as an out parameter here. Client size and window mode are
                    // read from it only after this call.
                    Loader.LoadHMI(designerPanel.SaveToXml(), runtimePanel,
                                testSerializer, out testModeOptions);
                    // Placed at the origin and sized from the options filled by Loader.LoadHMI
                    // just above.
                    runtimePanel.Location = new Point(0, 0);
                    runtimePanel.Size = testModeOptions.ClientSize;
                    testSerializer.ResumeControlsLayout();
                    var panel = (Panel)runtimePanel;
                    // In the fixed-size and centering window modes, the runtime panel is wrapped
                    // in a host of the same size, and panel then refers to that outer host. Other
                    // modes use the runtime panel directly.
                    if (testModeOptions.WindowMode == HMIWindowMode.NotResizableFixedSize
                        || testModeOptions.WindowMode == HMIWindowMode.ResizableCenterControls)
                    {
                        Panel centeringPanel;
                        if (testModeOptions.WindowMode == HMIWindowMode.ResizableCenterControls)
                        {
                            centeringPanel = new HostCenteringPanel();
                        }
                        else
                        {
                            centeringPanel = new Panel();
                        }
                        centeringPanel.SuspendLayout();
                        centeringPanel.Location = new Point(0, 0);
                        centeringPanel.Size = panel.Size;
                        centeringPanel.Controls.Add(panel);
                        // The inner runtime panel resumes here. The outer panel resumes below on
                        // both paths.
                        panel.ResumeLayout(false);
                        panel = centeringPanel;
                    }
                    panel.ResumeLayout(false);
                    // The outermost panel scrolls with no extra margin and fills whichever
                    // container receives it.
                    panel.AutoScroll = true;
                    panel.AutoScrollMargin = Size.Empty;
                    panel.Dock = DockStyle.Fill;

                    // Cleared before the view is shown, so IsSimulatingExecutor and the other mode
                    // checks already see test mode.
                    designMode = false;

                    if (AVSSettings.Instance.Options.SimulateExecutorHMI)
                    {
                        isSimulatingExecutor = true;
                        designerPanel.Visible = false;
                        designerPanel.Enabled = false;
                        designerPanel.Visible = true;
                        // The window title is the program file path, or "Program" when no path is
                        // given.
                        hmiWindow = new HMIForm(testModeOptions, string.IsNullOrEmpty(programFilePath) ? "Program" : programFilePath);
                        hmiWindow.FormClosed += hmiWindow_FormClosed;
                        virtualKeyboardService.ParentWindow = hmiWindow;
                        hmiWindow.Controls.Add(panel);
                        hmiWindow.Show();
                    }
                    else
                    {
                        isSimulatingExecutor = false;
                        // Climbs the Owner chain to the topmost owning form, which becomes the
                        // parent of the virtual keyboard.
                        var parentWindow = FindForm();
                        while (parentWindow != null && parentWindow.Owner != null)
                        {
                            parentWindow = parentWindow.Owner;
                        }
                        virtualKeyboardService.ParentWindow = parentWindow;
                        // The designer leaves Controls but stays referenced, so SwitchToDesignMode
                        // can restore it.
                        Controls.Clear();
                        Controls.Add(panel);
                    }

                    // The binder is created only after the runtime view is placed. The manager is
                    // then told the application has loaded and is given the cached program state.
                    testModeBinder = testSerializer.CreateRuntimeBinder();
                    programControllersManager.OnApplicationLoaded();
                    programControllersManager.OnProgramStateChanged(isProgramExecuting, canStartProgram, canIterateProgram, canStopProgram);
                    virtualKeyboardService.ObservedContainer = runtimePanel;
                    updateTitleText();
                    if (TestModeChanged != null)
                    {
                        TestModeChanged(this, EventArgs.Empty);
                    }
                }
            }
            // Reached only after the whole session has been built inside the lock.
            return true;
        }

        /// <summary>
        /// Only raises StopProgram, with the closed form as sender. Switching back to design mode
        /// is left to the caller.
        /// </summary>
        private void hmiWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // raising "program stopped"
            if (StopProgram != null)
            {
                StopProgram(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the execution state kept by the designer's controls service and, if a session is
        /// running, resets the binder. Off-thread or disposed calls are ignored.
        /// </summary>
        public void ResetTestBinders()
        {
            lock (testModeLocker)
            {
                if (Disposing || IsDisposed || InvokeRequired)
                {
                    return;
                }

                designerPanel.ControlsService.ResetExecutionState();
                if (testModeBinder != null)
                {
                    testModeBinder.Reset();
                }
            }
        }

        /// <summary>
        /// Copies the binder's list under the lock, so callers can iterate it afterwards. The array
        /// is empty outside test mode.
        /// </summary>
        public string[] GetReadingMacrofilters()
        {
            lock (testModeLocker)
            {
                if (testModeBinder != null)
                {
                    return testModeBinder.ReadingMacrofilters.ToArray();
                }

                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Same pattern as GetReadingMacrofilters, for the macrofilters the HMI writes to.
        /// </summary>
        public string[] GetWritingMacrofilters()
        {
            lock (testModeLocker)
            {
                if (testModeBinder != null)
                {
                    return testModeBinder.WritingMacrofilters.ToArray();
                }

                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Pushes one macro variant's inputs into the runtime controls and times the push. On
        /// success, Update() repaints at once and the elapsed milliseconds are added to the
        /// matching macrofilter instance's HMI update time. It returns false when no session is
        /// running or the binder reports no change.
        /// </summary>
        public bool UpdateMacroInputBinding(string macroName, int variantIndex, int macroInstanceId)
        {
            bool ret = false;
            lock (testModeLocker)
            {
                if (testModeBinder != null)
                {
                    testModeStopwatch.Restart();
                    ret = testModeBinder.UpdateMacroInputs(macroName, variantIndex, macroInstanceId);
                    if (ret)
                    {
                        Update();
                        var macrofilter = designerPanel.ControlsService.ProgramModel.FindMacrofilterInstance(macroName, macroInstanceId);
                        if (macrofilter != null)
                        {
                            macrofilter.AddHmiUpdateTime(testModeStopwatch.ElapsedMilliseconds);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The binder is given only the macro name, while the instance id is used only to find
        /// where to record the read time.
        /// </summary>
        public bool UpdateMacroOutputBinding(string macroName, int macroInstanceId)
        {
            bool ret = false;
            lock (testModeLocker)
            {
                if (testModeBinder != null)
                {
                    testModeStopwatch.Restart();
                    ret = testModeBinder.UpdateMacroOutputs(macroName);
                    if (ret)
                    {
                        Update();
                        var macrofilter = designerPanel.ControlsService.ProgramModel.FindMacrofilterInstance(macroName, macroInstanceId);
                        if (macrofilter != null)
                        {
                            macrofilter.AddHmiReadTime(testModeStopwatch.ElapsedMilliseconds);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// True while the shared selection contains the HMI designer element. Almost every grid
        /// handler checks it first, so grid events meant for another owner are ignored.
        /// </summary>
        public bool IsOwningPropertyGrid => selectionService.SelectedElements.Any(element => element.Type == ProgramElementType.HMIDesigner);

        /// <summary>
        /// A selection made by the user in the designer's editor claims the grid, unless this class
        /// is the one changing the selection.
        /// </summary>
        private void PropertiesEditor_SelectionChanged(object sender, EventArgs e)
        {
            if (!isInSelectionTransaction)
            {
                ResetApplicationSelection();
            }
        }

        private void PropertiesEditor_PropertyChanged(object sender, EventArgs e)
        {
            UpdatePropertiesAfterDataChanged();
        }

        private void PropertyEditor_EventChanged(object sender, EventArgs e)
        {
            UpdateEventsAfterChange();
        }

        /// <summary>
        /// The first request switches to events mode and claims the grid. A repeat request while
        /// already in events mode and owning the grid does nothing.
        /// </summary>
        private void DesignerPanel_EventsEditRequested(object sender, EventArgs e)
        {
            if (!EventsEditMode || !IsOwningPropertyGrid)
            {
                EventsEditMode = true;
                ResetApplicationSelection();
            }
        }

        /// <summary>
        /// Creates a hash code for a current selection state (multiselection, macro variants, etc)
        /// </summary>
        private string GetSelectionHash()
        {
            // The mode prefix gives the data view and the events view of the same selection
            // different keys. For example, editor hash 42 becomes "P42" or "E42".
            return (EventsEditMode ? "E" : "P") + designerPanel.PropertyEditor.GetSelectionHash().ToString();
        }

        /// <summary>
        /// Adds one grid row per data property of the selected components. Each row's Tag holds its
        /// descriptor, which is how the change, reset and nil-restore handlers find it again. A
        /// property that fails to build is logged and skipped.
        /// </summary>
        private void PopulateDataProperties()
        {
            bool groupPropertiesInCategories = AVSSettings.Instance.Options.HMISettings.GroupPropertiesInCategories;

            foreach (var desc in designerPanel.PropertyEditor.Properties)
            {
                try
                {
                    var struc = Garmetra.Type.WriteDataToRValue(desc.Data);
                    var property = PropertiesFactory.Produce(propertiesControl, desc.DisplayName, desc.Data.Type, struc, null, desc.GetDescription());

                    property.Tag = desc;
                    property.SetState(BaseProperty.ItemState.Connected, false);
                    property.SetState(BaseProperty.ItemState.Selectable, true);
                    property.SetState(BaseProperty.ItemState.TypeHidden, true);
                    property.SetState(BaseProperty.ItemState.VariousValues, desc.HasVariousValues);
                    // Only content properties use automatic default tracking. A row counts as
                    // manually default when the editor says the property cannot be reset.
                    property.IsManualDefaultMode = !desc.IsContentProperty;
                    property.IsManuallyDefault = !designerPanel.PropertyEditor.CanResetComponentProperty(desc);

                    // A struct of type name "Location" is shown with both editor flags set to
                    // false.
                    if (desc.Data.TypeKind == Garmetra.TypeKind.STRUCT && desc.Data.TypeName == "Location")
                    {
                        property.SetEditorAvailability(false, false);
                    }

                    if (groupPropertiesInCategories)
                        propertiesControl.AddProperty(property, desc.Category);
                    else
                        propertiesControl.AddProperty(property);
                }
                catch (Exception ex)
                {
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Error, $"Unable to create property: {desc.Name} {ex.Message}", null);
                }
            }
        }

        /// <summary>
        /// Adds one grid row per event of the selected component. Its default flag comes straight
        /// from the descriptor.
        /// </summary>
        private void PopulateEventProperties()
        {
            bool groupPropertiesInCategories = AVSSettings.Instance.Options.HMISettings.GroupPropertiesInCategories;

            foreach (var desc in designerPanel.PropertyEditor.Events)
            {
                try
                {
                    var struc = Garmetra.Type.WriteDataToRValue(desc.Value);
                    var property = PropertiesFactory.Produce(propertiesControl, desc.Name, desc.Value.Type, struc, null, desc.Tip);

                    property.Tag = desc;
                    property.SetState(BaseProperty.ItemState.Connected, false);
                    property.SetState(BaseProperty.ItemState.Selectable, true);
                    property.IsManualDefaultMode = true;
                    property.IsManuallyDefault = desc.IsDefault;

                    if (groupPropertiesInCategories)
                        propertiesControl.AddProperty(property, desc.Category);
                    else
                        propertiesControl.AddProperty(property);
                }

                catch (Exception ex)
                {
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Error, $"Unable to create property: {desc.Name} {ex.Message}", null);
                }
            }
        }

        /// <summary>
        /// Fills the grid for the current component. It does nothing when nothing is selected,
        /// shows a help header when the type has a non-empty Description attribute, then adds
        /// either event or data rows.
        /// </summary>
        public void PopulatePropertiesControl()
        {
            var propertyEditor = designerPanel.PropertyEditor;

            if (propertyEditor.IsEmpty)
            {
                return;
            }

            var displayedType = propertyEditor.GetComponentType();

            if (displayedType != null)
            {
                var attributes = TypeDescriptor.GetAttributes(displayedType);
                if (attributes[typeof(DescriptionAttribute)] is DescriptionAttribute descriptionAttribute)
                {
                    if (!string.IsNullOrEmpty(descriptionAttribute.Description))
                    {
                        Image icon = null;

                        // The icon comes from ToolboxBitmapAttribute when present; otherwise the
                        // header is shown without one.
                        if (attributes[typeof(ToolboxBitmapAttribute)] is ToolboxBitmapAttribute toolboxBitmap)
                        {
                            icon = toolboxBitmap.GetImage(displayedType);
                        }

                        propertiesControl.ShowHelp(displayedType.Name, descriptionAttribute.Description, "hmi/HmiControlsList.html#" + displayedType.Name, icon);
                    }
                }
            }

            if (EventsEditMode)
                PopulateEventProperties();
            else
                PopulateDataProperties();

            propertiesControl.SortCategories();
            // The grid is handed the mode-prefixed selection key after its rows are built and
            // sorted.
            propertiesControl.TryContinue(GetSelectionHash());
        }

        /// <summary>
        /// Rebuilds all event rows from scratch rather than updating them in place. Pending edits
        /// are finished and the session ended before the rows are cleared.
        /// </summary>
        private void UpdateEventsAfterChange()
        {
            if (!EventsEditMode || propertiesControl == null)
                return;

            if (!IsOwningPropertyGrid)
                return;

            propertiesControl.SuspendRedrawing();

            try
            {
                propertiesControl.FinishChanges();
                propertiesControl.EndSession();
                propertiesControl.ClearProperties(true);
                PopulateEventProperties();
                propertiesControl.SortCategories();

                propertiesControl.TryContinue(GetSelectionHash());
            }
            finally
            {
                // Resumed in finally, so a failure while rebuilding cannot leave the grid frozen.
                propertiesControl.ResumeRedrawing();
            }
        }

        // Called when data is changed in design mode
        private void UpdatePropertiesAfterDataChanged()
        {
            if (EventsEditMode || propertiesControl == null)
                return;

            if (!IsOwningPropertyGrid)
                return;

            propertiesControl.SuspendRedrawing();

            try
            {
                foreach (var property in designerPanel.PropertyEditor.Properties)
                {
                    try
                    {
                        var rawValue = propertiesControl.GetPropertyByTag(property);
                        if (rawValue != null)
                        {
                            var struc = Garmetra.Type.WriteDataToRValue(property.Data);
                            rawValue.IsManuallyDefault = !designerPanel.PropertyEditor.CanResetComponentProperty(property);
                            rawValue.UpdateVariousValuesState(property.HasVariousValues);
                            rawValue.UpdateValue(struc);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Instance.WriteMessage(TallaRo.LogLevel.Error, $"Unable to set a HMI component property for field: \"{property.Name}\". {ex.Message}", null);
                    }
                }
            }
            finally
            {
                propertiesControl.ResumeRedrawing();
            }
        }

        /// <summary>
        /// Converts the edited value to the descriptor's type and applies it to every selected
        /// component. On failure it reloads the editor from the components, refreshes the rows and
        /// reports the error.
        /// </summary>
        private void SetPropertyData(PropertyChangedArgs e, HMIPropertyDescriptor property)
        {
            try
            {
                var data = Garmetra.Type.CreateDataFromRValue(property.Data.Type, e.Value);
                designerPanel.PropertyEditor.SetComponentsProperty(property, data);
                UpdatePropertiesAfterDataChanged();

                // Renaming changes the text shown for the selection, so listeners are told.
                if (e.PortName == "Name")
                {
                    OnSelectedObjectTextChanged();
                }

                // Runs after the value has already been applied, as a warning that a nil value
                // across several differing components cannot be set to one common value.
                if (e.Reason == ChangeReason.NilValueSet && property.HasVariousValues)
                {
                    ZENLEVIO.Forms.MessageBox.Show(TopLevelControl, Translator.Tr("Property Edit"), Translator.Tr("Unable to edit multiple properties"), Translator.Tr("Properties of selected controls cannot be set to the same value. Please edit control properties individually."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // A second failure while reloading is swallowed, so the user still sees the
                    // first error below.
                    designerPanel.PropertyEditor.UpdatePropertiesFromComponents();
                }

                catch (Exception)
                {
                }
                UpdatePropertiesAfterDataChanged();
                // The message is taken from the inner exception when a reflected setter threw.
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                ZENLEVIO.Forms.MessageBox.Show(TopLevelControl, "", Translator.Tr("Invalid property value"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles an event row edit. When the chosen enum value is -2, the row's plugin is
        /// released and HMIRoutines.AddNewEventHandler is called, with EventHandlerAdded raised if
        /// it returns a macrofilter. Any other value is stored on the event, and the row is
        /// refreshed from the descriptor.
        /// </summary>
        private void SetEventData(RValue property, HMIEventDescriptor desc)
        {
            var eventName = property.GetValueAsUnwrappedData().asEnum();
            if (eventName.SelectedValue == -2)
            {
                propertiesControl.ReleasePlugin(false);
                var macrofilter = HMIRoutines.AddNewEventHandler(desc);

                if (macrofilter != null)
                {
                    EventHandlerAdded?.Invoke(this, new MacrofilterEventArgs(macrofilter));
                }
            }
            else
            {
                designerPanel.PropertyEditor.SetEventData(desc, eventName);

                property.UpdateValue(Garmetra.Type.WriteDataToRValue(desc.Value));
                property.IsManuallyDefault = desc.IsDefault;
            }
        }

        //------------------------------------------------
        //---------- EVENTS FROM PROPERTY CONTROL ---------
        //------------------------------------------------


        private void propertiesControl_DataChange(object o,
            PropertyChangedArgs e)
        {
            // Ignored unless the designer owns the grid. Under the lock it is also ignored when
            // disposed or in test mode; otherwise the row's Tag decides whether it is a data edit
            // or an event edit.
            if (!IsOwningPropertyGrid)
                return;

            lock (testModeLocker)
            {
                if (Disposing || IsDisposed || !designMode)
                {
                    return;
                }

                if (!(e.PropertySender is RValue property))
                {
                    return;
                }

                if (property.Tag is HMIPropertyDescriptor desc)
                {
                    SetPropertyData(e, desc);
                }
                else if (property.Tag is HMIEventDescriptor eventDescriptor)
                {
                    SetEventData(property, eventDescriptor);
                }
            }
        }

        private void propertiesControl_SetDefaultData(object sender, PortActionArgs e)
        {

            // Another handler may already have handled the reset, and then it is skipped.
            if (e.Handled || !IsOwningPropertyGrid)
                return;

            var property = e.Property;
            // For data rows, the edit is marked as handled even when the reset fails and its error
            // is shown, and then all rows are refreshed.
            if (property.Tag is HMIPropertyDescriptor desc)
            {
                try
                {
                    designerPanel.PropertyEditor.ResetComponentProperty(desc);
                }
                catch (Exception ex)
                {
                    ZENLEVIO.Forms.MessageBox.Show(TopLevelControl, "", Translator.Tr("Unable to reset property value"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                e.Handled = true;
                UpdatePropertiesAfterDataChanged();
            }
            else if (property.Tag is HMIEventDescriptor descriptor)
            {
                // For event rows, the default handler is restored and only that one row is
                // refreshed.
                designerPanel.PropertyEditor.ResetEventData(descriptor);

                property.UpdateValue(Garmetra.Type.WriteDataToRValue(descriptor.Value));
                property.IsManuallyDefault = descriptor.IsDefault;
            }
        }

        private void propertiesControl_RestoreFromNil(object sender, RestoreFromNilArgs e)
        {

            if (e.Handled || !IsOwningPropertyGrid)
                return;

            // Supplies the descriptor's NonNullData, but only when the descriptor still belongs to
            // the current editor. Rows left over from an earlier selection get no data.
            var property = e.Property.Tag as HMIPropertyDescriptor;
            if (property == null || !designerPanel.PropertyEditor.Properties.Contains(property))
            {
                return;
            }

            e.Data = property.NonNullData;
            e.Handled = true;
        }

        /// <summary>
        /// Adds a "Navigate to Macrofilter" item for an event row in events mode. The item is
        /// disabled when the event's selected handler names no macrofilter in the program model.
        /// </summary>
        private void propertiesControl_RequestContextMenuElements(object sender, RowPresenter property, ref List<ToolStripMenuItem> items)
        {
            string name = property?.Name;
            if (!IsOwningPropertyGrid || name == null)
            {
                return;
            }

            if (!EventsEditMode)
            {
                return;
            }

            HMIEventDescriptor desc = designerPanel.PropertyEditor.Events.FirstOrDefault(e => e.Name == name);
            if (desc == null)
            {
                return;
            }

            string macrofilterName = desc.Value.SelectedIdent;
            Macrofilter macro = designerPanel.ControlsService.ProgramModel.FindMacrofilter(macrofilterName);

            var item = new ToolStripMenuItem(ZENLEVIO.Common.Translator.Tr("Navigate to Macrofilter"));
            if (macro != null)
            {
                // The macrofilter is found when the menu is built, and the click handler raises
                // the event with that instance.
                item.Click += (s, a) => MacrofilterNavigationRequested?.Invoke(this, new MacrofilterEventArgs(macro));
            }
            else
            {
                item.Enabled = false;
            }

            items.Add(item);
        }

        /// <summary>
        /// Focus entering the panel in design mode, with a component selected, claims the property
        /// grid again.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            lock (testModeLocker)
            {
                if (designMode && !designerPanel.PropertyEditor.IsEmpty)
                {
                    ResetApplicationSelection();
                }
            }

            base.OnEnter(e);
        }

        /// <summary>
        /// Makes the HMI designer the owner of the grid. Inside one transaction, Clear is given a
        /// predicate that is true for every element except external input collections and HMI
        /// outputs, and the designer element is then selected.
        /// </summary>
        private void ResetApplicationSelection()
        {
            using (selectionService.BeginTransaction(designerPanel))
            {
                // Clear fitche selection, keeping macros and HMI outputs
                selectionService.Clear(element => element.Type != ProgramElementType.ExternalInputs && !element.IsHmiOutput);
                selectionService.Select(ModelElementHost.CreateHmiDesigner(designerPanel));
            }
        }

        /// <summary>
        /// Raises SelectedObjectTextChanged when at least one handler is subscribed.
        /// </summary>
        private void OnSelectedObjectTextChanged()
        {
            SelectedObjectTextChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
