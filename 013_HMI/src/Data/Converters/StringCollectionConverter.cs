/*
 * Converts between the items of a string collection and GARMETRA data item by item, on top of
 * CollectionBaseConverter with a string item type. Strings map directly, and bool, int, long,
 * float and double items are read as their text. Conditional and optional items are judged by
 * their inner type and shown with placeholder text when nil. Writing back stores string items
 * only.
 */
using System;
using System.Collections.Generic;

using Garmetra;

namespace HMI.Data.Converters
{
    /// <summary>
    /// Implements collection conversion between C# <see cref="ICollection{T}"/> of strings and GARMETRA types. 
    /// </summary>
    class StringCollectionConverter : CollectionBaseConverter
    {
        /// <summary>
        /// Passes a GARMETRA string type as the item type, together with the C# collection type, to
        /// the base converter.
        /// </summary>
        internal StringCollectionConverter(System.Type collectionType) : base(new StringType(), collectionType)
        {

        }

        /// <summary>
        /// Conditional and optional types are unwrapped recursively, so an optional wrapping a
        /// conditional int is reported as cmIndirect.
        /// </summary>
        protected override GarmetraConversionMode CheckConversionFromItem(Garmetra.Type itemType)
        {
            switch (itemType.GetRootType().Kind)
            {
                case TypeKind.STRING:
                    return GarmetraConversionMode.cmDirect;

                case TypeKind.BOOL:
                case TypeKind.INT:
                case TypeKind.LONG:
                case TypeKind.FLOAT:
                case TypeKind.DOUBLE:
                    return GarmetraConversionMode.cmIndirect;

                case TypeKind.CONDITIONAL:
                    return CheckConversionFromItem(itemType.GetRootType().asConditionalType().ItemType);

                case TypeKind.OPTIONAL:
                    return CheckConversionFromItem(itemType.GetRootType().asOptionalType().ItemType);

                default:
                    return GarmetraConversionMode.cmNone;
            }
        }

        /// <summary>
        /// Writing back accepts only string items, because ConvertItemToGarmetra stores the text without
        /// parsing it.
        /// </summary>
        protected override GarmetraConversionMode CheckConversionToItem(Garmetra.Type itemType)
        {
            return ConversionModeHelper.FromBool(itemType.GetRootType().Kind == TypeKind.STRING);
        }

        /// <summary>
        /// Produces text for any readable item. Missing or nil data gets a placeholder, strings
        /// keep their text, numbers and bools use the data's own ToString, and set conditional or
        /// optional values are unwrapped recursively. Kinds without a case throw
        /// BadGarmetraConversionException.
        /// </summary>
        private string DataToString(Garmetra.Data sourceData)
        {
            if (object.ReferenceEquals(sourceData, null))
            {
                return "<no data>";
            }

            switch (sourceData.TypeKind)
            {
                case TypeKind.NULL:
                    return "<nil>";

                case TypeKind.STRING:
                    return sourceData.asString().Value;

                case TypeKind.BOOL:
                case TypeKind.INT:
                case TypeKind.LONG:
                case TypeKind.FLOAT:
                case TypeKind.DOUBLE:
                    return sourceData.ToString();

                case TypeKind.CONDITIONAL:
                    {
                        if (sourceData.IsNil)
                        {
                            return "<nil>";
                        }

                        return DataToString(sourceData.asConditional().Value);
                    }

                // A nil optional shows "<auto>" while a nil conditional shows "<nil>", so the two
                // stay distinguishable in the collection.
                case TypeKind.OPTIONAL:
                    {
                        if (sourceData.IsNil)
                        {
                            return "<auto>";
                        }

                        return DataToString(sourceData.asOptional().Value);
                    }

                default:
                    throw new BadGarmetraConversionException(this, sourceData);
            }
        }

        /// <summary>
        /// Returns false and leaves the destination untouched when the text is equal, so the caller
        /// can tell that the item did not change.
        /// </summary>
        protected override bool ConvertItemFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            var sourceString = DataToString(sourceData);

            if ((string)destinationData == sourceString)
            {
                return false;
            }

            destinationData = sourceString;
            return true;
        }

        /// <summary>
        /// An existing GARMETRA item is reused and overwritten. A new string is created only when the
        /// slot is empty.
        /// </summary>
        protected override Garmetra.Data ConvertItemToGarmetra(object sourceData, Garmetra.Data value)
        {
            if (value == null)
            {
                value = new Garmetra.String((string)sourceData);
            }
            else
            {
                value.asString().Value = (string)sourceData;
            }

            return value;
        }
    }
}
