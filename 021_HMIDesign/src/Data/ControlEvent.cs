/*
 * Binds one event of an HMI control to a macrofilter handler. The constructor and SetHandler both
 * check that the macrofilter is an eligible handler and that its inputs match the parameters of
 * the event's converter; a rejected handler throws and leaves the object unchanged. Removal goes
 * through the parent HMIControl, which calls BeforeRemoved first so an undo action can be
 * recorded. SetHandler records its own undo action and notifies the parent service after the swap.
 */
using System;
using System.ComponentModel;
using System.Linq;
using WelreVio.Program;
using WelreVio.UndoEngine;
using HMI.Data;

namespace HMI.Design.Data
{
    internal class ControlEvent
    {
        private HMIControl parentControl;
        private EventDescriptor controlEvent;
        /// <summary>
        /// Obtained once in the constructor and kept for the object's lifetime, so every later
        /// SetHandler is checked against the same parameter list.
        /// </summary>
        private IGarmetraEventConverter converter;
        private Macrofilter macroHandler;

        public ControlEvent(HMIControl parent, EventDescriptor ev, Macrofilter macro)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (ev == null)
                throw new ArgumentNullException("ev");
            if (macro == null)
                throw new ArgumentNullException("macro");

            parentControl = parent;
            controlEvent = ev;
            converter = EventTypeInfo.GetEventArgsConverter(ev);
            if (converter == null)
                throw new InvalidOperationException(String.Format("Unable to use event \"{0}\" of control \"{1}\" as source of HMI events.",
                                                                  ev.Name, ev.ComponentType.Name));

            // Eligibility is checked before compatibility, so a macrofilter failing both reports
            // the eligibility message.
            if (!IsValidEventHandler(macro))
                throw new ArgumentException(String.Format("Macrofilter \"{0}\" cannot be used as HMI control event handler.", macro.Name));

            if (!IsEventHandlerCompatible(macro, converter))
                throw new ArgumentException(String.Format("Macrofilter \"{0}\" is not a compatible event handler for event \"{1}.{2}\".",
                                                          macro.Name, ev.ComponentType.Name, ev.Name));

            macroHandler = macro;
        }

        public HMIControl Parent
        {
            get { return parentControl; }
        }

        public string Name
        {
            get { return controlEvent.Name; }
        }

        public EventDescriptor Event
        {
            get { return controlEvent; }
        }

        public Macrofilter Handler
        {
            get { return macroHandler; }
        }

        /// <summary>
        /// Called by HMIControl.RemoveEvent and RemoveEventsOfHandler while this event is still in
        /// the parent's list, and for each event from HMIControl.BeforeRemoved; it records an undo
        /// action only when the undo engine is active.
        /// </summary>
        internal void BeforeRemoved()
        {
            ProgramChangeService changeService = parentControl.ParentService.ProgramModel.ChangeService;
            if (changeService.IsUndoEngineActive)
                changeService.UndoEngine.AddUndoAction(new HMIControlEventRemoveUndoAction(this));
        }

        public void Remove()
        {
            // If this event is not in the parent's list, RemoveEvent returns false and nothing
            // changes.
            parentControl.RemoveEvent(this);
        }

        public void SetHandler(Macrofilter macro)
        {
            if (macro == null)
                throw new ArgumentNullException("macro");
            // Re-setting the current handler returns before any check, so no undo action is
            // recorded and no change notification is sent.
            if (macro == macroHandler)
                return;
            if (!IsValidEventHandler(macro))
                throw new ArgumentException("Specified macrofilter is not valid for HMI control event handler.");
            if (!IsEventHandlerCompatible(macro, converter))
                throw new ArgumentException(String.Format("Macrofilter \"{0}\" is not a compatible event handler for event \"{1}.{2}\".",
                                                          macro.Name, controlEvent.ComponentType.Name, controlEvent.Name));

            // The undo action is built while macroHandler still holds the old handler, and it
            // receives the new handler's name.
            ProgramChangeService changeService = parentControl.ParentService.ProgramModel.ChangeService;
            if (changeService.IsUndoEngineActive)
                changeService.UndoEngine.AddUndoAction(new HMIControlEventChangedUndoAction(this, macro.Name));

            macroHandler = macro;
            // The service is notified only after the new handler is stored.
            parentControl.ParentService.OnEventHandlersChanged();
        }

        /// <summary>
        /// True only for a macrofilter that is neither main nor temporary, lives in the main
        /// module, has Step structure and Normal use type.
        /// </summary>
        internal static bool IsValidEventHandler(Macrofilter macro)
        {
            return !macro.IsMain && !macro.IsTemporary &&
                   macro.ParentModule.IsMain &&
                   macro.Structure == MacroStructure.Step &&
                   macro.UseType == MacroUseType.Normal;
        }

        /// <summary>
        /// Each macrofilter input must match, by name and converted type, a parameter of the
        /// converter; unused converter parameters are ignored, so a macrofilter with no inputs is
        /// always compatible. A null macrofilter or a non-Normal use type gives false.
        /// </summary>
        internal static bool IsEventHandlerCompatible(Macrofilter macro, IGarmetraEventConverter converter)
        {
            if (macro == null || macro.UseType != MacroUseType.Normal)
                return false;
            foreach (var input in macro.Inputs)
            {
                string pname = input.Name;
                // A leading "in" is stripped before lookup, so an input named "inValue" is matched
                // against a parameter named "Value", and an input named "Value" is matched as is.
                if (pname.StartsWith("in"))
                    pname = pname.Substring(2);
                var parameter = converter.ParametersDescription.FirstOrDefault(p => p.Name == pname);
                if (parameter == null)
                    return false;
                if (!input.Type.ToGarmetraType().Equals(parameter.Type))
                    return false;
            }
            return true;
        }
    }
}
