/*
 * Records where a filter instance output lives, as the base instance locator plus the output's
 * name, so the output can be found again later. GetInstanceOutput finds the instance first, then
 * looks up the output by name each time it is called.
 */
using System;
using WelreVio.ProgramAnalysis;

namespace WelreVio.Program
{
    internal class UndoInstanceOutputLocator : UndoInstanceLocator, IUndoPortLocator
    {
        private string portName;

        public UndoInstanceOutputLocator(FilterInstanceOutput output)
            : base(output.ParentFilter)
        {
            portName = output.Name;
        }

        public UndoInstanceOutputLocator(FilterInstance instance, string outputName)
            : base(instance)
        {
            portName = outputName;
        }

        public FilterInstanceOutput GetInstanceOutput()
        {
            FilterInstance instance = GetInstance();
            FilterInstanceOutput output = instance.FindOutput(portName);
            // A missing output is not returned as null: the exception names both the output and
            // the instance's full location.
            if (output == null)
                throw new InvalidOperationException(string.Format(
                    "Unable to locate output \"{0}\" of filter instance \"{1}\".", portName, 
                    instance.FullLocationDescription));
            return output;
        }

        public Port GetPort()
        {
            return GetInstanceOutput();
        }
        
        /// <summary>
        /// Two locators are equal only when the base locators are equal and the output names match
        /// in an ordinal, case-sensitive comparison.
        /// </summary>
        protected bool Equals(UndoInstanceOutputLocator other)
        {
            return base.Equals(other) && string.Equals(portName, other.portName);
        }

        public override int GetHashCode()
        {
            // The hash combines the same two parts that Equals compares, so equal locators hash
            // alike.
            return base.GetHashCode() ^ portName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoInstanceOutputLocator);
        }
    }
}
