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

        public string GetTypeName()
        {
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
                case Garmetra.TypeKind.Int:
                case Garmetra.TypeKind.Float:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.Long:
                case Garmetra.TypeKind.Double:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.Int:
                case Garmetra.TypeKind.Long:
                case Garmetra.TypeKind.Float:
                case Garmetra.TypeKind.Double:
                case Garmetra.TypeKind.String:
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
                case Garmetra.TypeKind.Int:
                    decimalData = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.Long:
                    decimalData = sourceData.asLong().Value;
                    break;
                case Garmetra.TypeKind.Float:
                    decimalData = new decimal((float)sourceData.asFloat().Value);
                    break;
                case Garmetra.TypeKind.Double:
                    decimalData = (decimal)sourceData.asDouble().Value;
                    break;
                case Garmetra.TypeKind.String:
                    if (!decimal.TryParse(sourceData.asString().Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalData))
                        throw new FormatException("Bad format of string value in garmetra conversion to decimal.");
                    break;
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            if (destinationData != null && decimalData == ((decimal)destinationData))
                return false;
            destinationData = decimalData;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.GetRootType().Kind)
            {
                case Garmetra.TypeKind.Int:
                    destinationData.asInt().Value = (int)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.Long:
                    destinationData.asLong().Value = (long)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.Float:
                    destinationData.asFloat().Value = (float)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.Double:
                    destinationData.asDouble().Value = (double)(decimal)sourceData;
                    break;
                case Garmetra.TypeKind.String:
                    destinationData.asString().Value = ((decimal)sourceData).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new BadGarmetraConversionException(this, destinationData);
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            return new Garmetra.Double((double)(decimal)data);
        }
    }
}
