/*
 * Constraint attribute that checks an integer value against inclusive bounds and writes a
 * translated message when the value falls outside them.
 */
using System;
using TallaRo.Data.Dialogs;

namespace TallaRo.GridSearch
{
    public class InRange : Attribute, IValueConstraint
    {
        public int MinValue { get; }
        public int MaxValue { get; }

        public InRange(int minValue, int maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        /// <summary>
        /// The maximum is checked before the minimum, so a single message is written. A null value
        /// passes.
        /// </summary>
        protected bool AssertValueInRange(int? value, string name, ref string errorMessage)
        {
            if (value != null)
            {
                if (value > MaxValue)
                {
                    errorMessage = Translator.Tr("Value of '{0}' should be smaller or equal to {1}.", name, MaxValue);
                    return false;
                }
                if (value < MinValue)
                {
                    errorMessage = Translator.Tr("Value of '{0}' should be greater or equal to {1}.", name, MinValue);
                    return false;
                }
            }
            return true;
        }

        public bool IsValid(object value, string name, ref string errorMessage)
        {
            // The value must be a boxed int or null, because any other boxed type makes this
            // unboxing cast throw.
            int? val = (int?)value;
            if (!AssertValueInRange(val, name, ref errorMessage))
                return false;
            return true;
        }
    }
}
