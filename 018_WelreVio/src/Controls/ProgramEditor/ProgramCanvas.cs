/*
 * A scrollable WinForms canvas that shows one macrofilter variant through an IProgramView and
 * IViewController pair built by ProgramViewFactory. Mouse, keyboard, drag-and-drop and wheel input
 * go to the view controller first, and the canvas falls back to its own scrolling, navigation,
 * context menu and shortcuts when the controller does not handle it. Selection and highlight
 * services are shared with ProgramModifier and ContextMenuBuilder, and their Changed events drive
 * repainting. Program coordinates and control coordinates differ by AutoScrollPosition, which is
 * zero or negative, so every conversion adds it or subtracts it. While the program's change
 * service is inside a transaction, drawing is suspended and a bitmap snapshot is shown instead. A
 * flat accessibility tree mirrors the view's elements and is rebuilt whenever the content, context
 * menu or inline edit session changes.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ZENLEVIO.Forms;
using System.ComponentModel;
using TallaRo.Studio;
using WelreVio.Repository;
using WelreVio.Expressions;
using WelreVio.Program;
using ZENLEVIO.Common;
using WelreVio.Tools;
using TallaRo.Controls;
using Cursors = TallaRo.Studio.Cursors;
using WelreVio.Program.Problems;
using WelreVio.Execution;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Controls.ProgramEditor.Accessibility;
using TallaRo.Controls.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Most of the interface members are thin wrappers: they forward to View, ViewController,
    /// ProgramModifier or the selection and highlight services, so the canvas mainly owns input
    /// routing, scrolling, tooltips and the lifetime of the view.
    /// </summary>
    public class ProgramCanvas : ScrollableControl, ITranslatableControl, IProgramProblemVisualizer, IProgramCanvas
    {
        /// <summary>
        /// Set the first time WinForms asks for the accessibility object.
        /// InvalidateAccessibleObject tests this flag before reading AccessibilityObject, because
        /// reading that property would build the whole tree just to refresh it.
        /// </summary>
        private bool isAccessibleObjectCreated = false;
        /// <summary>
        /// The same Win32 message ids appear as constants further down; this import gives direct
        /// SendMessage access to the window handle.
        /// </summary>
        [DllImport("user32.dll")]
        extern static int SendMessage(IntPtr hwnd, int msg, int WParam, IntPtr LParam);
        /// <remarks>
        /// Can not be extropolated to new DPI, because it is return in desird coordinates, not relative to device!
        /// </remarks>
        public Rectangle RectangleToScreen(Rectangle rect, bool respectScrollPosition)
        {
            // AutoScrollPosition is zero or negative, so adding it moves a rectangle from program
            // coordinates into client coordinates before the screen conversion. For example, with
            // the view scrolled 120 px down, a rectangle at Y=300 is treated as client Y=180.
            if (respectScrollPosition)
            {
                rect.X += AutoScrollPosition.X;
                rect.Y += AutoScrollPosition.Y;
            }
            return base.RectangleToScreen(rect);
        }

        /// <summary>
        /// Builds the custom accessibility tree. While the control is being disposed, the default
        /// Control object is returned instead, so the view's elements are not walked for a control
        /// that is going away.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            isAccessibleObjectCreated = true;

            if (IsDisposed || Disposing || disposed)
            {
                return base.CreateAccessibilityInstance();
            }

            return new ProgramEditorPanelAccessibleObject(this);
        }
        /// <summary>
        /// Invalidates content of ProgramEditorPanelAccessibleObject so that it gets re-initialized next time it is requested.
        /// </summary>
        /// <returns>Indicates whether ProgramEditorPanelAccessibleObject has been successfully re-initialized</returns>
        public bool InvalidateAccessibleObject()
        {
            // The flag is tested first, and the && short-circuits, so a canvas that has never had
            // an accessibility client returns false without creating the tree; callers such as
            // BeginEditSession use the return value to decide whether to keep the tree in step.
            if (isAccessibleObjectCreated && AccessibilityObject is ProgramEditorPanelAccessibleObject)
            {
                (AccessibilityObject as ProgramEditorPanelAccessibleObject).Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A flat accessibility tree for the canvas. Its children are a snapshot of the view's
        /// accessible elements, taken at construction or on Invalidate, so a change to the view
        /// shows up only after Invalidate is called. The typed properties are LINQ queries over
        /// that one child list and build a new collection on each read.
        /// </summary>
        internal class ProgramEditorPanelAccessibleObject : ControlAccessibleObject
        {
            /// <summary>
            /// Order of entries: the view's IAccessibleHost elements, then the defaults watch for a
            /// FullProgramView, then the context menu at index contextMenuId, then one entry per
            /// open inline editor host.
            /// </summary>
            private List<AccessibleObject> childAccessibleObjects;
            private ProgramCanvas ctrl;
            /// <summary>
            /// The accessible name is the runtime type name, and the setter ignores assignments, so
            /// clients can't rename this node.
            /// </summary>
            public override string Name
            {
                get { return GetType().Name; }
                set { }
            }
            public override AccessibleRole Role
            {
                get { return AccessibleRole.None; }
            }
            public override AccessibleStates State
            {
                get { return AccessibleStates.Unavailable; }
            }

            public MacrofilterInstance CurrentMacrofilterInastance
            {
                get { return ctrl.MacrofilterInstance; }
            }
            /// <summary>
            /// Blocks are not direct children of this node; they are gathered from every region
            /// child, in region order.
            /// </summary>
            public ReadOnlyCollection<BlockAccessibleObject> Blocks
            {
                get { return childAccessibleObjects.OfType<RegionAccessibleObject>().SelectMany(region => region.Blocks).ToList().AsReadOnly(); }
            }
            public ReadOnlyCollection<RegionAccessibleObject> Regions
            {
                get { return childAccessibleObjects.OfType<RegionAccessibleObject>().ToList().AsReadOnly(); }
            }
            /// <summary>
            /// Keeps only instance blocks of the given section type, in the order the regions list
            /// them, and upcasts them back to BlockAccessibleObject for a uniform collection type.
            /// </summary>
            private ReadOnlyCollection<BlockAccessibleObject> SelectSectionBlocks(MacrofilterVariantSectionType type)
            {
                return Blocks.OfType<InstanceBlockAccessibleObject>().Where(ib => ib.Section == type).Cast<BlockAccessibleObject>().ToList().AsReadOnly();
            }
            /// <summary>
            /// Returns the first IO block of the given kind, or null when the current view shows no
            /// such block, for example when a view type hides register blocks.
            /// </summary>
            private MacrofilterIOBlockAccessibleObject SelectIoBlock(MacrofilterBlockType type)
            {
                return Blocks.OfType<MacrofilterIOBlockAccessibleObject>().FirstOrDefault(ioBlock => ioBlock.BlockType == type);
            }
            public MacrofilterIOBlockAccessibleObject MacrofilterIoInputsBlock
            {
                get { return SelectIoBlock(MacrofilterBlockType.Inputs); }
            }
            public MacrofilterIOBlockAccessibleObject MacrofilterIoOutputsBlock
            {
                get { return SelectIoBlock(MacrofilterBlockType.Outputs); }
            }
            public MacrofilterIOBlockAccessibleObject MacrofilterRegisterInputsBlock
            {
                get { return SelectIoBlock(MacrofilterBlockType.PrevRegisters); }
            }
            public MacrofilterIOBlockAccessibleObject MacrofilterRegisterOutputsBlock
            {
                get { return SelectIoBlock(MacrofilterBlockType.NextRegisters); }
            }
            /// <summary>
            /// Builds a list in top-to-bottom order: the inputs block, then the Process-section
            /// instance blocks, then the outputs block. Each IO block is added only when present.
            /// Each IO property runs its query again on every read, so the Blocks query runs
            /// several times per call.
            /// </summary>
            public ReadOnlyCollection<BlockAccessibleObject> NonSectionLegacyBlockView
            {
                get
                {
                    List<BlockAccessibleObject> blocks = new List<BlockAccessibleObject>();
                    if (MacrofilterIoInputsBlock != null)
                    {
                        blocks.Add(MacrofilterIoInputsBlock);
                    }
                    blocks.AddRange(SelectSectionBlocks(MacrofilterVariantSectionType.Process));
                    if (MacrofilterIoOutputsBlock != null)
                    {
                        blocks.Add(MacrofilterIoOutputsBlock);
                    }
                    return blocks.AsReadOnly();
                }
            }
            /// <summary>
            /// Gathers the ports of block entries that are direct children, plus port entries that
            /// sit directly in the child list. Blocks nested inside regions do not contribute here.
            /// </summary>
            public ReadOnlyCollection<PortAccessibleObject> Ports
            {
                get { return childAccessibleObjects.OfType<BlockAccessibleObject>().SelectMany(b => b.PortAccessibleObjects).Concat<PortAccessibleObject>(childAccessibleObjects.OfType<PortAccessibleObject>()).ToList().AsReadOnly(); }
            }
            /// <summary>
            /// Fiches from all regions, ordered by their connector's Y, so screen readers get them
            /// from top to bottom whatever order the regions hold them in.
            /// </summary>
            public ReadOnlyCollection<PortAccessibleObject> Fiches
            {
                get
                {
                    return childAccessibleObjects.OfType<RegionAccessibleObject>().SelectMany(rao => rao.Fiches).Cast<PortAccessibleObject>().OrderBy(o => o.Connector.Location.Y).ToList().AsReadOnly();
                }
            }

            /// <summary>
            /// Connection lines are reached through their bunch objects; a line outside any bunch
            /// is not listed.
            /// </summary>
            public ReadOnlyCollection<ConnectionLineAccessibleObject> ConnectionLines
            {
                get { return childAccessibleObjects.OfType<ConnectionLinesBunchAccessibleObject>().SelectMany(bunch => bunch.ConnectionLines).ToList().AsReadOnly(); }
            }

            public DefaultsWatchAccessibleObject DefaultsWatch
            {
                get { return childAccessibleObjects.OfType<DefaultsWatchAccessibleObject>().FirstOrDefault(); }
            }
            /// <summary>
            /// The Owner.Parent test tells inline editors apart from the context menu's
            /// accessibility object, which is also a ControlAccessibleObject. Returns null when no
            /// inline edit session has a host control.
            /// </summary>
            public ControlAccessibleObject InlineEditControl
            {
                get { return childAccessibleObjects.OfType<ControlAccessibleObject>().Where(c => c.Owner.Parent is SessionControlHost).FirstOrDefault(); }
            }
            /// <summary>
            /// The index in childAccessibleObjects kept for the context menu's accessibility
            /// object; it stays -1 until the first InitChildrenAccessibleObjects call.
            /// </summary>
            int contextMenuId = -1;
            //Remember to update ProgramCanvas.CreateAccessibilityObject after adding another constructor
            internal ProgramEditorPanelAccessibleObject(ProgramCanvas ctrl)
                : base(ctrl)
            {
                this.ctrl = ctrl;
                childAccessibleObjects = new List<AccessibleObject>();
                InitChildrenAccessibleObjects();
            }
            /// <summary>
            /// Each IAccessibleHost element gets a new accessible object that is stored both on the
            /// element and in the child list, so the element and the tree share the same instance
            /// until the next rebuild.
            /// </summary>
            private void InitChildrenAccessibleObjects()
            {
                childAccessibleObjects.Clear();
                foreach (IAccessibleHost element in ctrl.View.VisitElements<IAccessibleHost>())
                {
                    element.AccessibleObject = element.CreateAccessibleObject();
                    childAccessibleObjects.Add(element.AccessibleObject);
                }

                if (ctrl.View is FullProgramView)
                {
                    childAccessibleObjects.Add(new DefaultsWatchAccessibleObject((ctrl.View as FullProgramView).DefaultsWatch,ctrl));
                }

                // The context menu slot is placed right after the view elements and the defaults
                // watch. For example, 12 elements plus the watch give Count 13, so contextMenuId
                // is 13, and InvalidateContextMenu appends the menu at index 13.
                contextMenuId = childAccessibleObjects.Count;
                InvalidateContextMenu();
                foreach (SessionControlHost sessionControl in ctrl.Controls.OfType<SessionControlHost>())
                {
                    childAccessibleObjects.Add(new ControlAccessibleObject(sessionControl.Control) { Name = "InlineEditControl" });//order is important
                }
            }
            public override int GetChildCount()
            {
                return childAccessibleObjects.Count;
            }
            /// <summary>
            /// Out-of-range indexes, including negative ones, return null rather than throwing,
            /// which is what accessibility clients that probe children expect.
            /// </summary>
            public override AccessibleObject GetChild(int index)
            {
                if (index < 0 || index >= GetChildCount())
                {
                    return null;
                }

                return childAccessibleObjects[index];
            }
            public override string ToString()
            {
                return string.Format("ProgramEditorPanelAccessibleObject. Bounds={0}; Name={1}; ParentName={2}", Bounds.ToString(), Name, Parent != null ? Parent.Name : "");
            }

            /// <summary>
            /// Rebuilds all children from the current view; the rebuild is skipped once the owning
            /// control is disposed.
            /// </summary>
            public void Invalidate()
            {
                if (!ctrl.IsDisposed)
                    InitChildrenAccessibleObjects();
            }

            /// <summary>
            /// Replaces the entry at contextMenuId in place, or appends it when the list has not
            /// yet reached that index. This lets the menu entry be refreshed without rebuilding the
            /// whole tree.
            /// </summary>
            public void InvalidateContextMenu()
            {
                if (contextMenuId >= childAccessibleObjects.Count)
                {
                    childAccessibleObjects.Add(ctrl.contextMenuStrip.AccessibilityObject);
                }
                else
                {
                    childAccessibleObjects[contextMenuId] = ctrl.contextMenuStrip.AccessibilityObject;
                }
            }
        }

        /// <summary>
        /// Lets Painting subscribers take over rendering: when a handler sets Handled, OnPaint
        /// returns before drawing the view.
        /// </summary>
        public class PaintingEventArgs : PaintEventArgs
        {
            public bool Handled { get; set; }

            public PaintingEventArgs(Graphics graphics, Rectangle clipRect)
                : base(graphics, clipRect)
            {
            }

            public PaintingEventArgs(PaintEventArgs pargs)
                : base(pargs.Graphics, pargs.ClipRectangle)
            {
            }
        }

        /// <summary>
        /// Win32 keyboard message ids, compared with Message.Msg in ProcessCmdKey to tell key-down
        /// from key-up. IsControlPressed and IsShiftPressed also use WM_KEYDOWN as a bit mask.
        /// </summary>
        const int WM_KEYDOWN = 0x100;
        const int WM_KEYUP = 0x101;
        const int WM_SYSKEYDOWN = 0x104;
        const int WM_SYSKEYUP = 0x105;
        protected const int WM_PAINT = 15;
        /// <summary>
        /// WH_MOUSE is the hook type passed to SetWindowsHookEx in HookMouseWheel, and
        /// WM_MOUSEWHEEL is the only message MouseHookCallback acts on.
        /// </summary>
        const int WH_MOUSE = 7;
        const int WM_MOUSEWHEEL = 0x20a;
        const int WM_ERASEBKGND = 0x14;

        /// <summary>
        /// Not null after construction: the constructor creates default settings and the Settings
        /// setter rejects null.
        /// </summary>
        private ProgramEditorSettings editorSettings;
        private IProgramView view;
        private readonly IProgramSelectionService selectionService;
        private readonly IProgramHighlightService highlightService;
        private readonly DataSourceColorProvider dataSourceColorProvider;

        /// <summary>
        /// The control's own disposal flag, so the cleanup in Dispose runs once;
        /// CreateAccessibilityInstance also checks it.
        /// </summary>
        private bool disposed = false;
        private bool @readonly = false;

        /// <summary>
        /// Change it only through ViewSource, so the subscriptions to the change service move from
        /// the old program to the new one.
        /// </summary>
        private ProgramViewSource currentViewSource;

        private IViewController viewController;

        /// <summary>
        /// Program coordinates of the last left or right press. It positions and fills the context
        /// menu and is the origin for IsDragDistance; it stays null until such a press happens.
        /// </summary>
        private Point? mouseDownPoint = null;
        /// <summary>
        /// The buttons currently pressed on the canvas. Set on mouse down, with each released
        /// button's bit cleared on mouse up, and passed to the synthetic moves sent while
        /// autoscrolling.
        /// </summary>
        private MouseButtons currentMouseButton = MouseButtons.None;
        /// <summary>
        /// The provider whose tip is shown or pending. GetToolTipSize compares it with
        /// previousToolTipElement to decide whether its cached size is still valid.
        /// </summary>
        private IToolTipProvider toolTipElement;
        private IToolTipProvider previousToolTipElement;
        private Padding toolTipPadding;
        private string currentTip;
        private readonly IProgramRunner programRunner;

        private void OnHelpActionRequested(IRepoItem item)
        {
            HelpActionRequested?.Invoke(item);
        }

        /// <summary>
        /// Raised at the start of each normal paint; see PaintingEventArgs for how a handler can
        /// take over.
        /// </summary>
        public event EventHandler<ProgramCanvas.PaintingEventArgs> Painting;
        public event EventHandler ViewChanged;
        /// <summary>
        /// These two events are not stored here; add and remove go straight to MenuBuilder's events
        /// of the same name.
        /// </summary>
        public event EventHandler<PortViewEventArgs> PortShowInNewViewReuqested { add { MenuBuilder.PortShowInNewViewReuqested += value; } remove { MenuBuilder.PortShowInNewViewReuqested -= value; } }
        public event EventHandler<PortEventArgs> PortShowInCurrentViewReuqested { add { MenuBuilder.PortShowInCurrentViewReuqested += value; } remove { MenuBuilder.PortShowInCurrentViewReuqested -= value; } }
        public event EventHandler<FilterEditRequestEventArgs> FilterEditRequested;
        public event EventHandler<FilterInputEditRequestEventArgs> FilterInputEditRequested;
        public event EventHandler<CanEditFilterRequestEventArgs> CanEditFilterRequested;
        public event EventHandler<CanEditFilterInputRequestEventArgs> CanEditFilterInputRequested;
        /// <summary>
        /// Forwarded to ProgramModifier in the same way, so handlers stay attached to the modifier
        /// for the life of the canvas.
        /// </summary>
        public event EventHandler BlockPortModified { add { ProgramModifier.BlockPortModified += value; } remove { ProgramModifier.BlockPortModified -= value; } }
        public event Action<IRepoItem> HelpActionRequested;
        public event EventHandler RequestedNavigateBackward;
        public event EventHandler RequestedNavigateForward;
        public event ProgramStopRequestEventHandler ProgramStopRequested { add { ProgramModifier.ProgramStopRequested += value; } remove { ProgramModifier.ProgramStopRequested -= value; } }
        public event DragEventHandler CustomDragOver;
        public event DragEventHandler CustomDragDrop;
        public event EventHandler ViewSourceChanging;
        public event Action ViewSourceChanged;
        public event EventHandler FrameChanged;
        public ProgramModifier ProgramModifier { get; }

        /// <summary>
        /// The setter is private and used only by SetView. ViewChanged fires only when a different
        /// instance is assigned.
        /// </summary>
        public IProgramView View
        {
            get
            {
                return view;
            }
            private set
            {
                if (view != value)
                {
                    view = value;
                    ViewChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public ProgramEditorSettings Settings
        {
            get { return editorSettings; }
            set
            {
                // Null is rejected here, which is why other members read editorSettings without
                // null checks.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (editorSettings != value)
                {
                    // The old view type is captured before the swap because the comparison below
                    // needs it. The ?. handles a first assignment, although the constructor
                    // already supplies settings.
                    EditorViewType? viewType = editorSettings?.EditorViewType;
                    // Removing a handler that was never added is a no-op for C# events, so this is
                    // harmless for the constructor's default settings, which are never subscribed.
                    UnsubscribeSettingsEvents(editorSettings);
                    editorSettings = value;
                    SubscribeSettingsEvents(editorSettings);

                    // The  special case - when EditorViewType is changed.
                    // The OnSettingsChanged should not be called after SetView(),
                    // because it would reload the view
                    if (viewType != editorSettings?.EditorViewType)
                    {
                        SetView();
                    }
                    else
                    {
                        OnSettingsChanged();
                    }
                    // MenuBuilder was given the settings at construction and keeps its own
                    // reference, so it must be updated here too.
                    MenuBuilder.EditorSettings = value;
                }
            }
        }

        /// <summary>
        /// Any settings change that keeps the view type needs only a reload of the existing view.
        /// </summary>
        private void OnSettingsChanged()
        {
            ReloadView();
        }

        /// <summary>
        /// This list must match SubscribeSettingsEvents exactly: a handler added there but not
        /// removed here would keep firing for settings this canvas no longer uses.
        /// </summary>
        private void UnsubscribeSettingsEvents(ProgramEditorSettings settings)
        {
            settings.ToolTipDelayChanged -= ProgramEditorSettings_ToolTipDelayChanged;
            settings.ShowArraySynchronizationInProgramEditorChanged -= ProgramEditorSettings_ShowArraySynchronizationInProgramEditorChanged;
            settings.ShowInstanceIndicesChanged -= ProgramEditorSettings_ShowInstanceIndicesChanged;
            settings.ProgramEditorZoomChanged -= ProgramEditorSettings_ProgramEditorZoomChanged;
            settings.FilterIconSizeChanged -= ProgramEditorSettings_FilterIconSizeChanged;
            settings.QuickCommandAccessChanged -= ProgramEditorSettings_QuickCommandAccessChanged;
            settings.ShowPortExecutionModeModifierChanged -= ProgramEditorSettings_ShowPortExecutionModeModifierChanged;
            settings.EditorViewTypeChanged -= ProgramEditorSettings_EditorViewTypeChanged;
            settings.CanCollapseSectionsChanged -= Settings_CanCollapseSectionsChanged;
            settings.ShowInternalPortsChanged -= Settings_ShowInternalPortsChanged;
        }

        /// <summary>
        /// The counterpart of UnsubscribeSettingsEvents; the Settings setter calls the two as a
        /// pair around the swap.
        /// </summary>
        private void SubscribeSettingsEvents(ProgramEditorSettings settings)
        {
            settings.ToolTipDelayChanged += ProgramEditorSettings_ToolTipDelayChanged;
            settings.ShowArraySynchronizationInProgramEditorChanged += ProgramEditorSettings_ShowArraySynchronizationInProgramEditorChanged;
            settings.ShowInstanceIndicesChanged += ProgramEditorSettings_ShowInstanceIndicesChanged;
            settings.ProgramEditorZoomChanged += ProgramEditorSettings_ProgramEditorZoomChanged;
            settings.FilterIconSizeChanged += ProgramEditorSettings_FilterIconSizeChanged;
            settings.QuickCommandAccessChanged += ProgramEditorSettings_QuickCommandAccessChanged;
            settings.ShowPortExecutionModeModifierChanged += ProgramEditorSettings_ShowPortExecutionModeModifierChanged;
            settings.EditorViewTypeChanged += ProgramEditorSettings_EditorViewTypeChanged;
            settings.CanCollapseSectionsChanged += Settings_CanCollapseSectionsChanged;
            settings.ShowInternalPortsChanged += Settings_ShowInternalPortsChanged;
        }

        /// <summary>
        /// The settings singleton outlives the canvas, and its event keeps a reference to this
        /// instance until Dispose calls UnsubscribeFromAVSSettingsEvents.
        /// </summary>
        private void SubscribeToAVSSettingsEvents()
        {
            AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabledChanged += FilterCatalogSettings_FilterGroupingEnabledChanged;
        }
        private void UnsubscribeFromAVSSettingsEvents()
        {
            AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabledChanged -= FilterCatalogSettings_FilterGroupingEnabledChanged;
        }

        /// <summary>
        /// An empty view has nothing to rebuild, so only a view with content is reloaded and
        /// repainted.
        /// </summary>
        private void Settings_CanCollapseSectionsChanged(object sender, EventArgs e)
        {
            if (!View.Empty)
            {
                ReloadView();
                Invalidate();
            }
        }

        private void Settings_ShowInternalPortsChanged(object sender, EventArgs e)
        {
            if (!View.Empty)
            {
                ReloadView();
                Invalidate();
            }
        }

        private void FilterCatalogSettings_FilterGroupingEnabledChanged(object sender, EventArgs e)
        {
            ReloadView();
        }

        private void ProgramEditorSettings_ShowInstanceIndicesChanged(object sender, EventArgs e)
        {
            ReloadView();
        }

        private void ProgramEditorSettings_ShowPortExecutionModeModifierChanged(object sender, EventArgs e)
        {
            ReloadView();
        }

        private void ProgramEditorSettings_QuickCommandAccessChanged(object sender, EventArgs e)
        {
            ReloadView();
        }

        /// <summary>
        /// Zoom changes pixel sizes, so the shared shadow pen is reset before each connection line
        /// builds its pen again, and the layout is recomputed.
        /// </summary>
        private void ProgramEditorSettings_ProgramEditorZoomChanged(object sender, EventArgs e)
        {
            TallaRo.Controls.Drawing.EditorPens.ResetConnectionShadowPen();
            foreach (ConnectionLine connectionLine in View.Elements.OfType<ConnectionLinesBunch>().ElementsOfType<ConnectionLine>())
            {
                connectionLine.UpdatePen();
            }

            View.ResetLayout();
            // Sends the last mouse position again as a move, so that hover state and tooltips
            // match the elements' new positions under a cursor that has not moved.
            if (isMouseOverControl)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, lastMovedLocation.X, lastMovedLocation.Y, 0));
            }
            // Update after Invalidate forces the repaint now instead of waiting for the next idle
            // WM_PAINT.
            Invalidate();
            Update();
        }
        /// <summary>
        /// Icon size affects block geometry, so the layout is recomputed and painted at once.
        /// </summary>
        private void ProgramEditorSettings_FilterIconSizeChanged(object sender, EventArgs e)
        {
            View.ResetLayout();
            Update();
        }

        /// <summary>
        /// Keeps the pending tooltip delay in step with the new setting.
        /// </summary>
        private void ProgramEditorSettings_ToolTipDelayChanged(object sender, EventArgs e)
        {
            toolTipTimer.Interval = ToolTipDelay;
        }

        /// <summary>
        /// The manager gets the current variant only while the option is on; passing null turns the
        /// visualization off before the reload.
        /// </summary>
        private void ProgramEditorSettings_ShowArraySynchronizationInProgramEditorChanged(object sender, EventArgs e)
        {
            if (Settings.ShowArraySynchronizationInProgramEditor)
            {
                ArraySyncVisualizationManager.SetVariant(MacrofilterVariant, false);
            }
            else
            {
                ArraySyncVisualizationManager.SetVariant(null, false);
            }
            ReloadView();
            Invalidate();
        }

        /// <summary>
        /// A view type switch replaces the whole view. The error marker and the accessibility tree
        /// belong to the old view, so they are applied again to the new one.
        /// </summary>
        private void ProgramEditorSettings_EditorViewTypeChanged(object sender, EventArgs e)
        {
            ReleaseView();
            SetView();
            toolTipTimer.Interval = ToolTipDelay;
            // erroneousElement remembers the last marked filter or block, so the marker survives
            // the switch of view.
            if (!erroneousElement.IsEmpty)
            {
                View?.SetExecutionErrorMarker(erroneousElement);
            }
            InvalidateAccessibleObject();
        }

        /// <summary>
        /// The setting is converted to int because Timer.Interval is an int in milliseconds.
        /// </summary>
        private int ToolTipDelay
        {
            get { return (int)Settings.ToolTipDelay; }
        }

        private void SetView()
        {
            SetView(editorSettings.EditorViewType);
        }

        /// <summary>
        /// Unhooks and disposes the old view, asks the factory for a view and a controller, hooks
        /// the new view's events, and then brings it up to date with size, read-only state and
        /// execution marker.
        /// </summary>
        private void SetView(EditorViewType? viewType)
        {
            if (View != null)
            {
                View.SizeChanged -= View_SizeChanged;
                View.ContentChanged -= View_ContentChanged;
                View.ViewSourceChanged -= View_ViewSourceChanged;
                (View as IDisposable)?.Dispose();
            }

            // The factory returns both objects through out parameters; viewController is assigned
            // here directly while the view goes through the View setter to raise ViewChanged.
            ProgramViewFactory.CreateView(viewType, ProgramModifier, MenuBuilder, highlightService, selectionService, this, dataSourceColorProvider, out IProgramView view, out viewController);
            View = view;

            // When the factory yields no view or no controller, none of these handlers are
            // attached.
            if (View != null && viewController != null)
            {
                viewController.InterpreterChanged += ViewController_InterpreterChanged;

                // ViewSource is given to the new view before its events are hooked, so any
                // ViewSourceChanged raised by this assignment does not loop back through
                // View_ViewSourceChanged.
                View.ViewSource = ViewSource;
                View.SizeChanged += View_SizeChanged;
                View.ViewSourceChanged += View_ViewSourceChanged;
                View.ContentChanged += View_ContentChanged;
            }

            ProgramModifier.ProgramView = View;

            if (View != null)
            {
                // Calling the size handler directly syncs ProgramSize and the scroll range with
                // the new view at once, without waiting for its first SizeChanged.
                View_SizeChanged(this, EventArgs.Empty);
                View.Readonly = Readonly;
                UpdateExecutionMarker();
            }
        }

        /// <summary>
        /// A new input interpreter ends any drag that was autoscrolling, so the scroll timer is
        /// stopped.
        /// </summary>
        private void ViewController_InterpreterChanged(object sender, EventArgs e)
        {
            AutoScrolling = false;
        }

        /// <summary>
        /// Adopts a source change made inside the view. The ViewSource setter does nothing when the
        /// value is equal, so this does not loop back into the view.
        /// </summary>
        private void View_ViewSourceChanged(object sender, EventArgs e)
        {
            ViewSource = View.ViewSource;
        }

        /// <summary>
        /// The view's elements were replaced: the accessibility tree and tooltip refer to old
        /// elements and are dropped, and the controller is reset to idle.
        /// </summary>
        private void View_ContentChanged(object sender, EventArgs e)
        {
            InvalidateAccessibleObject();
            toolTipElement = null;
            toolTip.RemoveAll();
            ViewController?.SetIdle(true);
        }

        internal ArraySyncVisualizationManager ArraySyncVisualizationManager { get; } = new ArraySyncVisualizationManager();

        /// <summary>
        /// ProgramSize drives AutoScrollMinSize; with no view it becomes empty, which removes the
        /// scroll range.
        /// </summary>
        private void View_SizeChanged(object sender, EventArgs e)
        {
            ProgramSize = View?.Size ?? Size.Empty;
        }

        /// <summary>
        /// Only SizeChanged is unhooked here; SetView removes the remaining handlers when it
        /// replaces the view.
        /// </summary>
        private void ReleaseView()
        {
            if (View != null)
            {
                View.SizeChanged -= View_SizeChanged;
            }
        }

        #region Drawing interruptions
        /// <summary>
        /// Nesting depth of SuspendDrawing calls; painting is frozen while it is above zero.
        /// </summary>
        private int drawSuspensionCounter;

        private bool IsDrawingSuspended
        {
            get { return drawSuspensionCounter > 0; }
        }

        /// <summary>
        /// Filled by Retranslate so the hint texts follow the current UI language.
        /// </summary>
        private string[] emptyControlInfoStrings;


        /// <summary>
        /// The last element marked with an execution error, or Empty. It is kept so the marker can
        /// be applied again after the view is rebuilt.
        /// </summary>
        private ModelElementHost erroneousElement;
        #endregion
        #region Autoscrolling
        /// <summary>
        /// Signed pixels to scroll per timer tick on each axis, computed by GetScrollSpeed from how
        /// close the pointer is to an edge.
        /// </summary>
        private Point scrollSpeed;

        private const int maxScrollSpeed = 25;
        /// <summary>
        /// The last look of the control, captured when drawing is suspended and painted instead of
        /// the live program until drawing resumes.
        /// </summary>
        private Bitmap suspendSnapshot;

        /// <summary>
        /// Client coordinates of the last mouse move, used to replay hover after a zoom change.
        /// </summary>
        private Point lastMovedLocation;
        private IntPtr mouseHookId = IntPtr.Zero;
        /// <summary>
        /// Holds the hook delegate for as long as the native hook exists, so the garbage collector
        /// cannot collect a callback that native code still calls.
        /// </summary>
        private Win32Wrappers.MouseHookHandler mouseHookHandler;

        /// <summary>
        /// Reads the scroll timer's state. Turning it on has no effect when scrollSpeed is zero,
        /// and repeated sets with the same value do nothing.
        /// </summary>
        private bool AutoScrolling
        {
            get
            {
                return scrollTimer.Enabled;
            }
            set
            {
                if (value && !scrollTimer.Enabled)
                {
                    if (!scrollSpeed.IsEmpty)
                    {
                        // The first tick waits 100 ms and scrollTimer_Tick then lowers the
                        // interval to 10 ms, so a brief pass near an edge does not scroll at once.
                        scrollTimer.Interval = 100;
                        scrollTimer.Start();
                    }
                }
                else if (!value && scrollTimer.Enabled)
                {
                    scrollTimer.Stop();
                }
            }
        }
        #endregion
        #region IProgramEditorPanel implementation

        public IViewController ViewController
        {
            get { return viewController; }
        }

        public IEditorSession CurrentSession { get; private set; }

        /// <summary>
        /// Inline editor services, searched by GetInlineEditorService in the order they were added;
        /// the constructor adds the SciEditor service first.
        /// </summary>
        private readonly List<IProgramEditorService> editorServices;
        public IEnumerable<IProgramEditorService> Services
        {
            get
            {
                return editorServices;
            }
        }

        public IconProvider IconProvider { get; }


        public ProgramViewSource ViewSource
        {
            get
            {
                return currentViewSource;
            }
            set
            {
                // A macrofilter that is not browsable can't be shown and makes the setter throw; a
                // source without a macrofilter passes this check.
                if (value.Macrofilter?.IsBrowsable == false)
                {
                    throw new Exception("Trying to access to locked macrofilter");
                }
                if (currentViewSource != value)
                {
                    // The old source stays current during OnBeforeViewSourceChanged, so the
                    // handlers there can still unhook from its program.
                    OnBeforeViewSourceChanged();
                    currentViewSource = value;
                    OnViewSourceChanged();
                }
            }
        }

        /// <summary>
        /// Ends any inline edit first, so its value is applied against the source it was opened
        /// for. ViewSourceChanging is raised while the old source is still current.
        /// </summary>
        private void OnBeforeViewSourceChanged()
        {
            EndEditSession(InlineEditorCloseReason.Reloading, EventArgs.Empty);
            ViewSourceChanging?.Invoke(this, EventArgs.Empty);

            if (!ViewSource.IsEmpty)
            {
                ViewSource.Macrofilter.ParentProgram.ChangeService.TransactionBegan -= SuspendDrawing;
                ViewSource.Macrofilter.ParentProgram.ChangeService.TransactionEnded -= ResumeDrawing;
                ViewSource.Macrofilter.ParentProgram.ChangeService.ProgramChanged -= ChangeService_ProgramChanged;
            }
        }

        /// <summary>
        /// Subscribes to the new program's change service, keeps or clears the selection, then
        /// points the view at the new source and refreshes everything tied to the previous one.
        /// </summary>
        private void OnViewSourceChanged()
        {
            if (!ViewSource.IsEmpty)
            {
                ViewSource.Macrofilter.ParentProgram.ChangeService.TransactionBegan += SuspendDrawing;
                ViewSource.Macrofilter.ParentProgram.ChangeService.TransactionEnded += ResumeDrawing;
                ViewSource.Macrofilter.ParentProgram.ChangeService.ProgramChanged += ChangeService_ProgramChanged;
            }

            if (!View.ViewSource.IsEmpty)
            {
                if (!ViewSource.IsEmpty)
                {
                    // Selection survives only when the new source shows another variant of the
                    // same macrofilter and only IO blocks are selected. Each selected block or
                    // port is then mapped by name onto the new variant.
                    if (View.ViewSource.MacrofilterVariant.ParentMacro == ViewSource.MacrofilterVariant.ParentMacro && selectionService.GetSelectionType() == SelectionType.MacrofilterIOBlocks)//Moving within one variant only
                    {
                        List<ModelElementHost> newSelection = new List<ModelElementHost>();
                        foreach (ModelElementHost element in selectionService.SelectedElements)
                        {
                            switch (element.Type)
                            {
                                case ProgramElementType.MacrofilterInputs:
                                    newSelection.Add(ModelElementHost.CreateMacrofilterInputs(ViewSource.MacrofilterVariant, ViewSource.MacrofilterInstance));
                                    break;
                                case ProgramElementType.MacrofilterOutputs:
                                    newSelection.Add(ModelElementHost.CreateMacrofilterOutputs(ViewSource.MacrofilterVariant, ViewSource.MacrofilterInstance));
                                    break;
                                case ProgramElementType.MacrofilterVariantInput:
                                    // First needs a port of the same name in the new variant and
                                    // throws InvalidOperationException when none exists; the same
                                    // holds for the three cases below.
                                    newSelection.Add(ModelElementHost.CreateMacrofilterVariantInput(ViewSource.MacrofilterVariant.Inputs.First(input => input.Name.Equals(element.MacrofilterVariantInput.Name)), ViewSource.MacrofilterInstance));
                                    break;
                                case ProgramElementType.MacrofilterVariantOutput:
                                    newSelection.Add(ModelElementHost.CreateMacrofilterVariantOutput(ViewSource.MacrofilterVariant.Outputs.First(output => output.Name.Equals(element.MacrofilterVariantOutput.Name)), ViewSource.MacrofilterInstance));
                                    break;
                                case ProgramElementType.RegisterVariantStartPort:
                                    newSelection.Add(ModelElementHost.CreateRegisterVariantStartPort(ViewSource.MacrofilterVariant.RegisterStartPorts.First(rsp => rsp.Name.Equals(element.RegisterVariantStartPort.Name)), ViewSource.MacrofilterInstance));
                                    break;
                                case ProgramElementType.RegisterVariantEndPort:
                                    newSelection.Add(ModelElementHost.CreateRegisterVariantEndPort(ViewSource.MacrofilterVariant.RegisterEndPorts.First(rep => rep.Name.Equals(element.RegisterVariantEndPort.Name)), ViewSource.MacrofilterInstance));
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The transaction groups the clear and the selects, so listeners such as
                        // SelectionService_Changed see the new selection once.
                        using (selectionService.BeginTransaction(this))
                        {
                            selectionService.Clear();
                            foreach (var newSelectionElement in newSelection)
                            {
                                selectionService.Select(newSelectionElement);
                            }
                        }
                    }
                    else //Moving between variants
                    {
                        // Elements of another macrofilter do not exist in the new view, so keeping
                        // them selected would leave selection on elements the view does not show.
                        selectionService.Clear();
                    }
                }
            }

            // The view is switched after the selection is settled. The tooltip refers to an
            // element of the old view and is dropped.
            View.ViewSource = ViewSource;
            toolTipElement = null;
            toolTip.RemoveAll();
            if (Settings.ShowArraySynchronizationInProgramEditor)
            {
                ArraySyncVisualizationManager.SetVariant(ViewSource.MacrofilterVariant, forceRefresh: true);
            }
            UpdateExecutionMarker();
            ViewSourceChanged?.Invoke();
        }

        /// <summary>
        /// Any program edit resets the controller to idle, which drops hover state that may point
        /// at changed elements.
        /// </summary>
        private void ChangeService_ProgramChanged(object sender, ProgramChangeEventArgs e)
        {
            ViewController?.SetIdle(true);
        }
        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacrofilterInstance MacrofilterInstance
        {
            get
            {
                // Read from the source rather than the view, so it reflects the source even before
                // the view is rebuilt.
                return ViewSource.MacrofilterInstance;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacrofilterVariant MacrofilterVariant
        {
            get
            {
                // Null when no view exists, which OnPaint treats as "nothing to draw".
                return View?.MacrofilterVariant;
            }
        }

        public bool Readonly
        {
            get
            {
                return @readonly;
            }
            set
            {
                // Only a real change propagates, so setting the same value again does not
                // deactivate the editor services.
                if (@readonly != value)
                {
                    @readonly = value;
                    OnReadonlyChanged();
                }
            }
        }

        /// <summary>
        /// Read-only is pushed to both the view and the modifier, and each editor service is
        /// deactivated with force, so an edit in progress cannot finish after editing was disabled.
        /// </summary>
        private void OnReadonlyChanged()
        {
            if (View != null)
            {
                View.Readonly = Readonly;
            }
            ProgramModifier.Readonly = Readonly;

            foreach (var service in Services)
            {
                service.Deactivate(force: true);
            }
            Invalidate();
        }

        private ExecutionMarkerAppearance executionMarkerAppearance;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExecutionMarkerAppearance ExecutionMarkerAppearance
        {
            get
            {
                return executionMarkerAppearance;
            }
            set
            {
                // The marker object is rebuilt from the call stack with the new appearance; an
                // equal value changes nothing.
                if (executionMarkerAppearance != value)
                {
                    executionMarkerAppearance = value;
                    UpdateExecutionMarker();
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Data.IEditorResourcesProvider ImagesProvider
        {
            // Both accessors go through ProgramModifier; the setter does nothing while it is null.
            get
            {
                return ProgramModifier?.ImageProvider;
            }
            set
            {
                if (ProgramModifier != null)
                {
                    ProgramModifier.ImageProvider = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal ContextMenuBuilder MenuBuilder { get; }

        public WelreVio.ICurrentProgramFilePathProvider ProgramFilePathProvider { get; set; }

        #region Drawing suspension
        /// <summary>
        /// Called when a change transaction begins. The first level captures the control's current
        /// look into suspendSnapshot, and deeper levels only raise the counter.
        /// </summary>
        private void SuspendDrawing()
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (!IsDrawingSuspended)
            {
                // we can't take program representation before initializing view or when the size is weird
                if (suspendSnapshot == null || !suspendSnapshot.Size.Equals(Size))
                {
                    suspendSnapshot?.Dispose();
                    // A bitmap can't have a zero dimension, so a minimized or not yet sized
                    // control keeps no snapshot and paints nothing while suspended.
                    if (Size.Width > 0 && Size.Height > 0)
                    {
                        suspendSnapshot = new Bitmap(Size.Width, Size.Height);
                    }
                    else
                    {
                        suspendSnapshot = null;
                    }
                }
                if (suspendSnapshot != null)
                {
                    // base selects Control.DrawToBitmap, which renders the whole control as it now
                    // looks, instead of this class's overload with the same signature that draws
                    // only the program.
                    base.DrawToBitmap(suspendSnapshot, ClientRectangle);
                }
            }
            // The counter rises even when no snapshot could be taken, so the suspend and resume
            // calls stay balanced.
            ++drawSuspensionCounter;
        }

        /// <summary>
        /// Called when a change transaction ends. Only the step to zero repaints, so nested
        /// transactions produce one repaint. For example, two nested begins give 2, and only the
        /// second end calls Invalidate. Extra calls at zero are ignored.
        /// </summary>
        private void ResumeDrawing()
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (drawSuspensionCounter > 0)
            {
                --drawSuspensionCounter;
                if (0 == drawSuspensionCounter)
                {
                    Invalidate();
                }
            }
        }
        #endregion
        #region IProgramProblemVisualizer implementation
        /// <summary>
        /// Lets the problem list read the shown variant and switch to another one; assigning the
        /// current variant again does nothing.
        /// </summary>
        WelreVio.Program.MacrofilterVariant IProgramProblemVisualizer.CurrentVariant
        {
            get
            {
                return this.MacrofilterVariant;
            }
            set
            {
                if (value != this.MacrofilterVariant)
                {
                    NavigateToVariant(value);
                }
            }
        }
        #endregion
        #region Drawing
        internal Size ProgramSize
        {
            get { return programSize; }
            // The scroll range is updated only on a real size change.
            private set
            {
                if (programSize != value)
                {
                    programSize = value;
                    OnProgramSizeChanged();
                }
            }
        }
        /// <summary>
        /// One handler for the whole type: the shared editor fonts depend on zoom, so they are
        /// reset once per zoom change, not once per canvas.
        /// </summary>
        static ProgramCanvas()
        {
            AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoomChanged += (s, e) =>
            {
                EditorFonts.ResetFonts();
            };
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Creates private selection and highlight services and no runner, so "run until here" is
        /// unavailable: CanRun reports false and Ctrl+F9 does nothing.
        /// </summary>
        public ProgramCanvas()
            : this(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider())
        {
        }

        public ProgramCanvas(DataSourceColorProvider dataSourceColorProvider)
            : this(new SelectionService(), new HighlightService(), null, dataSourceColorProvider)
        {
        }

        /// <summary>
        /// Order matters: settings and services exist before ProgramModifier and MenuBuilder take
        /// them, InitializeComponent reads Settings through ToolTipDelay, and SetView comes last
        /// because it needs the modifier and the menu builder.
        /// </summary>
        public ProgramCanvas(IProgramSelectionService selectionService, IProgramHighlightService highlightService, IProgramRunner programRunner, DataSourceColorProvider dataSourceColorProvider)
        {
            editorSettings = new ProgramEditorSettings();
            IconProvider = new IconProvider(this);
            this.dataSourceColorProvider = dataSourceColorProvider;
            this.programRunner = programRunner;
            this.selectionService = selectionService;
            selectionService.Changed += SelectionService_Changed;
            this.highlightService = highlightService;
            this.highlightService.Changed += HighlightService_Changed;
            editorServices = new List<IProgramEditorService>();
            AddEditorService(new InlineSciEditorService(this));
            ProgramModifier = new ProgramModifier(this, this, selectionService, highlightService);
            MenuBuilder = new ContextMenuBuilder(ProgramModifier, selectionService, ArraySyncVisualizationManager, Settings);
            // These lambdas read View and programRunner when they run, not when they are created,
            // so they follow any later replacement of the view.
            MenuBuilder.RequestedMacroNavigation += instance => NavigateInsideFilter(instance);
            MenuBuilder.HelpActionRequested += OnHelpActionRequested;
            MenuBuilder.PortNavigationRequested += ContextMenuBuilder_PortNavigationRequested;
            MenuBuilder.CanEditFilterRequested += OnCanEditFilterRequested;
            MenuBuilder.CanEditFilterInputRequested += OnCanEditFilterInputRequested;
            MenuBuilder.EditFilterRequested += OnFilterEditRequested;
            MenuBuilder.EditFilterInputRequested += OnFilterInputEditRequested;
            MenuBuilder.FilterInsertionRequested += slot => View.BeginQuickFilterInsertion(slot);
            MenuBuilder.EditFilterCommentRequested += instance => View.EditComment(instance);
            MenuBuilder.SlotsRequested += () => FilterInsertionSlot.GetSlots(View);
            MenuBuilder.IsEditableRequested += macrofilter => ProgramModifier.IsEditable(macrofilter.ParentModule);
            // Without a runner the menu reports that running is not possible, and the run request
            // is dropped by the ?. call.
            MenuBuilder.CanRunRequested += () => programRunner != null && programRunner.CanRun;
            MenuBuilder.RunUntilElementRequested += element => programRunner?.RunUntilHere(element);
            MenuBuilder.ParentControlRequested += () => this;

            InitializeComponent();
            SuspendLayout();
            // Selectable lets the canvas take focus, which OnMouseDown needs before passing the
            // press on, and ResizeRedraw repaints on every resize.
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SubscribeToAVSSettingsEvents();
            SetView();
            ResumeLayout(false);
            // Registers the canvas for translation; Dispose unregisters it.
            Translator.RegisterTranslation(this);
        }
        #endregion Constructors

        private void ContextMenuBuilder_PortNavigationRequested(object sender, PortEventArgs e)
        {
            if (View != null)
            {
                // The port is wrapped for the current macrofilter instance so the view can locate
                // its bounds, and the canvas then scrolls it into view.
                ScrollToRectangle(View.GetBoundingBox(ModelElementHost.CreatePort(e.Port, ViewSource.MacrofilterInstance)));
            }
        }

        private void HighlightService_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Any selection change ends an open inline edit. Each selectable element's Selected flag
        /// is then set from the service, and the control repaints only when at least one flag
        /// changed.
        /// </summary>
        private void SelectionService_Changed(object sender, CollectionServiceChangeEventArgs<ModelElementHost> e)
        {
            EndEditSession(InlineEditorCloseReason.Abandoned, e);
            bool selectionChanged = false;
            foreach (ISelectableProgramElement element in View.VisitElements<ISelectableProgramElement>())
            {
                bool wasSelected = element.Selected;
                element.Selected = selectionService.IsSelected(View.GetProgramElement(element, null));
                selectionChanged |= wasSelected != element.Selected;
            }
            if (selectionChanged)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Keeps a dropdown open when one of its items is clicked; other close reasons proceed.
        /// </summary>
        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// An open inline editor is closed before the reload, because its host control refers to
        /// elements that the reload replaces.
        /// </summary>
        public void ReloadView()
        {
            EndEditSession(InlineEditorCloseReason.Reloading, EventArgs.Empty);
            View.Reload();
        }

        #region Keyboard state
        /// <summary>
        /// GetKeyState reports the key state as of the message being processed, not a live reading.
        /// The result is masked with WM_KEYDOWN's value and any nonzero bit counts as pressed.
        /// </summary>
        public static bool IsControlPressed()
        {
            return (Win32Wrappers.GetKeyState(0x11 /* virtual key Ctrl scan code */) & WM_KEYDOWN) > 0;
        }

        public static bool IsShiftPressed()
        {
            return (Win32Wrappers.GetKeyState(0x10 /* virtual key Shift scan code */) & WM_KEYDOWN) > 0;
        }

        #endregion
        #region Selection Manipulation

        public void SelectMacrofilterInputs()
        {
            selectionService.Select(ModelElementHost.CreateMacrofilterInputs(ViewSource.MacrofilterVariant, ViewSource.MacrofilterInstance));
        }

        public void SelectMacrofilterOutputs()
        {
            selectionService.Select(ModelElementHost.CreateMacrofilterOutputs(ViewSource.MacrofilterVariant, ViewSource.MacrofilterInstance));
        }

        /// <summary>
        /// Instances of another macrofilter are ignored. clearSelection is inverted into the
        /// service's flag for adding to the current selection.
        /// </summary>
        public void SelectFilterInstance(FilterInstance instance, bool clearSelection)
        {
            if (instance.ParentMacro == View.ViewSource.Macrofilter)
            {
                selectionService.Select(instance, View.MacrofilterInstance, !clearSelection);
            }
        }

        internal void ClearSelection()
        {
            selectionService.Clear();
        }
        #endregion
        #region Highlight
        internal void ClearHighlights()
        {
            highlightService.Clear();
        }
        #endregion
        #region Fragment & macro commands
        /// <summary>
        /// Inserts at the interpreter's insertion slot when one is set. Otherwise it appends to the
        /// end of the active section: a section with 4 instances gets index 4. The new instance is
        /// then selected alone.
        /// </summary>
        public void AddFilterInstance(IRepoItem repoItem)
        {
            MacrofilterVariantSection section;
            int insertionIndex;

            DefaultInputInterpreter interpreter = ViewController.InputInterpreter as DefaultInputInterpreter;
            if (interpreter != null && !interpreter.InsertionSlot.IsEmpty)
            {
                section = interpreter.InsertionSlot.Section;
                insertionIndex = interpreter.InsertionSlot.Index;
            }
            else
            {
                section = View.ActiveSection;
                insertionIndex = section.Instances.Count;
            }

            FilterInstance instance = ProgramModifier.AddFilterInstance(repoItem, section, insertionIndex);
            if (instance != null)
            {
                selectionService.Select(instance, View.MacrofilterInstance, false);
            }
        }

        public void BeginBlockInsertion()
        {
            viewController.BeginQuickFilterInsertion();
        }

        /// <summary>
        /// The section and index come from the drop position when one is given, else from the
        /// interpreter's slot, else from the active section. A missing index means appending. For
        /// example, a drop outside every region falls back to the active section at its end.
        /// </summary>
        public void CreateMacrofilterAndAddInstance(MacroStructure type, Point? mousePosition = null)
        {
            MacrofilterVariantSection section = null;
            int? insertionIndex = null;

            if (mousePosition != null)
            {
                SectionRegion sectionRegion = View.FindSectionRegion(mousePosition.Value, true);
                section = sectionRegion?.Section ?? View.ActiveSection;
                insertionIndex = sectionRegion?.GetIndexAtLocation(mousePosition.Value);
            }
            else
            {
                DefaultInputInterpreter interpreter = ViewController.InputInterpreter as DefaultInputInterpreter;
                if (interpreter != null)
                {
                    section = interpreter.InsertionSlot.Section;
                    insertionIndex = interpreter.InsertionSlot.Index;
                }
            }

            if (section == null)
            {
                section = View.ActiveSection;
            }

            if (insertionIndex == null)
            {
                insertionIndex = section.Instances.Count();
            }

            // ProgramModifier may return null, for example when no macrofilter is created, and
            // then no instance is added.
            Macrofilter macrofilter = ProgramModifier.CreateNewMacrofilter(section, type, null);
            if (macrofilter != null)
            {
                ProgramModifier.AddFilterInstance(macrofilter, section, insertionIndex.Value);
            }
        }

        /// <summary>
        /// Command strings come from drag data or callers. Only these three are recognized, and any
        /// other string is ignored.
        /// </summary>
        public void ExecuteCommand(String command, Point? mousePosition = null)
        {
            if (command == "CreateStep")
            {
                CreateMacrofilterAndAddInstance(MacroStructure.Step, mousePosition);
            }
            else if (command == "CreateVariant")
            {
                CreateMacrofilterAndAddInstance(MacroStructure.VariantStep, mousePosition);
            }
            else if (command == "CreateTask")
            {
                CreateMacrofilterAndAddInstance(MacroStructure.Task, mousePosition);
            }
        }
        #endregion
        #region Run-time

        public void MarkErroneousFilter(FilterInstance filterInstance)
        {
            // The element is remembered so the marker can be applied again after a view type
            // switch, then marked, scrolled into view and repainted.
            erroneousElement = ModelElementHost.CreateFilterInstance(filterInstance, ViewSource.MacrofilterInstance);
            View.SetExecutionErrorMarker(erroneousElement);
            ScrollToRectangle(View.GetBoundingBox(erroneousElement));
            Invalidate();
        }

        internal void UpdateExecutionMarker()
        {
            // The marker is rebuilt from the current source, the call stack's segments and the
            // chosen appearance, so it must be called again whenever any of the three change.
            View.ExecutionMarker.Reset(ViewSource, CallStack.Segments, ExecutionMarkerAppearance);
        }


        /// <summary>
        /// The outputs block sits at the bottom of the view, so the canvas scrolls to the end
        /// instead of to its bounding box.
        /// </summary>
        public void MarkErroneousMacroOutputsBlock()
        {
            erroneousElement = ModelElementHost.CreateMacrofilterOutputs(ViewSource.MacrofilterVariant, ViewSource.MacrofilterInstance);
            View.SetExecutionErrorMarker(erroneousElement);
            selectionService.Select(erroneousElement);
            ScrollToEnd();
        }

        /// <summary>Clears execution error marker from filter instance</summary>
        public void ClearExecutionErrorMarkerOnFilter(FilterInstance filterInstance)
        {
            // Skips filters the view is not showing. For the initialize section any variant of the
            // same macrofilter counts; otherwise the filter's variant must be the shown one. When
            // no variant is shown, the second test passes and the marker is cleared anyway.
            if (filterInstance.ParentSection.IsInitialize ?
                this.MacrofilterVariant?.ParentMacro != filterInstance.ParentMacro :
                this.MacrofilterVariant != null && this.MacrofilterVariant != filterInstance.ParentVariant)
            {
                return;
            }

            ModelElementHost filterHost = ModelElementHost.CreateFilterInstance(filterInstance, ViewSource.MacrofilterInstance);
            View.ClearExecutionErrorMarker(filterHost);

            // The remembered element is forgotten only when it is the filter being cleared, so a
            // marker on another element survives.
            if (erroneousElement == filterHost)
            {
                erroneousElement = ModelElementHost.Empty;
            }
        }

        public void ClearExecutionErrorMarker()
        {
            erroneousElement = ModelElementHost.Empty;
            View.ClearExecutionErrorMarker();
            Invalidate();
        }
        #endregion

        #region Problem handling

        /// <summary>
        /// Switches to the problem's variant when needed, clears old error markers and highlights,
        /// then highlights, selects or scrolls in a way that depends on the kind of problem.
        /// Problem types not listed below only get the navigation and clearing.
        /// </summary>
        public void MarkProgramProblem(IProgramProblem problem)
        {
            MacrofilterVariant currentVariant = this.MacrofilterVariant;
            MacrofilterVariant problemVariant = problem.ParentMacrofilterVariant;

            if (problemVariant != null && currentVariant != problemVariant)
            {
                NavigateToVariant(problemVariant);
            }
            ClearExecutionErrorMarker();
            ClearHighlights();

            // The connection and both of its ports are highlighted as invalid. Scrolling happens
            // only when the connection can be wrapped for the current instance.
            if (problem is ConnectionProblem)
            {
                Connection connection = ((ConnectionProblem)problem).Connection;
                HighlightConnection(connection, HighlightType.Invalid);
                ModelElementHost connectionHost = default(ModelElementHost);
                if (ModelElementHost.TryCreate(connection, this.ViewSource.MacrofilterInstance, out connectionHost))
                {
                    ScrollToRectangle(View.GetBoundingBox(connectionHost));
                }
            }
            else if (problem is ExpressionInputNotUsed)
            {
                SelectFilterInstance(((ExpressionInputNotUsed)problem).ParentFilter, true);
                HighlightPort(((ExpressionInputNotUsed)problem).Port, HighlightType.Invalid);
                ScrollToSelection(showFull: true);
            }
            else if (problem is FilterProblem)
            {
                SelectFilterInstance(((FilterProblem)problem).Filter, true);
                ScrollToSelection(showFull: true);
            }
            else if (problem is PortProblem)
            {
                PortProblem portProblem = (PortProblem)problem;
                HighlightElements(new ArrayList { portProblem.Port });
                ModelElementHost host = default(ModelElementHost);
                if (ModelElementHost.TryCreateFromPort(portProblem.Port, this.ViewSource.MacrofilterInstance, out host))
                {
                    ScrollToRectangle(View.GetBoundingBox(host));
                }
            }
            else if (problem is InvalidVariantLabelProblem)
            {
                // Rectangle.Empty has Top and Bottom 0, so this scrolls to the top when the view
                // is scrolled down. When already at the top, 0 is neither above nor below the
                // visible range and nothing moves.
                ScrollToRectangle(Rectangle.Empty);
                // The fork port is found by the macrofilter fork's name among the variant's ports,
                // and it is highlighted only when one exists.
                Port pathForkPort = problemVariant.Ports.FirstOrDefault(p => p.Name.Equals(problem.ParentMacrofilterVariant.ParentMacro.Fork.Name));
                if (pathForkPort != null)
                {
                    highlightService.Highlight(pathForkPort, View.MacrofilterInstance, HighlightType.Invalid);
                }

            }
        }

        /// <summary>
        /// The transaction makes the clear and the new highlight reach listeners as one change, so
        /// the canvas repaints once.
        /// </summary>
        private void HighlightPort(Port port, HighlightType type)
        {
            using (highlightService.BeginTransaction())
            {
                highlightService.Clear();
                highlightService.Highlight(port, View.MacrofilterInstance, type);
            }
        }

        /// <summary>
        /// Same grouping as HighlightPort, but written with an explicit ServiceTransaction; the
        /// connection and both of its end ports get the same highlight type.
        /// </summary>
        private void HighlightConnection(Connection connection, HighlightType type)
        {
            using (new ServiceTransaction(highlightService))
            {
                highlightService.Clear();
                highlightService.Highlight(connection, View.MacrofilterInstance, type);
                highlightService.Highlight(new Port[] { connection.SourcePort, connection.DestinationPort }, View.MacrofilterInstance, type);
            }
        }

        public void HighlightConnection(Connection connection)
        {
            HighlightConnection(connection, HighlightType.Selected);
        }

        /// <summary>
        /// Both services are in transactions, so clearing and rebuilding them produces one
        /// notification each. Items that can't be wrapped for the current instance are skipped.
        /// </summary>
        public void HighlightElements(ArrayList items)
        {
            using (highlightService.BeginTransaction())
            using (selectionService.BeginTransaction(this))
            {
                ClearHighlights();
                ClearSelection();
                foreach (var item in items)
                {
                    ModelElementHost element = default(ModelElementHost);
                    if (ModelElementHost.TryCreate(item, this.ViewSource.MacrofilterInstance, out element))
                    {
                        // Anything that is not a block is highlighted as a toolkit element, while
                        // blocks are selected instead, which also sets the active section.
                        if (!element.IsBlockKind)
                        {
                            highlightService.Highlight(element, HighlightType.ToolkitElement);
                        }
                        if (element.IsBlockKind)
                        {
                            // Setting active section if variant connection selected
                            selectionService.Select(element);
                        }
                        else if (element.IsBlockPort)
                        {
                            ModelElementHost activePort = default(ModelElementHost);
                            // A block port is mapped to its port host within the shown variant and
                            // selected only when that mapping succeeds.
                            if (ModelElementHost.TryCreatePortHost(element.Port, this.View.MacrofilterInstance, this.View.MacrofilterVariant, out activePort))
                                selectionService.Select(activePort);
                        }
                        else if (element.IsConnection)
                        {
                            // For a connection both end ports are highlighted too, so the two ends
                            // are visible even when the line is short.
                            highlightService.Highlight(ModelElementHost.CreatePort(element.Connection.SourcePort, this.View.MacrofilterInstance), HighlightType.ToolkitElement);
                            highlightService.Highlight(ModelElementHost.CreatePort(element.Connection.DestinationPort, this.View.MacrofilterInstance), HighlightType.ToolkitElement);
                        }
                        else if (!ViewSource.IsEmpty)
                        {
                            // Macrofilter inputs, outputs and registers are handled only when they
                            // belong to the shown macrofilter. The IO block is selected and the
                            // matching variant port is found through its Parent or Register link
                            // and highlighted.
                            if (element.ParentMacrofilter == ViewSource.Macrofilter)
                            {
                                switch (element.Type)
                                {
                                    case ProgramElementType.MacrofilterInput:
                                        selectionService.Select(ModelElementHost.CreateMacrofilterInputs(ViewSource.MacrofilterVariant, View.MacrofilterInstance));
                                        highlightService.Highlight(ModelElementHost.CreateMacrofilterVariantInput(ViewSource.MacrofilterVariant.Inputs.First(vinput => vinput.Parent == element.MacrofilterInput), View.MacrofilterInstance), HighlightType.ToolkitElement);
                                        break;
                                    case ProgramElementType.MacrofilterOutput:
                                        selectionService.Select(ModelElementHost.CreateMacrofilterOutputs(ViewSource.MacrofilterVariant, View.MacrofilterInstance));
                                        highlightService.Highlight(ModelElementHost.CreateMacrofilterVariantOutput(ViewSource.MacrofilterVariant.Outputs.First(voutput => voutput.Parent == element.MacrofilterOutput), View.MacrofilterInstance), HighlightType.ToolkitElement);
                                        break;
                                    case ProgramElementType.MacrofilterRegister:
                                        selectionService.Select(ModelElementHost.CreateMacrofilterInputs(ViewSource.MacrofilterVariant, View.MacrofilterInstance));
                                        selectionService.Select(ModelElementHost.CreateMacrofilterOutputs(ViewSource.MacrofilterVariant, View.MacrofilterInstance));
                                        highlightService.Highlight(ModelElementHost.CreateRegisterVariantStartPort(ViewSource.MacrofilterVariant.RegisterStartPorts.First(rstart => rstart.Register == element.MacrofilterRegister), View.MacrofilterInstance), HighlightType.ToolkitElement);
                                        highlightService.Highlight(ModelElementHost.CreateRegisterVariantEndPort(ViewSource.MacrofilterVariant.RegisterEndPorts.First(rend => rend.Register == element.MacrofilterRegister), View.MacrofilterInstance), HighlightType.ToolkitElement);
                                        break;
                                }
                            }
                        }
                    } //if
                } //foreach
            } //using
        }
        #endregion Problem handling
        #region Manipulate Model
        /// <summary>
        /// Passes the change on to the view so the displayed default value of the input is
        /// refreshed.
        /// </summary>
        public void InvalidateDefaultValue(GarmetraTypedInput input)
        {
            View.InvalidateDefaultValue(input);
        }
        #endregion Manipulate Model

        public void InvalidateExecutionBlocks()
        {
            View.InvalidateExecutionState();
        }

        /// <summary>
        /// The strings are rebuilt through Translator on each call, so they change with the
        /// language; Invalidate redraws any hint text already shown.
        /// </summary>
        public void Retranslate()
        {
            emptyControlInfoStrings = new string[] {
                                    Translator.Tr("Drag & drop"),
                                    Translator.Tr("filters here"),
                                    Translator.Tr("then"),
                                    Translator.Tr("connect"),
                                    Translator.Tr("them by dragging outputs to appropriate inputs")
                                };
            diagnosticInfo = Translator.Tr("Drop the diagnostic output value on a data preview");
            continueWithReconnectingInputInfo = Translator.Tr("Selected input is already connected. Do you want to connect it to a new output?");
            reconnectingInputInfo = Translator.Tr("Reconnecting input");
            Invalidate();
        }

        #region Misc
        public void ClearBlockPortSelection()
        {
            highlightService.Clear();
        }
        #endregion
        #region Layout handling
        /// <summary>
        /// The layout is recomputed first, then the inline editor host is moved to the session's
        /// bounds in client coordinates, so it stays over the element being edited after scrolling
        /// or zooming.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            View.ResetLayout();

            // The host is either the control whose layout triggered this call or the parent of the
            // current session's control; without either, only the view layout is reset.
            SessionControlHost sessionHost = (levent.AffectedControl as SessionControlHost) ?? CurrentSession?.Control?.Parent as SessionControlHost;
            if (sessionHost != null)
            {
                Rectangle bounds = sessionHost.Session.GetBounds();
                bounds.Location = ProgramToControl(bounds.Location);
                // Bounds are assigned only when they differ, so resizing the host does not start
                // another layout pass with no change.
                if (sessionHost.Size != bounds.Size || sessionHost.Location != bounds.Location)
                {
                    sessionHost.Control.Size = bounds.Size;
                    sessionHost.Size = bounds.Size;
                    sessionHost.Location = bounds.Location;
                }
            }
            base.OnLayout(levent);
        }

        #endregion

        #region Scrolling

        /// <summary>
        /// Scrolling moves every element under a still tooltip, so the tooltip is hidden.
        /// FrameChanged fires because Frame is computed from the scroll position.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            HideToolTip();
            FrameChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Showing or hiding a scrollbar changes the client area, so the layout is reset only when
        /// setting AutoScrollMinSize turned a scrollbar on or off.
        /// </summary>
        private void OnProgramSizeChanged()
        {
            var canScrollingHoriz = HScroll;
            var canScrollingVert = VScroll;
            AutoScrollMinSize = ProgramSize;
            if (canScrollingVert != VScroll || canScrollingHoriz != HScroll)
            {
                View?.ResetLayout();
            }
        }

        /// <summary>
        /// Scrolls by scrollSpeed on each tick and stops once the position no longer changes, which
        /// means the scroll range is exhausted. It then replays the pointer as a move, so a drag in
        /// progress tracks content that moves under a still cursor.
        /// </summary>
        private void scrollTimer_Tick(object sender, EventArgs e)
        {
            if (!AutoScrolling)
                return;

            scrollTimer.Interval = 10;
            Point scrollPosition = AutoScrollPosition;
            // The getter returns negative offsets and the setter takes positive ones, so the
            // current offset is negated before the step is added. For example, at Y=-200 with
            // speed 6 the new target is 206.
            AutoScrollPosition = new Point(-AutoScrollPosition.X + scrollSpeed.X, -AutoScrollPosition.Y + scrollSpeed.Y);
            if (AutoScrollPosition == scrollPosition)
            {
                scrollTimer.Stop();
            }

            if (isMouseOverControl)
            {
                Point mousePosition = PointToClient(Cursor.Position);
                viewController.MouseMove(TranslateMouseEventArgs(new MouseEventArgs(currentMouseButton, 0, mousePosition.X, mousePosition.Y, 0)));
            }
            Invalidate();
        }

        /// <summary>
        /// Speed is zero inside the client area minus a DPI-scaled margin on each side and grows
        /// toward and past the edges. With a 30 px margin, a pointer 10 px from the left edge is 20
        /// px into the margin and gets X speed -6; right at the edge it gets -15.
        /// </summary>
        private Point GetScrollSpeed(Point scrollPointer)
        {
            Point speed = Point.Empty;
            int distance = 0;
            int topMargin = HighDPIHelper.Rescale(30);
            int botMargin = HighDPIHelper.Rescale(30);
            if (scrollPointer.X < ClientRectangle.X + topMargin)
            {
                distance = ClientRectangle.X + topMargin - scrollPointer.X;
                speed.X = -GetScrollSpeed(distance, topMargin * 2);
            }
            else if (scrollPointer.X > ClientRectangle.X + ClientRectangle.Width - topMargin)
            {
                distance = scrollPointer.X - ClientRectangle.X - ClientRectangle.Width + topMargin;
                speed.X = GetScrollSpeed(distance, topMargin * 2);
            }

            if (scrollPointer.Y < ClientRectangle.Y + botMargin)
            {
                distance = ClientRectangle.Y + botMargin - scrollPointer.Y;
                speed.Y = -GetScrollSpeed(distance, botMargin * 2);
            }
            else if (scrollPointer.Y > ClientRectangle.Y + ClientRectangle.Height - botMargin)
            {
                distance = scrollPointer.Y - ClientRectangle.Y - ClientRectangle.Height + botMargin;
                speed.Y = GetScrollSpeed(distance, botMargin * 2);
            }
            return speed;
        }

        /// <summary>
        /// The speed grows with the square of distance/margin, scaled by maxScrollSpeed and
        /// truncated to int. For example, distance 30 and margin 60 give (π/4)² × 25 ≈ 15.4, so 15;
        /// distance 60 gives ≈ 61.6, so 61, so speeds above maxScrollSpeed occur once the pointer
        /// is outside the control.
        /// </summary>
        private int GetScrollSpeed(int distance, int margin)
        {
            return (int)(Math.Pow(Math.PI / 2 * distance / (margin), 2) * maxScrollSpeed); // Square function to have smooth acceleration
        }
        
        private void ScrollToEnd()
        {
            // The view height is beyond the largest valid offset, and WinForms clamps it, which
            // scrolls to the bottom.
            AutoScrollPosition = new Point(AutoScrollPosition.X, View.Size.Height);
        }

        /// <summary>
        /// Scrolls only vertically and only when the rectangle extends outside the visible band. If
        /// its top is above the band it is aligned to the top, otherwise its bottom is aligned to
        /// the bottom.
        /// </summary>
        public void ScrollToRectangle(Rectangle rect)
        {
            Rectangle workingArea = ClientRectangle;
            // workingArea is turned into program coordinates. For example, scrolled 200 px down
            // with a 500 px client height, the band is 200–700. A rectangle at 100–150 scrolls to
            // 100, and one at 800–900 scrolls to 400.
            workingArea.Y -= AutoScrollPosition.Y;
            if (rect.Top < workingArea.Top || rect.Bottom > workingArea.Bottom)
            {
                if (rect.Y < workingArea.Top)
                {
                    AutoScrollPosition = new Point(AutoScrollPosition.X, rect.Top);
                }
                else
                {
                    AutoScrollPosition = new Point(AutoScrollPosition.X, rect.Bottom - ClientRectangle.Height);
                }
            }
        }

        /// <summary>
        /// Only the last selected element decides whether to scroll. When scrolling is needed, the
        /// box around the whole selection is used. With showFull, a partly visible element also
        /// counts as off screen.
        /// </summary>
        public void ScrollToSelection(bool showFull)
        {
            if (selectionService.Empty)
            {
                return;
            }

            Rectangle lastSelectionBounds = View.GetBoundingBox(selectionService.SelectedElements.Last());
            if (!Frame.IntersectsWith(lastSelectionBounds) || (showFull && !Frame.Contains(lastSelectionBounds)))
            {
                ScrollToRectangle(View.GetBoundingBox(selectionService.SelectedElements));
            }
        }

        /// <summary>
        /// With the full marker style, the marker's rectangle is widened by the nearest block above
        /// and below it, so the scrolled view shows some context around the running step.
        /// </summary>
        public void ScrollToExecution()
        {
            if (ExecutionMarkerAppearance == ExecutionMarkerAppearance.Full)
            {
                Rectangle executionRect = View.ExecutionMarker.GetBoundingRectangle(View);
                // The neighbours depend on the order of View.Blocks: the last block whose top is
                // above the marker, and the first block that starts at or below its bottom.
                IBlock upperNeighbour = View.Blocks.Where(block => block.BoundingRect.Top < executionRect.Top).LastOrDefault();
                IBlock lowerNeighbour = View.Blocks.Where(block => block.BoundingRect.Top >= executionRect.Bottom).FirstOrDefault();
                if (upperNeighbour != null)
                {
                    executionRect = Rectangle.Union(executionRect, upperNeighbour.BoundingRect);
                }
                if (lowerNeighbour != null)
                {
                    executionRect = Rectangle.Union(executionRect, lowerNeighbour.BoundingRect);
                }
                ScrollToRectangle(executionRect);
            }
        }
        #endregion
        #region Tooltip

        /// <summary>
        /// Passing null clears the element and hides any tooltip through the else branch of
        /// SetToolTipElement.
        /// </summary>
        public void ClearToolTip()
        {
            SetToolTipElement(null, Point.Empty, false);
        }

        /// <summary>
        /// Does nothing when neither the location nor the element changed, unless the element's tip
        /// is not static and so must be refreshed on every call. A delayed tip waits for
        /// toolTipTimer; otherwise it is shown at once. An element with no tip at this location
        /// hides the tooltip.
        /// </summary>
        public void SetToolTipElement(IToolTipProvider element, Point location, bool delay)
        {
            if (location != lastTippedLocation || (element != null && !element.IsToolTipStatic) || toolTipElement != element)
            {
                lastTippedLocation = location;
                toolTipTimer.Stop();
                toolTipElement = element;
                if (element != null && element.HasTip(location))
                {
                    if (delay)
                    {
                        toolTipTimer.Start();
                    }
                    else
                    {
                        ShowToolTip();
                    }
                }
                else
                {
                    HideToolTip();
                    currentTip = string.Empty;
                }
            }
        }

        /// <summary>
        /// Fires once per delay, because ShowToolTip stops the timer before doing anything else.
        /// </summary>
        private void toolTipTimer_Tick(object sender, EventArgs e)
        {
            ShowToolTip();
        }

        private Point lastTippedLocation;
        private Point lastTooltipLocation;
        /// <summary>
        /// Takes the tip text and location from the current element, moves the tooltip away from
        /// screen edges and from the cursor, and shows it again only when text, location or title
        /// changed.
        /// </summary>
        private void ShowToolTip()
        {
            // A tick or pending call may arrive after the canvas is gone; the tooltip component is
            // released then instead of being shown.
            if (IsDisposed)
            {
                toolTip.Dispose();
                return;
            }
            toolTipTimer.Stop();
            if (toolTipElement != null)
            {
                string title = string.Empty;

                string oldTip = currentTip;
                string tipTitle = toolTip.ToolTipTitle;

                Point toolTipLocation = Point.Empty;
                Size tipSize = Size.Empty;

                // Only image tooltip providers supply tip text and location here; for other
                // providers currentTip keeps its previous value and the location stays at the
                // program origin.
                if (toolTipElement is IImageToolTipProvider)
                {
                    IImageToolTipProvider imageTipProvider = (IImageToolTipProvider)toolTipElement;
                    tipSize = imageTipProvider.GetSize(lastTippedLocation);
                    imageTipProvider.GetTip(lastTippedLocation, out currentTip, out toolTipLocation);
                }

                // Workaround for a problem with the tooltips
                // If we display a tooltip next to its predecessor (like while dragging), the tooltip may get oddly sized.
                // Hiding it, prevents the issue.
                if (toolTip.Active && currentTip != oldTip)
                {
                    HideToolTip();
                }

                toolTip.ToolTipTitle = title;
                toolTip.Active = true;

                // Adjust the tooltip position to prevent it from displaying off the screen
                toolTipLocation = ProgramToControl(toolTipLocation);
                Rectangle workingArea = Screen.GetWorkingArea(this);
                // The tip is moved up only when it would cross the bottom of the working area and
                // the element lies in the lower half of it. For example, with a bottom at 1040, a
                // 300 px tip at screen Y 900 is moved to 1040−300−10 = 730.
                if (PointToScreen(toolTipLocation).Y + tipSize.Height >= workingArea.Bottom)
                {
                    if (PointToScreen(toolTipLocation).Y * 2 > workingArea.Bottom)//element is closer to the bottom
                    {
                        toolTipLocation.Y = PointToClient(new Point(0, workingArea.Bottom - tipSize.Height - 10)).Y;
                    }
                }
                if (PointToScreen(toolTipLocation).Y < 0)
                {
                    toolTipLocation.Y = PointToClient(new Point(0, 0)).Y;
                }
                // A tip that would cross the right edge is pulled left so that it ends 10 px
                // inside the working area.
                if (PointToScreen(toolTipLocation).X + tipSize.Width >= workingArea.Right)
                {
                    toolTipLocation.X = PointToClient(new Point(workingArea.Right - tipSize.Width - 10, 0)).X;
                }

                // Update the tooltip position if needed.
                Rectangle tooltipBounds = new Rectangle(PointToScreen(toolTipLocation), tipSize);
                // A tip that would cover the cursor is placed to its left with a 5 px gap, so the
                // tip does not sit under the pointer.
                if (tooltipBounds.Contains(Cursor.Position))
                {
                    toolTipLocation.X = PointToClient(Cursor.Position).X - tipSize.Width - 5;
                }

                // Check if the actual tip or its location changed to prevent constant flickering when some parts of the tooltip are animated.
                if (currentTip != oldTip || lastTooltipLocation != toolTipLocation || tipTitle != title)
                {
                    toolTip.Show(title + currentTip, this, toolTipLocation);
                    lastTooltipLocation = toolTipLocation;
                }
            }
        }

        private void HideToolTip()
        {
            toolTip.Hide(this);
            toolTip.Active = false;
            toolTipSize = Size.Empty;
        }

        /// <summary>
        /// Calculates the size of the tooptip.
        /// </summary>
        private Size GetToolTipSize()
        {
            // The size is cached in toolTipSize and computed again only after HideToolTip clears
            // it or when the element changes.
            if (toolTipElement != null)
            {
                if (toolTipSize.IsEmpty || toolTipElement != previousToolTipElement)
                {
                    // calculate the viewport width
                    Size titleSize = TextRenderer.MeasureText(toolTip.ToolTipTitle, EditorFonts.ToolTipTitle, Size.Empty, TextFormatFlags.NoPrefix);
                    Size tipSize = TextRenderer.MeasureText(currentTip, EditorFonts.ToolTip, Size.Empty, TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                    // The upper width is the width of 35 'Q' characters in the title font; the
                    // lower bound is the title's width.
                    int maxViewportWidth = TextRenderer.MeasureText(new string('Q', 35), EditorFonts.ToolTipTitle, Size.Empty, TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding).Width;
                    int minViewportWidth = titleSize.Width;

                    // calculate tip width
                    if (tipSize.Width < minViewportWidth || tipSize.Width > maxViewportWidth)
                    {
                        tipSize = TextRenderer.MeasureText(currentTip, EditorFonts.ToolTip, new Size(maxViewportWidth, 0), TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
                    }
                    // Padding is added on both axes: with the Padding(10) from
                    // InitializeComponent, Horizontal and Vertical are each 20, so 200×40 of text
                    // gives a 220×60 tooltip before the height cap.
                    toolTipSize.Width = Math.Max(minViewportWidth, tipSize.Width) + toolTipPadding.Horizontal;
                    toolTipSize.Height = titleSize.Height + tipSize.Height + toolTipPadding.Vertical;

                    // Correct tooltip size
                    var heightLimit = Screen.PrimaryScreen.WorkingArea.Height;
                    // The height is capped at the primary screen's working area; toolTip_Draw then
                    // moves the title down to match.
                    if (toolTipSize.Height > heightLimit)
                    {
                        toolTipSize.Height = heightLimit;
                    }

                    previousToolTipElement = toolTipElement;
                }

                return toolTipSize;
            }
            return Size.Empty;
        }

        /// <summary>
        /// Image providers draw their own content. For text tips, the area is filled with a
        /// white-to-info-colour vertical gradient, a border is drawn, the title goes at the top and
        /// the tip text with ellipsis below it.
        /// </summary>
        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (toolTipElement is IImageToolTipProvider)
            {
                ((IImageToolTipProvider)toolTipElement).Draw(lastTippedLocation, e);
                return;
            }

            if (e.Bounds.Size.IsEmpty)
            {
                e.DrawBackground();
            }
            else
            {
                using (var brush = new LinearGradientBrush(e.Bounds, Color.White, SystemColors.Info, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
            e.DrawBorder();

            var titleRect = new Rectangle(toolTipPadding.Left, toolTipPadding.Top,
                                          toolTipSize.Width - toolTipPadding.Horizontal,
                                          string.IsNullOrEmpty(toolTip.ToolTipTitle)
                                                ? 0
                                                : EditorFonts.ToolTipTitle.Height + 1);
            // When the tooltip is taller than the primary screen's working area, the title is
            // moved down by the difference, so title and text line up with the part of the tooltip
            // that fits on screen.
            if (e.Bounds.Height > Screen.PrimaryScreen.WorkingArea.Height)
            {
                titleRect.Y = e.Bounds.Bottom - Screen.PrimaryScreen.WorkingArea.Height;
            }
            var tipTextRect = titleRect;
            tipTextRect.Y += titleRect.Height;
            tipTextRect.Height = e.Bounds.Bottom - titleRect.Bottom;
            // For port connectors the title is drawn in two fonts by DrawPortTitle; every other
            // title is drawn in one font.
            if (toolTipElement is BlockPortConnector)
            {
                DrawPortTitle(e.Graphics, titleRect);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, toolTip.ToolTipTitle, EditorFonts.ToolTipTitle, titleRect, SystemColors.InfoText, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            }
            TextRenderer.DrawText(e.Graphics, currentTip, EditorFonts.ToolTip, tipTextRect, SystemColors.InfoText, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }

        /// <summary>
        /// Splits the title at spaces: the first word is drawn in the title font, and the second is
        /// drawn right after it in the plain tip font. Words after the second are not drawn.
        /// </summary>
        private void DrawPortTitle(System.Drawing.IDeviceContext g, Rectangle titleRect)
        {
            string[] split = toolTip.ToolTipTitle.Split(' ');
            string blockName = split[0];
            string portName = split[1];
            Size blockNameSize = TextRenderer.MeasureText(blockName, EditorFonts.ToolTipTitle, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

            TextRenderer.DrawText(g, blockName, EditorFonts.ToolTipTitle, titleRect, SystemColors.InfoText, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            titleRect.X += blockNameSize.Width;
            titleRect.Width -= blockNameSize.Width;
            TextRenderer.DrawText(g, portName, EditorFonts.ToolTip, titleRect, SystemColors.InfoText, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
        }

        /// <summary>
        /// A popup with no element is cancelled, but a size is still assigned; image providers
        /// report their own size, and text tips use the cached measurement.
        /// </summary>
        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            if (toolTipElement == null)
            {
                e.Cancel = true;
            }

            if (toolTipElement is IImageToolTipProvider)
            {
                e.ToolTipSize = ((IImageToolTipProvider)toolTipElement).GetSize(lastTippedLocation);
            }
            else
            {
                e.ToolTipSize = GetToolTipSize();
            }
        }
        #endregion

        #region FilterEditRequested
        /// <summary>
        /// Chooses the edit action by item type: macrofilters are opened in place, comments and
        /// expressions are edited inside the view, and every other filter type is passed to
        /// FilterEditRequested subscribers, if any.
        /// </summary>
        private void OnFilterEditRequested(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance)
        {
            IRepoItem repoItem = filterInstance.FilterType;

            if (repoItem is Macrofilter)
            {
                NavigateInsideFilter(filterInstance);
            }
            else if (repoItem is CommentBlockRepoItem)
            {
                View.EditComment(filterInstance);
            }
            else if (repoItem is ExpressionRepoItem)
            {
                View.EditElement(ModelElementHostProvider.ToElementHost(filterInstance, macrofilterInstance));
            }
            else
            {
                if (FilterEditRequested != null)
                {
                    FilterEditRequested(this, new FilterEditRequestEventArgs(filterInstance, macrofilterInstance));
                }
            }
        }

        private void OnFilterInputEditRequested(FilterInstanceInput filterInstanceInput, MacrofilterInstance macrofilterInstance)
        {
            if (FilterInputEditRequested != null)
            {
                FilterInputEditRequested(this, new FilterInputEditRequestEventArgs(filterInstanceInput, macrofilterInstance));
            }
        }

        /// <summary>
        /// Without a subscriber nothing is editable; otherwise the subscriber sets CanEdit on the
        /// event args and that value is returned.
        /// </summary>
        private bool OnCanEditFilterRequested(FilterInstance filterInstance)
        {
            if (CanEditFilterRequested != null)
            {
                CanEditFilterRequestEventArgs canEditEventArgs = new CanEditFilterRequestEventArgs(filterInstance, View.MacrofilterInstance);
                CanEditFilterRequested(this, canEditEventArgs);
                return canEditEventArgs.CanEdit;
            }
            return false;
        }
        /// <summary>
        /// A connected input has its value from the connection, so it is never reported as
        /// editable, whatever subscribers would answer.
        /// </summary>
        private bool OnCanEditFilterInputRequested(FilterInstanceInput filterInstanceInput)
        {
            if (!filterInstanceInput.IsConnected && CanEditFilterInputRequested != null)
            {
                CanEditFilterInputRequestEventArgs canEditEventArgs = new CanEditFilterInputRequestEventArgs(filterInstanceInput, View.MacrofilterInstance);
                CanEditFilterInputRequested(this, canEditEventArgs);
                return canEditEventArgs.CanEdit;
            }
            return false;
        }

        /// <summary>
        /// These explicit interface members let the view's components ask about editing without
        /// seeing the private event plumbing; all of them use the current view's macrofilter
        /// instance.
        /// </summary>
        bool IProgramCanvas.CanEditFilterInput(FilterInstanceInput input)
        {
            return OnCanEditFilterInputRequested(input);
        }

        bool IProgramCanvas.CanEditFilter(FilterInstance filterInstance)
        {
            return OnCanEditFilterRequested(filterInstance);
        }

        void IProgramCanvas.EditFilterInput(FilterInstanceInput input)
        {
            OnFilterInputEditRequested(input, View.MacrofilterInstance);
        }

        void IProgramCanvas.EditFilter(FilterInstance filterInstance)
        {
            OnFilterEditRequested(filterInstance, View.MacrofilterInstance);
        }

        #endregion

        /// <summary>
        /// The menu is built fresh on each opening from the element under the last press and an
        /// insertion slot. It is cancelled when there has been no press or when the builder returns
        /// no items.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (mouseDownPoint == null)
            {
                // Canceling context menu because mouseDownPoint is null. 
                e.Cancel = true;
                return;
            }

            contextMenuStrip.Items.Clear();

            var elementHost = View.GetElementAtLocation(mouseDownPoint.Value);
            var insertionSlots = FilterInsertionSlot.GetSlots(View).ToList();

            // FilterInsertionSlot is tested with IsEmpty, so FirstOrDefault gives an empty slot
            // when no gap contains the point. The gap closest by vertical distance is then used;
            // for example, a click at Y=310 picks a gap at 300 over one at 340.
            FilterInsertionSlot slot = insertionSlots.Where(s => s.ContainsPoint(mouseDownPoint.Value)).FirstOrDefault();
            if (slot.IsEmpty)
            {
                slot = insertionSlots.OrderBy(s => Math.Abs(s.GapPosition - mouseDownPoint.Value.Y)).FirstOrDefault();
            }
            ToolStripItem[] items = MenuBuilder.Build(ViewSource.MacrofilterInstance, ViewSource.MacrofilterVariant, elementHost, slot);

            if (items.Any())
            {
                // A port under the menu is highlighted as hovered while the menu is open;
                // contextMenuStrip_Closed clears that highlight.
                if (elementHost.IsPort)
                {
                    highlightService.Highlight(elementHost, HighlightType.HoveredElement);
                }
                contextMenuStrip.Items.AddRange(items);

                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
            // The menu's items changed, so the accessibility tree is rebuilt so it includes the
            // new menu contents.
            InvalidateAccessibleObject();
        }

        /// <summary>
        /// Clearing the whole highlight service also removes highlights that were set before the
        /// menu opened.
        /// </summary>
        private void contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            highlightService.Clear();
            Invalidate();

            // Clear tool strip items, so next contextMenuStrip_Opening event could contain only fresh data.
            contextMenuStrip.Items.Clear();
            InvalidateAccessibleObject();
        }

        public void UpdatePreviewedPortVisualization()
        {
            Invalidate();
        }

        /// <summary>
        /// Paints nothing without a variant. While drawing is suspended it shows only the snapshot.
        /// Otherwise Painting subscribers get the first chance, and then the view is drawn
        /// translated by the scroll offset.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (MacrofilterVariant == null)
            {
                return;
            }

            if (IsDrawingSuspended)
            {
                if (suspendSnapshot != null)
                {
                    e.Graphics.DrawImage(suspendSnapshot, 0, 0);
                }
                return;
            }

            if (Painting != null)
            {
                var peArgs = new PaintingEventArgs(e);
                Painting(this, peArgs);
                if (peArgs.Handled)
                {
                    return;
                }
            }

            base.OnPaint(e);

            // A changed scroll position found during painting is reported through OnScroll, so
            // scrolling by any means hides the tooltip and raises FrameChanged.
            if (AutoScrollPosition != lastScrollPosition)
            {
                lastScrollPosition = AutoScrollPosition;
                OnScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }
            var scroll = AutoScrollPosition;

            // The view paints in program coordinates. Translating by the negative scroll offset
            // puts, for example, program Y=250 at client Y=50 when the view is scrolled 200 px
            // down.
            e.Graphics.TranslateTransform(scroll.X, scroll.Y);
            if (!View.Empty)
            {
                // The order sets the layering: controller background, then the view, then the
                // controller foreground such as drag feedback.
                viewController.PaintBackground(e);
                View.Paint(e);
                viewController.PaintForeground(e);
            }
        }

        /// <summary>Draws only the program to the bitmap without scrollbars, rulers etc. and scrolling it to the proper position</summary>
        /// <param name="bitmap">Target bitmap</param>
        /// <param name="targetBounds">Area to draw</param>
        public void DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
        {
            DrawToBitmap(bitmap, targetBounds, allBlocksActive: false);
        }

        /// <summary>Draws only the program to the bitmap without scrollbars, rulers etc. and scrolling it to the proper position</summary>
        /// <param name="bitmap">Target bitmap</param>
        /// <param name="targetBounds">Area to draw</param>
        /// <param name="allBlocksActive">Draws all the blocks on bitmap as activated ones (used by Macrofilter image resource). Default: false</param>
        public void DrawToBitmap(Bitmap bitmap, Rectangle targetBounds, bool allBlocksActive)
        {
            // This temporarily changes the shared Settings object, which also affects the live
            // canvas until it is reset below.
            if (allBlocksActive)
            {
                // Otherwise the filter block icon doesn't show block output visualization when block was executed.
                this.Settings.IgnoreBlockExecutionResults = true;
            }

            // A throwaway panel of the target size paints the view with no scroll translation, so
            // the program's origin lands at the bitmap's origin.
            using (Panel panel = new Panel())
            {
                panel.Size = targetBounds.Size;
                panel.Paint += (s, e) =>
                {
                    View.Paint(e);
                };
                panel.BackColor = this.BackColor;
                panel.DrawToBitmap(bitmap, targetBounds);
            }

            if (allBlocksActive)
            {
                this.Settings.IgnoreBlockExecutionResults = false;
            }
        }

        /// <summary>
        /// Focus state changes how the view is drawn, so entering or leaving repaints.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        protected override void OnSystemColorsChanged(EventArgs e)
        {
            base.OnSystemColorsChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Centers the horizontal scroll on View.ContentSymmetryAxis, clamped to the valid range.
        /// For example, with an axis at 800, LargeChange 600, minimum 0 and maximum 1400, the
        /// target is 800−300 = 500, and the upper bound is 1400−600 = 800.
        /// </summary>
        private void CenterView()
        {
            if (HScroll && !View.Empty)
            {
                AutoScrollPosition = new Point(Math.Min(HorizontalScroll.Maximum - HorizontalScroll.LargeChange, Math.Max(HorizontalScroll.Minimum, View.ContentSymmetryAxis - HorizontalScroll.LargeChange / 2)), AutoScrollPosition.Y);
            }
        }

        /// <summary>
        /// Leaving the control ends the controller's hover tracking and hides the tooltip.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            viewController.MouseLeave();
            ClearToolTip();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            isMouseOverControl = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The view's layout is suspended for the whole press and resumed in finally. If the
            // program changes during handling, the temporary ProgramChanged handler resumes it
            // earlier.
            View.SuspendLayout();
            try
            {
                // SelectionService doesn't suspend notifications (so mouse down immediately chenges selection) before handling double click. SelectionService.BeginTransaction could be used..but revision of this need will be rather slow
                //View.ResumeLayout() could hide exceptions thrown in program modifier
                ViewSource.Macrofilter.ParentProgram.ChangeService.ProgramChanged += ChangeService_MouseDownProgramChange;

                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                {
                    // The point is stored in program coordinates before the edit session check, so
                    // a context menu can still use it even when the press ends early below.
                    mouseDownPoint = new Point?(ControlToProgram(e.Location));
                }
                // An inline editor that refuses to close consumes the press, and nothing else
                // happens.
                if (!EndEditSession(InlineEditorCloseReason.Abandoned, e))
                {
                    return;
                }

                mouseDownTime = DateTime.Now;
                currentMouseButton = e.Button;

                // Capture keeps mouse moves and the release coming to the canvas when the pointer
                // leaves it during a drag.
                Capture = true;
                if (!Focus())
                {
                    return;
                }

                // When the controller does not take a middle press, panning starts: the grab point
                // and the scroll offset are remembered and a closed-hand cursor is shown.
                if (!viewController.MouseDown(TranslateMouseEventArgs(e)))
                {
                    if (e.Button == MouseButtons.Middle)
                    {
                        mouseGrabPoint = e.Location;
                        grabScrollPosition = AutoScrollPosition;
                        Cursor = Cursors.ClosedHand;
                    }
                }
            }
            finally
            {
                ViewSource.Macrofilter.ParentProgram.ChangeService.ProgramChanged -= ChangeService_MouseDownProgramChange;
                View.ResumeLayout();
            }
        }

        /// <summary>
        /// Temporary handler attached only during OnMouseDown; it resumes the view layout as soon
        /// as the program changes, so the view can rebuild for that change.
        /// </summary>
        private void ChangeService_MouseDownProgramChange(object sender, ProgramChangeEventArgs e)
        {
            View.ResumeLayout();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The context menu opens at the place where the button was pressed, converted back to
            // client coordinates, not where it was released. The release point is used when there
            // was no recorded press.
            Point contextMenuLocation = mouseDownPoint.HasValue ? ProgramToControl(mouseDownPoint.Value) : e.Location;
            viewController.MouseUp(TranslateMouseEventArgs(e));
            Capture = false;

            if (e.Button == MouseButtons.Left)
            {
                AutoScrolling = false;
            }
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip.Show(this, contextMenuLocation);
            }
            if (e.Button == MouseButtons.Middle)
            {
                Cursor = DefaultCursor;
            }
            // The back and forward buttons navigate only once every mouse button is up, and an
            // open context menu is closed first.
            if (e.Button == MouseButtons.XButton1 && Control.MouseButtons == MouseButtons.None)
            {
                if (contextMenuStrip.Visible)
                {
                    contextMenuStrip.Close();
                }
                if (RequestedNavigateBackward != null)
                {
                    RequestedNavigateBackward(this, EventArgs.Empty);
                }
            }
            if (e.Button == MouseButtons.XButton2 && Control.MouseButtons == MouseButtons.None)
            {
                if (contextMenuStrip.Visible)
                {
                    contextMenuStrip.Close();
                }
                if (RequestedNavigateForward != null)
                {
                    RequestedNavigateForward(this, EventArgs.Empty);
                }
            }
            // Removes only the released button's bit, so another button held at the same time
            // stays recorded.
            currentMouseButton &= ~e.Button;
        }

        /// <summary>
        /// During drag-and-drop the edge speed is recomputed on each feedback, except for Link
        /// drops, which never autoscroll.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            base.OnGiveFeedback(gfbevent);
            if (gfbevent.Effect != DragDropEffects.Link)
            {
                scrollSpeed = GetScrollSpeed(PointToClient(Cursor.Position));
            }
            else
            {
                scrollSpeed = Point.Empty;
            }
            viewController.GiveFeedback(gfbevent);
        }

        /// <summary>
        /// Compares squared distances, so no square root is needed. With a 4×4 DragSize the limit
        /// is 32×4 = 128, so a move of about 11.3 px or more counts as a drag. Without a recorded
        /// press it is never a drag.
        /// </summary>
        private bool IsDragDistance(Point point)
        {
            if (mouseDownPoint == null)
            {
                return false;
            }

            Size dragDistance = SystemInformation.DragSize;
            int distance = dragDistance.Width * dragDistance.Width + dragDistance.Height * dragDistance.Height;
            return ((mouseDownPoint.Value.X - point.X) * (mouseDownPoint.Value.X - point.X) + (mouseDownPoint.Value.Y - point.Y) * (mouseDownPoint.Value.Y - point.Y)) > distance * 4; // x2*2 because of high DPI factor
        }

        /// <summary>
        /// Scroll offsets are zero or negative, so subtracting them adds the scrolled amount. For
        /// example, client (10, 50) scrolled 200 px down is program (10, 250). ProgramToControl
        /// does the reverse.
        /// </summary>
        public Point ControlToProgram(Point location)
        {
            return new Point(location.X - AutoScrollPosition.X, location.Y - AutoScrollPosition.Y);
        }

        public Point ProgramToControl(Point location)
        {
            return new Point(location.X + AutoScrollPosition.X, location.Y + AutoScrollPosition.Y);
        }

        public Point ScreenToProgram(Point screenLocation)
        {
            return ControlToProgram(PointToClient(screenLocation));
        }

        /// <summary>
        /// A copy of the event with its location in program coordinates, which is what the view
        /// controller expects; button, click count and delta are kept.
        /// </summary>
        private MouseEventArgs TranslateMouseEventArgs(MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.Location.X - AutoScrollPosition.X, e.Location.Y - AutoScrollPosition.Y, e.Delta);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // While dragging with the left button, autoscroll follows the pointer's distance from
            // the edges and stops once it is back inside the margins.
            if (e.Button == MouseButtons.Left)
            {
                scrollSpeed = GetScrollSpeed(PointToClient(Cursor.Position));
                AutoScrolling = !scrollSpeed.IsEmpty;
            }
            if (!viewController.MouseMove(TranslateMouseEventArgs(e)))
            {
                if (e.Button == MouseButtons.Middle)
                {
                    // grabScrollPosition holds the negative AutoScrollPosition, but the setter
                    // takes positive offsets, so it is negated here;
                    // moving right by 10 px changes the target X by +10.
                    AutoScrollPosition = new Point(-grabScrollPosition.X + e.Location.X - mouseGrabPoint.X, -grabScrollPosition.Y + e.Location.Y - mouseGrabPoint.Y);
                    //manually drag since scroll timer was to complicated
                    Capture = true;
                }
            }
            // Recorded after the controller has seen the move, so a later replay after a zoom uses
            // the same client point.
            lastMovedLocation = e.Location;
        }
        #region Top speed zoom
        /// <summary>
        /// Ctrl+wheel zoom works in steps of 10, the same step for enlarging and narrowing.
        /// </summary>
        private void EnlargeObjects()
        {
            Settings.ProgramEditorZoom += 10;
        }

        private void NarrowObjects()
        {
            Settings.ProgramEditorZoom -= 10;
        }
        #endregion Top speed zoom
        /// <summary>
        /// Ignored while the view's tool strip is open, which scrolls its own items instead. With
        /// Ctrl held, the wheel zooms and base scrolling is skipped. The controller sees the wheel
        /// and a move in both cases, so hover updates after a zoom.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (viewMenuStrip.Visible)
            {
                return;
            }

            viewController.MouseWheel(TranslateMouseEventArgs(e));

            if (IsControlPressed())
            {
                if (e.Delta > 0)
                    EnlargeObjects();
                else
                    NarrowObjects();
            }
            viewController.MouseMove(TranslateMouseEventArgs(e));

            if (IsControlPressed())
            {
                return;
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        /// <summary>
        /// Scrolls from the hook during drag-and-drop. The step is the larger of a tenth of a page
        /// and one small step, in the direction opposite to the sign of delta. For example,
        /// LargeChange 500 and SmallChange 5 give 50 px, upward for a positive delta.
        /// </summary>
        private void Wheel(int delta)
        {
            delta = -Math.Sign(delta) * Math.Max(VerticalScroll.LargeChange / 10, VerticalScroll.SmallChange);
            AutoScrollPosition = new Point(AutoScrollPosition.X, -AutoScrollPosition.Y + delta);
            toolTip.RemoveAll();
        }

        /// <summary>
        /// Uses the shown instance when it belongs to the variant's macrofilter, otherwise looks
        /// one up through MacrofilterHelper. Variants of locked modules are not opened.
        /// </summary>
        private void NavigateToVariant(WelreVio.Program.MacrofilterVariant variant)
        {
            var instance = View.MacrofilterInstance;

            if (instance.MacrofilterClass != variant.ParentMacro)
            {
                instance = MacrofilterHelper.GetMacrofilterInstance(variant.ParentMacro);
            }

            if (instance.MacrofilterClass.ParentModule.IsLocked)
            {
                return;
            }
            else
            {
                ViewSource = new ProgramViewSource(variant, instance);
            }
        }

        /// <summary>
        /// Only macrofilter instances inside the shown macrofilter can be entered; anything else
        /// throws ArgumentException.
        /// </summary>
        private void NavigateInsideFilter(FilterInstance filter)
        {
            Macrofilter macrofilter = filter.FilterType as Macrofilter;

            if (macrofilter == null)
            {
                throw new ArgumentException("Cannot go inside the filter which is not a macrofilter.");
            }
            else if (filter.ParentMacro != ViewSource.Macrofilter)
            {
                throw new ArgumentException("Cannot go inside the filter that is not in current view.");
            }
            else
            {
                // A macrofilter with no variants gives the user the option to add one; whether
                // navigation then succeeds is left to TryNavigateInto.
                if (!macrofilter.Variants.Any() && CommonDialogs.AskForVariantDialog(this, macrofilter))
                {
                    CommonDialogs.AddMacrofilterVariant(FindForm(), filter.FilterType as Macrofilter);
                }
                // The source is cast to FilterContainer to navigate and the result is cast back;
                // when TryNavigateInto fails the view stays where it is.
                if (((FilterContainer)ViewSource).TryNavigateInto(filter, ViewSource.MacrofilterVariant, out FilterContainer filterContainer))
                {
                    ViewSource = (ProgramViewSource)filterContainer;
                }
            }
        }

        /// <summary>
        /// A double click whose position moved more than the drag distance from the press is
        /// treated as a drag and ignored. Otherwise the controller gets first chance, and the left
        /// button then edits the element under the pointer or, on empty space, goes up to the root
        /// instance.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (IsDragDistance(ControlToProgram(e.Location)))
            {
                return;
            }

            if (!viewController.MouseDoubleClick(TranslateMouseEventArgs(e)))
            {
                if (e.Button == MouseButtons.Left)
                {
                    var elementHost = View.GetElementAtLocation(TranslateMouseEventArgs(e).Location);
                    if (elementHost.Type == ProgramElementType.FilterInstance)
                    {
                        OnFilterEditRequested(elementHost.FilterInstance, View.MacrofilterInstance);
                    }
                    else
                    {
                        if (elementHost.Type == ProgramElementType.GlobalParameter)
                        {
                            GlobalParameterPort port = elementHost.GlobalParameter as GlobalParameterPort;
                            if (port != null)
                            {
                                ProgramModifier.EditGlobalParameter(port);
                            }
                        }
                        else if (elementHost.Type == ProgramElementType.FilterInstanceInput)
                        {
                            OnFilterInputEditRequested(elementHost.FilterInstanceInput, View.MacrofilterInstance);
                        }
                        else if (elementHost.IsEmpty)
                        {
                            var program = ViewSource.Macrofilter.ParentProgram;
                            MacrofilterInstance currentInstance = ViewSource.MacrofilterInstance;
                            // A missing or ghost instance starts from the program's starting
                            // instance; otherwise the root worker instance of the current one is
                            // used. When neither exists, nothing happens.
                            MacrofilterInstance activeInstance = currentInstance == null || currentInstance.IsGhostInstance
                                                           ? program.StartMacrofilter.StartingInstance
                                                           : MacrofilterHelper.GetRootWorkerInstance(currentInstance, program);
                            if (activeInstance == null) return;
                            // Uses the active variant, or the first variant when none is active; a
                            // locked module stops navigation.
                            var activeVariant = activeInstance.MacrofilterClass.FindActiveVariant() ?? activeInstance.MacrofilterClass.Variants[0];
                            if (activeVariant.ParentModule.IsLocked)
                            {
                                return;
                            }
                            ViewSource = new ProgramViewSource(activeVariant, activeInstance);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hooks the mouse only when the controller accepts the drag, so the wheel can scroll the
        /// canvas while dragging.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            if (viewController.DragEnter(drgevent))
            {
                HookMouseWheel();
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            // When the controller does not take the drag, file drops get Copy when a relative path
            // can be used and Link otherwise; any other data goes to CustomDragOver subscribers.
            if (!viewController.DragOver(drgevent))
            {
                if (FileDropAcceptor.WantToHandle(drgevent))
                {
                    drgevent.Effect = FileDropAcceptor.CanUseRelativePath(ProgramFilePathProvider) ? DragDropEffects.Copy : DragDropEffects.Link;
                }
                else
                {
                    CustomDragOver?.Invoke(this, drgevent);
                }
            }

            // Autoscroll starts near an edge but is not stopped here; OnMouseUp, a controller
            // interpreter change or the tick reaching the scroll limit stops it.
            scrollSpeed = GetScrollSpeed(PointToClient(new Point(drgevent.X, drgevent.Y)));
            if (!scrollSpeed.IsEmpty)
            {
                AutoScrolling = true;
            }
        }

        /// <summary>
        /// The hook is removed on every exit from the drag, whether or not it was installed.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            UnhookMouseWheel();

            viewController.DragLeave(e);
        }

        /// <summary>
        /// async void, so exceptions cannot reach the caller. Every failure is logged and shown in
        /// a message box here instead, and finally resets the drop position and repaints.
        /// </summary>
        protected override async void OnDragDrop(DragEventArgs drgevent)
        {
            try
            {
                base.OnDragDrop(drgevent);

                UnhookMouseWheel();

                if (!await viewController.DragDrop(drgevent))
                {
                    // The drop point is turned into program coordinates for commands and file
                    // drops.
                    dragDropPosition = PointToClient(new Point(drgevent.X, drgevent.Y));
                    dragDropPosition.X -= AutoScrollPosition.X;
                    dragDropPosition.Y -= AutoScrollPosition.Y;

                    // String data is treated as a command name for ExecuteCommand; text that
                    // matches no command is ignored.
                    if (drgevent.Data.GetDataPresent(typeof(string)))
                    {
                        string command = drgevent.Data.GetData(typeof(string)) as string;
                        ExecuteCommand(command, dragDropPosition);
                    }
                    else if (FileDropAcceptor.WantToHandle(drgevent))
                    {
                        FileDropAcceptor.Handle(drgevent, ProgramModifier, View, dragDropPosition, ProgramFilePathProvider);
                    }
                    else
                    {
                        CustomDragDrop?.Invoke(this, drgevent);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.WriteMessage(TallaRo.LogLevel.Error, Translator.Tr("Unable to finish action.") + " " + ex.Message, null);
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not finish this action due to error"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dragDropPosition = Point.Empty;
                Invalidate();
            }
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            base.OnQueryContinueDrag(qcdevent);
            viewController.QueryContinueDrag(qcdevent);
        }


        /// <summary>
        /// Key-ups that reach OnKeyUp also go to the controller; ProcessCmdKey may already have
        /// sent the same key-up.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            viewController.KeyUp(e);

            base.OnKeyUp(e);
        }

        /// <summary>
        /// While an inline edit session is open, keys go to normal processing so the editor control
        /// receives them. Otherwise key-down and key-up messages go to the controller first, and
        /// unhandled keys are then checked against the canvas shortcuts.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (CurrentSession != null)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            KeyEventArgs ke = new KeyEventArgs(keyData);
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                viewController.KeyDown(ke);
            }
            else if (msg.Msg == WM_KEYUP || msg.Msg == WM_SYSKEYUP)
            {
                viewController.KeyUp(ke);
            }
            if (!ke.Handled)
            {
                switch (keyData)
                {
                    case Keys.C:
                        CenterView();
                        ke.Handled = true;
                        break;
                    case Keys.Enter:
                        ke.Handled = true;
                        // Enter acts only with exactly one selected element: a macrofilter
                        // instance is opened, and the controller's current connection line gets
                        // its labels renamed.
                        if (selectionService.Size == 1)
                        {
                            if (selectionService.GetSelectionType() == SelectionType.InstanceBlocks)//Editing a filter
                            {
                                FilterInstance instance = selectionService.GetSelectedFilterInstances().First();
                                if (instance.FilterType.FilterKind == FilterKind.MacroFilter)
                                {
                                    NavigateInsideFilter(instance);
                                }
                            }
                            else if (viewController.CurrentElement.Type == ProgramElementType.ConnectionLine)
                            {
                                ProgramModifier.RenameConnectionLabels(viewController.CurrentElement.LabelablePort);
                            }
                        }
                        break;
                    case Keys.Apps:
                        ke.Handled = true;
                        // The menu key opens the context menu at the selection's bottom-right
                        // corner in client coordinates, or at the control's origin when nothing is
                        // selected.
                        if (selectionService.Size > 0)
                        {
                            Rectangle rect = View.GetBoundingBox(selectionService.SelectedElements);
                            this.contextMenuStrip.Show(this, new Point(rect.Right + AutoScrollPosition.X, rect.Bottom + AutoScrollPosition.Y));
                        }
                        else
                        {
                            this.contextMenuStrip.Show(this, Point.Empty);
                        }
                        break;
                    case Keys.F9 | Keys.Control:
                        ke.Handled = true;
                        if (programRunner != null)
                        {
                            programRunner.RunUntilHere(selectionService);
                        }
                        break;
                    case Keys.Back | Keys.Shift:
                        // Shift+Backspace is reported as handled only when an editable hot element
                        // is active, so it does not reach other handlers while an inline field is
                        // being edited.
                        ke.Handled |= View.GetHotElements(visible: false)
                                                     .OfType<IEditableHotElement>()
                                                     .Where(hch => hch.Active)
                                                     .Any();
                        break;
                    case Keys.M | Keys.Shift | Keys.Control: // show as simple Macrofilter
                        ke.Handled = true;
                        // These shortcuts change the global settings singleton, not this canvas's
                        // own Settings object.
                        AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType = EditorViewType.Minimal;
                        break;

                    case Keys.O | Keys.Shift | Keys.Control: // show step on program level
                        ke.Handled = true;
                        AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType = EditorViewType.Compact;
                        break;

                    case Keys.F | Keys.Shift | Keys.Control: // show as Full Editor
                        ke.Handled = true;
                        AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType = EditorViewType.Full;
                        break;
                }
            }

            // Handled keys are consumed; everything else continues through base processing, such
            // as menu mnemonics.
            return ke.Handled || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Maps the first selected element to the repository item it documents. The request is
        /// marked handled only when one is found, but HelpActionRequested is raised even with null.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            IRepoItem repoItem = null;

            if (selectionService.Size > 0)
            {
                var selectedElement = selectionService.SelectedElements.First();
                switch (selectedElement.Type)
                {
                    case ProgramElementType.FilterInstance:
                        repoItem = selectedElement.FilterInstance.FilterType;
                        break;
                    case ProgramElementType.MacrofilterInputs:
                    case ProgramElementType.MacrofilterOutputs:
                        repoItem = selectedElement.ParentMacrofilter;
                        break;
                    case ProgramElementType.MacrofilterVariantInput:
                    case ProgramElementType.MacrofilterVariantOutput:
                    case ProgramElementType.RegisterVariantStartPort:
                    case ProgramElementType.RegisterVariantEndPort:
                        repoItem = selectedElement.Port.ParentMacro;
                        break;
                    case ProgramElementType.FilterInstanceInput:
                    case ProgramElementType.FilterInstanceOutput:
                        repoItem = selectedElement.FilterInstancePort.ParentFilter.FilterType;
                        break;
                    default:
                        // other kinds are not supported
                        break;
                }
            }

            hevent.Handled = (repoItem != null);
            OnHelpActionRequested(repoItem);
        }

        #region Mouse Hooking for MouseWheel
        //somehow children controls (like the bond between expression fields and their PortViews) are preventing
        //MouseWheel event from being invoked, so mouse is hooked during drag&drop

        private bool IsMouseHooked { get { return mouseHookId != IntPtr.Zero; } }
        /// <summary>
        /// WH_MOUSE is a thread hook on the UI thread. Installing it twice is prevented by the
        /// IsMouseHooked check, and the delegate is stored before being handed to native code.
        /// </summary>
        private void HookMouseWheel()
        {
            if (!IsMouseHooked)
            {
                mouseHookHandler = MouseHookCallback;
                mouseHookId = Win32Wrappers.SetWindowsHookEx(WH_MOUSE, mouseHookHandler, IntPtr.Zero, Win32Wrappers.GetCurrentThreadId());
            }
        }
        /// <summary>
        /// Clearing both the id and the delegate only after UnhookWindowsHookEx means the delegate
        /// stays alive for as long as the hook can call it.
        /// </summary>
        private void UnhookMouseWheel()
        {
            if (IsMouseHooked)
            {
                Win32Wrappers.UnhookWindowsHookEx(mouseHookId);
                mouseHookId = IntPtr.Zero;
                mouseHookHandler = null;
            }
        }


        /// <summary>
        /// Recorded on each accepted press and not read by the code shown here.
        /// </summary>
        private DateTime mouseDownTime;
        /// <summary>
        /// Client point where middle-button panning started, paired with grabScrollPosition to
        /// compute pan offsets.
        /// </summary>
        private Point mouseGrabPoint;
        private Point grabScrollPosition;
        /// <summary>
        /// The cached tooltip size from GetToolTipSize; HideToolTip sets it to empty to force
        /// measuring again.
        /// </summary>
        private Size toolTipSize;
        private Point dragDropPosition = Point.Empty;
        private string diagnosticInfo = string.Empty;
        private string continueWithReconnectingInputInfo = string.Empty;
        private string reconnectingInputInfo = string.Empty;

        /// <summary>
        /// For WM_MOUSEWHEEL, lParam points to a MOUSEHOOKSTRUCTEX. The wheel delta is in the high
        /// word of mouseData, so the sign of the whole value read as int gives the direction.
        /// </summary>
        unsafe private int MouseHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            //hooking mouse to catch WheelMouse events (this hook is global -> but token thread's identifier is used)
            if (nCode >= 0 && wParam.ToInt32() == WM_MOUSEWHEEL)
            {
                Win32Wrappers.MOUSEHOOKSTRUCTEX* struct2 = (Win32Wrappers.MOUSEHOOKSTRUCTEX*)(lParam.ToPointer());
                Wheel((int)struct2->mouseData);
            }

            // The message is always passed on to the next hook, so the wheel also reaches its
            // normal target.
            return Win32Wrappers.CallNextHookEx(mouseHookId, nCode, wParam, lParam);
        }
        #endregion

        /// <summary>
        /// The visible part of the program in program coordinates: the negated scroll offset with
        /// the client size.
        /// </summary>
        public Rectangle Frame
        {
            get
            {
                return new Rectangle(-AutoScrollPosition.X, -AutoScrollPosition.Y, ClientRectangle.Width, ClientRectangle.Height);
            }
        }

        #region IProgramEditorPanel Members

        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// Fills the view's strip and shows it at a program location converted to client
        /// coordinates; an empty or null item list shows nothing and returns null. With center, the
        /// strip is shifted left by half its width.
        /// </summary>
        public ContextMenuStrip ShowToolStrip(IEnumerable<ToolStripItem> items, Point programLocation, bool center)
        {
            viewMenuStrip.Items.Clear();
            if (items == null || items.Count() == 0)
            {
                return null;
            }
            viewMenuStrip.Items.AddRange(items.ToArray());
            this.Cursor = DefaultCursor;
            Point locationOnScreen = ProgramToControl(programLocation);
            if (center)
            {
                locationOnScreen.X -= viewMenuStrip.Width / 2;
            }
            viewMenuStrip.Show(this, locationOnScreen);
            return viewMenuStrip;
        }

        /// <summary>
        /// Scrolls the strip by reflection through its non-public ScrollInternal(bool), once for
        /// each configured wheel line. Scrolling down stops once the last item is already above the
        /// bottom, and when the method is not found nothing happens.
        /// </summary>
        private void ViewMenuStrip_MouseWheel(object sender, MouseEventArgs e)
        {
            if ((e.Delta < 0) && (viewMenuStrip.Items[(viewMenuStrip.Items.Count) - 1].Bounds.Bottom < viewMenuStrip.ClientRectangle.Bottom))
            {
                return;
            }
            var method = this.viewMenuStrip.GetType().GetMethod("ScrollInternal", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(bool) }, null);
            for (int i = 0; i < SystemInformation.MouseWheelScrollLines; i++)
            {
                method?.Invoke(this.viewMenuStrip, new object[] { (e.Delta > 0) });
            }
        }

        /// <summary>
        /// Returns the first registered service for the value type T and editor control type C, or
        /// null when none matches.
        /// </summary>
        public IInlineValueService<T, C> GetInlineEditorService<T, C>() where C : Control
        {
            return editorServices.OfType<IInlineValueService<T, C>>().FirstOrDefault();
        }

        /// <summary>
        /// Closes the current inline session and returns false when the session refuses to close.
        /// CurrentSession is cleared before Close, so a call back into this method during Close
        /// sees no session.
        /// </summary>
        public bool EndEditSession(InlineEditorCloseReason reason, EventArgs requestArgs)
        {
            if (CurrentSession != null)
            {
                IEditorSession activeSession = CurrentSession;
                CurrentSession = null;
                // Drawing is resumed fully during Close so the session can lay out and repaint,
                // and the same depth is restored in finally. For example, depth 2 gives two
                // resumes, one Invalidate, then two suspends and a new snapshot.
                int originalCounter = drawSuspensionCounter;
                for (int i = 0; i < originalCounter; i++) ResumeDrawing();
                try
                {
                    if (!activeSession.Close(reason, requestArgs))
                    {
                        return false;
                    }
                    if (!IsDrawingSuspended)
                    {
                        View.ResetLayout();
                    }
                }
                finally
                {
                    for (int i = 0; i < originalCounter; i++) SuspendDrawing();
                }
            }
            return true;
        }

        /// <summary>
        /// The scroll offset captured before the session started is restored afterwards, so the
        /// view stays where it was if opening the editor moved it. The session clears
        /// CurrentSession itself when it closes.
        /// </summary>
        public IValueSession<T> BeginEditSession<T, Editor>(Func<Rectangle> bounds, Func<Font> font, Action<Editor> controlInit) where Editor : Control
        {
            var programOffset = AutoScrollPosition;
            EndEditSession(InlineEditorCloseReason.Abandoned, EventArgs.Empty);
            IValueSession<T> session = GetInlineEditorService<T, Editor>()?.BeginSession(bounds, font, controlInit);
            // The accessibility tree is rebuilt on open and closed again only when it exists,
            // matching what InvalidateAccessibleObject reports.
            if (InvalidateAccessibleObject())
            {
                session.Closed += UpdateSessionAccessibleObject<T>;
            }
            session.Closed += ResetCurrentSession<T>;
            CurrentSession = session;
            if (!programOffset.IsEmpty)
            {
                AutoScrollPosition = new Point(-programOffset.X, -programOffset.Y);
            }
            return session;
        }

        /// <summary>
        /// Closed handler that rebuilds the accessibility tree so the editor control's entry
        /// disappears.
        /// </summary>
        private void UpdateSessionAccessibleObject<T>(InlineEditorCloseReason reason, T value)
        {
            InvalidateAccessibleObject();
        }

        /// <summary>
        /// Closed handler that forgets the session once it has closed by itself, so EndEditSession
        /// does not try to close it twice.
        /// </summary>
        private void ResetCurrentSession<T>(InlineEditorCloseReason reason, T value)
        {
            CurrentSession = null;
        }

        public void AddEditorService(IProgramEditorService service)
        {
            editorServices.Add(service);
        }

        /// <summary>
        /// Cleanup runs only once and only for disposing=true: settings and global subscriptions
        /// are removed, the view is released, components are disposed and the service handlers are
        /// detached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeSettingsEvents(Settings);
                    UnsubscribeFromAVSSettingsEvents();
                    // SetView(null) unhooks and disposes the current view, then asks the factory
                    // for a view with no type.
                    SetView(null);
                    Translator.UnregisterTranslation(this);
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    selectionService.Changed -= SelectionService_Changed;
                    highlightService.Changed -= HighlightService_Changed;
                    if (viewController is IDisposable)
                    {
                        (viewController as IDisposable).Dispose();
                        viewController = null;
                    }
                }

                base.Dispose(disposing);
                disposed = true;
            }
        }
        #endregion

        #region Designer-generated code

        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private WelreVio.Controls.ContextMenuStrip contextMenuStrip;

        private WelreVio.Controls.ContextMenuStrip viewMenuStrip;
        private ToolTip toolTip;
        private Timer toolTipTimer;
        /// <summary>
        /// The scroll offset at the last paint; OnPaint compares against it to detect scrolling
        /// done by any means.
        /// </summary>
        private Point lastScrollPosition;
        /// <summary>
        /// Set when the pointer enters; read by the zoom handler and the autoscroll tick to decide
        /// whether to replay mouse moves.
        /// </summary>
        private bool isMouseOverControl;
        private Size programSize;
        /// <summary>
        /// Drives autoscrolling; its Enabled state is what the AutoScrolling property reports.
        /// </summary>
        private Timer scrollTimer;
        private IContainer components;

        /// <summary>
        /// Builds the menus, tooltip and timers. The tooltip is owner drawn, so its Popup and Draw
        /// handlers set size and content. The tooltip delay is read from Settings, which must
        /// already exist, and the canvas is double buffered, accepts drops and scrolls
        /// automatically.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip = new WelreVio.Controls.ContextMenuStrip(this.components);
            this.viewMenuStrip = new WelreVio.Controls.ContextMenuStrip(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip();
            this.toolTipTimer = new System.Windows.Forms.Timer();
            this.scrollTimer = new System.Windows.Forms.Timer();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // scrollTimer
            // 
            this.scrollTimer.Tick += new System.EventHandler(this.scrollTimer_Tick);
            this.scrollTimer.Interval = 10;
            // 
            // toolTip
            // 
            this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip_Popup);
            this.toolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.toolTip_Draw);
            this.toolTip.OwnerDraw = true;
            this.toolTip.ShowAlways = true;
            this.toolTipPadding = new System.Windows.Forms.Padding(10);
            this.toolTip.BackColor = System.Drawing.Color.White;

            // 
            // toolTipTimer
            // 
            this.toolTipTimer.Interval = ToolTipDelay;
            this.toolTipTimer.Tick += new System.EventHandler(this.toolTipTimer_Tick);
            // 
            // testToolStripMenuItem
            //
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.testToolStripMenuItem.Text = "test";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(153, 48);
            this.contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStrip_Closed);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // viewMenuStrip
            // 
            this.viewMenuStrip.Name = "viewToolStrip";
            this.viewMenuStrip.MouseWheel += ViewMenuStrip_MouseWheel;
            // 
            // ProgramEditorPanel
            //
            this.Name = "ProgramEditorPanel";
            this.DoubleBuffered = true;
            this.AllowDrop = true;
            BackColor = EditorColors.Workspace;
            AutoScroll = true;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// The IProgramCanvas members forward to the control's own Padding and Invalidate
        /// overloads.
        /// </summary>
        Padding IProgramCanvas.Padding
        {
            get { return this.Padding; }
            set { Padding = value; }
        }

        void IProgramCanvas.Invalidate(Rectangle rect)
        {
            Invalidate(rect);
        }

        void IProgramCanvas.Invalidate()
        {
            Invalidate();
        }
    }
}
