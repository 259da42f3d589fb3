/*
 * Constraint attribute requiring an integer value to be at least MinValue. The value must be null
 * or a boxed int.
 */
using TallaRo.Data.Dialogs;
using System;

namespace TallaRo.GridSearch
{
    public class IsGreaterOrEqual : Attribute, IValueConstraint
    {
        public int MinValue { get; }

        public IsGreaterOrEqual(int minValue)
        {
            MinValue = minValue;
        }

        /// <summary>
        /// Equality passes despite the method name, and a null value is accepted.
        /// </summary>
        protected bool AssertValueGreaterThan(int? value, string name, ref string errorMessage)
        {
            if ((value != null) && (value < MinValue))
            {
                errorMessage = Translator.Tr("Value of '{0}' should be greater or equal to {1}.", name, MinValue);
                return false;
            }
            return true;
        }

        public bool IsValid(object value, string name, ref string errorMessage)
        {
            int? val = (int?)value;
            if (!AssertValueGreaterThan(val, name, ref errorMessage))
                return false;
            return true;
        }
    }
}
