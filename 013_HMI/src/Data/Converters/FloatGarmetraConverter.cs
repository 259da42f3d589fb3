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
                case Garmetra.TypeKind.Float:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.Int:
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
                case Garmetra.TypeKind.Float:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.Int:
                case Garmetra.TypeKind.Long:
                case Garmetra.TypeKind.Double:
                case Garmetra.TypeKind.String:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            float floatData;
            switch (sourceData.TypeKind)
            {
                case Garmetra.TypeKind.Int:
                    floatData = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.Long:
                    floatData = sourceData.asLong().Value;
                    break;
                case Garmetra.TypeKind.Float:
                    floatData = sourceData.asFloat().Value;
                    break;
                case Garmetra.TypeKind.Double:
                    floatData = (float)sourceData.asDouble().Value;
                    break;
                case Garmetra.TypeKind.String:
                    if (!float.TryParse(sourceData.asString().Value, NumberStyles.Number, CultureInfo.InvariantCulture, out floatData))
                        throw new FormatException("Bad format of string value in garmetra conversion to float.");
                    break;
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            if (destinationData != null && floatData == (float)destinationData)
                return false;
            destinationData = floatData;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.TypeKind)
            {
                case Garmetra.TypeKind.Int:
                    destinationData.asInt().Value = (int)(float)sourceData;
                    break;
                case Garmetra.TypeKind.Long:
                    destinationData.asLong().Value = (long)(float)sourceData;
                    break;
                case Garmetra.TypeKind.Float:
                    destinationData.asFloat().Value = (float)sourceData;
                    break;
                case Garmetra.TypeKind.Double:
                    destinationData.asDouble().Value = (double)(float)sourceData;
                    break;
                case Garmetra.TypeKind.String:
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
