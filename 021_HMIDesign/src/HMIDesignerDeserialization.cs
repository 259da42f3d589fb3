/*
 * Rebuilds design-time HMI state while a serialized layout is read. Components are created through
 * the designer host, and property bindings become program connections. Input bindings connect a
 * macrofilter's filter output to a control input. Output bindings replace an external program
 * variable with a port owned by the control. Event bindings attach a handler macrofilter to a
 * control event. Output bindings suspend mode automation on the macrofilters that read the
 * replaced variable, so ResumeSuspendedMacrofilters must be called after loading to resume it and
 * refresh instance modes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using WelreVio;
using Program = WelreVio.Program;
using HMI.Design.Data;

namespace HMI.Design
{
    internal class HMIDesignerDeserialization : HMIDeserializationBase
    {
        private readonly IDesignerHost designerHost;
        private readonly HMIControlsService controlsService;
        /// <summary>
        /// A set, so each affected macrofilter is suspended once and resumed once, even when
        /// several connections or bindings lead to it.
        /// </summary>
        private readonly HashSet<Program.Macrofilter> suspendedMacrofilters = new HashSet<Program.Macrofilter>();

        public HMIDesignerDeserialization(HMIControlsService controlsService)
        {
            this.controlsService = controlsService;
            // CreateComponent creates every component through this host.
            designerHost = (IDesignerHost) controlsService.GetService(typeof(IDesignerHost));
        }

        /// <summary>
        /// Reuses the control's input for the same property and provider, or adds one, then
        /// connects the filter output registered under the identifier in the named macrofilter to
        /// it. A missing macrofilter or output throws, which stops the load.
        /// </summary>
        protected override void AddComponentInputBinding(IComponent component, string propertyName, IComponent provider, string macroName, int variantIndex, string variable)
        {
            HMIControl targetControl = controlsService.GetControl(component);
            ControlInput targetPort = targetControl.FindInput(propertyName, provider) ?? targetControl.AddInput(propertyName, provider);
            Program.Macrofilter sourceMacrofilter = controlsService.ProgramModel.FindMacrofilter(macroName);
            if (sourceMacrofilter == null)
                throw new KeyNotFoundException($"Referenced macrofilter \"{macroName}\" not found.");
            // If the identifier resolves to some other kind of source port, the 'as' cast gives
            // null, and that is reported as not found.
            Program.FilterInstanceOutput sourcePort = sourceMacrofilter.FindIdentifierSourcePort(variable) as Program.FilterInstanceOutput;
            if (sourcePort == null)
                throw new InvalidOperationException($"Referenced filter output with identifier \"{variable}\" in macro \"{macroName}\" not found.");
            controlsService.ProgramModel.ConnectPorts(sourcePort, targetPort);
        }

        /// <summary>
        /// Makes a control property the writer of an external program variable. The control output
        /// is found or added, and a port built from it with the variable's data type replaces the
        /// variable via ReplaceWith. An unknown variable name throws.
        /// </summary>
        protected override void AddComponentOutputBinding(IComponent component, string propertyName, IComponent provider, string variable)
        {
            HMIControl targetControl = controlsService.GetControl(component);
            ControlOutput sourcePort = targetControl.FindOutput(propertyName, provider) ?? targetControl.AddOutput(propertyName, provider);
            Program.GlobalParameterBase targetPort = controlsService.ProgramModel.FindExternal(variable);
            if (targetPort == null)
                throw new InvalidOperationException($"Referenced external program variable \"{variable}\" not found.");
            // suspend mode automation of macrofilters using the variable
            foreach (Program.Connection connection in targetPort.Connections)
            {
                Program.Macrofilter macrofilter = connection.DestinationPort.ParentMacro;
                // The destination port's parent macro reads the variable. It is suspended only on
                // its first encounter.
                if (suspendedMacrofilters.Contains(macrofilter) == false)
                {
                    suspendedMacrofilters.Add(macrofilter);
                    macrofilter.SuspendModeAutomation();
                }
            }

            // Suspension happens before this replacement, and modes are refreshed only when
            // ResumeSuspendedMacrofilters runs.
            ControlGlobalParameter unitePort = sourcePort.CreatePort(targetPort.DataType, targetPort);
            targetPort.ReplaceWith(unitePort);
        }

        /// <summary>
        /// Attaches the named macrofilter as the handler of the control event. An unknown name
        /// throws ArgumentException.
        /// </summary>
        protected override void AddComponentEventBinding(IComponent component, string eventName, string handlerName)
        {
            HMIControl sourceControl = controlsService.GetControl(component);
            Program.Macrofilter handlerMacrofilter = controlsService.ProgramModel.FindMacrofilter(handlerName);
            if (handlerMacrofilter == null)
                throw new ArgumentException($"Macrofilter \"{handlerName}\" not found.");
            sourceControl.AddEvent(eventName, handlerMacrofilter);
        }

        /// <summary>
        /// A null or empty name lets the designer host choose one. Otherwise the serialized name is
        /// requested.
        /// </summary>
        protected override Component CreateComponent(Type controlType, string name)
        {
            if (string.IsNullOrEmpty(name))
                return (Component) designerHost.CreateComponent(controlType);

            return (Component) designerHost.CreateComponent(controlType, name);
        }

        /// <summary>
        /// Applies per-port and per-event settings stored as child elements. Components without a
        /// registered HMI control are skipped. Non-element nodes and unrecognized element names are
        /// ignored.
        /// </summary>
        protected override void LoadComponentDesignerAttributes(IComponent component, XmlNode element)
        {
            HMIControl control = controlsService.FindControl(component);
            if (control == null)
                return;
            // Control properties
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                string propertyName = null;
                IComponent provider = null;
                XmlAttribute providerAttribute = node.Attributes["Property"];
                // The Property attribute selects the port, and its value is passed through
                // GetUpdatedPropertyName. Without it, propertyName stays null and the port
                // elements below are skipped.
                if (providerAttribute != null && string.IsNullOrEmpty(providerAttribute.Value) == false)
                {
                    propertyName = GetUpdatedPropertyName(component, providerAttribute.Value);
                    provider = ReadProviderAttribute(node);
                }
                if (node.Name == "InputVisibility" || node.Name == "OutputVisibility")
                {
                    if (propertyName == null)
                        continue;
                    bool hidden;
                    XmlAttribute hiddenAttribute = node.Attributes["Hidden"];
                    // A missing or unparsable Hidden value counts as visible.
                    if (hiddenAttribute == null || bool.TryParse(hiddenAttribute.Value, out hidden) == false)
                        hidden = false;
                    if (node.Name == "InputVisibility")
                    {
                        ControlInput input = control.FindInput(propertyName, provider);
                        if (input == null)
                        {
                            // Hiding a port that does not exist needs no port, so Hidden="true"
                            // for an absent input is a no-op. Hidden="false" adds the input and
                            // leaves it visible.
                            if (hidden)
                                continue;
                            input = control.AddInput(propertyName, provider);
                        }
                        input.IsHidden = hidden;
                    }
                    else
                    {
                        ControlOutput output = control.FindOutput(propertyName, provider);
                        if (output == null)
                        {
                            if (hidden)
                                continue;
                            output = control.AddOutput(propertyName, provider);
                        }
                        output.IsHidden = hidden;
                    }
                }
                else if (node.Name == "InputPortName" || node.Name == "OutputPortName")
                {
                    if (propertyName == null)
                        continue;
                    XmlAttribute nameAttribute = node.Attributes["Name"];
                    if (nameAttribute == null || string.IsNullOrEmpty(nameAttribute.Value))
                        continue;
                    string portName = nameAttribute.Value;
                    if (node.Name == "InputPortName")
                    {
                        ControlInput input = control.FindInput(propertyName, provider); ;
                        // Naming a port that is not yet present adds it, but hidden, so a custom
                        // name alone does not make the port visible.
                        if (input == null)
                        {
                            input = control.AddInput(propertyName, provider);
                            input.IsHidden = true;
                        }
                        input.SetUserName(portName);
                    }
                    else
                    {
                        ControlOutput output = control.FindOutput(propertyName, provider);
                        if (output == null)
                        {
                            output = control.AddOutput(propertyName, provider);
                            output.IsHidden = true;
                        }
                        output.SetUserName(portName);
                    }
                }
                else if (node.Name == "EventVisibility")
                {
                    XmlAttribute nameAttribute = node.Attributes["Name"];
                    XmlAttribute visibilityAttribute = node.Attributes["Visible"];
                    if (nameAttribute == null || visibilityAttribute == null || string.IsNullOrEmpty(nameAttribute.Value) || string.IsNullOrEmpty(visibilityAttribute.Value))
                        continue;
                    // Events are looked up by name among the component's events through
                    // TypeDescriptor, and names the component does not expose are ignored.
                    EventDescriptor eventDescriptor = TypeDescriptor.GetEvents(control.Component)[nameAttribute.Value];
                    if (eventDescriptor == null)
                        continue;
                    // Unlike Hidden, an unparsable Visible value defaults to visible.
                    if (bool.TryParse(visibilityAttribute.Value, out bool value) == false)
                        value = true;
                    control.SetEventVisibility(eventDescriptor, value);
                }
            }
        }

        /// <summary>
        /// Resumes automation and refreshes modes for each suspended macrofilter. Clearing the set
        /// afterwards makes a second call do nothing.
        /// </summary>
        public void ResumeSuspendedMacrofilters()
        {
            foreach (Program.Macrofilter macrofilter in suspendedMacrofilters)
            {
                macrofilter.ResumeModeAutomation();
                macrofilter.RefreshInstanceModes();
            }
            suspendedMacrofilters.Clear();
        }
    }
}
