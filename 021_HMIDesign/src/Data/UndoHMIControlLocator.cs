/*
 * Identifies an HMI control for undo actions by its service, site name and type hash instead of
 * holding the HMIControl. GetControl looks the name up again in the service and throws when it is
 * missing or its component type hash differs from the one captured. Equality and hashing use only
 * the service reference and name.
 */
using System;
using System.ComponentModel;
using WelreVio.Program;

namespace HMI.Design.Data
{
    internal class UndoHMIControlLocator
    {
        private HMIControlsService controlsService;
        private string controlName;
        private int controlTypeHash;

        public UndoHMIControlLocator(HMIControl control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            this.controlsService = control.ParentService;
            this.controlName = control.Name;
            // The type hash is captured once here and compared by GetControl, so a control of
            // another type under the same name is rejected.
            this.controlTypeHash = control.Component.GetType().GetHashCode();
        }

        public HMIControl GetControl()
        {
            HMIControl control = controlsService.FindControl(controlName);
            if (control == null || control.Component == null || control.Component.GetType().GetHashCode() != controlTypeHash)
                throw new InvalidOperationException(String.Format("Unable to locate HMI control \"{0}\".", controlName));
            return control;
        }

        public IComponent GetComponent(string name)
        {
            IComponent component = controlsService.FindComponent(name);
            if (component == null)
                throw new InvalidOperationException(String.Format("Unable to locate HMI component \"{0}\".", name));
            return component;
        }

        /// <summary>
        /// The type hash is left out, so two locators for the same name in the same service are
        /// equal even if captured from controls of different types.
        /// </summary>
        protected bool Equals(UndoHMIControlLocator other)
        {
            return other != null
                   && ReferenceEquals(controlsService, other.controlsService)
                   && controlName == other.controlName;
        }

        public override int GetHashCode()
        {
            // Combines the same two fields Equals compares, so equal locators give equal hash
            // codes.
            return controlsService.GetHashCode() ^ controlName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoHMIControlLocator);
        }
    }
}
