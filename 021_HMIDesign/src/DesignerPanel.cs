/*
 * Hosts a Windows Forms design surface inside this panel and connects it to the program model, the
 * undo engine, a toolbox catalog and a toolbar. The constructor creates a single DesignSurface,
 * registers its own services (UI, menu commands, naming, serialization, undo, controls, data
 * layer) and starts the first load with HMILoader. Later loads go through the same surface and
 * loader: Clear and LoadFromXml set the loader's document and call Reload, and the Loaded and
 * Unloading handlers swap the root designer's view into and out of this panel. Component add,
 * change and remove events set the modified flag and rebuild a components combo box. That combo
 * and the designer selection are kept in step in both directions, with a guard flag that stops the
 * two handlers from feeding each other, and rebuilds are put off until the outermost designer
 * transaction closes. SaveToXml writes the root's window properties and the child controls into an
 * "HMI" XML element.
 */
using TallaRo;
using TallaRo.Controls;
using WelreVio.Program;
using HMI.Design.Data;
using HMI.Design.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Xml;
using ZENLEVIO.Common;

namespace HMI.Design
{
    /// <summary>
    /// Panel that shows the design view and also acts as the surface's IUIService, so designer
    /// dialogs, errors and messages are shown with this panel's top-level form as owner.
    /// </summary>
    public class DesignerPanel : Control, IUIService
    {
        /// <summary>
        /// Created once in the constructor and never replaced; Clear and LoadFromXml reload it
        /// instead, so the service references below stay valid for the panel's lifetime.
        /// </summary>
        DesignSurface designSurface;
        IServiceContainer serviceContainer;
        MenuCommandService menuService;
        ISelectionService selectionService;
        IDesignerHost designerHost;

        /// <summary>
        /// Loader passed to BeginLoad. LoadFromXml gives it a document for the length of one Reload
        /// and then sets it back to null, which is the state Clear reloads with.
        /// </summary>
        HMILoader loader;
        /// <summary>
        /// Suspended and resumed in pairs around Clear, LoadFromXml and the tab-order pass, and in
        /// each of these Resume runs in a finally block.
        /// </summary>
        HMIUndoToDramevanProxy undoEngine;
        /// <summary>
        /// Root component of the current design. It is set in designSurface_Loaded and nulled in
        /// designSurface_Unloading, so it is null while no design is loaded.
        /// </summary>
        Control rootControl;
        DataLayerUI dataLayer;
        /// <summary>
        /// Returned by IUIService.Styles; filled once in the constructor.
        /// </summary>
        Hashtable uiStyles;

        GarmetraPropertyEditor propertyEditor;
        HMIControlsService controlsService;

        /// <summary>
        /// A combo with all controls-components in the design surface.
        /// </summary>
        private ToolStripComboBox componentsComboBox;
        /// <summary>
        /// Flag indicating whether the componentsComboBox is refreshed after the designerhost transaction is closed.
        /// </summary>
        private bool pendingComboRefresh = false;
        /// <summary>
        /// Flag indicating whether the componentsComboBox is being updated from code and selection changed event should be ignored.
        /// </summary>
        private bool updatingComponentsCombo = false;

        /// <summary>
        /// Backing field of IsDesignModified. Writing the field directly raises no
        /// DesignModifiedChanged, and Clear and LoadFromXml rely on that around their reloads.
        /// </summary>
        bool isDesignModified;
        public event EventHandler DesignModifiedChanged;

        /// <summary>
        /// Raised through OnDesignerHighlighted when HighlightElements ends up with at least one
        /// component to select.
        /// </summary>
        public event EventHandler DesignerHiglighted;
        /// <summary>
        /// Raised when the EditEvents menu command registered in the constructor is invoked.
        /// </summary>
        public event EventHandler EventsEditRequested;

        /// <summary>
        /// Every service is registered before BeginLoad at the end, so all of them are already in
        /// the container while the loader runs.
        /// </summary>
        public DesignerPanel()
        {
            //setup visual styles
            uiStyles = new Hashtable();
            // Style entries that designers can read through IUIService.Styles; the values come
            // from the current system font and colors.
            uiStyles.Add("DialogFont", System.Drawing.SystemFonts.DialogFont);
            uiStyles.Add("HighlightColor", System.Drawing.SystemColors.Highlight);
            uiStyles.Add("VsColorDesignerTray", System.Drawing.SystemColors.AppWorkspace);

            BackColor = SystemColors.Window;

            designSurface = new DesignSurface();
            // The container, host and selection services are built into DesignSurface; the rest of
            // the class uses these three references directly.
            serviceContainer = (IServiceContainer)designSurface.GetService(typeof(IServiceContainer));
            designerHost = (IDesignerHost)designSurface.GetService(typeof(IDesignerHost));
            selectionService = (ISelectionService)designSurface.GetService(typeof(ISelectionService));

            // The panel is registered under its own type as well, so code holding only the surface
            // can get back to this panel.
            serviceContainer.AddService(typeof(IUIService), this);
            serviceContainer.AddService(typeof(DesignerPanel), this);

            // The menu service is bound to the surface and this panel; the added EditEvents
            // command calls EditEventsCommmand_Invoke, which raises EventsEditRequested.
            menuService = new MenuService(designSurface, this);
            menuService.AddCommand(new MenuCommand(EditEventsCommmand_Invoke, CustomHMIMenuCommands.EditEvents));
            serviceContainer.AddService(typeof(IMenuCommandService), menuService);
            serviceContainer.AddService(typeof(INameCreationService), new ControlNaming());

            serviceContainer.AddService(typeof(ComponentSerializationService), new CodeDomComponentSerializationService(designSurface));
            serviceContainer.AddService(typeof(IDesignerSerializationService), new DesignerSerializationService(designSurface));

            // Registered as the UndoEngine service; the same instance is suspended and resumed
            // directly by Clear, LoadFromXml and setChildControlsTabOrder.
            undoEngine = new HMIUndoToDramevanProxy(designSurface);
            serviceContainer.AddService(typeof(UndoEngine), undoEngine);

            controlsService = new HMIControlsService(designSurface);
            serviceContainer.AddService(typeof(HMIControlsService), controlsService);

            dataLayer = new DataLayerUI(designSurface);
            serviceContainer.AddService(typeof(DataLayerUI), dataLayer);

            propertyEditor = new GarmetraPropertyEditor(designSurface);

            // Add, change and remove notifications all set IsDesignModified and may rebuild the
            // components combo; port visibility and event handler changes from the controls
            // service only set the flag.
            IComponentChangeService changeService = (IComponentChangeService)designSurface.GetService(typeof(IComponentChangeService));
            changeService.ComponentAdded += new ComponentEventHandler(changeService_ComponentAdded);
            changeService.ComponentChanged += new ComponentChangedEventHandler(changeService_ComponentChanged);
            changeService.ComponentRemoved += new ComponentEventHandler(changeService_ComponentRemoved);
            controlsService.PortsVisibilityChanged += designChanged;
            controlsService.EventHandlersChanged += designChanged;

            // Loaded and Unloading move the root view into and out of this panel;
            // TransactionClosed runs a combo rebuild that was put off during a transaction.
            designSurface.Loaded += new LoadedEventHandler(designSurface_Loaded);
            designSurface.Unloading += designSurface_Unloading;
            designerHost.TransactionClosed += designerHost_TransactionClosed;

            loader = new HMILoader();
            // Starts the first load with no document given to the loader.
            designSurface.BeginLoad(loader);

            // rootControl is non-null here only if designSurface_Loaded already ran during
            // BeginLoad; in that case the root starts out selected.
            if (rootControl != null)
                selectionService.SetSelectedComponents(new Component[] { rootControl }, SelectionTypes.Replace);

        }

        /// <summary>
        /// Translate texts in the HMIDesigner.
        /// </summary>
        public void Retranslate()
        {
            // Only the property editor is retranslated; the toolbar texts are translated once,
            // when GetToolStripItems creates them.
            propertyEditor.Retranslate();
        }

        void changeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
            // Components that are not controls are also added to the root component's container,
            // if the root is an IContainer; controls are left to their parent's Controls
            // collection.
            IsDesignModified = true;
            if (!(e.Component is Control))
            {
                IContainer rootContainer = designerHost.RootComponent as IContainer;
                if (rootContainer != null)
                    rootContainer.Add(e.Component);
            }

            RebuildComponentsComboItems();
        }

        void changeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            IsDesignModified = true;
            // A null Member means the whole component changed. Only that case and changes to Name
            // or Controls rebuild the combo; any other property edit only marks the design
            // modified.
            if (e.Member == null || e.Member.Name == "Name" || e.Member.Name == "Controls")
            {
                RebuildComponentsComboItems();
            }
        }

        void changeService_ComponentRemoved(object sender, ComponentEventArgs e)
        {
            // Mirrors changeService_ComponentAdded: a component that is not a control is also
            // removed from the root container, and then the combo is rebuilt or marked pending.
            IsDesignModified = true;
            if (!(e.Component is Control))
            {
                IContainer rootContainer = designerHost.RootComponent as IContainer;
                if (rootContainer != null)
                    rootContainer.Remove(e.Component);
            }

            RebuildComponentsComboItems();
        }

        private void selectionService_SelectionChanged(object sender, EventArgs e)
        {
            // Does nothing until GetToolStripItems has built the toolbar. It first refreshes each
            // command button's state for the new selection, then moves the combo to the primary
            // selection.
            if (toolStripItems != null)
            {
                foreach (ToolStripItem item in toolStripItems)
                {
                    GlobalCommandToolStripButton gsb = item as GlobalCommandToolStripButton;
                    if (gsb != null && !gsb.IsDisposed)
                        gsb.UpdateCommandState();
                }
                if (componentsComboBox != null && !componentsComboBox.IsDisposed && componentsComboBox.ComboBox != null)
                {
                    // Setting the flag makes componentsComboBox_SelectedIndexChanged ignore the
                    // index change below, so it does not set the selection back again.
                    updatingComponentsCombo = true;
                    if (selectionService.PrimarySelection == null)
                    {
                        componentsComboBox.SelectedIndex = -1;
                    }
                    else
                    {
                        // If the primary selection has no entry in the combo (for example while a
                        // rebuild is pending), the loop finds nothing and the old index stays.
                        for (int i = 0; i < componentsComboBox.Items.Count; ++i)
                        {
                            // The cast holds because RebuildComponentsComboItems adds only
                            // ComponentComboItem entries.
                            if (((ComponentComboItem)componentsComboBox.Items[i]).Component == selectionService.PrimarySelection)
                            {
                                componentsComboBox.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    updatingComponentsCombo = false;
                }
            }
        }

        void designSurface_Unloading(object sender, EventArgs e)
        {
            // Removes the root view; with rootControl null, HMICanvasSize falls back to the
            // default size and IsEmpty reports true until the next load.
            this.Controls.Clear();
            rootControl = null;
        }

        void designSurface_Loaded(object sender, LoadedEventArgs e)
        {
            this.Controls.Clear();
            // The root component must be a Control; the root designer's default view is docked to
            // fill this panel.
            rootControl = (Control)designerHost.RootComponent;
            if (rootControl != null)
            {
                Control l = (Control)((IRootDesigner)designerHost.GetDesigner(designerHost.RootComponent)).GetView(ViewTechnology.Default);
                l.Dock = DockStyle.Fill;
                this.Controls.Add(l);
            }
            // A failed load is only logged. The root view, if there is one, has already been added
            // above, and the handler goes on to hook selection and rebuild the combo.
            if (!e.HasSucceeded)
            {
                if (e.Errors != null)
                {
                    foreach (object ex in e.Errors)
                    {
                        Log.Error("HMI Loading error: {0}", ex);
                    }
                }
                Log.Error("Failed to load HMI design.");
            }

            //must be registered here because designsurface.flush() after loading is resetting selection
            selectionService.SelectionChanged -= selectionService_SelectionChanged;
            // Removing before adding keeps exactly one subscription however many times the surface
            // is reloaded.
            selectionService.SelectionChanged += selectionService_SelectionChanged;

            // Forced so the combo reflects the new root right away instead of waiting for the host
            // to leave a transaction or the loading state.
            RebuildComponentsComboItems(true);
        }

        private void designerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            // Nested transactions close without a rebuild. For example, if a RemoveAll transaction
            // removes five components, each removal only sets pendingComboRefresh and one rebuild
            // runs when the outer transaction commits.
            if (e.LastTransaction && pendingComboRefresh)
                RebuildComponentsComboItems(true);
        }

        private void EditEventsCommmand_Invoke(object sender, EventArgs e)
        {
            if (EventsEditRequested != null)
                EventsEditRequested(this, EventArgs.Empty);
        }

        public Control CreateControlsCatalog()
        {
            // The catalog becomes the surface's IToolboxService and is filled from
            // ControlsManager. Its search bar follows the HMI setting now and on every later
            // ControlSearchBarChanged event.
            ControlsCatalogContainer catalogContainer = new ControlsCatalogContainer();
            serviceContainer.AddService(typeof(IToolboxService), catalogContainer.ControlsCatalog);
            ControlsManager.PopulateToolbox(catalogContainer.ControlsCatalog);

            catalogContainer.SearchBarVisible = WelreVio.DRAMEVANSettings.Instance.Options.HMISettings.ControlSearchBar;
            WelreVio.DRAMEVANSettings.Instance.Options.HMISettings.ControlSearchBarChanged += delegate(object s, EventArgs e)
            {
                catalogContainer.SearchBarVisible = WelreVio.DRAMEVANSettings.Instance.Options.HMISettings.ControlSearchBar;
            };
            return catalogContainer;
        }

        public event PortsEventHandler SelectedPortsChanged
        {
            // These events are forwarded to the data layer, so handlers are attached to and
            // detached from dataLayer itself.
            add { dataLayer.SelectedPortsChanged += value; }
            remove { dataLayer.SelectedPortsChanged -= value; }
        }
        public event ConnectionEventHandler NavigateToConnectionRequested
        {
            add { dataLayer.NavigateToConnectionRequested += value; }
            remove { dataLayer.NavigateToConnectionRequested -= value; }
        }

        /// <summary>
        /// Occurs when the designer host has been highlighted (usually by IDesignerHost interface or by catalog selection).
        /// </summary>
        protected void OnDesignerHighlighted()
        {
            // Raises DesignerHiglighted if anything is subscribed; it is called only from
            // HighlightElements.
            if (DesignerHiglighted != null)
            {
                DesignerHiglighted(this, EventArgs.Empty);
            }
        }

        public void HighlightElements(IEnumerable elements)
        {
            // Sorts mixed input into distinct control ports and distinct components, then replaces
            // the selection with the components and selects the ports only if the result is a
            // single component.
            List<IComponent> components = new List<IComponent>();
            List<IControlPort> controlPorts = new List<IControlPort>();
            foreach (object obj in elements)
            {
                // Control ports are kept directly, each only once.
                if (obj is IControlPort)
                {
                    IControlPort controlPort = (IControlPort)obj;
                    if (!controlPorts.Contains(controlPort))
                    {
                        controlPorts.Add(controlPort);
                    }
                }
                else if (obj is WelreVio.Program.Port)
                {
                    // A port that is not a control port counts only if it is a
                    // ControlGlobalParameter, and then through its ParentOutput; any other port is
                    // skipped.
                    IControlPort parentOutput = obj as IControlPort;
                    if (parentOutput == null && obj is ControlGlobalParameter)
                        parentOutput = ((ControlGlobalParameter)obj).ParentOutput;

                    if (parentOutput != null && !controlPorts.Contains(parentOutput))
                        controlPorts.Add(parentOutput);
                }
                else if (obj is IComponent)
                {
                    IComponent comp = (IComponent)obj;
                    if (!components.Contains(comp))
                    {
                        // A component is taken only if it is in the designer's container, matched
                        // by reference; components from outside the design are dropped without
                        // notice.
                        foreach (IComponent comp2 in designerHost.Container.Components)
                        {
                            if (comp2 == comp)
                            {
                                components.Add(comp);
                                break;
                            }
                        }
                    }
                }
            }

            foreach (IControlPort controlPort in controlPorts)
            {
                // Each port also selects its parent control's component, but only when the
                // controls service still lists that control, so a port of a removed control adds
                // nothing.
                if (!components.Contains(controlPort.ParentControl.Component) && controlsService.Controls.Contains(controlPort.ParentControl))
                    components.Add(controlPort.ParentControl.Component);
            }

            // The old port selection is cleared first. An empty component list still replaces the
            // selection, which then clears it.
            dataLayer.ClearPortSelection();
            if (components.Count > 0)
                OnDesignerHighlighted();
            selectionService.SetSelectedComponents(components, SelectionTypes.Replace);
            // Example: ports on two different controls give two selected components, so
            // SelectionCount is 2 and no port is selected; ports on one control select that
            // control and its ports.
            if (selectionService.SelectionCount == 1 && controlPorts.Count > 0)
                dataLayer.SelectPorts(controlPorts);
        }

        public void ClearPortSelection()
        {
            dataLayer.ClearPortSelection();
        }

        public void HideToolTip()
        {
            dataLayer.HideToolTip();
        }

        public GarmetraPropertyEditor PropertyEditor
        {
            get {
                return propertyEditor;
            }
        }

        public HMIControlsService ControlsService
        {
            get {
                return controlsService;
            }
        }

        public System.Drawing.Size HMICanvasSize
        {
            get {
                // With no root the default client size is returned. Otherwise 40 is added to each
                // side, so an 800x600 root gives 840x640.
                if (rootControl == null)
                    return HMIGlobalOptions.DefaultClientSize;
                else
                    return new System.Drawing.Size(rootControl.Size.Width + 40, rootControl.Size.Height + 40);
            }
        }

        public bool IsEmpty
        {
            get {
                // Empty means no root, or nothing but the root in the container and no root
                // property that would be serialized.
                if (rootControl == null)
                    return true;
                if (designerHost.Container.Components.Count > 1)
                    return false;
                PropertyDescriptorCollection controlProperties = TypeDescriptor.GetProperties(rootControl);
                foreach (PropertyDescriptor pd in controlProperties)
                {
                    // Name, Size, the collection and binding properties and any object-typed
                    // property are skipped, so a resized or renamed root still counts as empty.
                    if (pd.Name == "Name" || pd.Name == "Size" || pd.Name == "Controls" || pd.Name == "Binding" || pd.Name == "DataBindings" || pd.Name == "DesignerAttributes" || pd.PropertyType == typeof(object))
                        continue;
                    if (pd.SerializationVisibility != DesignerSerializationVisibility.Visible)
                        continue;
                    // ShouldSerializeValue reports a value that differs from its default, so any
                    // one changed property such as a back color makes the design non-empty.
                    if (pd.ShouldSerializeValue(rootControl))
                        return false;
                }
                return true;
            }
        }

        #region public members

        public void SetProgramModel(WelreVio.Program.ProgramModel program)
        {
            // Both the controls service and the undo engine are given the same program, the same
            // pairing that LoadFromXml sets up.
            controlsService.ProgramModel = program;
            undoEngine.SetParentProgram(program);
        }

        public void Clear()
        {
            // Unlike LoadFromXml, Clear does not open a transaction on the program's change
            // service.
            undoEngine.Suspend();
            try
            {
                controlsService.Clear();
                // Setting the field to true first means ComponentAdded and ComponentRemoved during
                // the reload find it already true and raise no event; resetting it to false at the
                // end raises none either, so a clear never fires DesignModifiedChanged.
                isDesignModified = true;
                IDesignerLoaderHost2 host = (IDesignerLoaderHost2)designSurface.GetService(typeof(IDesignerLoaderHost2));

                loader.SetHMIDocument(null);
                host.Reload();
            }
            finally
            {
                undoEngine.Resume();
            }
            // If Reload throws, the exception leaves after Resume and this line is skipped, so the
            // field stays true.
            isDesignModified = false;
        }

        /// <summary>
        /// Removes all visible components.
        /// </summary>
        public void RemoveAll()
        {
            // Nothing happens without a root. Otherwise all removals share one designer
            // transaction, which is committed in the finally block even when a step throws.
            if (rootControl == null)
                return;
            DesignerTransaction trans = designerHost.CreateTransaction("Remove HMI");
            try
            {
                isDesignModified = true;

                // Connections are removed before any control is deleted.
                controlsService.RemoveAllConnections();
                //remove all components inside root control:
                if (rootControl.Controls.Count > 0 && menuService != null)
                {
                    // The root's direct children are selected and deleted through the global
                    // Delete command, the same path a user deletion takes.
                    ArrayList components = new ArrayList(rootControl.Controls);
                    selectionService.SetSelectedComponents(components, SelectionTypes.Replace);
                    menuService.GlobalInvoke(StandardCommands.Delete);
                }

                //remove all components outside root control:
                selectionService.SetSelectedComponents(new ArrayList(0), SelectionTypes.Replace);
                // The index moves only past the root, because DestroyComponent takes the component
                // out of the collection. Example: [root, a, b] gives i=0 root skip, i=1 destroy a
                // leaving [root, b], i=1 destroy b, end.
                for (int i = 0; i < designerHost.Container.Components.Count; )
                {
                    IComponent o = designerHost.Container.Components[i];
                    if (o == rootControl)
                    {
                        ++i;
                        continue;
                    }
                    designerHost.DestroyComponent(o);
                }

                //workaround for designerHost.DestroyComponent alike methods' bugs
                //(this removes components which should not be displayed see: BNIPM-139)
                rootControl.Controls.Clear();
                // A copy of the collection is iterated because Remove changes it.
                IContainer rootCont = rootControl as IContainer;
                if (rootCont != null)
                {
                    foreach (IComponent c in new ArrayList(rootCont.Components))
                    {
                        rootCont.Remove(c);
                    }
                }

                // Brings the adorners in line with the now-empty selection, when the behavior
                // service is present.
                BehaviorService behaviorService = (BehaviorService)designSurface.GetService(typeof(BehaviorService));
                if (behaviorService != null)
                    behaviorService.SyncSelection();

                controlsService.RemoveAll();
                // After the controls service is emptied, the root itself is reset by
                // HMILoader.ResetRootControl, so only the root remains.
                HMILoader.ResetRootControl(rootControl);
            }
            finally
            {
                trans.Commit();
            }
        }

        /// <summary>
        /// Stays null until GetToolStripItems runs; selectionService_SelectionChanged does nothing
        /// while it is null.
        /// </summary>
        IList<ToolStripItem> toolStripItems;
        /// <summary>
        /// Creates the tool strip items of the designer.
        /// </summary>
        /// <returns>Items</returns>
        public IList<ToolStripItem> GetToolStripItems()
        {
            // Each call creates a new combo and new buttons and replaces the stored list, so only
            // the combo from the latest call is kept in step with the selection.
            IMenuCommandService menuCommandSvc = (IMenuCommandService)serviceContainer.GetService(typeof(IMenuCommandService));
            // Set while the combo is built and first filled, so no selection change is pushed from
            // the combo during setup.
            updatingComponentsCombo = true;

            componentsComboBox = new ComponentsToolStripComboBox()
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = HighDPIHelper.Rescale(160),
                DropDownWidth = HighDPIHelper.Rescale(230)
            };
            RebuildComponentsComboItems();
            // The handler is attached only after the first fill, so that fill raises nothing
            // through it.
            componentsComboBox.SelectedIndexChanged += new EventHandler(componentsComboBox_SelectedIndexChanged);

            // This local array hides the field of the same name; it is stored at the end as a
            // read-only wrapper.
            ToolStripItem[] toolStripItems = new ToolStripItem[] {   
                componentsComboBox,
                new ToolStripSeparator(),
                new GlobalCommandToolStripButton(Translator.Tr("Send to Back"), Resources.SendToBack2,menuCommandSvc,StandardCommands.SendToBack),
                new GlobalCommandToolStripButton(Translator.Tr("Bring to Front"), Resources.BringToFront2,menuCommandSvc,StandardCommands.BringToFront),
                new ToolStripSeparator(),
                new GlobalCommandToolStripButton(Translator.Tr("Align Lefts"), Resources.AdjustToLeft,menuCommandSvc,StandardCommands.AlignLeft),
                new GlobalCommandToolStripButton(Translator.Tr("Align Centers"), Resources.AdjustToCenter,menuCommandSvc,StandardCommands.AlignVerticalCenters),
                new GlobalCommandToolStripButton(Translator.Tr("Align Rights"), Resources.AdjustToRight,menuCommandSvc,StandardCommands.AlignRight),
                new GlobalCommandToolStripButton(Translator.Tr("Align Tops"), Resources.AdjustToTop,menuCommandSvc,StandardCommands.AlignTop),
                new GlobalCommandToolStripButton(Translator.Tr("Align Middles"), Resources.AdjustToVCenter,menuCommandSvc,StandardCommands.AlignHorizontalCenters),
                new GlobalCommandToolStripButton(Translator.Tr("Alight Bottoms"), Resources.AdjustToBottom,menuCommandSvc,StandardCommands.AlignBottom),
                new ToolStripSeparator(),
                new GlobalCommandToolStripButton(Translator.Tr("Make Same Width"), Resources.MakeSameWidth,menuCommandSvc,StandardCommands.SizeToControlWidth),
                new GlobalCommandToolStripButton(Translator.Tr("Make Same Height"), Resources.MakeSameHeight,menuCommandSvc,StandardCommands.SizeToControlHeight),
                new GlobalCommandToolStripButton(Translator.Tr("Make Horizontal Spacing Equal"), Resources.MakeHorizontalSpacingEqual,menuCommandSvc,StandardCommands.HorizSpaceMakeEqual),
                new GlobalCommandToolStripButton(Translator.Tr("Make Vertical Spacing Equal"), Resources.MakeVerticalSpacingEqual,menuCommandSvc,StandardCommands.VertSpaceMakeEqual),
                new GlobalCommandToolStripButton(Translator.Tr("Center Horizontally"), Resources.CenterHorizontal,menuCommandSvc,StandardCommands.CenterHorizontally),
                new GlobalCommandToolStripButton(Translator.Tr("Center Vertically"), Resources.CenterVertical,menuCommandSvc,StandardCommands.CenterVertically),
            };

            // SelectionChanged goes through this list to refresh every
            // GlobalCommandToolStripButton.
            this.toolStripItems = Array.AsReadOnly(toolStripItems);
            updatingComponentsCombo = false;
            return this.toolStripItems;
        }

        private void componentsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores index changes made by code, by another sender, on a disposed combo, or while
            // the panel is disabled.
            if (updatingComponentsCombo || sender != componentsComboBox || componentsComboBox == null
                || componentsComboBox.IsDisposed || componentsComboBox.ComboBox == null || !Enabled)
                return;
            ComponentComboItem item = componentsComboBox.SelectedItem as ComponentComboItem;
            if (item == null)
                return;
            // Selection is replaced only when it differs, so picking the entry that is already
            // selected raises no SelectionChanged.
            if (item.Component != selectionService.PrimarySelection)
                selectionService.SetSelectedComponents(new Component[] { item.Component }, SelectionTypes.Replace);
        }

        private void PopulateControlChildrenToCombo(ComboBox.ObjectCollection items, Control control, int level)
        {
            // Walks the tree depth first. Only sited controls, that is controls in the design, are
            // added with their nesting level, and an unsited control's whole subtree is skipped.
            // Example: root, panel, button give levels 0, 1, 2.
            foreach (Control child in control.Controls)
            {
                if (child.Site != null)
                {
                    items.Add(new ComponentComboItem(child, level));
                    if (child.Controls.Count > 0)
                        PopulateControlChildrenToCombo(items, child, level + 1);
                }
            }
        }

        private void RebuildComponentsComboItems(bool force = false)
        {
            if (!force)
            {
                // Unless forced, a rebuild during a transaction or while loading is only marked
                // pending and runs later from designerHost_TransactionClosed.
                if (designerHost.InTransaction || designerHost.Loading)
                {
                    pendingComboRefresh = true;
                    return;
                }
            }
            // The pending mark is cleared even if no combo exists yet, so a rebuild done before
            // the toolbar is built is not repeated.
            pendingComboRefresh = false;

            if (componentsComboBox == null || componentsComboBox.IsDisposed || componentsComboBox.ComboBox == null)
                return;

            updatingComponentsCombo = true;
            componentsComboBox.BeginUpdate();
            try
            {
                componentsComboBox.Items.Clear();
                if (rootControl != null)
                {
                    // Order of entries: the root at level 0, then its sited descendants in tree
                    // order, then every component that is not a control at level 0.
                    componentsComboBox.Items.Add(new ComponentComboItem(rootControl, 0));

                    PopulateControlChildrenToCombo(componentsComboBox.Items, rootControl, 1);

                    foreach (Component good in designerHost.Container.Components)
                    {
                        // do not show controls
                        if (good is Control)
                            continue;
                        componentsComboBox.Items.Add(new ComponentComboItem(good, 0));
                    }

                    // Selects the entry of the current primary selection; with the guard flag
                    // still set, this raises no selection change from the combo.
                    IComponent currentSel = selectionService.PrimarySelection as IComponent;
                    if (currentSel != null)
                    {
                        for (int i = 0; i < componentsComboBox.Items.Count; ++i)
                        {
                            if (((ComponentComboItem)componentsComboBox.Items[i]).Component == currentSel)
                            {
                                componentsComboBox.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                componentsComboBox.EndUpdate();
                updatingComponentsCombo = false;
            }
        }

        private void ShortcutGlobalInvoke(CommandID commandId)
        {
            // Commands that are not registered, disabled or unsupported are skipped without
            // notice.
            MenuCommand mc = menuService.FindCommand(commandId);
            if (mc != null && mc.Enabled && mc.Supported)
                mc.Invoke();
        }

        /// <summary>
        /// Similar to HMIHostPanel
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys are matched exactly, so an extra modifier (for example Ctrl+Shift+X) falls
            // through to base processing. A listed key is reported as handled even when its
            // command is skipped.
            switch (keyData) {
                case Keys.Delete: ShortcutGlobalInvoke(StandardCommands.Delete); return true;
                case Keys.Control | Keys.X: ShortcutGlobalInvoke(StandardCommands.Cut); return true;
                case Keys.Control | Keys.C: ShortcutGlobalInvoke(StandardCommands.Copy); return true;
                case Keys.Control | Keys.V: ShortcutGlobalInvoke(StandardCommands.Paste); return true;
                case Keys.Control | Keys.A: ShortcutGlobalInvoke(StandardCommands.SelectAll); return true;
                case Keys.Up: ShortcutGlobalInvoke(MenuCommands.KeyMoveUp); return true;
                case Keys.Down: ShortcutGlobalInvoke(MenuCommands.KeyMoveDown); return true;
                case Keys.Left: ShortcutGlobalInvoke(MenuCommands.KeyMoveLeft); return true;
                case Keys.Right: ShortcutGlobalInvoke(MenuCommands.KeyMoveRight); return true;
                case Keys.Control | Keys.Up: ShortcutGlobalInvoke(MenuCommands.KeyNudgeUp); return true;
                case Keys.Control | Keys.Down: ShortcutGlobalInvoke(MenuCommands.KeyNudgeDown); return true;
                case Keys.Control | Keys.Left: ShortcutGlobalInvoke(MenuCommands.KeyNudgeLeft); return true;
                case Keys.Control | Keys.Right: ShortcutGlobalInvoke(MenuCommands.KeyNudgeRight); return true;
                case Keys.Shift | Keys.Up: ShortcutGlobalInvoke(MenuCommands.KeySizeHeightDecrease); return true;
                case Keys.Shift | Keys.Down: ShortcutGlobalInvoke(MenuCommands.KeySizeHeightIncrease); return true;
                case Keys.Shift | Keys.Left: ShortcutGlobalInvoke(MenuCommands.KeySizeWidthDecrease); return true;
                case Keys.Shift | Keys.Right: ShortcutGlobalInvoke(MenuCommands.KeySizeWidthIncrease); return true;
                case Keys.Control | Keys.Shift | Keys.Up: ShortcutGlobalInvoke(MenuCommands.KeyNudgeHeightDecrease); return true;
                case Keys.Control | Keys.Shift | Keys.Down: ShortcutGlobalInvoke(MenuCommands.KeyNudgeHeightIncrease); return true;
                case Keys.Control | Keys.Shift | Keys.Left: ShortcutGlobalInvoke(MenuCommands.KeyNudgeWidthDecrease); return true;
                case Keys.Control | Keys.Shift | Keys.Right: ShortcutGlobalInvoke(MenuCommands.KeyNudgeWidthIncrease); return true;
                case Keys.Tab: ShortcutGlobalInvoke(MenuCommands.KeySelectNext); return true;
                case Keys.Shift | Keys.Tab: ShortcutGlobalInvoke(MenuCommands.KeySelectPrevious); return true;
                case Keys.Escape: ShortcutGlobalInvoke(MenuCommands.KeyCancel); return true;
                case Keys.Shift | Keys.Escape: ShortcutGlobalInvoke(MenuCommands.KeyReverseCancel); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool ShouldSerializeBackColor()
        {
            // Windows Forms finds this ShouldSerialize method by name; BackColor is serialized
            // only when it differs from the Window color set in the constructor.
            return this.BackColor != SystemColors.Window;
        }

        /// <summary>
        /// Gets or sets a value indicating whether design is modified.
        /// </summary>
        /// <value>
        /// <c>true</c> if design is modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsDesignModified
        {
            get {
                return isDesignModified;
            }
            set {
                // The event fires only on a real change, so setting true on every component event
                // notifies once.
                if (isDesignModified != value) {
                    isDesignModified = value;
                    if (DesignModifiedChanged != null) {
                        DesignModifiedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        void designChanged(object sender, EventArgs e)
        {
            // Shared handler for the controls service's port visibility and event handler changes.
            IsDesignModified = true;
        }

        public XmlDocument SaveToXml()
        {
            //setup tab order to increase HMI designer editing comfort
            setChildControlsTabOrder(rootControl);

            // Tab order is fixed first, so the saved TabIndex values follow on-screen order. Root
            // properties are then written one by one under the names given, with Size saved as
            // ClientSize.
            XmlDocument result = new XmlDocument();
            XmlElement root = result.CreateElement("HMI");

            HMISerialization serializationManager = new HMISerialization(designerHost.Container, controlsService);
            PropertyDescriptorCollection attributes = TypeDescriptor.GetProperties(rootControl);
            serializationManager.SavePropertyAs("WindowMode", root, attributes["WindowMode"], rootControl);
            serializationManager.SavePropertyAs("ClientSize", root, attributes["Size"], rootControl, true);
            serializationManager.SavePropertyAs("WindowTitle", root, attributes["WindowTitle"], rootControl);
            serializationManager.SavePropertyAs("WindowIcon", root, attributes["WindowIcon"], rootControl);
            serializationManager.SavePropertyAs("ToolbarVisible", root, attributes["ToolbarVisible"], rootControl);
            serializationManager.SavePropertyAs("ConsoleEnabled", root, attributes["ConsoleEnabled"], rootControl);
            serializationManager.SavePropertyAs("ProgramControllerVisible", root, attributes["ProgramControllerVisible"], rootControl);
            serializationManager.SavePropertyAs("PreventWindowClose", root, attributes["PreventWindowClose"], rootControl);
            serializationManager.SavePropertyAs("Font", root, attributes["Font"], rootControl);
            serializationManager.SavePropertyAs("BackColor", root, attributes["BackColor"], rootControl);
            serializationManager.SavePropertyAs("ForeColor", root, attributes["ForeColor"], rootControl);
            serializationManager.SavePropertyAs("BackgroundImage", root, attributes["BackgroundImage"], rootControl);
            serializationManager.SavePropertyAs("BackgroundImageLayout", root, attributes["BackgroundImageLayout"], rootControl);
            serializationManager.SavePropertyAs("ScaleControlsOnDifferentDPI", root, attributes["ScaleControlsOnDifferentDPI"], rootControl);

            // save controls
            XmlElement rl = result.CreateElement("Controls");
            root.AppendChild(rl);
            // Written with the invariant culture, so the decimal separator does not depend on the
            // user's locale.
            root.SetAttribute("RelativeDPI", HighDPIHelper.RelativeDPI.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Child controls are serialized into the Controls element, and the HMI element is
            // added to the document only when complete.
            serializationManager.SerializeChildControls(rootControl, rl);

            result.AppendChild(root);
            return result;
        }

        public void LoadFromXml(ProgramModel program, XmlDocument document)
        {
            // The program's change-service transaction and the undo suspension wrap the whole
            // reload, and both end in the finally block in reverse order.
            program.ChangeService.BeginTransaction();
            undoEngine.Suspend();

            try {
                controlsService.Clear();
                controlsService.ProgramModel = program;
                // Uses the same field-only pattern as Clear, so loading ends unmodified without
                // raising DesignModifiedChanged.
                isDesignModified = true;
                IDesignerLoaderHost2 host = (IDesignerLoaderHost2)designSurface.GetService(typeof(IDesignerLoaderHost2));

                loader.SetHMIDocument(document);
                host.Reload();
                // Resetting the document afterwards means a later Reload, such as the one in
                // Clear, does not load this document again.
                loader.SetHMIDocument(null);
            }
            finally {
                undoEngine.Resume();
                program.ChangeService.EndTransaction();
            }
            // The undo engine gets the program only after it is resumed and the change-service
            // transaction has ended.
            undoEngine.SetParentProgram(program);
            isDesignModified = false;
        }

        private void setChildControlsTabOrder(Control Control)
        {
            undoEngine.Suspend();
            try {
                // Children are sorted top to bottom, then left to right, and numbered from 0.
                // Example: A(10,50), B(100,20), C(5,20) sort to C, B, A and get tab indexes 0, 1,
                // 2.
                List<Control> controls = new List<Control>(Control.Controls.Count);
                foreach (Control child in Control.Controls) {
                    controls.Add(child);
                }
                controls.Sort(delegate(Control a, Control b) {
                    int ret = a.Location.Y.CompareTo(b.Location.Y);
                    if (ret == 0)
                        ret = a.Location.X.CompareTo(b.Location.X);
                    return ret;
                }
                );
                for (int i = 0; i < controls.Count; ++i) {
                    controls[i].TabIndex = i;
                    //recursive children:
                    if (controls[i].Controls.Count > 0 && controls[i].Site != null && controls[i].Site.Container == designerHost.Container) {
                        // Recursion goes only into children sited in this designer's container
                        // that have children of their own, with a nested Suspend and Resume at
                        // each level.
                        setChildControlsTabOrder(controls[i]);
                    }
                }
            }
            finally {
                undoEngine.Resume();
            }
        }

        #endregion

        #region IUIService Members

        bool IUIService.CanShowComponentEditor(object component)
        {
            // Component editors are never offered; the surface gets false for both queries.
            return false;
        }

        bool IUIService.ShowComponentEditor(object component, IWin32Window parent)
        {
            return false;
        }

        IWin32Window IUIService.GetDialogOwnerWindow()
        {
            // Yields null when the panel is not hosted in a Form.
            return this.TopLevelControl as Form;
        }

        /// <summary>
        /// Left empty: marking the UI dirty has no effect on this panel.
        /// </summary>
        void IUIService.SetUIDirty()
        {
        }

        DialogResult IUIService.ShowDialog(Form form)
        {
            // Dialogs are modal to the panel's top-level form, or have no owner when that is not a
            // Form.
            return form.ShowDialog(this.TopLevelControl as Form);
        }

        void IUIService.ShowError(Exception ex, string message)
        {
            // All three error overloads use the ZENLEVIO message box with the top-level control as
            // owner and a fixed caption; this one shows the message with the exception text.
            ZENLEVIO.Forms.MessageBox.Show(this.TopLevelControl, "", "HMI Designer error", message, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        void IUIService.ShowError(Exception ex)
        {
            ZENLEVIO.Forms.MessageBox.Show(this.TopLevelControl, "", "HMI Designer error", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        void IUIService.ShowError(string message)
        {
            ZENLEVIO.Forms.MessageBox.Show(this.TopLevelControl, "", "HMI Designer error", message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        System.Windows.Forms.DialogResult IUIService.ShowMessage(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons)
        {
            // Unlike the other message overloads, this one uses the standard MessageBox with no
            // owner and returns the user's choice.
            return System.Windows.Forms.MessageBox.Show(message, caption, buttons, MessageBoxIcon.Information);
        }

        void IUIService.ShowMessage(string message, string caption)
        {
            ZENLEVIO.Forms.MessageBox.Show(this.TopLevelControl, "HMI Designer", caption, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void IUIService.ShowMessage(string message)
        {
            ZENLEVIO.Forms.MessageBox.Show(this.TopLevelControl, "HMI Designer", "Designer message", message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        bool IUIService.ShowToolWindow(Guid toolWindow)
        {
            // No tool windows are supported, so every request gets false.
            return false;
        }

        IDictionary IUIService.Styles
        {
            // The same dictionary filled in the constructor, exposing the dialog font, highlight
            // color and tray color.
            get { return uiStyles; }
        }

        #endregion
    }
}
