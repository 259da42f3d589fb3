/*
 * Converts values of one .NET enum type to and from Garmetra ENUM, INT and STRING data, treating
 * the enum's numeric value as the shared key. The constructor fixes the enum type.
 * ConvertFromGarmetra reduces an ENUM source to its selected numeric value and builds the .NET
 * enum from that number. ConvertToGarmetra writes the number, the member name, or the index of the
 * matching Garmetra enum item. ConvertToDefaultGarmetra builds a new Garmetra enum type from the
 * .NET enum's members and selects the item that matches the value.
 */
using System;
using System.Reflection;

namespace HMI.Data.Converters
{
    /// <summary>
    /// IGarmetraConverter for garmetra conversion of enum types.
    /// </summary>
    class EnumGarmetraConverter : IGarmetraConverter
    {
        /// <summary>
        /// .NET enum type this converter is providing conversion for.
        /// </summary>
        private Type enumType;

        public EnumGarmetraConverter(Type type)
        {
            // Rejecting non-enum types here lets the later calls to Enum.ToObject, Enum.GetName
            // and GetFields assume an enum type.
            if (!type.IsEnum)
                throw new InvalidOperationException();
            enumType = type;
        }

        public Type GetConverterType()
        {
            return enumType;
        }

        public string GetTypeName()
        {
            return enumType.Name;
        }

        public bool ShouldDispose(object data)
        {
            return false;
        }

        /// <summary>
        /// Reading is possible from ENUM and INT only. Writing, rated in CheckConversionTo, also
        /// allows STRING, because ConvertToGarmetra can emit a member name but nothing parses one
        /// back.
        /// </summary>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.ENUM:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.INT:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case Garmetra.TypeKind.ENUM:
                    return GarmetraConversionMode.Implicit;
                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.STRING:
                    return GarmetraConversionMode.Explicit;
                default:
                    return GarmetraConversionMode.None;
            }
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            int value;
            // Switches on the data's own TypeKind, not on its root type as CheckConversionFrom
            // does.
            switch (sourceData.TypeKind)
            {
                case Garmetra.TypeKind.INT:
                    value = sourceData.asInt().Value;
                    break;
                case Garmetra.TypeKind.ENUM:
                    // Re-enters with the selected item's numeric value wrapped as a Garmetra INT,
                    // so both kinds go through the same Enum.ToObject call and the same equality
                    // check.
                    return ConvertFromGarmetra(new Garmetra.Int(sourceData.asEnum().SelectedValue), ref destinationData);
                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
            // Enum.ToObject does not require the number to be a defined member, so an INT of 99
            // gives an enum value of 99 even if no member has it.
            object data = Enum.ToObject(enumType, value);
            if (destinationData != null && data.Equals(destinationData))
                return false;
            destinationData = data;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            switch (destinationData.TypeKind)
            {
                case Garmetra.TypeKind.INT:
                    // Unboxing an enum with an int cast only works when the enum's underlying type
                    // is int; any other underlying type throws InvalidCastException.
                    destinationData.asInt().Value = (int)sourceData;
                    break;
                case Garmetra.TypeKind.STRING:
                    // Enum.GetName returns null for a value that has no named member, so such a
                    // value writes a null string.
                    destinationData.asString().Value = Enum.GetName(enumType, sourceData);
                    break;
                case Garmetra.TypeKind.ENUM:
                    int searchValue = (int)sourceData;
                    Garmetra.EnumType destinationEnumType = destinationData.GetRootType().asEnumType();
                    // Searches the destination's own item list by numeric value, not by name. For
                    // example, with items A=0 and B=5, a source value of 5 selects index 1. If no
                    // item matches, the method throws.
                    for (int i = 0; i < destinationEnumType.ItemCount; i++)
                        if (destinationEnumType.GetItemValue(i) == searchValue)
                        {
                            destinationData.asEnum().Selected = i;
                            return;
                        }
                    throw new BadGarmetraConversionException(this, destinationData);
                default:
                    throw new BadGarmetraConversionException(this, destinationData);
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            int selectedIndex = 0;
            Garmetra.EnumType type = new Garmetra.EnumType();
            // GetFields also returns the instance field that stores an enum's value; the IsStatic
            // and FieldType checks leave only the declared members.
            foreach (FieldInfo fieldInfo in enumType.GetFields())
            {
                if (fieldInfo.IsStatic)
                {
                    if (fieldInfo.FieldType == enumType)
                    {
                        object value = fieldInfo.GetValue(null);
                        type.AddItem(fieldInfo.Name, (int)value);
                        // The selected item is the member whose value equals data. If several
                        // members share that value, the last one wins; if none matches, the first
                        // item stays selected.
                        if (value.Equals(data))
                            selectedIndex = type.ItemCount - 1;
                    }
                }
            }
            return new Garmetra.Enum(type) { Selected = selectedIndex };
        }
    }
}
