/*
 * Constraint attribute that accepts a string only if it parses to a defined member of EnumType.
 */
using System;
using TallaRo.Data.Dialogs;

namespace TallaRo.GridSearch
{
    public class IsValidEnumValue : Attribute, IValueConstraint
    {
        public Type EnumType { get; }

        public IsValidEnumValue(Type type)
        {
            EnumType = type;
        }

        public bool IsValid(object value, string name, ref string errorMessage)
        {
            string enumValue = value as string;
            // Non-string values and null are accepted without any check.
            if (enumValue == null)
                return true;

            if (string.IsNullOrEmpty(enumValue))
                return true;

            try
            {
                // Numeric text parses even when it names no member, so IsDefined catches it. For
                // example, "99" parses but fails when no member has that value. Parse errors fall
                // to the catch block.
                object parsed = Enum.Parse(EnumType, enumValue);
                bool isDefined = Enum.IsDefined(EnumType, parsed);
                if (!isDefined)
                {
                    errorMessage = Translator.Tr("Invalid value '{0}' for filed '{1}'", value, name);
                    return false;
                }
                return true;
            }
            catch
            {
                errorMessage = Translator.Tr("Invalid value '{0}' for filed '{1}'", value, name);
                return false;
            }
        }
    }
}
