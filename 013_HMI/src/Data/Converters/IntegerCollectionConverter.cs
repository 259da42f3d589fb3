using Garmetra;
using System;

namespace HMI.Data.Converters
{
	/// <summary>
	/// IGarmetraConverter for generic list collections of integers which can be set as HMI properties.
	/// </summary>
	internal class IntegerCollectionConverter : CollectionBaseConverter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="collectionType">Type of the collection convertible by this converter.</param>
		internal IntegerCollectionConverter(System.Type collectionType)
			: base(new Garmetra.IntType(), collectionType)
		{
		}

		protected override GarmetraConversionMode CheckConversionFromItem(Garmetra.Type itemType)
		{
			// Only INT items qualify in both directions, with no widening or narrowing.
			return ConversionModeHelper.FromBool(itemType.GetRootType().Kind == TypeKind.INT);
		}

		protected override GarmetraConversionMode CheckConversionToItem(Garmetra.Type itemType)
		{
			return ConversionModeHelper.FromBool(itemType.GetRootType().Kind == TypeKind.INT);
		}

		protected override bool ConvertItemFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			// Assumes an INT item, as CheckConversionFromItem allows.
			Int intData = sourceData.asInt();
			if (destinationData != null && (int)destinationData == intData.Value)
				return false;
			destinationData = intData.Value;
			return true;
		}

		protected override Garmetra.Data ConvertItemToGarmetra(object sourceData, Garmetra.Data value)
		{
			// A null value asks for a new item to append. Otherwise the item is updated in place
			// and the same instance is returned.
			if (value == null)
				value = new Garmetra.Int((int)sourceData);
			else
				value.asInt().Value = (int)sourceData;
			return value;
		}
	}
}
