/*
 * Converts .NET float property values to and from Garmetra INT, LONG, FLOAT, DOUBLE and STRING
 * data. CheckConversionFrom and CheckConversionTo rate each root kind Implicit for FLOAT, Explicit
 * for the other supported kinds and None otherwise. ConvertFromGarmetra returns true only when the
 * boxed float actually changes. ConvertToGarmetra writes into the existing destination according
 * to its kind. The class keeps no fields, so calls can come in any order.
 */
using System;
using System.Globalization;

namespace HMI.Data.Converters
{
    /// <summary>
    /// IGarmetraConverter for garmetra conversion of float type.
    /// </summary>
    class FloatGarmetraConverter : IGarmetraConverter
    {
        public Type GetConverterType()
        {
            return typeof(float);
        }

        public string GetTypeName()
        {
            // Uses the same type name as the decimal converter, so both kinds of property appear
            // as "Real".
            return "Real";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.FLOAT:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.LONG:
                case Garmetra.TypeKind.DOUBLE:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.FLOAT:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.LONG:
                case Garmetra.TypeKind.DOUBLE:
                case Garmetra.TypeKind.STRING:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            float floatData;
            // Switches on the data's own TypeKind, while the Check methods look at the root type.
            switch (sourceData.TypeKind)
            {
                case Garmetra.TypeKind.INT:
                    // INT and LONG values above 2^24 in magnitude can lose precision, so 16777217
                    // becomes 16777216.
                    floatData = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.LONG:
                    floatData = sourceData.asLong().Value;
                    break;
                case Garmetra.TypeKind.FLOAT:
                    floatData = sourceData.asFloat().Value;
                    break;
                case Garmetra.TypeKind.DOUBLE:
                    // Narrowing a double keeps the nearest float, so 0.1 no longer compares equal
                    // to the original double.
                    floatData = (float)sourceData.asDouble().Value;
                    break;
                case Garmetra.TypeKind.STRING:
                    // NumberStyles.Number allows a sign, '.' and ',' group separators but no
                    // exponent. For example, "1,000.5" gives 1000.5, while "1e3" leads to
                    // FormatException.
                    if (!float.TryParse(sourceData.asString().Value, NumberStyles.Number, CultureInfo.InvariantCulture, out floatData))
                        throw new FormatException("Bad format of string value in garmetra conversion to float.");
                    break;
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            // The unboxing cast expects a boxed float. A NaN never compares equal, so a NaN source
            // is always reported as a change.
            if (destinationData != null && floatData == (float)destinationData)
                return false;
            destinationData = floatData;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.TypeKind)
            {
                case Garmetra.TypeKind.INT:
                    // Casting to int or long drops the fraction toward zero, so 2.9 becomes 2 and
                    // -2.9 becomes -2.
                    destinationData.asInt().Value = (int)(float)sourceData;
                    break;
                case Garmetra.TypeKind.LONG:
                    destinationData.asLong().Value = (long)(float)sourceData;
                    break;
                case Garmetra.TypeKind.FLOAT:
                    destinationData.asFloat().Value = (float)sourceData;
                    break;
                case Garmetra.TypeKind.DOUBLE:
                    destinationData.asDouble().Value = (double)(float)sourceData;
                    break;
                case Garmetra.TypeKind.STRING:
                    // Uses the invariant culture, so 1.5 is written as "1.5" whatever the
                    // machine's regional settings.
                    destinationData.asString().Value = ((float)sourceData).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new BadGarmetraConversionException(this, destinationData);
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            return new Garmetra.Float((float)data);
        }
    }
}
