/*
 * Converts .NET int property values to and from Garmetra INT, FLOAT, DOUBLE and STRING data.
 * CheckConversionFrom and CheckConversionTo rate INT Implicit and the other supported kinds
 * Explicit. LONG has no case in either Check method or in either Convert method, so it is rated
 * None and throws BadGarmetraConversionException if converted. ConvertFromGarmetra returns whether
 * the boxed int changed, and ConvertToGarmetra writes into an existing destination. The class
 * keeps no fields.
 */
using System;
using System.Globalization;

namespace HMI.Data.Converters
{
    /// <summary>
    /// IGarmetraConverter for garmetra conversion of int type.
    /// </summary>
    class IntGarmetraConverter : IGarmetraConverter
    {
        public Type GetConverterType()
        {
            return typeof(int);
        }

        public string GetTypeName()
        {
            return "Integer";
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// STRING sources are rated None here even though ConvertFromGarmetra has a case that
        /// parses them.
        /// </summary>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.INT:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.FLOAT:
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
                case Garmetra.TypeKind.INT:
                    return GarmetraConversionMode.Implicit;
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
            int intData;
            switch (sourceData.TypeKind)
            {
                case Garmetra.TypeKind.INT:
                    intData = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.FLOAT:
                    // Float and double values are truncated toward zero, so 3.9 becomes 3 and -3.9
                    // becomes -3.
                    intData = (int)sourceData.asFloat().Value;
                    break;
                case Garmetra.TypeKind.DOUBLE:
                    intData = (int)sourceData.asDouble().Value;
                    break;
                case Garmetra.TypeKind.STRING:
                    // With NumberStyles.Number, "1,000" gives 1000 and "12.0" gives 12, because
                    // integer parsing accepts a fraction made only of zeros. "12.5" fails and
                    // leads to FormatException.
                    if (!int.TryParse(sourceData.asString().Value, NumberStyles.Number, CultureInfo.InvariantCulture, out intData))
                        throw new FormatException("Bad format of string value in garmetra conversion to int.");
                    break;
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            // The unboxing cast expects a boxed int. An equal value keeps the destination and
            // returns false, so no change is reported.
            if (destinationData != null && intData == (int)destinationData)
                return false;
            destinationData = intData;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.TypeKind)
            {
                case Garmetra.TypeKind.INT:
                    destinationData.asInt().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.FLOAT:
                    // Ints are widened implicitly; the float case can round values above 2^24 in
                    // magnitude, while the double case holds every int exactly.
                    destinationData.asFloat().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.DOUBLE:
                    destinationData.asDouble().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.STRING:
                    // Uses the invariant culture, so a negative number gets a plain '-' sign
                    // whatever the machine's regional settings.
                    destinationData.asString().Value = ((int)sourceData).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new BadGarmetraConversionException(this, destinationData);
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            return new Garmetra.Int((int)data);
        }
    }
}
