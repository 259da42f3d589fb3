using System;
using System.Collections;
using System.ComponentModel;
using WelreVio;
using WelreVio.Program;
using HMI.Data;

namespace HMI.Design.Data
{
    /// <summary>
    /// Decodes type related informations about ports.
    /// </summary>
    static class PortTypeInfo
    {
        /// <summary>
        /// Gets if port must be nillable (there are no converters from/to type or type is array type with converters implemented for element type only,
        /// for example nullable types translated to arrays).
        /// </summary>
        public static bool IsPortNillable(PropertyDescriptor property)
        {
            // first check if the nillable option was specified to port
            GarmetraTypeAttribute garmetraTypeAttribute = property.Attributes[typeof(GarmetraTypeAttribute)] as GarmetraTypeAttribute;
            if (garmetraTypeAttribute != null)
            {
                // The attribute can ask for nillable, but it is granted only for reference types
                // or Nullable<T>; a plain value type such as int is never nillable.
                return garmetraTypeAttribute.IsNillable && (!property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null);
            }

            // With no attribute, only Nullable<T> properties are nillable.
            return Nullable.GetUnderlyingType(property.PropertyType) != null;
        }

        /// <summary>
        /// Gets the array rank that should be minimum that can be applied to property port.
        /// </summary>
        public static int GetPortArrayRank(PropertyDescriptor property)
        {
            return GetTypeArrayRank(property.PropertyType);
        }

        /// <summary>
        /// The rank counts nested collection levels, e.g. List&lt;List&lt;int&gt;&gt; gives 2 and
        /// int[,] gives 2. A non-generic ICollection gives 1 without looking at elements.
        /// </summary>
        private static int GetTypeArrayRank(Type type)
        {
            if (IsGenericICollection(type))
            {
                return GetTypeArrayRank(type.GetGenericArguments()[0]) + 1;
            }
            // Only the first ICollection<T> interface found is used; a type that implements
            // several takes the element type of that one.
            if (Array.Exists(type.GetInterfaces(), iType => IsGenericICollection(iType)))
            {
                return GetTypeArrayRank(Array.Find(type.GetInterfaces(), iType => IsGenericICollection(iType)).GetGenericArguments()[0]) + 1;
            }

            if (!type.IsArray && (IsICollection(type) || Array.Exists(type.GetInterfaces(), iType => IsICollection(iType))))
                return 1;

            // Arrays implement ICollection<T>, so a one-dimensional array is already handled
            // above; only multi-dimensional arrays reach this line.
            if (type.IsArray)
                return type.GetArrayRank();

            return 0;
        }
        private static bool IsGenericICollection(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ICollection<>);
        }
        private static bool IsICollection(Type t)
        {
            return t == typeof(ICollection);
        }

        /// <summary>
        /// Gets the suggested garmetra type to become handled by control property on input.
        /// </summary>
        public static PinDataType GetPortType(PropertyDescriptor property)
        {
            PinDataType baseType = null;
            bool isOptional = false;

            // first check if the type was specified to port
            GarmetraTypeAttribute garmetraTypeAttribute = property.Attributes[typeof(GarmetraTypeAttribute)] as GarmetraTypeAttribute;
            if (garmetraTypeAttribute != null)
            {
                baseType = new PinDataType(garmetraTypeAttribute.Name);
                // Optionality from the attribute is remembered here because GetBasicType below
                // removes it from the type.
                if (baseType.IsOptional)
                    isOptional = true;
            }

            if (baseType == null)
            {
                HMI.Data.IGarmetraConverter converter = HMI.Data.GarmetraConverterFactory.GetConverter(property.PropertyType);
                if (converter != null)
                    baseType = new PinDataType(converter.GetTypeName());
            }
            // The "UNKNOWN" type is used when neither the attribute nor a converter names a type.
            if (baseType == null)
                baseType = new PinDataType("UNKNOWN");

            // trim numeric
            baseType = baseType.GetBasicType();

            // set arrays
            int arrayRank = PortTypeInfo.GetPortArrayRank(property);
            // Array levels are only added, never removed: the attribute's rank is kept when it is
            // already at least the property's rank.
            if (baseType.ArrayRank < arrayRank)
                baseType = baseType.MakeArrayType(arrayRank - baseType.ArrayRank);

            // set nillability
            if (PortTypeInfo.IsPortNillable(property))
            {
                // A nillable port becomes optional when the attribute's type was optional, and
                // conditional otherwise.
                if (isOptional)
                    baseType = baseType.MakeOptionalType();
                else
                    baseType = baseType.MakeConditionalType();
            }

            return baseType;
        }
    }
}
