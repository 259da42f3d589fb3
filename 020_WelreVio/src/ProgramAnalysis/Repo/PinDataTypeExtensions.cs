/*
 * Extension predicates on PinDataType for array-related checks. The widest check is built in
 * layers: a true array, a type that auto-converts to an array through the given conversions
 * provider, or a Matrix, which counts as a quasi-array. A separate check picks out the Integer and
 * Real numeric types by name.
 */
using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis.Repo
{
    internal static class PinDataTypeExtensions
    {
        public static bool IsArrayQuasiArrayOrAutoConvertableToArray(
                this PinDataType type,
                DataTypeConversionsProvider conversionsProvider)
        {
            // The broadest test, and the one the port grouping code relies on to decide whether a
            // port can be array-like.
            return type.IsArrayOrAutoConvertableToArray(conversionsProvider) || type.IsQuasiArray();
        }

        public static bool IsArrayOrAutoConvertableToArray(
                this PinDataType type,
                DataTypeConversionsProvider conversionsProvider)
        {
            return type.IsArray || type.IsAutoConvertableToArray(conversionsProvider);
        }

        public static bool IsAutoConvertableToArray(
                this PinDataType type,
                DataTypeConversionsProvider conversionsProvider)
        {
            return PinDataTypesHelper.IsTypeAutoConvertableToArray(type, conversionsProvider);
        }

        public static bool IsQuasiArray(this PinDataType type)
        {
            // Compares the basic type name, not the full name that IsAnyNumericType uses.
            return type.GetBasicTypeName() == "Matrix";
        }

        public static bool IsAnyNumericType(this PinDataType type)
        {
            // Matches the full type name exactly against the two names; any other name returns
            // false.
            return type.GetTypeName() == "Integer" || type.GetTypeName() == "Real";
        }
    }
}
