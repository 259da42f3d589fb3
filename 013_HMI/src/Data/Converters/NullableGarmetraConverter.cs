/*
 * Wraps another converter so that the nullable form of its CLR type maps to Garmetra data that may
 * be nil. The type checks unwrap a CONDITIONAL or OPTIONAL root type to its item type and then ask
 * the child converter. The conversion methods deal with null or nil themselves and pass every
 * other value straight to the child.
 */
using System;
using Garmetra;


namespace HMI.Data.Converters
{
    internal class NullableGarmetraConverter : IGarmetraConverter
    {
        /// <summary>
        /// Holds the Nullable&lt;T&gt; type built once in the constructor from the child's
        /// converter type.
        /// </summary>
        private System.Type nullableType;
        private IGarmetraConverter childConverter;

        public System.Type GetConverterType()
        {
            return nullableType;
        }

        public string GetTypeName()
        {
            // For example, a child named "Size" gives "Size?".
            return string.Format("{0}?", childConverter.GetTypeName());
        }

        public NullableGarmetraConverter(IGarmetraConverter child)
        {
            childConverter = child;
            // MakeGenericType throws ArgumentException unless the child's type is a non-nullable
            // value type, so only converters for value types can be wrapped.
            nullableType = typeof(Nullable<>).MakeGenericType(child.GetConverterType());
        }

        public bool ShouldDispose(object data)
        {
            // A null value never needs disposal, and any other value follows the child's rule.
            return (data != null && childConverter.ShouldDispose(data));
        }

        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            // Only one level of wrapping is removed. A type that is not wrapped goes to the child
            // unchanged, so this converter accepts everything the child accepts.
            if (type.GetRootType().Kind == TypeKind.CONDITIONAL)
                return childConverter.CheckConversionFrom(type.GetRootType().asConditionalType().ItemType);
            if (type.GetRootType().Kind == TypeKind.OPTIONAL)
                return childConverter.CheckConversionFrom(type.GetRootType().asOptionalType().ItemType);
            return childConverter.CheckConversionFrom(type);
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            if (type.GetRootType().Kind == TypeKind.CONDITIONAL)
                return childConverter.CheckConversionTo(type.GetRootType().asConditionalType().ItemType);
            if (type.GetRootType().Kind == TypeKind.OPTIONAL)
                return childConverter.CheckConversionTo(type.GetRootType().asOptionalType().ItemType);
            return childConverter.CheckConversionTo(type);
        }

        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            // A null or nil source clears the destination. The method returns true only when the
            // destination held a value before, that is, when something actually changed.
            if (sourceData == null || sourceData.IsNil)
            {
                if (destinationData == null)
                    return false;
                destinationData = null;
                return true;
            }
            return childConverter.ConvertFromGarmetra(sourceData, ref destinationData);
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            if (sourceData == null)
            {
                // For a null source the caller's Garmetra reference is set to null; the existing
                // data is not edited.
                destinationData = null;
                return;
            }
            childConverter.ConvertToGarmetra(sourceData, ref destinationData);
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            if (data == null)
                return null;
            return childConverter.ConvertToDefaultGarmetra(data);
        }
    }
}
