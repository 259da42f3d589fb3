/*
 * Constraint attribute requiring an integer value to be an exact multiple of Divider, with a
 * translated message on failure.
 */
using TallaRo.Data.Dialogs;
using System;

namespace TallaRo.GridSearch
{
    public class IsDividable : Attribute, IValueConstraint
    {
        public int Divider { get; }

        public IsDividable(int divider)
        {
            Divider = divider;
        }

        /// <summary>
        /// A Divider of zero makes the modulo throw. Null passes, and 12 with Divider 4 passes
        /// while 10 fails.
        /// </summary>
        protected bool AssertValueIsDividable(int? value, string name, ref string errorMessage)
        {
            if (value != null)
            {
                if (value.Value % Divider != 0)
                {
                    errorMessage = Translator.Tr("Value of '{0}' should be dividable by {1}.", name, Divider);
                    return false;
                }
            }
            return true;
        }

        public bool IsValid(object value, string name, ref string errorMessage)
        {
            int? val = (int?)value;
            if (!AssertValueIsDividable(val, name, ref errorMessage))
                return false;
            return true;
        }
    }
}
