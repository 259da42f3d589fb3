/*
 * Builds and maintains a port overlay on the HMI design surface. When the surface loads, it
 * creates an adorner holding one glyph over the root view and registers it with the behavior
 * service. It tears that overlay down when the surface unloads. Designer events update the glyph's
 * selected control and repaint the adorner: selection changes, component changes, and the controls
 * service's connection, port-visibility and event-handler notifications. Two menu commands open a
 * port-visibility dialog and toggle the overlay's hidden state. Port-selection and navigation
 * requests raised by the glyph are re-raised through this class's own events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using HMI.Design.Data;

namespace HMI.Design
{
    #region DataLayerUI

    /// <summary>
    /// The glyph exists only from a successful load with a behavior service until the next unload,
    /// so handlers and public methods check for a null glyph before using it.
    /// </summary>
    class DataLayerUI
    {
        #region Fields

        /// <summary>
        /// Owns the glyph; null before a successful load and again after unloading.
        /// </summary>
        private Adorner adorner;
        private DataLayerUIGlyph glyph;
        /// <summary>
        /// Taken from the glyph and kept so tooltips can be hidden and the behavior disposed on
        /// unload.
        /// </summary>
        private DataLayerUIBehavior behavior;
        private IDesignerHost designerHost;
        private ISelectionService selectionService;
        private HMIControlsService controlsService;

        #endregion

        #region Methods

        /// <summary>
        /// Each requested service must be available from the provider; a missing one casts to null
        /// and the following subscription throws a NullReferenceException.
        /// </summary>
        public DataLayerUI(IServiceProvider serviceProvider)
        {
            designerHost = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));
            selectionService = (ISelectionService)serviceProvider.GetService(typeof(ISelectionService));
            controlsService = (HMIControlsService)serviceProvider.GetService(typeof(HMIControlsService));

            selectionService.SelectionChanged += new EventHandler(selectionService_SelectionChanged);

            controlsService = (HMIControlsService)serviceProvider.GetService(typeof(HMIControlsService));
            controlsService.ConnectionsChanged += new EventHandler(controlsService_ConnectionsChanged);
            controlsService.PortsVisibilityChanged += new EventHandler(controlsService_PortsVisibilityChanged);
            controlsService.EventHandlersChanged += new EventHandler(controlsService_EventHandlersChanged);

            IComponentChangeService changeService = (IComponentChangeService)serviceProvider.GetService(typeof(IComponentChangeService));
            changeService.ComponentChanged += new ComponentChangedEventHandler(changeService_ComponentChanged);

            IMenuCommandService menuService = (IMenuCommandService)serviceProvider.GetService(typeof(IMenuCommandService));
            // These commands are registered before any glyph exists; their handlers return early
            // until the surface has loaded.
            menuService.AddCommand(new MenuCommand(new EventHandler(EditPortVisibilityCommmand_Invoke), CustomHMIMenuCommands.EditPortsVisibility));
            menuService.AddCommand(new MenuCommand(new EventHandler(TogglePortsVisibilityCommand_Invoked), CustomHMIMenuCommands.TogglePortsLayerVisibility));

            DesignSurface designSurface = (DesignSurface)serviceProvider.GetService(typeof(DesignSurface));
            designSurface.Unloading += new EventHandler(designSurface_Unloading);
            designSurface.Loaded += new LoadedEventHandler(designSurface_Loaded);
        }
        private void designSurface_Loaded(object sender, LoadedEventArgs e)
        {
            // Mono's design surface offers no BehaviorService (its Behavior, Adorner and Glyph are
            // not implemented): there the port layer is not built.
            if (!e.HasSucceeded || designerHost.GetService(typeof(BehaviorService)) == null)
            {
                return;
            }
            // The glyph draws over the root designer's default view, the control that shows the
            // whole design.
            Control rootView = (Control)((IRootDesigner)designerHost.GetDesigner(designerHost.RootComponent)).GetView(ViewTechnology.Default);
            adorner = new Adorner();
            glyph = new DataLayerUIGlyph(adorner, designerHost, rootView);
            behavior = (DataLayerUIBehavior)glyph.Behavior;
            adorner.Glyphs.Add(glyph);
            glyph.SelectedPortsChanged += new PortsEventHandler(glyph_SelectedPortsChanged);
            glyph.NavigateToConnectionRequested += new ConnectionEventHandler(glyph_NavigateToConnectionRequested);
            ((BehaviorService)designerHost.GetService(typeof(BehaviorService))).Adorners.Add(adorner);
            // Syncs the toggle command's checked mark with the new glyph's Hidden value.
            UpdatePortsVisibilityCommand();
        }
        /// <summary>
        /// Fields are set back to null here, so the null checks in the event handlers turn any
        /// later event into a no-op.
        /// </summary>
        private void designSurface_Unloading(object sender, EventArgs e)
        {
            if (adorner != null)
            {
                BehaviorService behaviorService = (BehaviorService)designerHost.GetService(typeof(BehaviorService));
                // The behavior service may no longer be available while the surface unloads, so
                // the removal is skipped then.
                if (behaviorService != null)
                {
                    behaviorService.Adorners.Remove(adorner);
                }
                adorner = null;
            }
            if (glyph != null)
            {
                // Unsubscribing with new delegate instances works because delegate equality
                // compares target and method.
                glyph.SelectedPortsChanged -= new PortsEventHandler(glyph_SelectedPortsChanged);
                glyph.NavigateToConnectionRequested -= new ConnectionEventHandler(glyph_NavigateToConnectionRequested);
                glyph.Dispose();
                glyph = null;
            }
            if (behavior != null)
            {
                behavior.Dispose();
                behavior = null;
            }
        }

        #region Selection

        /// <summary>
        /// Ports are shown only for a single selected component that is not the root. For example,
        /// selecting two controls or the form itself sets SelectedControl to null.
        /// </summary>
        private void selectionService_SelectionChanged(object sender, EventArgs e)
        {
            if (glyph == null)
            {
                return;
            }
            System.ComponentModel.IComponent selectedComponent = null;
            if (selectionService.SelectionCount == 1)
            {
                selectedComponent = selectionService.PrimarySelection as System.ComponentModel.IComponent;
            }
            if (designerHost.RootComponent == selectedComponent)
            {
                selectedComponent = null;
            }
            if (selectedComponent == null)
            {
                glyph.SelectedControl = null;
            }
            else
            {
                glyph.SelectedControl = controlsService.FindControl(selectedComponent);
            }
            // Repaints the overlay so the ports of the previous selection disappear.
            adorner.Invalidate();
        }

        #endregion

        #region Change Service and Events

        /// <summary>
        /// Only changes to the component behind the shown control matter; remeasuring lets the
        /// ports follow a control that was moved or resized.
        /// </summary>
        private void changeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (glyph != null && glyph.SelectedControl != null && e.Component == glyph.SelectedControl.Component)
            {
                glyph.MeasureSelectedControl();
                adorner.Invalidate();
            }
        }
        private void controlsService_ConnectionsChanged(object sender, EventArgs e)
        {
            // Connections affect only what is drawn, so a repaint is enough and the control is not
            // re-read.
            if (glyph != null && glyph.SelectedControl != null)
            {
                adorner.Invalidate();
            }
        }
        private void controlsService_PortsVisibilityChanged(object sender, EventArgs e)
        {
            if (glyph != null && glyph.SelectedControl != null)
            {
                // A visibility change may alter which ports the glyph draws, so it re-reads the
                // control before repainting.
                glyph.OnSelectedControlChanged();
                adorner.Invalidate();
            }
        }
        private void controlsService_EventHandlersChanged(object sender, EventArgs e)
        {
            // Rebuilds only when the control's HasEventHandlers differs from the glyph's
            // HasEvents, e.g. when a first handler is added or the last one removed.
            if (glyph != null && glyph.SelectedControl != null && glyph.SelectedControl.HasEventHandlers != glyph.HasEvents)
            {
                glyph.OnSelectedControlChanged();
                adorner.Invalidate();
            }
        }
        private void glyph_SelectedPortsChanged(object sender, PortsEventArgs e)
        {
            // Re-raised with the glyph as sender, so subscribers see the original source.
            if (SelectedPortsChanged != null)
            {
                SelectedPortsChanged(sender, e);
            }
        }
        private void glyph_NavigateToConnectionRequested(object sender, ConnectionEventArgs e)
        {
            if (NavigateToConnectionRequested != null)
            {
                NavigateToConnectionRequested(sender, e);
            }
        }

        #endregion

        #region Commands

        private void EditPortVisibilityCommmand_Invoke(object sender, EventArgs e)
        {
            if (glyph == null)
            {
                return;
            }
            HMIControl control = glyph.SelectedControl;
            if (control == null)
            {
                return;
            }
            // The dialog edits the control's port visibility directly. Only on OK is the change
            // broadcast, which reaches controlsService_PortsVisibilityChanged and refreshes the
            // glyph.
            using (PortsVisibilityDialog dialog = new PortsVisibilityDialog(control))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    controlsService.OnPortsVisibilityChanged();
                }
            }
        }
        private void TogglePortsVisibilityCommand_Invoked(object sender, EventArgs e)
        {
            if (glyph == null)
            {
                return;
            }
            // Hiding does not clear the selected control, so the ports reappear for the same
            // control when shown again.
            glyph.Hidden = !glyph.Hidden;
            UpdatePortsVisibilityCommand();
        }

        #endregion

        #region Update Methods

        private void UpdatePortsVisibilityCommand()
        {
            if (glyph == null)
            {
                return;
            }
            IMenuCommandService menuService = (IMenuCommandService)designerHost.GetService(typeof(IMenuCommandService));
            MenuCommand cmd = menuService.FindCommand(CustomHMIMenuCommands.TogglePortsLayerVisibility);
            if (cmd != null)
            {
                // A checked command means the port layer is currently hidden.
                cmd.Checked = glyph.Hidden;
            }
        }

        #endregion

        #region ToolTip

        /// <summary>
        /// Does nothing before the surface has loaded or after it has unloaded.
        /// </summary>
        public void HideToolTip()
        {
            if (behavior != null)
            {
                behavior.HideToolTip();
            }
        }

        #endregion

        #region SelectedPorts

        /// <summary>
        /// Forwards to the glyph; before load or after unload the call has no effect.
        /// </summary>
        public void SelectPorts(IEnumerable<IControlPort> ports)
        {
            if(glyph != null)
            {
                glyph.SelectPorts(ports);
            }
        }
        public void ClearPortSelection()
        {
            if(glyph != null)
            {
                glyph.ClearPortSelection();
            }
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised whenever the glyph's selected ports change, passing along the glyph's sender and
        /// arguments.
        /// </summary>
        public event PortsEventHandler SelectedPortsChanged;
        public event ConnectionEventHandler NavigateToConnectionRequested;

        #endregion
    }

    #endregion
}
