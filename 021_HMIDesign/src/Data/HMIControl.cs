/*
 * Wraps a designer component as an HMI control and derives its ports. The constructor scans the
 * component's properties and events and adds inputs and outputs either as an
 * HMIPortPropertyAttribute says or, when that is absent, as ControlsManager says, then sorts both
 * lists. Later ports and event handlers are added or dropped through internal methods that keep
 * the lists sorted, notify the parent HMIControlsService and record undo actions. Event visibility
 * is stored only as overrides of a default worked out from attributes and event names. Before
 * ports or events leave their lists, their BeforeRemoved-style hooks run so undo actions are
 * recorded while they still exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using WelreVio.Program;
using Attribute = System.Attribute;
using WelreVio.UndoEngine;
using HMI.Data;
using ZENLEVIO.Common;
using HMI.Controls;
using System.Windows.Forms;
using System.Linq;


namespace HMI.Design.Data
{
    [System.Diagnostics.DebuggerDisplay("{FullLocationDescription} {GetType()}")]
    internal class HMIControl : IDescribedItem
    {
        private HMIControlsService parent;
        private IComponent component;
        private List<ControlInput> inputs;
        private List<ControlOutput> outputs;
        /// <summary>
        /// Filled only by AddEvent; the constructor turns component events into outputs, not into
        /// entries here.
        /// </summary>
        private List<ControlEvent> events;
        /// <summary>
        /// Stays null until the first non-default visibility is set; EventsVisibility then returns
        /// an empty array instead.
        /// </summary>
        private List<ControlEventVisibility> eventsVisibility;

        public HMIControl(HMIControlsService parent, IComponent component)
        {
            // Both arguments share one check, so the exception carries no parameter name.
            if (parent == null || component == null)
                throw new ArgumentNullException();

            this.parent = parent;
            this.component = component;
            this.inputs = new List<ControlInput>();
            this.outputs = new List<ControlOutput>();
            this.events = new List<ControlEvent>();
            this.eventsVisibility = null;

            Type controlType = component.GetType();

            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component))
            {
                // Only properties whose type has a Garmetra converter can become ports; all others
                // are skipped whatever their attributes.
                if (GarmetraConverterFactory.HasConverter(p.PropertyType))
                {
                    HMIPortPropertyAttribute portAttr = p.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;

                    // An HMIPortPropertyAttribute overrides ControlsManager entirely, and its
                    // hidden flags suppress a port even when IsInput or IsOutput is set.
                    if (portAttr != null)
                    {
                        if (portAttr.IsInput && !portAttr.IsInputHidden)
                            inputs.Add(new ControlInput(parent.ProgramModel, this, p, false));

                        if (portAttr.IsOutput && !portAttr.IsOutputHidden)
                            outputs.Add(new ControlOutput(this, p, false));
                    }
                    else
                    {
                        // Without the attribute, an input also needs a writable property, while an
                        // output only needs ControlsManager to list it.
                        if (!p.IsReadOnly && ControlsManager.GetControlHasInput(controlType, p.Name))
                            inputs.Add(new ControlInput(parent.ProgramModel, this, p, false));

                        if (ControlsManager.GetControlHasOutput(controlType, p.Name))
                            outputs.Add(new ControlOutput(this, p, false));
                    }
                }
            }

            foreach (EventDescriptor e in TypeDescriptor.GetEvents(component))
            {
                // Per IsAssignableFrom, only events typed as EventHandler itself pass; events
                // using EventHandler<T> or other delegate types are skipped.
                if (typeof(EventHandler).IsAssignableFrom(e.EventType))
                {
                    HMIPortPropertyAttribute portAttr = e.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;
                    if (portAttr != null)
                    {
                        if (portAttr.IsOutput && !portAttr.IsOutputHidden)
                            outputs.Add(new ControlOutput(this, e, false));
                    }
                    else if (ControlsManager.GetControlHasOutput(controlType, e.Name))
                        outputs.Add(new ControlOutput(this, e, false));
                }
            }

            // Sorting here and after each AddInput or AddOutput keeps both lists in comparer order
            // at all times.
            inputs.Sort(new ControlInputComparer());
            outputs.Sort(new ControlOutputComparer());
        }


        #region IDescribedItem Members

        public string Name
        {
            get { return component.Site.Name; }
        }

        public string ShortLocationDescription
        {
            // Returns an empty string for a component with no Site.
            get
            {
                if (component.Site != null)
                    return component.Site.Name;
                else
                    return String.Empty;
            }
        }

        public string FullLocationDescription
        {
            // For a parent named "Form1" and a site named "button1" this gives "Form1.button1".
            get { return String.Format("{0}.{1}", ParentDescription.Name, ShortLocationDescription); }
        }

        public IDescribedItem ParentDescription
        {
            get { return parent; }
        }

        public string ItemType
        {
            get { return Translator.Tr("HMI control"); }
        }

        #endregion


        public HMIControlsService ParentService
        {
            get { return parent; }
        }

        public IComponent Component
        {
            get { return component; }
        }

        public IList<ControlInput> Inputs
        {
            // Callers get read-only wrappers; changes go only through the internal add and remove
            // methods.
            get { return inputs.AsReadOnly(); }
        }

        public IList<ControlOutput> Outputs
        {
            get { return outputs.AsReadOnly(); }
        }

        public IList<ControlEvent> Events
        {
            get { return events.AsReadOnly(); }
        }

        public IList<ControlEventVisibility> EventsVisibility
        {
            get
            {
                IList<ControlEventVisibility> eventsVisibility = this.eventsVisibility;
                // An empty array stands in for the null list, so callers never see null.
                return (eventsVisibility != null) ? eventsVisibility : new ControlEventVisibility[0];
            }
        }

        public ControlInput FindInput(string propertyName, IComponent provider)
        {
            // Both name and provider must match, so one property name supplied by two providers
            // yields two distinct ports.
            return inputs.Find(input => input.ControlProperty.Name == propertyName && PropertyHelper.GetProvider(input.ControlProperty) == provider);
        }

        public ControlOutput FindOutput(string propertyName, IComponent provider)
        {
            return outputs.Find(output => output.ControlProperty.Name == propertyName && PropertyHelper.GetProvider(output.ControlProperty) == provider);
        }

        public bool HasConnections
        {
            get
            {
                return inputs.Exists(input => input.IsConnected) ||
                       outputs.Exists(output => output.IsConnected);
            }
        }

        public bool HasEventHandlers
        {
            get { return events.Count > 0; }
        }

        public ControlEvent FindEvent(string eventName)
        {
            return events.Find(e => e.Event.Name == eventName);
        }

        /// <summary>
        /// Used by RemoveAssociationsTo to fetch only the properties that can reference another
        /// component.
        /// </summary>
        private static readonly Attribute[] ComponentsAssociationAttributeFilter = { new HMIComponentAssociationPropertyAttribute() };

        /// <summary>
        /// Checks in order: an HMIBrowsableAttribute decides outright; a non-browsable event is
        /// hidden; Click on a ButtonBase is shown; an event named "XChanged" is shown when property
        /// X carries an HMIPortPropertyAttribute marking it as output. Anything else is hidden.
        /// </summary>
        private bool GetEventDefaultVisibility(EventDescriptor e)
        {
            HMIBrowsableAttribute a = e.Attributes[typeof(HMIBrowsableAttribute)] as HMIBrowsableAttribute;
            if (a != null)
                return a.Value;
            if (!e.IsBrowsable)
                return false;
            if (e.Name == "Click" && component is ButtonBase)
                return true;
            if (e.Name.EndsWith("Changed"))
            {
                // "ValueChanged" gives "Value"; an event named exactly "Changed" gives an empty
                // name and falls through to false.
                string portName = e.Name.Substring(0, e.Name.Length - "Changed".Length);
                if (!string.IsNullOrEmpty(portName))
                {
                    PropertyDescriptor p = TypeDescriptor.GetProperties(component)[portName];
                    if (p != null)
                    {
                        HMIPortPropertyAttribute portAttr = p.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;
                        if (portAttr != null && portAttr.IsOutput)
                            return true;
                    }
                }
            }
            return false;
        }

        public bool GetEventVisibility(EventDescriptor ev)
        {
            if (ev == null)
                return false;
            if (eventsVisibility != null)
            {
                // Overrides are matched by EventDescriptor equality, so a lookup needs the same
                // descriptor that SetEventVisibility stored.
                ControlEventVisibility v = eventsVisibility.Find(i => i.Event == ev);
                if (v != null)
                    return v.Visible;
            }
            return GetEventDefaultVisibility(ev);
        }

        public void SetEventVisibility(EventDescriptor ev, bool visible)
        {
            if (ev == null)
                throw new ArgumentNullException("ev");
            // Setting an event back to its default removes its override, so the list only ever
            // holds differences; e.g. hiding a default-visible Click adds an entry, showing it
            // again removes that entry.
            if (visible == GetEventDefaultVisibility(ev))
            {
                if (eventsVisibility != null)
                    eventsVisibility.RemoveAll(i => i.Event == ev);
            }
            else
            {
                if (eventsVisibility == null)
                    eventsVisibility = new List<ControlEventVisibility>();
                ControlEventVisibility v = eventsVisibility.Find(i => i.Event == ev);
                if (v == null)
                    eventsVisibility.Add(v = new ControlEventVisibility(ev));
                v.Visible = visible;
            }
        }

        /// <summary>
        /// Clears the overrides but keeps the list allocated, so EventsVisibility then returns the
        /// empty list rather than an empty array.
        /// </summary>
        public void ResetEventsVisibility()
        {
            if (eventsVisibility != null)
                eventsVisibility.Clear();
        }

        /// <summary>
        /// Ports and events run their removal hooks first, then the visibility undo action is
        /// added, so on undo the hooks' actions precede it in the undo record.
        /// </summary>
        internal void BeforeRemoved()
        {
            foreach (ControlInput input in inputs)
                input.BeforePortRemoved();

            foreach (ControlOutput output in outputs)
                output.BeforeOutputRemoved();

            // The service is notified only when there were handlers, and once for all of them.
            if (events.Count > 0)
            {
                foreach (ControlEvent ev in events)
                    ev.BeforeRemoved();
                parent.OnEventHandlersChanged();
            }

            // The undo action is recorded only when the HMI undo proxy is active and some port's
            // IsUserPort and IsHidden flags differ, or any event visibility override exists.
            HMIUndoToDramevanProxy hmiUndoEngine = ParentService.GetService(typeof(System.ComponentModel.Design.UndoEngine)) as HMIUndoToDramevanProxy;
            if (hmiUndoEngine != null && hmiUndoEngine.IsActive &&
                (inputs.Any(i => i.IsUserPort != i.IsHidden) ||
                 outputs.Any(o => o.IsUserPort != o.IsHidden) ||
                 (eventsVisibility != null && eventsVisibility.Count > 0)))
            {
                hmiUndoEngine.AddUndoAction(new HMIControlPortsVisibilityLostUndoAction(this));
            }
        }

        /// <summary>
        /// Clears association properties that point at childComponent and, when it is an extender
        /// provider, drops every port it supplied to this control.
        /// </summary>
        internal void RemoveAssociationsTo(IComponent childComponent)
        {
            // A null child or the control's own component is ignored, so a control never clears
            // references to itself.
            if (childComponent == null || component == childComponent)
                return;

            // Only properties carrying HMIComponentAssociationPropertyAttribute are scanned, and
            // each one whose value is the child is set to null.
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component, ComponentsAssociationAttributeFilter, false))
            {
                if (p.GetValue(component) == childComponent)
                    p.SetValue(component, null);
            }

            if (childComponent is IExtenderProvider)
            {
                bool portVisibilityLost = false;

                foreach (ControlInput i in inputs)
                {
                    if (PropertyHelper.GetProvider(i.ControlProperty) == childComponent)
                    {
                        // Set when any port supplied by the child is not hidden; hidden ports
                        // alone record no visibility undo action.
                        portVisibilityLost |= !i.IsHidden;
                        // Hooks run before the visibility undo action is added and before the
                        // ports are taken out of the lists.
                        i.BeforePortRemoved();
                    }
                }
                foreach (ControlOutput o in outputs)
                {
                    if (PropertyHelper.GetProvider(o.ControlProperty) == childComponent)
                    {
                        portVisibilityLost |= !o.IsHidden;
                        o.BeforeOutputRemoved();
                    }
                }
                if (portVisibilityLost)
                {
                    HMIUndoToDramevanProxy hmiUndoEngine = ParentService.GetService(typeof(System.ComponentModel.Design.UndoEngine)) as HMIUndoToDramevanProxy;
                    if (hmiUndoEngine != null && hmiUndoEngine.IsActive)
                        hmiUndoEngine.AddUndoAction(new HMIControlPortsVisibilityLostUndoAction(this));
                }

                // Ports are removed only after their hooks ran, matching them again by provider.
                inputs.RemoveAll(i => PropertyHelper.GetProvider(i.ControlProperty) == childComponent);
                outputs.RemoveAll(o => PropertyHelper.GetProvider(o.ControlProperty) == childComponent);

                // Raises OnComponentChanging at most once, and only when some property supplied by
                // the child still has a value to serialize; without a change service it stops
                // silently.
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component))
                {
                    if (PropertyHelper.GetProvider(p) == childComponent && p.ShouldSerializeValue(component))
                    {
                        IComponentChangeService componentChangeService = ParentService.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                        if (componentChangeService == null)
                            break;
                        componentChangeService.OnComponentChanging(component, null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Throws instead of returning null, so AddInput can use the descriptor directly.
        /// </summary>
        private PropertyDescriptor GetComponentProperty(string propertyName, IComponent provider)
        {
            PropertyDescriptor pd = PropertyHelper.GetProperty(component, propertyName, provider);
            if (pd == null)
                throw new InvalidOperationException(String.Format("HMI control \"{0}\" has no property \"{1}\".", component.GetType().Name, propertyName));
            return pd;
        }

        /// <summary>
        /// Properties are searched before events, so on a name clash with the same provider the
        /// property wins.
        /// </summary>
        private MemberDescriptor GetComponentPropertyOrEvent(string name, IComponent provider)
        {
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component))
            {
                if (p.Name == name && PropertyHelper.GetProvider(p) == provider)
                    return p;
            }
            foreach (EventDescriptor e in TypeDescriptor.GetEvents(component))
            {
                if (e.Name == name && PropertyHelper.GetProvider(e) == provider)
                    return e;
            }
            throw new InvalidOperationException(String.Format("HMI control \"{0}\" has no property or event \"{1}\".", component.GetType().Name, name));
        }

        /// <summary>
        /// Matches by name only, ignoring providers, and returns the first event found.
        /// </summary>
        private EventDescriptor GetComponentEvent(string name)
        {
            foreach (EventDescriptor e in TypeDescriptor.GetEvents(component))
            {
                if (e.Name == name)
                    return e;
            }
            throw new InvalidOperationException(String.Format("HMI control \"{0}\" has no event \"{1}\".", component.GetType().Name, name));
        }

        /// <summary>
        /// An input marked with HMIPortMovedAttribute is redirected: property "Old" moved to "New"
        /// returns the existing "New" port or adds one, and the recursion follows further moves
        /// from "New".
        /// </summary>
        internal ControlInput AddInput(string propertyName, IComponent provider)
        {
            PropertyDescriptor pd = GetComponentProperty(propertyName, provider);

            HMIPortMovedAttribute portMovedAttr = pd.Attributes[typeof(HMIPortMovedAttribute)] as HMIPortMovedAttribute;
            if (portMovedAttr != null)
            {
                string newPropertyName = portMovedAttr.NewPropetyName;
                ControlInput newPort = FindInput(newPropertyName, provider);
                if (newPort != null)
                    return newPort;
                return AddInput(newPropertyName, provider);
            }

            // Ports added here pass true to the constructor, while ports found by the constructor
            // scan pass false.
            var newInput = new ControlInput(parent.ProgramModel, this, pd, true);
            inputs.Add(newInput);
            inputs.Sort(new ControlInputComparer());
            return newInput;
        }

        internal ControlOutput AddOutput(string propertyName, IComponent provider)
        {
            // Unlike AddInput, the target may be a property or an event, as the constructor also
            // builds outputs from events.
            MemberDescriptor pd = GetComponentPropertyOrEvent(propertyName, provider);

            HMIPortMovedAttribute portMovedAttr = pd.Attributes[typeof(HMIPortMovedAttribute)] as HMIPortMovedAttribute;
            if (portMovedAttr != null)
            {
                string newPropertyName = portMovedAttr.NewPropetyName;
                ControlOutput newPort = FindOutput(newPropertyName, provider);
                if (newPort != null)
                    return newPort;
                return AddOutput(newPropertyName, provider);
            }

            var newOutput = new ControlOutput(this, pd, true);
            outputs.Add(newOutput);
            outputs.Sort(new ControlOutputComparer());
            return newOutput;
        }

        /// <summary>
        /// An empty or null name throws ArgumentNullException, a second handler for the same event
        /// name throws InvalidOperationException, and the ControlEvent constructor rejects unusable
        /// events or handlers.
        /// </summary>
        internal ControlEvent AddEvent(string eventName, Macrofilter handler)
        {
            if (String.IsNullOrEmpty(eventName))
                throw new ArgumentNullException("eventName");

            if (FindEvent(eventName) != null)
                throw new InvalidOperationException(String.Format("Handler for event \"{0}\" already exists in control \"{1}\".", eventName, ShortLocationDescription));

            // If the ControlEvent constructor throws, the list, the service and the undo engine
            // are left untouched.
            var newEvent = new ControlEvent(this, GetComponentEvent(eventName), handler);
            events.Add(newEvent);

            parent.OnEventHandlersChanged();

            ProgramChangeService changeService = ParentService.ProgramModel.ChangeService;
            if (changeService.IsUndoEngineActive)
                changeService.UndoEngine.AddUndoAction(new HMIControlEventAddUndoAction(newEvent));

            return newEvent;
        }

        internal bool RemoveEvent(ControlEvent e)
        {
            // Returns false without side effects for an event this control does not hold.
            if (!events.Contains(e))
                return false;

            // BeforeRemoved runs while the event is still listed, then the service is notified
            // after removal.
            e.BeforeRemoved();
            events.Remove(e);
            parent.OnEventHandlersChanged();
            return true;
        }

        internal bool RemoveEventsOfHandler(Macrofilter handler)
        {
            bool result = false;
            int index = 0;
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // event into the current slot; e.g. with handlers A, A, B and A removed, index stays 0
            // twice, then moves past B.
            while (index < events.Count)
            {
                if (events[index].Handler == handler)
                {
                    events[index].BeforeRemoved();
                    events.RemoveAt(index);
                    result = true;
                }
                else
                {
                    index++;
                }
            }
            // True when at least one event was removed.
            return result;
        }

        internal void ResetExecutionState()
        {
            // Only outputs are reset; inputs and events are left as they are.
            foreach (ControlOutput output in outputs)
                output.ResetExecutionState();
        }
    }
}
