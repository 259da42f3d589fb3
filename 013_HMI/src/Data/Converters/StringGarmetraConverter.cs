/*
 * Converts between a C# string and GARMETRA string or numeric data. Numbers are read as
 * invariant-culture text, and text is parsed back into the destination's numeric kind. Conditional
 * and optional types are accepted by checking their inner type. ConvertFromGarmetra reports
 * whether the destination changed, and ConvertToGarmetra writes into an existing GARMETRA value
 * whose kind selects the parsing.
 */
using System;
using System.Globalization;

using Garmetra;

namespace HMI.Data.Converters
{
    /// <summary>
    /// Implements type conversion between C# <see cref="string"/> and GARMETRA types. 
    /// </summary>
    class StringGarmetraConverter : IGarmetraConverter
    {
        /// <inheritdoc/>
        public System.Type GetConverterType()
        {
            return typeof(string);
        }

        /// <inheritdoc/>
        public string GetTypeName()
        {
            return "String";
        }

        /// <inheritdoc/>
        public bool ShouldDispose(Object data)
        {
            // Strings produced here need no disposal.
            return false;
        }

        /// <inheritdoc/>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            // BOOL has no case here, so it falls to cmNone, unlike in the string collection
            // converter.
            switch (type.GetRootType().Kind)
            {
                case TypeKind.STRING:
                    return GarmetraConversionMode.cmDirect;

                case TypeKind.INT:
                case TypeKind.LONG:
                case TypeKind.FLOAT:
                case TypeKind.DOUBLE:
                    return GarmetraConversionMode.cmIndirect;

                case TypeKind.CONDITIONAL:
                    return CheckConversionFrom(type.GetRootType().asConditionalType().ItemType);

                case TypeKind.OPTIONAL:
                    return CheckConversionFrom(type.GetRootType().asOptionalType().ItemType);

                default:
                    return GarmetraConversionMode.cmNone;
            }
        }

        /// <inheritdoc/>
        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            // Writing back accepts the same kinds as reading, since ConvertToGarmetra parses text
            // into each numeric kind.
            return CheckConversionFrom(type);
        }

        /// <inheritdoc/>
        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            // A null reference and nil data are treated alike and both map to a null string.
            if (!Object.ReferenceEquals(sourceData, null) && !sourceData.IsNil)
            {
                string destination;

                switch (sourceData.TypeKind)
                {
                    case TypeKind.INT:
                        // The invariant culture keeps the text independent of the locale; a double
                        // 1.5 becomes "1.5", not "1,5" under a culture with a decimal comma.
                        destination = sourceData.asInt().Value.ToString(CultureInfo.InvariantCulture);
                        break;

                    case TypeKind.LONG:
                        destination = sourceData.asLong().Value.ToString(CultureInfo.InvariantCulture);
                        break;

                    case TypeKind.FLOAT:
                        destination = sourceData.asFloat().Value.ToString(CultureInfo.InvariantCulture);
                        break;

                    case TypeKind.DOUBLE:
                        destination = sourceData.asDouble().Value.ToString(CultureInfo.InvariantCulture);
                        break;

                    case TypeKind.STRING:
                        destination = sourceData.asString().Value;
                        break;

                    default:
                        throw new BadGarmetraConversionException(this, sourceData);
                }

                // Returning false for equal text lets the caller skip a change notification.
                if (destinationData != null && destination == (string)destinationData)
                {
                    return false;
                }

                destinationData = destination;
                return true;
            }
            else
            {
                // The destination is already null, so nothing changes.
                if (destinationData == null)
                {
                    return false;
                }

                destinationData = null;
                return true;
            }
        }

        /// <summary>
        /// The parse helpers never throw: text that fails to parse, such as "abc" or an empty
        /// string, writes 0 to the GARMETRA value.
        /// </summary>
        private int stringToInt(object data)
        {
            int value;
            // Parsing uses the invariant culture, like the formatting in ConvertFromGarmetra.
            if (int.TryParse((string)data, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return default(int);
        }

        /// <summary>
        /// Parses like stringToInt; a value beyond the long range, such as "9223372036854775808",
        /// fails and gives 0.
        /// </summary>
        private long stringToLong(object data)
        {
            long value;
            if (long.TryParse((string)data, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return default(long);
        }

        /// <summary>
        /// Float and double parsing allows thousands separators and exponents, so "1,234.5" gives
        /// 1234.5 and "1e3" gives 1000. The Integer style of the int and long helpers rejects
        /// "1,234" and yields 0.
        /// </summary>
        private float stringToFloat(object data)
        {
            float value;
            if (float.TryParse((string)data, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return default(float);
        }

        private double stringToDouble(object data)
        {
            double value;
            if (double.TryParse((string)data, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return default(double);
        }

        /// <inheritdoc/>
        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            // A null source replaces the destination reference with null instead of writing into
            // the existing GARMETRA value.
            if (sourceData == null)
            {
                destinationData = null;
                return;
            }

            // For a non-null source the destination must already exist, because its kind picks the
            // parse routine; the value is written in place rather than replaced.
            switch (destinationData.TypeKind)
            {
                case TypeKind.INT:
                    destinationData.asInt().Value = stringToInt(sourceData);
                    break;

                case TypeKind.LONG:
                    destinationData.asLong().Value = stringToLong(sourceData);
                    break;

                case TypeKind.FLOAT:
                    destinationData.asFloat().Value = stringToFloat(sourceData);
                    break;

                case TypeKind.DOUBLE:
                    destinationData.asDouble().Value = stringToDouble(sourceData);
                    break;

                case TypeKind.STRING:
                    // A non-string source throws InvalidCastException here, as it does in the
                    // parse helpers.
                    destinationData.asString().Value = (string)sourceData;
                    break;

                default:
                    throw new BadGarmetraConversionException(this, destinationData);
            }
        }

        /// <inheritdoc/>
        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            // A null value gives no GARMETRA data. Any other value is cast to string, so a non-string
            // argument throws InvalidCastException.
            if (data == null)
            {
                return null;
            }

            return new Garmetra.String((string)data);
        }
    }
}
