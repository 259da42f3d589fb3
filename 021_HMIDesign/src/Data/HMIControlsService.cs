/*
 * Keeps one HMIControl per designer component and keeps that map in step with the designer through
 * IComponentChangeService add and remove events. The ProgramModel setter moves the program
 * change-service subscriptions from the old model to the new one and empties the map. Connection
 * and macrofilter events set pending flags, which are turned into ConnectionsChanged and
 * EventHandlersChanged when ProgramChanged arrives. This defers notifications until a transaction
 * ends. The ProgramModel must be set before any member that goes through it, and the XML methods
 * write a control's bindings and designer settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using WelreVio.Program;
using HMI.Data;

namespace HMI.Design.Data
{
    /// <summary>
    /// Service containing all HMI control descriptors and the types declaration. Avs connections specific for HMI controls can be queried also.
    /// </summary>
    /// <seealso cref="HMIControl"/><seealso cref="ControlInput"/><seealso cref="ControlOutput"/>
    public class HMIControlsService : IDescribedItem, IServiceProvider
    {
        /// <summary>
        /// Stays null until the setter runs. CalculateEventHandlerUseCount compares against it and
        /// OnEventHandlersChanged dereferences it directly, bypassing the throwing getter.
        /// </summary>
        ProgramModel programModel;
        IServiceProvider serviceProvider;
        /// <summary>
        /// Keyed by the designer component. ComponentAdded uses Dictionary.Add, so adding the same
        /// component twice throws ArgumentException.
        /// </summary>
        Dictionary<IComponent, HMIControl> controls = new Dictionary<IComponent, HMIControl>();
        /// <summary>
        /// Set by connection add or remove events that touch an HMI port, and cleared at the next
        /// ProgramChanged.
        /// </summary>
        bool hasPendingConnectionChangedEvent;
        /// <summary>
        /// Set when an event-handler change happens inside a transaction, so the notification can
        /// be raised later.
        /// </summary>
        bool hasPendingEventHandlersChangeEvent;

        /// <summary>
        /// Raised at most once per ProgramChanged, however many HMI connections changed before it.
        /// </summary>
        public event EventHandler ConnectionsChanged;
        public event EventHandler EventHandlersChanged;
        public event EventHandler PortsVisibilityChanged;

        internal HMIControlsService(IServiceProvider serviceProvider)
        {
            programModel = null;
            this.serviceProvider = serviceProvider;
            // Without this service the map could never be filled, so construction fails instead.
            IComponentChangeService ccs = (IComponentChangeService)serviceProvider.GetService(typeof(IComponentChangeService));
            if (ccs == null)
                throw new InvalidOperationException("Unable to find IComponentChangeService for HMI controls service.");
            ccs.ComponentAdded += new ComponentEventHandler(componentChangeService_ComponentAdded);
            ccs.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);
        }

        /// <summary>
        /// Gets the service from service provider. <see cref="IServiceProvider.GetService"/>
        /// </summary>
        public object GetService(Type serviceType) { return serviceProvider.GetService(serviceType); }

        /// <summary>
        /// Gets the ProgramModel instance (service). This is valid avs program model; this must be set before use.
        /// </summary>
        public ProgramModel ProgramModel
        {
            // Throws instead of returning null, so methods that use ProgramModel fail immediately
            // if it was never set.
            get
            {
                if (programModel == null)
                    throw new NullReferenceException("ProgramModel instance not set in HMI controls service.");
                return programModel;
            }
            internal set
            {
                // Assigning the same model again is a no-op, so the controls are not cleared
                // needlessly.
                if (value == programModel)
                    return;
                // Unsubscribes from the old model first, so a replaced model no longer drives this
                // service.
                if (programModel != null)
                {
                    programModel.ChangeService.ConnectionAdded -= programChangeService_ConnectionAffected;
                    programModel.ChangeService.BeforeConnectionRemoved -= programChangeService_ConnectionAffected;
                    programModel.ChangeService.BeforeMacrofilterRemoved -= programChangeService_BeforeMacrofilterRemoved;
                    programModel.ChangeService.MacrofilterAdded -= programChangeService_MacrofilterAddedOrRemoved;
                    programModel.ChangeService.MacrofilterChanged -= programChangeService_MacrofilterAddedOrRemoved;
                    programModel.ChangeService.MacrofilterRemoved -= programChangeService_MacrofilterAddedOrRemoved;
                    programModel.ChangeService.ProgramChanged -= programChangeService_ProgramChanged;
                }
                // Drops all HMIControl entries without calling BeforeRemoved, so their ports are
                // not removed through the old model's change service.
                Clear();
                programModel = value;
                if (programModel != null)
                {
                    programModel.ChangeService.ConnectionAdded += programChangeService_ConnectionAffected;
                    programModel.ChangeService.BeforeConnectionRemoved += programChangeService_ConnectionAffected;
                    programModel.ChangeService.BeforeMacrofilterRemoved += programChangeService_BeforeMacrofilterRemoved;
                    programModel.ChangeService.MacrofilterAdded += programChangeService_MacrofilterAddedOrRemoved;
                    programModel.ChangeService.MacrofilterChanged += programChangeService_MacrofilterAddedOrRemoved;
                    programModel.ChangeService.MacrofilterRemoved += programChangeService_MacrofilterAddedOrRemoved;
                    programModel.ChangeService.ProgramChanged += programChangeService_ProgramChanged;
                }
            }
        }

        #region IDescribedItem Members
        public string Name { get { return "HMI"; } }
        public string ShortLocationDescription { get { return Name; } }
        public string FullLocationDescription { get { return Name; } }
        public IDescribedItem ParentDescription { get { return null; } }
        /// <summary>
        /// Only this member is translated; the name and location strings stay the fixed "HMI".
        /// </summary>
        public string ItemType { get { return ZENLEVIO.Common.Translator.Tr("HMI"); } }
        #endregion

        /// <summary>
        /// Gets all control descriptors.
        /// </summary>
        internal ICollection<HMIControl> Controls
        {
            // A live view of the dictionary. Adding or removing components while it is being
            // enumerated throws InvalidOperationException.
            get { return controls.Values; }
        }

        /// <summary>
        /// Finds the control given the component.
        /// </summary>
        internal HMIControl FindControl(IComponent component)
        {
            HMIControl desc;
            if (controls.TryGetValue(component, out desc))
                return desc;
            return null;
        }

        /// <summary>
        /// Finds the control given the component name. Returns null reference if not found or name null or empty.
        /// </summary>
        internal HMIControl FindControl(string name)
        {
            // Linear search by name; the first control whose Name matches is returned.
            if (String.IsNullOrEmpty(name))
                return null;
            foreach(HMIControl desc in controls.Values)
                if (desc.Name == name)
                    return desc;
            return null;
        }

        /// <summary>
        /// Looks for specific component in design code IDE.
        /// </summary>
        internal IComponent FindComponent(string name)
        {
            // Relies on an IDesignerHost being available. Its container returns null for an
            // unknown name.
            return ((IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost))).Container.Components[name];
        }

        /// <summary>
        /// Finds the control desriptor given the component. Throws exception if the control was not found.
        /// </summary>
        internal HMIControl GetControl(IComponent component)
        {
            HMIControl desc;
            if (controls.TryGetValue(component, out desc))
                return desc;
            // An unsited component has no Site name, so its ToString text is used in the message
            // instead.
            string name = component.Site != null ? component.Site.Name : component.ToString();
            throw new System.Collections.Generic.KeyNotFoundException(String.Format("Component \"{0}\" not found in HMI control descriptors.", name));
        }

        /// <summary>
        /// Finds global parameter created in HMI control output that corresponds to given unique identifier.
        /// </summary>
        /// <param name="identifier">Unique identifier (as for GlobalParameterBase).</param>
        /// <returns>Output port of <see cref="ControlGlobalParameter"/> type port; or null reference.</returns>
        internal ControlGlobalParameter FindExternalControlPort(string identifier)
        {
            // Searches every port of every output of every control, so the cost grows with the
            // total number of ports.
            foreach (HMIControl component in controls.Values)
            {
                foreach (ControlOutput output in component.Outputs)
                {
                    foreach (ControlGlobalParameter port in output.Ports)
                    {
                        if (port.Identifier == identifier)
                            return port;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Disconnects all connections that use HMI controls connected to global parameters and removes the global parameters.
        /// </summary>
        internal void RemoveAllConnections()
        {
            // One enclosing transaction, so the whole disconnect counts as a single program
            // change. Inputs are disconnected first. Then each output removes its ports, and
            // RemoveAllPorts opens its own transaction inside this one.
            ProgramModel.ChangeService.BeginTransaction();
            try
            {
                foreach (HMIControl component in controls.Values)
                {
                    foreach (ControlInput input in component.Inputs)
                    {
                        input.Disconnect();
                    }
                }
                foreach (HMIControl component in controls.Values)
                {
                    foreach (ControlOutput output in component.Outputs)
                        output.RemoveAllPorts();
                }
            }
            finally
            {
                ProgramModel.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Disconnects all connections from controls, removes global parameters and controls itself.
        /// </summary>
        internal void RemoveAll()
        {
            // Connections are removed before BeforeRemoved runs on each control. The map is
            // cleared only after the loop, because changing a dictionary during foreach throws.
            ProgramModel.ChangeService.BeginTransaction();
            try
            {
                RemoveAllConnections();
                foreach (HMIControl control in controls.Values)
                    control.BeforeRemoved();
                controls.Clear();
            }
            finally
            {
                ProgramModel.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Clears the controls collection without the need to call <see cref="HMIControl.BeforeRemoved"/> on each control.
        /// </summary>
        internal void Clear()
        {
            controls.Clear();
        }

        public void ResetExecutionState()
        {
            foreach (HMIControl c in controls.Values)
                c.ResetExecutionState();
        }

        /// <summary>
        /// Calculates how many times the given macro is used as the control event handler.
        /// </summary>
        /// <param name="macro">Macrofilter.</param>
        /// <returns>Number of usages or 0 if macro is null or doesn't belog to current program.</returns>
        public int CalculateEventHandlerUseCount(Macrofilter macro)
        {
            // Only EventHandler macros of the current program count as handlers; any other macro
            // gives 0.
            if (macro == null || macro.UseType != MacroUseType.EventHandler || macro.ParentProgram != programModel)
                return 0;
            // Counts event slots, not controls. For example, if one control has two events handled
            // by macro M and another has one, the result is 3.
            int i = 0;
            foreach (HMIControl control in controls.Values)
                foreach (ControlEvent evt in control.Events)
                    if (evt.Handler == macro)
                        ++i;
            return i;
        }

        #region component and program model change events
        private void componentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
            // Every component the designer adds gets a descriptor, whatever its type.
            HMIControl control = new HMIControl(this, e.Component);
            controls.Add(control.Component, control);
        }

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            // Components without a descriptor are tolerated here; the provider reset and
            // association cleanup below still run for them.
            HMIControl control = FindControl(e.Component);
            if (control != null)
            {
                // The control tidies up its ports and handlers while it is still in the map, and
                // is only then removed.
                control.BeforeRemoved();
                controls.Remove(e.Component);
            }
            // reset providers first if they are not included in the removed component
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(e.Component))
            {
                // Resets each property that has a provider and can be reset.
                if (PropertyHelper.GetProvider(prop) != null && prop.CanResetValue(e.Component))
                    prop.ResetValue(e.Component);
            }
            // Other controls may still refer to the removed component, so every remaining control
            // is told to drop those associations.
            foreach (HMIControl ctrl in controls.Values)
                ctrl.RemoveAssociationsTo(e.Component);
        }

        private void programChangeService_ProgramChanged(object sender, ProgramChangeEventArgs e)
        {
            // Raises the deferred notification once and clears the flag, even when no handler is
            // attached.
            if (hasPendingConnectionChangedEvent && ConnectionsChanged != null)
                ConnectionsChanged(this, EventArgs.Empty);
            hasPendingConnectionChangedEvent = false;

            // OnEventHandlersChanged checks the transaction state again, so the flag stays set if
            // a transaction is still open.
            if (hasPendingEventHandlersChangeEvent)
                OnEventHandlersChanged();
        }

        /// <summary>
        /// Shared by the added, changed and removed events, since any EventHandler macro change can
        /// alter the list of available handlers.
        /// </summary>
        private void programChangeService_MacrofilterAddedOrRemoved(object sender, MacrofilterEventArgs e)
        {
            // Only EventHandler macros can be event handlers, so other macros do not change the
            // handler list.
            if (e.Macrofilter.UseType == MacroUseType.EventHandler)
                OnEventHandlersChanged();
        }

        /// <summary>
        /// Runs before the macro disappears, so no control event keeps a handler that points to a
        /// removed macro.
        /// </summary>
        private void programChangeService_BeforeMacrofilterRemoved(object sender, MacrofilterEventArgs e)
        {
            Macrofilter macro = e.Macrofilter;
            // if it is not an external macro used as handler, skip it.
            if (macro.UseType != MacroUseType.EventHandler)
                return;
            // Inside this transaction OnEventHandlersChanged only sets the pending flag instead of
            // raising the event.
            programModel.ChangeService.BeginTransaction();
            try
            {
                bool eventRemoved = false;
                foreach (KeyValuePair<IComponent, HMIControl> kv in controls)
                {
                    // The result is stored instead of short-circuiting, so every control gets to
                    // remove its events even after one reports a removal.
                    if (kv.Value.RemoveEventsOfHandler(macro))
                        eventRemoved = true;
                }
                if (eventRemoved)
                    OnEventHandlersChanged();
            }
            finally
            {
                programModel.ChangeService.EndTransaction();
            }
        }

        private void programChangeService_ConnectionAffected(object sender, WelreVio.Program.ConnectionEventArgs e)
        {
            // A connection counts as an HMI connection when it leaves a control output parameter
            // or enters a control input.
            if (e.Connection.SourcePort is ControlGlobalParameter || e.Connection.DestinationPort is ControlInput)
                hasPendingConnectionChangedEvent = true;
        }

        internal void OnPortsVisibilityChanged()
        {
            // Unlike the other two events, this one is raised at once, without waiting for a
            // transaction to end.
            if (PortsVisibilityChanged != null)
                PortsVisibilityChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Triggers <see cref="EventHandlersChanged"/> event.
        /// </summary>
        internal void OnEventHandlersChanged()
        {
            // raise only outside the transaction
            if (programModel.ChangeService.IsInTransaction)
            {
                // Inside a transaction the notification is deferred;
                // programChangeService_ProgramChanged calls this method again later.
                hasPendingEventHandlersChangeEvent = true;
            }
            else
            {
                // The flag is cleared before raising the event, so a handler that triggers another
                // change starts from a clean state.
                hasPendingEventHandlersChangeEvent = false;
                if (EventHandlersChanged != null)
                    EventHandlersChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        private void SetPortNameAttributes(System.Xml.XmlElement node, IControlPort port)
        {
            // Ports are identified by property name, plus the provider's site name when the
            // property comes from an extender provider.
            node.SetAttribute("Property", port.ControlProperty.Name);
            IComponent provider = PropertyHelper.GetProvider(port.ControlProperty);
            if (provider != null)
                node.SetAttribute("Provider", provider.Site.Name);
        }

        /// <summary>
        /// Returns null for an unknown component or one with no connections or handlers. The
        /// Binding element is created only when its first child is added, so the result is also
        /// null if no item qualifies.
        /// </summary>
        internal XmlElement SerializeComponentBindings(IComponent component, XmlDocument ownerDocument)
        {
            if (component == null)
                return null;
            HMIControl control = FindControl(component);
            if (control == null || (!control.HasConnections && !control.HasEventHandlers))
                return null;
            XmlElement node = null;
            foreach (ControlInput input in control.Inputs)
            {
                if (input.IsConnected)
                {
                    // Only inputs fed by a filter instance output are written; inputs with other
                    // kinds of source are skipped.
                    FilterInstanceOutput output = input.Connection.SourcePort as FilterInstanceOutput;
                    if (output != null)
                    {
                        XmlElement connNode = ownerDocument.CreateElement("Input");
                        SetPortNameAttributes(connNode, input);
                        connNode.SetAttribute("Macro", output.ParentMacro.Name);
                        connNode.SetAttribute("Variable", output.Identifier);
                        // A variant index is written only for outputs outside the initialize
                        // section.
                        if (!output.ParentMacroSection.IsInitialize)
                            connNode.SetAttribute("VariantIndex", output.ParentMacroVariant.FindVariantIndex().ToString());
                        if (node == null)
                            node = ownerDocument.CreateElement("Binding");
                        node.AppendChild(connNode);
                    }
                }
            }

            foreach (ControlOutput output in control.Outputs)
            {
                foreach (ControlGlobalParameter port in output.Ports)
                {
                    // Each connected parameter of an output gives its own Output element, with the
                    // same Property but a different Variable.
                    if (port.IsConnected)
                    {
                        XmlElement connNode = ownerDocument.CreateElement("Output");
                        SetPortNameAttributes(connNode, output);
                        connNode.SetAttribute("Variable", port.Identifier);
                        if (node == null)
                            node = ownerDocument.CreateElement("Binding");
                        node.AppendChild(connNode);
                    }
                }
            }

            // Every event in the control's event list is written, whether or not it is connected.
            foreach (ControlEvent evt in control.Events)
            {
                XmlElement connNode = ownerDocument.CreateElement("Event");
                connNode.SetAttribute("Name", evt.Name);
                connNode.SetAttribute("Handler", evt.Handler.Name);
                if (node == null)
                    node = ownerDocument.CreateElement("Binding");
                node.AppendChild(connNode);
            }

            return node;
        }

        /// <summary>
        /// Uses the same lazy-root pattern as SerializeComponentBindings and returns null when no
        /// item qualifies.
        /// </summary>
        internal XmlElement SerializeComponentDesignerAttributes(IComponent component, XmlDocument ownerDocument)
        {
            if (component == null)
                return null;
            HMIControl control = FindControl(component);
            if (control == null)
                return null;
            XmlElement node = null;

            foreach (ControlInput input in control.Inputs)
            {
                if (!input.IsConnected)
                {
                    // Visibility is written only when it differs from the default, which is
                    // visible for static ports and hidden for user ports. For example, a hidden
                    // static port gives Hidden="True", and a hidden user port gives nothing.
                    if (input.IsUserPort != input.IsHidden)
                    {
                        XmlElement connNode = ownerDocument.CreateElement("InputVisibility");
                        SetPortNameAttributes(connNode, input);
                        connNode.SetAttribute("Hidden", input.IsHidden.ToString());
                        if (node == null)
                            node = ownerDocument.CreateElement("DesignerAttributes");
                        node.AppendChild(connNode);
                    }
                }
                // The user name is written even when the port is connected, because naming does
                // not depend on connection state.
                if (!String.IsNullOrEmpty(input.UserName))
                {
                    XmlElement connNode = ownerDocument.CreateElement("InputPortName");
                    SetPortNameAttributes(connNode, input);
                    connNode.SetAttribute("Name", input.UserName);
                    if (node == null)
                        node = ownerDocument.CreateElement("DesignerAttributes");
                    node.AppendChild(connNode);
                }
            }

            foreach (ControlOutput output in control.Outputs)
            {
                if (!output.IsConnected)
                {
                    // The same rule as for inputs: an unconnected output is written only when its
                    // visibility differs from the default for its kind.
                    if (output.IsUserPort != output.IsHidden)
                    {
                        XmlElement connNode = ownerDocument.CreateElement("OutputVisibility");
                        SetPortNameAttributes(connNode, output);
                        connNode.SetAttribute("Hidden", output.IsHidden.ToString());
                        if (node == null)
                            node = ownerDocument.CreateElement("DesignerAttributes");
                        node.AppendChild(connNode);
                    }
                }
                if (!String.IsNullOrEmpty(output.UserName))
                {
                    XmlElement connNode = ownerDocument.CreateElement("OutputPortName");
                    SetPortNameAttributes(connNode, output);
                    connNode.SetAttribute("Name", output.UserName);
                    if (node == null)
                        node = ownerDocument.CreateElement("DesignerAttributes");
                    node.AppendChild(connNode);
                }
            }

            // Every entry in EventsVisibility is written with its Visible flag.
            foreach (ControlEventVisibility evt in control.EventsVisibility)
            {
                XmlElement connNode = ownerDocument.CreateElement("EventVisibility");
                connNode.SetAttribute("Name", evt.Event.Name);
                connNode.SetAttribute("Visible", evt.Visible.ToString());
                if (node == null)
                    node = ownerDocument.CreateElement("DesignerAttributes");
                node.AppendChild(connNode);
            }

            return node;
        }
    }
}
