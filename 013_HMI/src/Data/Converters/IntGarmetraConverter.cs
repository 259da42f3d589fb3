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

        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.Int:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.Float:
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
                    return GarmetraConversionMode.Implicit;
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
            int intData;
            switch (sourceData.TypeKind)
            {
                case Garmetra.TypeKind.Int:
                    intData = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.Float:
                    intData = (int)sourceData.asFloat().Value;
                    break;
                case Garmetra.TypeKind.Double:
                    intData = (int)sourceData.asDouble().Value;
                    break;
                case Garmetra.TypeKind.String:
                    if (!int.TryParse(sourceData.asString().Value, NumberStyles.Number, CultureInfo.InvariantCulture, out intData))
                        throw new FormatException("Bad format of string value in garmetra conversion to int.");
                    break;
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            if (destinationData != null && intData == (int)destinationData)
                return false;
            destinationData = intData;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.TypeKind)
            {
                case Garmetra.TypeKind.Int:
                    destinationData.asInt().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.Float:
                    destinationData.asFloat().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.Double:
                    destinationData.asDouble().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.String:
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
