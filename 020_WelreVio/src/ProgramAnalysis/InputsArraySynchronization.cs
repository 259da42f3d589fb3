/*
 * Reports a warning that two or more typed inputs need corresponding array elements, together with
 * the synchronization state found for them. The constructor builds both the short and the long
 * description before the object exists, takes the location from the first input, and takes the
 * program and variant from the first inputs that have them. A problem whose state is one of the
 * two manual-mark values counts as ignored and gets the "manually marked" text in place of the
 * warning. Equality ignores input order, and FindSibling rebuilds the same problem against a
 * cloned model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreVio;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio.ProgramAnalysis
{
    public class InputsArraySynchronization : ProgramProblem
    {
        private readonly List<GarmetraTypedInput> inputs;

        public ArraysSynchronization SynchronizationState
        {
            get;
        }

        /// <summary>
        /// The base arguments are evaluated before the body runs, so an empty sequence already
        /// fails in inputs.First() with InvalidOperationException, and the sequence is enumerated
        /// several times before it is copied.
        /// </summary>
        public InputsArraySynchronization(IEnumerable<GarmetraTypedInput> inputs, ArraysSynchronization synchronizationState) : base(ProgramProblemLevel.Warning,
            BuildDescription(inputs, synchronizationState, false), 
            inputs.First().FullLocationDescription, false, FindParentProgram(inputs), FindParentVariant(inputs), BuildDescription(inputs, synchronizationState, true), true)
        {
            this.inputs = inputs.ToList();
            // A single input passes base construction but is rejected here, because a
            // synchronization problem needs at least two inputs.
            if (this.inputs.Count < 2)
            {
                throw new ArgumentException("Too short list of inputs in InputsArraySynchronization.");
            }
            this.SynchronizationState = synchronizationState;
        }

        /// <summary>
        /// These two states match the ones that BuildDescription turns into the "manually marked"
        /// message, so an ignored problem always carries that text.
        /// </summary>
        public override bool IsIgnored => SynchronizationState == ArraysSynchronization.ManuallyMarkedAsSynchronized ||
            SynchronizationState == ArraysSynchronization.ManuallyMarkedAsSynchronizedInParentMacro;

        private static MacrofilterVariant FindParentVariant(IEnumerable<GarmetraTypedInput> inputs)
        {
            // Inputs without a parent variant are skipped, and the result is null when no input
            // has one.
            return inputs.Select(i => i.ParentMacroVariant).Where(p => p != null).FirstOrDefault();
        }

        private static ProgramModel FindParentProgram(IEnumerable<GarmetraTypedInput> inputs)
        {
            // Same rule as FindParentVariant: the first non-null parent program wins, and the
            // result is null if there is none.
            return inputs.Select(i => i.ParentProgram).Where(p => p != null).FirstOrDefault();
        }

        public IEnumerable<GarmetraTypedInput> Inputs
        {
            get
            {
                return this.inputs;
            }
        }

        public FilterInstance Filter
        {
            get
            {
                // The result is null when the first input is not a FilterInstanceInput, even if
                // later inputs are.
                return (this.inputs.First() as FilterInstanceInput)?.ParentFilter;
            }
        }

        public static bool operator ==(InputsArraySynchronization a, InputsArraySynchronization b)
        {
            if(ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object make these comparisons skip this overloaded operator, which
            // would otherwise call itself.
            if (((object)a) == null || ((object)b) == null)
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(InputsArraySynchronization a, InputsArraySynchronization b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is InputsArraySynchronization)
            {
                InputsArraySynchronization p = (InputsArraySynchronization)obj;

                // Equal counts plus a full-size Intersect mean the same distinct inputs in any
                // order, so {A, B} and {B, A} with the same state compare equal: the intersection
                // has 2 elements and each list has 2.
                return 
                    this.inputs.Count == p.inputs.Count &&
                    this.inputs.Intersect(p.inputs).Count() == this.inputs.Count &&
                    this.SynchronizationState == p.SynchronizationState;
            }
            return false;
        }

        private static string InputsListToString(IEnumerable<GarmetraTypedInput> inputs)
        {
            // A null or empty sequence yields an empty string, which also keeps Aggregate without
            // a seed from throwing on no elements.
            if (inputs == null || !(inputs.Any()))
            {
                return string.Empty;
            }
            return inputs.Select(input => $"  • {input.FullLocationDescription}")
                .Aggregate((curr, input) => curr + "\n" + input);
        }

        /// <summary>
        /// Only the state is hashed, because Equals ignores input order; equal objects always share
        /// a state, so they also share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.SynchronizationState;
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            List<GarmetraTypedInput> siblingInputs = new List<GarmetraTypedInput>();
            // Each input is replaced by its counterpart in the cloned model, in the same order,
            // and the new constructor repeats the two-input check on the result.
            foreach(GarmetraTypedInput input in this.inputs)
            {
                GarmetraTypedInput siblingInput = (GarmetraTypedInput)input.FindSibling(clonedModel);
                siblingInputs.Add(siblingInput);
            }

            return new InputsArraySynchronization(siblingInputs, SynchronizationState);
        }

        private static string BuildDescription(IEnumerable<GarmetraTypedInput> inputs, ArraysSynchronization synchronizationState, bool longFormat)
        {
            // The manual-mark states take precedence over longFormat, so both description slots
            // get the same sentence.
            if(synchronizationState == ArraysSynchronization.ManuallyMarkedAsSynchronized || synchronizationState == ArraysSynchronization.ManuallyMarkedAsSynchronizedInParentMacro)
            {
                return Translator.Tr("Arrays have been manually marked as synchronized.");
            }

            if(longFormat)
            {
                // The long form puts each input's location on its own bulleted line under the
                // heading, and a null sequence leaves only the heading.
                StringBuilder sb = new StringBuilder(Translator.Tr("Corresponding array elements are required on the following inputs:"));
                if (inputs != null)
                {
                    foreach (GarmetraTypedInput input in inputs)
                        sb.AppendLine().Append($"  • {input.FullLocationDescription}");
                }
                return sb.ToString();
            }
            
            return Translator.Tr("Array elements on the inputs do not correspond to each other.");
        }
    }
}
