/*
 * Finds a filter instance input for undo: the base locator stores the instance and this class
 * stores the input name, so the port is looked up again each time it is needed. Two locators are
 * equal when their base locators match and their names match.
 */
using System;

namespace WelreVio.Program
{
    internal class UndoInstanceInputLocator : UndoInstanceLocator, IUndoPortLocator
    {
        private string portName;

        public UndoInstanceInputLocator(FilterInstanceInput input)
            : base(input.ParentFilter)
        {
            portName = input.Name;
        }

        public UndoInstanceInputLocator(FilterInstance instance, string inputName)
            : base(instance)
        {
            portName = inputName;
        }



        public FilterInstanceInput GetInstanceInput()
        {
            // Resolves the instance first and then finds the input by the stored name, throwing
            // InvalidOperationException when that name is no longer present.
            var inst = GetInstance();
            var input = inst.FindInput(portName);
            if (input == null)
                throw new InvalidOperationException(string.Format("Unable to locate input \"{0}\" of filter instance \"{1}\".", portName, inst.FullLocationDescription));

            return input;
        }

        public Port GetPort()
        {
            return GetInstanceInput();
        }

        protected bool Equals(UndoInstanceInputLocator other)
        {
            return base.Equals(other) && string.Equals(this.portName, other.portName);
        }

        public override int GetHashCode()
        {
            // Combines the base hash and the name hash with XOR, matching the two parts that
            // Equals compares.
            return base.GetHashCode() ^ this.portName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoInstanceInputLocator);
        }
    }
}
