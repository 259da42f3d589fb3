using System.Globalization;

namespace Garmetra
{
    /// Provides formatting of basic C# typed real numbers.
    public static class Formatter
    {
        /// Define format of type Float
        public static string FloatFormat = "F3";

        /// Defines format of type Double
        public static string DoubleFormat = "F3";

        /// Defines format of types Int and Long
        public static string IntFormat = "G";

        /// Defines format of types Int and Long
        public static string LongFormat = "G";

        /// Defines the number of significant figures of Float and Double
        /// in the string representation.
        public static int SignificantFloatingFigures = 3;

        /// Converts `value` into the string representation.
        /// @param value Float number.
        /// @return string representation of `value`.
        public static string Format(float value)
        {
            // The invariant culture keeps '.' as the separator whatever the locale; with "F3",
            // 1.5f gives "1.500".
            return value.ToString(FloatFormat,
                NumberFormatInfo.InvariantInfo);
        }

        /// Converts `value` into the string representation.
        /// @param value Int number.
        /// @return string representation of `value`.
        public static string Format(int value)
        {
            // "G" gives plain digits, e.g. -42 gives "-42".
            return value.ToString(IntFormat,
                NumberFormatInfo.InvariantInfo);
        }

        /// Converts `value` into the string representation.
        /// @param value Double number.
        /// @return string representation of `value`.
        public static string Format(double value)
        {
            return value.ToString(DoubleFormat,
                NumberFormatInfo.InvariantInfo);
        }

        /// Converts `value` into the string representation.
        /// @param value Long number.
        /// @return string representation of `value`.
        public static string Format(long value)
        {
            return value.ToString(LongFormat,
                NumberFormatInfo.InvariantInfo);
        }

        /// Changes the floating point numbers formatting to `precision`.
        /// @param precision Float and Double number format.
        public static void ChangeFloatingFormat(int precision)
        {
            SignificantFloatingFigures = precision;
            // E.g. precision 2 gives "F2", so 3.14159 prints as "3.14". These fields are static,
            // so the change affects every Float and Double ToString.
            FloatFormat = "F" + precision;
            DoubleFormat = "F" + precision;
        }
    }    
}
