/*
 * Exception for a pin data type expression that cannot be used; both constructors keep the
 * offending text in TypeName and quote it in the message, the second adding a description after
 * it.
 */
using System;


namespace WelreVio
{
    public class BadPinDataTypeExpression : ApplicationException
    {
        public string TypeName { get; private set; }

        public BadPinDataTypeExpression(string typeName)
            : base(string.Format("Invalid type expression \"{0}\"", typeName))
        {
            TypeName = typeName;
        }

        public BadPinDataTypeExpression(string typeName, string description)
            : base(string.Format("Invalid type expression \"{0}\". {1}", typeName, description))
        {
            TypeName = typeName;
        }
    }
}
