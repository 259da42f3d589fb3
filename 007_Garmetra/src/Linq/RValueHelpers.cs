/*
 * Helpers over an rValue laid out as a struct whose field 0 is a type name string and whose field
 * 1 is a union carrying the actual value.
 */
using System;

namespace Garmetra.Linq
{
    public static class RValueHelpers
    {
        public static Data GetValue(Data rValue)
        {
            return GetUnion(rValue).Value;
        }

        public static bool HasDefaultValue(Data rValue, Type type)
        {
            // A fresh default for the type is compared with the data rebuilt from the rValue, so
            // the result is true only when the two compare equal.
            var dvalue = type.NewData();
            var value = Type.CreateDataFromRValue(type, rValue.asStruct());
            return dvalue.Equals(value);

        }

        public static bool IsNull(Data rValue)
        {
            return GetValue(rValue).TypeKind == TypeKind.NULL;
        }

        public static Union GetUnion(Data rValue)
        {
            return rValue.asStruct()[1].asUnion();
        }

        public static string GetTypeName(Data rValue)
        {
            var tname = rValue.asStruct()[0].asString().Value;
            // An empty or null stored name falls back to the type name of the value held inside
            // the union.
            if (!string.IsNullOrEmpty(tname))
            {
                return tname;
            }
            return GetValue(rValue).TypeName;
        }
    }
}
