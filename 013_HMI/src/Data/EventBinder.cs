using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace HMI.Data
{
    using Garmetra;
    using String = System.String;
    using ZENLEVIO.Common;

    /// <summary>
    /// Provides functionality for easy binding an HMI event to runtime.
    /// </summary>
    internal class EventBinder : IHMIEventSource
    {
        /// <summary>
        /// Initializes new instance of the EventBinder class.
        /// </summary>
        /// <param name="ev">HMI component event.</param>
        /// <param name="macroDesc">Description of the event handling macrofilter passed as GARMETRA struct value.</param>
        /// <param name="executionHandler">Handler of the macrofilter execution.</param>
        public EventBinder(EventDescriptor ev, Struct macroDesc, IHMIEventHandler executionHandler)
        {
            if (ev == null) 
                throw new ArgumentNullException("ev");
            if (macroDesc == null)
                throw new ArgumentNullException("macroDesc");
            if (executionHandler == null)
                throw new ArgumentNullException("executionHandler");

            // Name and Inputs are read before the name check, so a description without these
            // fields fails here rather than with the ArgumentException below.
            string macroName = macroDesc["Name"].asString().Value;
            List macroInputs = macroDesc["Inputs"].asList();
            if (string.IsNullOrWhiteSpace(macroName))
                throw new ArgumentException("Invalid event handling macrofilter name.");

            // Create event handling macrofilter instance
            handlerId = executionHandler.InitHMIEventHandler(macroName);
            // The handler instance is created before the converter is validated, so a later
            // exception in this constructor leaves that instance created but unbound.
            this.executionHandler = executionHandler;

            // Determine action folding kind
            FoldingKind = FindFoldingKind(ev);

            // Find event arguments converter
            converter = EventTypeInfo.GetEventArgsConverter(ev);
            if (converter == null)
                throw new InvalidOperationException("Unable to bind HMI event \""+ev.ComponentType.Name+"."+ev.Name+"\". Component event type is invalid or unsupported.");

            // if no parameters skip further processing
            if (macroInputs.Count == 0)
            {
                // A null array marks "no inputs"; InitExecutionUnit tests for null instead of
                // iterating an empty array.
                parameters = null;
                return;
            }

            // Bind event arguments to event handling macrofilter
            var argumentsDesc = converter.ParametersDescription;
            // The array follows macro input order, so parameters[i] always feeds macro input i,
            // whatever position the matching event argument has.
            parameters = new Parameter[macroInputs.Count];
            for (int i = 0; i < macroInputs.Count; i++)
            {
                Struct inputDesc = macroInputs[i].asStruct();
                string inputName = inputDesc["Name"].asString().Value;
                string inputTypeStr = inputDesc["Type"].asString().Value;
                // Every macro input must carry the "in" prefix; an input such as "inX" binds to
                // the event argument named "X".
                if (String.IsNullOrEmpty(inputName) || !inputName.StartsWith("in") || String.IsNullOrEmpty(inputTypeStr))
                    throw new InvalidOperationException("Invalid event handling macrofilter input definition.");

                // Skip 'in' prefix to get real parameter name
                inputName = inputName.Substring(2);

                // Resolve parameter type
                if (!Garmetra.Type.Env.HasType(inputTypeStr))
                    throw new InvalidOperationException("Type \"" + inputTypeStr + "\" for event handling macrofilter \"" + macroName + "\" is not recognized.");
                Garmetra.Type inputType = Garmetra.Type.Env.GetType(inputTypeStr);

                // Find appropriate event argument by name
                int argumentIndex = -1;
                // Matching is by exact, case-sensitive name; the first event argument with that
                // name wins.
                for (int j = 0; j < argumentsDesc.Count; j++)
                    if (argumentsDesc[j].Name == inputName) { argumentIndex = j; break; }
                if (argumentIndex < 0)
                    throw new InvalidOperationException("Unable to use macrofilter \"" + macroName + "\" as event handler for event \"" + ev.ComponentType.Name + "." + ev.Name + "\". Input parameter \"" + inputName + "\" is not supported by event data converter.");

                // Check parameter types equivalency
                if (!inputType.Equals(argumentsDesc[argumentIndex].Type))
                    throw new InvalidOperationException(String.Format("Unable to use macrofilter \"{0}\" as event handler for event \"{1}.{2}\". Input parameter \"{3}\" type mismatch. Macrofilter input type is \"{4}\" but expected \"{5}\"", macroName, ev.ComponentType.Name, ev.Name, inputName, inputType, argumentsDesc[argumentIndex].Type));

                // init parameter structure state
                parameters[i] = new Parameter(i, argumentIndex, inputType);
            }
        }

        /// <summary>
        /// Chooses how queued occurrences of this event may be merged, based only on the event name
        /// and, for "...Changed" events, on the argument type.
        /// </summary>
        private static HMIEventFolding FindFoldingKind(EventDescriptor ev)
        {
            // The folding kind is determined by the event name.
            string name = ev.Name;
            if (name.EndsWith("Changed"))
            {
                // A plain EventArgs carries no data, so any two occurrences are interchangeable
                // and can fold globally; typed arguments differ per occurrence and fold
                // individually.
                System.Type argsType = EventTypeInfo.GetEventArgsType(ev);
                if (argsType == typeof(System.EventArgs))
                    return HMIEventFolding.Global;
                else
                    return HMIEventFolding.Individual;
            }
            else
            {
                switch (name)
                {
                    // High-frequency motion and resize events fold individually, so a burst of
                    // them can be merged.
                    case "DragOver": return HMIEventFolding.Individual;
                    case "MouseHover": return HMIEventFolding.Individual;
                    case "MouseMove": return HMIEventFolding.Individual;
                    case "Move": return HMIEventFolding.Individual;
                    case "Resize": return HMIEventFolding.Individual;
                    case "Scroll": return HMIEventFolding.Individual;

                    // Discrete user actions get Action folding so that each occurrence counts on
                    // its own.
                    case "Click": return HMIEventFolding.Action;
                    case "DoubleClick": return HMIEventFolding.Action;
                    case "DragDrop": return HMIEventFolding.Action;
                    case "MouseClick": return HMIEventFolding.Action;
                    case "MouseDoubleClick": return HMIEventFolding.Action;
                    case "MouseWheel": return HMIEventFolding.Action;

                    // Every other event name, including unknown ones, is treated as Serializable.
                    default: return HMIEventFolding.Serializable;
                }
            }
        }

        /// <summary>
        /// Gets id of the HMI event handler.
        /// </summary>
        public int HandlerId
        {
            get { return handlerId; }
        }

        /// <summary>
        /// Gets HMI events action folding kind.
        /// </summary>
        public HMIEventFolding FoldingKind { get; private set; }

        /// <summary>
        /// Event handler method.
        /// Invoked as the component event handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Component event arguments.</param>
        private void HandleEvent(object sender, EventArgs e)
        {
            // Runs on the thread that raised the component event; the item only captures the
            // arguments, and conversion waits until InitExecutionUnit.
            HMIEventItem item = new HMIEventItem(this, e);
            executionHandler.ProcessHMIEvent(item);
        }

        /// <summary>
        /// Binds the event handled by the event handling macrofilter to HMI component event.
        /// </summary>
        /// <param name="component">HMI component containing event to handle.</param>
        /// <param name="ev">The event to handle.</param>
        public void BindToEvent(Object component, EventDescriptor ev)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // HandleEvent takes (object, EventArgs), so CreateDelegate succeeds only when the
            // event's delegate type has a compatible signature; otherwise it throws here.
            MethodInfo handlerInfo = typeof(EventBinder).GetMethod("HandleEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            System.Delegate handlerDelegate = System.Delegate.CreateDelegate(ev.EventType, this, handlerInfo);
            // The handler is never removed in this class, so the component keeps this binder alive
            // for as long as the subscription exists.
            ev.AddEventHandler(component, handlerDelegate);
        }

        /// <summary>
        /// Initializes the execution unit responsible for the execution of the event handling macrofilter
        /// for the next execution using the event arguments passed in EventArgs instance.
        /// </summary>
        /// <param name="args">Event arguments actually raised by the HMI event.</param>
        /// <returns>True if actually raised event should be processed; false if this event should be skipped
        /// because the execution unit could not be reinitialized.</returns>
        public bool InitExecutionUnit(EventArgs args)
        {
            // If reinitialisation fails, no inputs are written and the caller drops this
            // occurrence.
            if (!Executor.ReinitExecutionUnit(handlerId))
                return false;
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    Parameter parameter = parameters[i];
                    // Reuses the Data object held by the Parameter, so each event overwrites the
                    // previous event's value before it is serialised.
                    converter.ConvertParameter(args, parameter.ArgumentIndex, parameter.Data);
                    parameter.SendInputData(handlerId);
                }
            }
            return true;
        }

        /// <summary>
        /// Id of the event handling macrofilter instance.
        /// </summary>
        private int handlerId;
        /// <summary>
        /// Handler of the macrofilter execution.
        /// </summary>
        private IHMIEventHandler executionHandler;
        /// <summary>
        /// Converter of the event arguments.
        /// </summary>
        private IGarmetraEventConverter converter;
        /// <summary>
        /// Inputs of the event handling macrofilter; null if there are none.
        /// </summary>
        private Parameter[] parameters;

        /// <summary>
        /// Represents a parameter (input) of the event handling macrofilter accessible via this EventBinder.
        /// </summary>
        private class Parameter
        {
            /// <summary>
            /// Initializes new instance of the Parameter class.
            /// </summary>
            /// <param name="macroInputIndex">Index of the macro input parameter corresponding to this Parameter instance.</param>
            /// <param name="argIndex">Index of the event arguments parameter providing
            /// value of the input parameter of the event handling macro filter.</param>
            /// <param name="dataType">Data type of the input parameter.</param>
            public Parameter(int macroInputIndex, int argIndex, Garmetra.Type dataType) 
            {
                // MacroInputIndex addresses the macro input and ArgumentIndex the converter's
                // argument list; the two differ whenever names come in a different order.
                this.MacroInputIndex = macroInputIndex;
                this.ArgumentIndex = argIndex;
                this.Data = dataType.NewData();
                // With a constant binary size the writer can be presized; otherwise it grows as it
                // writes.
                if (dataType.HasConstBinarySize)
                    this.SerializationWriter = new Writer(dataType.GetDataSize());
                else
                    this.SerializationWriter = new Writer();
            }
            /// <summary>
            /// Index of the input parameter of the event handling macro filter.
            /// </summary>
            public readonly int MacroInputIndex;
            /// <summary>
            /// Index of event arguments parameter providing value of the input parameter of the
            /// event handling macro filter.
            /// </summary>
            public readonly int ArgumentIndex;
            /// <summary>
            /// Data representing value of the macro filter or this parameter.
            /// </summary>
            public readonly Garmetra.Data Data;
            /// <summary>
            /// Serialization writer used to send value of this parameter to macro filter.
            /// </summary>
            public readonly Writer SerializationWriter;

            public void SendInputData(int unitId)
            {
                // Reset before each write, so the buffer never holds data from an earlier event.
                SerializationWriter.Reset();
                Data.Type.WriteDataToBinary(SerializationWriter, Data);
                // The whole internal buffer is passed, which may be larger than the bytes just
                // written.
                Executor.SetProcessInputStream(unitId, MacroInputIndex, SerializationWriter.GetInternalBuffer());
            }
        } // class Parameter
    } // class EventBinder
} // namespace HMI.Data
