using System;
using System.Collections;
using HMI.Data;
using HMI.Data.Converters;

namespace HMI.Design.Data.EditorConverters
{
	/// <summary>
	/// Generic class collection converter.
	/// </summary>
	class GenericClassCollectionGarmetraConverter<CollectionType, ItemType> : CollectionBaseConverter 
		where CollectionType : IList
		where ItemType : class, new()
	{
		IGarmetraConverter itemConverter;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="itemConverter">Item converter.</param>
		public GenericClassCollectionGarmetraConverter(IGarmetraConverter itemConverter)
			:base(GetItemGarmetraType(itemConverter), typeof(CollectionType))
		{
			this.itemConverter = itemConverter;
		}

		static Garmetra.Type GetItemGarmetraType(IGarmetraConverter itemConverter)
		{
			// The item's GARMETRA type is taken from a freshly constructed ItemType, so ItemType needs
			// a parameterless constructor whose values make sense as defaults.
			Garmetra.Struct idata = itemConverter.ConvertToDefaultGarmetra(new ItemType()).asStruct();
			Garmetra.StructType  itype = idata.Type.asStructType();
			for(int i = 0; i < idata.FieldCount; ++i)
			{
				// Each field's current value becomes that field's default in the item type, so new
				// list items start with the same values as new ItemType().
				itype.SetFieldDefault(i, Garmetra.Type.WriteDataToRValue(idata[i]));
			}
			return itype;
		}

		protected override GarmetraConversionMode CheckConversionFromItem(Garmetra.Type itemType)
		{
			return itemConverter.CheckConversionFrom(itemType);
		}

		protected override GarmetraConversionMode CheckConversionToItem(Garmetra.Type itemType)
		{
			return itemConverter.CheckConversionTo(itemType);
		}

		protected override bool ConvertItemFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			// A new list item has no object yet, so one is created here; the generic class
			// converter throws on a null target.
			if(destinationData == null) 
				destinationData = new ItemType();
			return itemConverter.ConvertFromGarmetra(sourceData, ref destinationData);
		}

		protected override Garmetra.Data ConvertItemToGarmetra(object sourceData, Garmetra.Data value)
		{
			// A null value means the item has no GARMETRA data yet, so a fresh struct is built instead
			// of filling an existing one.
			if(value == null)
			{
				value = itemConverter.ConvertToDefaultGarmetra(sourceData);
			}
			else
			{
				itemConverter.ConvertToGarmetra(sourceData, ref value);
			}
			return value;
		}
	}
}
