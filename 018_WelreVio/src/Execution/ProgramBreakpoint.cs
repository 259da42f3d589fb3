using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

namespace WelreVio.Execution
{
    /// <summary>
    /// Represents a single program breakpoint in macrofilter execution.
    /// </summary>
    /// <remarks>Use this class (or its descendants) as dictionary keys - they define the object hash code and equality properly.</remarks>
    public abstract class ProgramBreakPoint : IEquatable<ProgramBreakPoint>
    {
        public readonly ExecutionRawLocation BreakPointLocation;
        private readonly bool BreakpointInFinalizeSection;

        protected ProgramBreakPoint(ExecutionRawLocation location, bool isInFinalizeSection)
        {
            BreakPointLocation = location;
            BreakpointInFinalizeSection = isInFinalizeSection;
        }

        /// <summary>
        /// Do the breakpoint conditions meet at the moment?
        /// </summary>
        protected virtual bool Active()
        {
            return true;
        }

        /// <summary>Is the action performed upon pausing explicit?</summary>
        public virtual bool HasExplicitActions
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Performs an action when the debugger breaks on this breakpoint.
        /// </summary>
        public virtual void AfterPausedAction()
        {
            // do nothing
        }

        /// <summary>
        /// Have we reached this breakpoint?
        /// </summary>
        /// <param name="currentLocation">Current program execution location.</param>
        /// <param name="hasMoreIterations">Are there more section iterations?</param>
        public bool Reached(ExecutionRawLocation currentLocation, bool hasMoreIterations)
        {
            // An instance index of -1 marks an [Outputs] breakpoint, which matches any instance of
            // the same class.
            bool positionEquals = BreakPointLocation.MacrofilterInstanceIndex == -1
                ? BreakPointLocation.ClassEquals(currentLocation) // breakpoint on a filter belonging to [Outputs] section
                : BreakPointLocation.Equals(currentLocation); // otherwise

            // A breakpoint in the Finalize section fires only on the last iteration. Active is
            // evaluated last, so only once the position matches.
            return positionEquals && (!hasMoreIterations || !BreakpointInFinalizeSection) && Active();
        }

        /// <summary>
        /// Gets execution program location of filter instance <paramref name="instance"/>.
        /// </summary>
        /// <param name="instance">A filter instance to get location of.</param>
        /// <param name="macrofilterInstance">An existing instance of <paramref name="instance"/>'s parent macrofilter,
        /// used to provide a macrofilter instance ID in the location. <c>null</c> otherwise.</param>
        public static ExecutionRawLocation InstanceLocation(FilterInstance instance, MacrofilterInstance macrofilterInstance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            int index = instance.FindExecutorInstanceIndex();

            // created for debugging, it should not be a situation anywhere in generic execution
            if (instance.ParentMacro == null || index < 0)
            {
                throw new ArgumentException("Attempt was made to create execution breakpoint location out of filter without parent macrofilter.");
            }

            // The Initialize section always uses variant 0.
            int variantIndex = 0;
            if (!instance.ParentSection.IsInitialize)
            {
                // find index of parent variant ("[Update]" -> 1, "[Finalize]" -> 2, etc.)
                variantIndex = instance.ParentVariant.FindVariantIndex();
            }

            Macrofilter ma = instance.ParentMacro;
            MacrofilterVariant variant = ma.Variants[variantIndex];

            if (macrofilterInstance == null)
            {
                // Without a given instance, the first non-ghost instance of the macrofilter is
                // used.
                macrofilterInstance = ma.Instances.FirstOrDefault(mi => !mi.IsGhostInstance);
            }

            // compute an execution instance index for this macrofilter
            int executorIndex;
            if (macrofilterInstance != null && !macrofilterInstance.IsGhostInstance)
            {
                executorIndex = ExecutorMapping.FindAntecedentIndex(index, variant, macrofilterInstance);
            }
            else
            {
                // Without a real instance, the index is the executor index minus one.
                executorIndex = instance.FindExecutorInstanceIndex() - 1;
            }

            return new ExecutionRawLocation(ma.Name, macrofilterInstance?.ExecutorId ?? MacrofilterInstance.ExecutorIdNotAssignedFlag, variant.FindVariantIndex(), executorIndex);
        }

        /// <summary>
        /// Gets execution program location of macrofilter variant <paramref name="variant"/>.
        /// </summary>
        /// <param name="variant">A macrofilter variant to get location of.</param>
        public static ExecutionRawLocation OutputsLocation(MacrofilterVariant variant, int instanceId = -1)
        {
            if (variant == null)
            {
                throw new ArgumentNullException("variant");
            }

            int instructionIndex = ExecutorMapping.GetMacrofilterOutputsIndex(variant) - 1;
            // With the default instanceId of -1, FirstOrDefault yields null unless an instance has
            // that id.
            return new ExecutionRawLocation(variant.ParentMacro.Instances.Where(instance => instance.ExecutorId == instanceId).FirstOrDefault(), variant, instructionIndex);
        }

        #region IEquatable interface implementation

        /// <summary>
        /// Determines equality against another breakpoint object. Descendants should use <see cref="Equals(object)"/>.
        /// </summary>
        public virtual bool Equals(ProgramBreakPoint other)
        {
            if (other == null)
            {
                return false;
            }
            return this.BreakPointLocation.Equals(other.BreakPointLocation) &&
                this.BreakpointInFinalizeSection == other.BreakpointInFinalizeSection;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ProgramBreakPoint);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields as Equals, so equal breakpoints hash alike. The
            // multiplications wrap around rather than throw.
            return ((unchecked(1099206059 * -1521134295) + BreakPointLocation.GetHashCode()) * -1521134295) + BreakpointInFinalizeSection.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Represents a breakpoint on a filter instance with undefined mandatory inputs.
    /// </summary>
    public class MandatoryInputBreakPoint : ProgramBreakPoint
    {
        private readonly FilterInstance instance;
        private readonly List<FilterInstanceInput> ports;

        /// <summary>
        /// Creates a new mandatory input port breakpoint
        /// </summary>
        /// <param name="filterInstance">The instance that the ports belong to.</param>
        /// <param name="problemPorts">Collection of ports without defined values.</param>
        public MandatoryInputBreakPoint(FilterInstance filterInstance, List<FilterInstanceInput> problemPorts)
            : base(InstanceLocation(filterInstance, null), filterInstance.ParentSection.IsFinalize)
        {
            // An empty list would leave Active always false, so it is rejected.
            if (problemPorts == null || problemPorts.Count == 0)
            {
                throw new ArgumentException("Empty list of ports for mandatory input ports breakpoint.");
            }
            this.ports = problemPorts;
            this.instance = filterInstance;
        }

        protected override bool Active()
        {
            // Becomes inactive once every listed port has a value, so execution no longer pauses
            // here.
            return ports.Any(port => port.HasMandatoryInputNotSet());
        }

        public override bool HasExplicitActions
        {
            get
            {
                return true;
            }
        }

        // Shows a message box: "XXX has undefined mandatory inputs: YYY. Please, define its value to continue."
        public override void AfterPausedAction()
        {
            string messageText, messageTitle;
            if (ports.Count == 1)
            {
                messageTitle = Translator.Tr("Undefined mandatory input");
                messageText = string.Format(Translator.Tr("An instance of {0} filter has a mandatory input {1}, which has not been set. "), instance.Name, ports[0].Name);
            }
            else
            {
                messageTitle = Translator.Tr("Undefined mandatory inputs");
                messageText = string.Format(Translator.Tr("An instance of {0} filter has mandatory inputs: "), instance.Name);
                messageText += string.Join(", ", ports.Select(port => port.Name)) + ". ";
            }
            messageText += Translator.Tr("Please, define its value to continue.");
            MessageBox.Show(messageTitle, messageText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Determines equality against another breakpoint object.
        /// </summary>
        public override bool Equals(ProgramBreakPoint other)
        {
            var otherMandatoryInputBreakPoint = other as MandatoryInputBreakPoint;
            // The same filter instance is also required. A breakpoint of another subclass is never
            // equal, because each override checks its own type.
            return otherMandatoryInputBreakPoint != null && otherMandatoryInputBreakPoint.instance == this.instance && base.Equals(other);
        }
    }

    /// <summary>
    /// Represents a breakpoint created by "Run to Here" action.
    /// </summary>
    public class RunUntilHereBreakPoint : ProgramBreakPoint
    {
        public RunUntilHereBreakPoint(FilterInstance filterInstance, MacrofilterInstance macroInstance)
            : base(InstanceLocation(filterInstance, macroInstance), filterInstance.ParentSection.IsFinalize)
        {
        }

        public RunUntilHereBreakPoint(MacrofilterVariant outputVariant, MacrofilterInstance macroInstance)
            : base(OutputsLocation(outputVariant, macroInstance.ExecutorId), false)
        {
        }

        public override bool Equals(ProgramBreakPoint other)
        {
            // Only equal to another Run-to-Here breakpoint at the same location, never to a
            // mandatory-input one.
            return other is RunUntilHereBreakPoint && base.Equals(other);
        }
    }

}
