/*
 * Undo and redo actions for HMI designer edits: which of a control's ports and events are visible,
 * the user names of its ports, and the handler macrofilters bound to its events. Each action
 * records only names (control name, property and provider site names, event and handler names). It
 * looks up the live objects through the controls service each time it runs, and throws
 * InvalidOperationException when one can no longer be found. The change actions swap the stored
 * state with the current one, so Undo and Redo run the same code. The "Lost" actions restore on
 * Undo and do nothing on Redo. The event actions pair removal with re-adding, or switch between
 * two stored handler names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelreVio.Program;
using WelreVio.UndoEngine;
using ZENLEVIO.Common;
using HMI.Design.Data;

namespace HMI.Design
{
    #region Undo Action Bases

    /// <summary>
    /// Base for all HMI undo actions. It holds the controls service that every lookup goes through
    /// and rejects a null service at construction.
    /// </summary>
    internal abstract class HMIUndoAction : UndoAction
    {
        private readonly HMIControlsService controlsService;

        protected HMIUndoAction(HMIControlsService controlsService)
        {
            if (controlsService == null) throw new ArgumentNullException("controlsService");
            this.controlsService = controlsService;
        }

        public HMIControlsService ControlsService
        {
            get { return controlsService; }
        }
    }

    internal abstract class HMIControlUndoAction : HMIUndoAction
    {
        private readonly string controlName;

        /// <summary>
        /// Only the control's name is kept, so later calls look the control up again instead of
        /// holding the instance passed here.
        /// </summary>
        protected HMIControlUndoAction(HMIControl control)
            : base(control.ParentService)
        {
            controlName = control.Name;
        }

        public string ControlName
        {
            get { return controlName; }
        }

        /// <summary>
        /// Throws instead of returning null, so every undo step after this call can assume the
        /// control exists.
        /// </summary>
        protected HMIControl GetControl(string name)
        {
            var control = ControlsService.FindControl(name);
            if (control == null)
                throw new InvalidOperationException(string.Format("Unable to locate HMI control \"{0}\".", name));
            return control;
        }

        /// <summary>
        /// A null or empty provider name means the port comes from the control's own property and
        /// yields null. A named provider must exist and be an IExtenderProvider, otherwise this
        /// throws.
        /// </summary>
        protected IComponent GetProvider(string providerName)
        {
            if (string.IsNullOrEmpty(providerName))
                return null;
            var c = ControlsService.FindComponent(providerName);
            if (c == null || !(c is IExtenderProvider))
                throw new InvalidOperationException(string.Format("Unable to locate HMI component \"{0}\".", providerName));
            return c;
        }

        protected HMIControl GetControl()
        {
            return GetControl(controlName);
        }
    }

    internal abstract class HMIControlsPortVisibilityUndoAction : HMIControlUndoAction
    {
        #region Descriptor

        /// <summary>
        /// Identifies a port by its property name plus the site name of the extender provider that
        /// supplies it, if any. Two ports with the same property name from different providers stay
        /// distinct.
        /// </summary>
        protected struct PortDesc : IEquatable<PortDesc>
        {
            public string Name;
            public string ProviderName;

            public PortDesc(MemberDescriptor member)
            {
                Name = member.Name;
                // The provider name is null when the property has no provider, and GetProvider
                // later maps that back to null.
                ProviderName = PropertyHelper.GetProvider(member)?.Site.Name;
            }

            public bool Equals(PortDesc other)
            {
                return Name == other.Name && ProviderName == other.ProviderName;
            }

            public override bool Equals(object obj)
            {
                return obj is PortDesc && Equals((PortDesc)obj);
            }

            public override int GetHashCode()
            {
                // A null provider name adds 0 to the hash, which fits Equals, where two null
                // provider names compare equal.
                return Name.GetHashCode() ^ (ProviderName != null ? ProviderName.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Snapshot of which ports are visible, plus the per-event visibility entries. Hidden ports
        /// are not recorded, so any port missing from the lists is hidden when the snapshot is
        /// applied.
        /// </summary>
        protected class Descriptor
        {
            public readonly IList<PortDesc> VisibleInputs;
            public readonly IList<PortDesc> VisibleOutputs;
            public readonly IList<EventDesc> EventsVisibility;

            public Descriptor(HMIControl control)
            {
                VisibleInputs = control.Inputs.Where(i => !i.IsHidden).Select(i => new PortDesc(i.ControlProperty)).ToList();
                VisibleOutputs = control.Outputs.Where(i => !i.IsHidden).Select(i => new PortDesc(i.ControlProperty)).ToList();
                // EventsVisibility stays null when the control has no entries; ApplyOnControl then
                // only resets event visibility.
                if (control.EventsVisibility.Count > 0)
                    EventsVisibility = control.EventsVisibility.Select(i => new EventDesc { Name = i.Event.Name, Visible = i.Visible }).ToList();
            }
        }

        protected struct EventDesc
        {
            public string Name;
            public bool Visible;
        }

        #endregion

        protected Descriptor desc;

        protected HMIControlsPortVisibilityUndoAction(HMIControl control) : base(control)
        {
            desc = new Descriptor(control);
        }

        /// <summary>
        /// Makes the live control match desc. Missing visible ports are added first, so the loops
        /// that follow, which set IsHidden on every current port by whether desc lists it, cover
        /// them too. A port that desc does not list ends up hidden, not removed.
        /// </summary>
        protected void ApplyOnControl()
        {
            var control = GetControl();
            foreach (var input in desc.VisibleInputs)
            {
                var provider = GetProvider(input.ProviderName);
                if (control.FindInput(input.Name, provider) == null)
                    control.AddInput(input.Name, provider);
            }
            foreach (var output in desc.VisibleOutputs)
            {
                var provider = GetProvider(output.ProviderName);
                if (control.FindOutput(output.Name, provider) == null)
                    control.AddOutput(output.Name, provider);
            }
            foreach (var input in control.Inputs)
            {
                input.IsHidden = !desc.VisibleInputs.Contains(new PortDesc(input.ControlProperty));
            }
            foreach (var output in control.Outputs)
            {
                output.IsHidden = !desc.VisibleOutputs.Contains(new PortDesc(output.ControlProperty));
            }

            // Event visibility is reset before the stored entries are applied, so events without a
            // stored entry return to their reset state. Each stored event is found by name among
            // the component's events.
            control.ResetEventsVisibility();

            if (desc.EventsVisibility != null)
            {
                var events = TypeDescriptor.GetEvents(control.Component);
                foreach (var e in desc.EventsVisibility)
                {
                    control.SetEventVisibility(events[e.Name], e.Visible);
                }
            }
        }
    }

    internal class HMIControlPortsVisibilityChangeUndoAction : HMIControlsPortVisibilityUndoAction
    {
        public HMIControlPortsVisibilityChangeUndoAction(HMIControl control) : base(control)
        { }

        /// <summary>
        /// Captures the current state, applies the stored one, then keeps the captured state for
        /// the next call. For example, with stored {A,B} and current {A}, the first call shows B
        /// and stores {A}; the next call hides B again and stores {A,B}.
        /// </summary>
        private object Swap()
        {
            var control = GetControl();
            var prevDesc = new Descriptor(control);
            ApplyOnControl();
            desc = prevDesc;
            ControlsService.OnPortsVisibilityChanged();
            return control.Component;
        }

        public override string Name
        {
            get { return "Change HMI Ports Visibility"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    /// <summary>
    /// Restores a visibility state that was lost. Undo reapplies the snapshot taken at
    /// construction; Redo changes nothing and returns null.
    /// </summary>
    internal class HMIControlPortsVisibilityLostUndoAction : HMIControlsPortVisibilityUndoAction
    {
        public HMIControlPortsVisibilityLostUndoAction(HMIControl control) : base(control)
        { }

        public override string Name
        {
            get { return "HMI Ports Visibility Removed"; }
        }

        public override object Undo()
        {
            ApplyOnControl();
            ControlsService.OnPortsVisibilityChanged();
            return null;
        }

        public override object Redo()
        {
            return null;
        }
    }

    /// <summary>
    /// Records a port by property name, provider site name and direction, together with a user
    /// name. The private constructor is reached only through the input and output overloads, which
    /// set isInputPort.
    /// </summary>
    internal abstract class HMIControlPortUserNameUndoAction : HMIControlUndoAction
    {
        private readonly string propertyName;
        private readonly string providerName;
        private readonly bool isInputPort;
        private string userName;

        private HMIControlPortUserNameUndoAction(IControlPort port, bool isInputPort) : base(port.ParentControl)
        {
            propertyName = port.ControlProperty.Name;
            providerName = PropertyHelper.GetProvider(port.ControlProperty)?.Site.Name;
            this.isInputPort = isInputPort;
            userName = port.UserName;
        }


        protected HMIControlPortUserNameUndoAction(ControlInput input)
            : this(input, true)
        { }

        protected HMIControlPortUserNameUndoAction(ControlOutput output)
            : this(output, false)
        { }

        /// <summary>
        /// Finds the port and, if it no longer exists, recreates it hidden, so a user name can be
        /// restored without making the port visible.
        /// </summary>
        protected IControlPort GetPort()
        {
            var control = GetControl();
            var provider = GetProvider(providerName);
            IControlPort port;
            if (isInputPort)
            {
                port = control.FindInput(propertyName, provider);
                if (port == null)
                {
                    var input = control.AddInput(propertyName, provider);
                    input.IsHidden = true;
                    port = input;
                }
            }
            else
            {
                port = control.FindOutput(propertyName, provider);
                if (port == null)
                {
                    var output = control.AddOutput(propertyName, provider);
                    output.IsHidden = true;
                    port = output;
                }
            }
            return port;
        }

        /// <summary>
        /// Exchanges the stored name with the port's current one, so repeated calls alternate
        /// between the two names. Returns the control's component.
        /// </summary>
        protected object Swap()
        {
            var port = GetPort();
            string oldUserName = port.UserName;
            port.SetUserName(userName);
            userName = oldUserName;
            return port.ParentControl.Component;
        }

        /// <summary>
        /// Writes the stored name without saving the current one, so it works in one direction
        /// only.
        /// </summary>
        protected void Apply()
        {
            GetPort().SetUserName(userName);
        }
    }

    internal class HMIControlPortUserNameChangeUndoAction : HMIControlPortUserNameUndoAction
    {
        public HMIControlPortUserNameChangeUndoAction(ControlInput input) : base(input)
        { }

        public HMIControlPortUserNameChangeUndoAction(ControlOutput output) : base(output)
        { }

        public override string Name
        {
            get { return "Change HMI Control Port Name"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    internal class HMIControlPortUserNameLostUndoAction : HMIControlPortUserNameUndoAction
    {
        public HMIControlPortUserNameLostUndoAction(ControlInput input) : base(input)
        { }

        public HMIControlPortUserNameLostUndoAction(ControlOutput output) : base(output)
        { }

        public override string Name
        {
            get { return "HMI Control Port Name Lost"; }
        }

        /// <summary>
        /// Reinstates the recorded name; Redo changes nothing, and both return null instead of a
        /// component.
        /// </summary>
        public override object Undo()
        {
            Apply();
            return null;
        }

        public override object Redo()
        {
            return null;
        }
    }

    /// <summary>
    /// Removes or re-adds an event binding, identified by the event name and handler macrofilter
    /// name taken from the binding at construction.
    /// </summary>
    internal abstract class HMIControlEventRemoveAddUndoAction : HMIControlUndoAction
    {
        private readonly string eventName;
        private readonly string handlerName;

        public HMIControlEventRemoveAddUndoAction(ControlEvent e) : base(e.Parent)
        {
            eventName = e.Event.Name;
            handlerName = e.Handler.Name;
        }

        /// <summary>
        /// Throws if the binding is already gone, so removing twice fails instead of passing
        /// silently. Returns the control.
        /// </summary>
        protected object Remove()
        {
            var control = GetControl();
            var e = control.FindEvent(eventName);
            if (e == null)
                throw new InvalidOperationException(string.Format("Unable to locate event \"{0}\" in HMI control \"{1}\".", eventName, control.ShortLocationDescription));
            e.Remove();
            return control;
        }

        /// <summary>
        /// Looks up the handler by name in the program model and binds it to the event again. Fails
        /// if no macrofilter with that name exists any more.
        /// </summary>
        protected object Add()
        {
            var control = GetControl();
            var handler = ControlsService.ProgramModel.FindMacrofilter(handlerName);
            if (handler == null)
                throw new InvalidOperationException(string.Format("Unable to localize HMI event handler macrofilter \"{0}\".", handlerName));
            return control.AddEvent(eventName, handler);
        }
    }

    internal class HMIControlEventAddUndoAction : HMIControlEventRemoveAddUndoAction
    {
        public HMIControlEventAddUndoAction(ControlEvent e) : base(e)
        { }

        public override string Name
        {
            get { return "Set HMI Event Handler"; }
        }

        /// <summary>
        /// Undoing an added binding removes it; Redo binds the same handler again.
        /// </summary>
        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Add();
        }
    }

    internal class HMIControlEventRemoveUndoAction : HMIControlEventRemoveAddUndoAction
    {
        public HMIControlEventRemoveUndoAction(ControlEvent e) : base(e)
        { }

        public override string Name
        {
            get { return "Remove HMI Event Handler"; }
        }

        /// <summary>
        /// The reverse pair: Undo rebinds the removed handler by name, and Redo removes the binding
        /// again.
        /// </summary>
        public override object Undo()
        {
            return Add();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    /// <summary>
    /// Records the event name and both handler names, so Undo and Redo each set a fixed handler
    /// instead of swapping.
    /// </summary>
    internal class HMIControlEventChangedUndoAction : HMIControlUndoAction
    {
        private readonly string eventName;
        private readonly string prevHandler;
        private readonly string newHandler;

        public HMIControlEventChangedUndoAction(ControlEvent e, string newHandlerName) : base(e.Parent)
        {
            // A blank name counts as missing, so a name of only whitespace also raises
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(newHandlerName))
                throw new ArgumentNullException("newHandlerName");
            eventName = e.Event.Name;
            prevHandler = e.Handler.Name;
            newHandler = newHandlerName;
        }

        public override string Name
        {
            get { return "Change HMI Event Handler"; }
        }

        private Macrofilter GetHandler(string name)
        {
            var handler = ControlsService.ProgramModel.FindMacrofilter(name);
            if (handler == null)
                throw new InvalidOperationException(string.Format("Unable to localize HMI event handler macrofilter \"{0}\".", name));
            return handler;
        }

        /// <summary>
        /// The binding must exist in both states, so a missing one throws instead of being
        /// re-created.
        /// </summary>
        private ControlEvent GetEvent()
        {
            var control = GetControl();
            var ce = control.FindEvent(eventName);
            if (ce == null)
                throw new InvalidOperationException(string.Format("Unable to localize HMI control event binding \"{0}\" in controls \"{1}\".", eventName, control.ShortLocationDescription));
            return ce;
        }

        public override object Undo()
        {
            var ce = GetEvent();
            ce.SetHandler(GetHandler(prevHandler));
            return ce;
        }

        public override object Redo()
        {
            var ce = GetEvent();
            ce.SetHandler(GetHandler(newHandler));
            return ce;
        }
    }

    #endregion

}
