/*
 * Converts .NET decimal property values to and from Garmetra INT, LONG, FLOAT, DOUBLE and STRING
 * data. CheckConversionFrom and CheckConversionTo look only at the root kind of a Garmetra type
 * and rate it Implicit, Explicit or None. ConvertFromGarmetra reads a source value into a boxed
 * decimal and reports whether the destination changed. ConvertToGarmetra writes a boxed decimal
 * into an existing Garmetra value of the destination's kind. The class keeps no fields, so one
 * instance can be reused for many properties.
 */
using System;
using System.Globalization;

namespace HMI.Data.Converters
{
    /// <summary>
    /// IAMR converter for decimal.
    /// </summary>
    class DecimalGarmetraConverter : IGarmetraConverter
    {
        public Type GetConverterType()
        {
            return typeof(decimal);
        }

        /// <summary>
        /// Returns the same type name as the float converter, so decimal and float properties are
        /// both listed as "Real".
        /// </summary>
        public string GetTypeName()
        {
            return "Real";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// INT and FLOAT sources are rated Implicit and LONG and DOUBLE sources Explicit; every
        /// other root kind, STRING included, gives None.
        /// </summary>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.FLOAT:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.LONG:
                case Garmetra.TypeKind.DOUBLE:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        /// <summary>
        /// Every supported destination kind is rated Explicit. Writing a decimal to INT or LONG
        /// truncates it, and writing it to FLOAT or DOUBLE can round it.
        /// </summary>
        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.LONG:
                case Garmetra.TypeKind.FLOAT:
                case Garmetra.TypeKind.DOUBLE:
                case Garmetra.TypeKind.STRING:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            decimal decimalData;
            switch (sourceData.GetRootType().Kind)
            {
                case Garmetra.TypeKind.INT:
                    decimalData = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.LONG:
                    decimalData = sourceData.asLong().Value;
                    break;
                case Garmetra.TypeKind.FLOAT:
                    // Converting a float that is NaN or infinite to decimal throws
                    // OverflowException. In the DOUBLE case below, a double outside the decimal
                    // range throws the same exception.
                    decimalData = new decimal((float)sourceData.asFloat().Value);
                    break;
                case Garmetra.TypeKind.DOUBLE:
                    decimalData = (decimal)sourceData.asDouble().Value;
                    break;
                case Garmetra.TypeKind.STRING:
                    // NumberStyles.Number with the invariant culture accepts signs, a '.' decimal
                    // point and ',' group separators but no exponent. For example, "1,234.5" gives
                    // 1234.5, while "1e3" leads to FormatException.
                    if (!decimal.TryParse(sourceData.asString().Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalData))
                        throw new FormatException("Bad format of string value in garmetra conversion to decimal.");
                    break;
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            // The unboxing cast expects destinationData to hold a boxed decimal. If the new value
            // is equal, the existing box is kept and false tells the caller that nothing changed.
            if (destinationData != null && decimalData == ((decimal)destinationData))
                return false;
            destinationData = decimalData;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.GetRootType().Kind)
            {
                case Garmetra.TypeKind.INT:
                    // Casting decimal to int or long drops the fraction toward zero, so 2.7
                    // becomes 2 and -2.7 becomes -2. A value outside the target range throws
                    // OverflowException.
                    destinationData.asInt().Value = (int)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.LONG:
                    destinationData.asLong().Value = (long)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.FLOAT:
                    destinationData.asFloat().Value = (float)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.DOUBLE:
                    destinationData.asDouble().Value = (double)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.STRING:
                    // A decimal keeps its scale when printed, so 1.50 is written as "1.50", always
                    // with '.' as the separator.
                    destinationData.asString().Value = ((decimal)sourceData).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new BadGarmetraConversionException(this, destinationData);
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            // The default Garmetra form is a DOUBLE, so a decimal with more significant digits
            // than a double can hold is rounded.
            return new Garmetra.Double((double)(decimal)data);
        }
    }
}
