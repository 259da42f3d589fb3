using Garmetra;
using System;
using System.Collections;
using System.Collections.Generic;

namespace HMI.Data.Converters
{
	/// <summary>
	/// Base for generic IGarmetraConverter for generic collections which can be set as HMI properties.
	/// </summary>
	public abstract class CollectionBaseConverter : IGarmetraConverter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="itemType">Garmetra type of the collection items convertible by this converter.</param>
		/// <param name="collectionType">Type of the collection convertible by this converter.</param>
		protected CollectionBaseConverter(Garmetra.Type itemType, System.Type collectionType)
		{
			this.itemType = itemType;
			this.collectionType = collectionType;
		}

		/// <summary>
		/// Garmetra type of the collection items convertible by this converter.
		/// </summary>
		protected Garmetra.Type ItemType
		{
			get
			{
				return itemType;
			}
		}

		public System.Type GetConverterType()
		{
			return collectionType;
		}

		public string GetTypeName()
		{
			// The name is the item type name plus "Array", so an item type named "Integer" gives
			// "IntegerArray".
			return itemType.Name + "Array";
		}

		/// <summary>
		/// Items are plain values held in the list, so the collection is never reported as needing
		/// disposal.
		/// </summary>
		public bool ShouldDispose(object data)
		{
			return false;
		}

		protected abstract GarmetraConversionMode CheckConversionFromItem(Garmetra.Type itemType);
		protected abstract GarmetraConversionMode CheckConversionToItem(Garmetra.Type itemType);

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			// Only list types qualify, compared on the root type rather than the declared type;
			// the subclass decides from the list's item type.
			if (type.GetRootType().Kind != Garmetra.TypeKind.LIST)
				return GarmetraConversionMode.None;
			return CheckConversionFromItem(type.GetRootType().asListType().ItemsType);
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			if (type.GetRootType().Kind != Garmetra.TypeKind.LIST)
				return GarmetraConversionMode.None;
			return CheckConversionToItem(type.GetRootType().asListType().ItemsType);
		}

		protected abstract bool ConvertItemFromGarmetra(Garmetra.Data sourceData, ref object destinationData);
		protected abstract Garmetra.Data ConvertItemToGarmetra(object sourceData, Garmetra.Data value);

		private IList PropertyDataToList(object data)
		{
			// Both directions need an existing IList instance; a null or non-list object throws
			// and is never replaced.
			if (data == null)
				throw new InvalidOperationException("Null collection reference in HMI collection conversion.");
			IList list = data as IList;
			if (!(data is IList))
				throw new InvalidOperationException("Non-list property object provided for HMI collection conversion.");
			return list;
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			// property should contain at least one item, but can theoretically have more.
			// (only the first item is meant for serialization purposes as these properties are serialized as primitive types)
			bool changed = false;
			IList propList = PropertyDataToList(destinationData);

			// A single non-list source maps to a one-item list. The first item is converted in
			// place, or added when the list is empty, and any further items are dropped. For
			// example, destination [3, 4, 5] and a source Int 7 give [7].
			if (sourceData.GetRootType().Kind != Garmetra.TypeKind.LIST)
			{
				// Convert single source item to the first item, or leave it as null if the type doesn't match.
				object newItem = propList.Count > 0 ? propList[0] : null;
				changed = ConvertItemFromGarmetra(sourceData, ref newItem);

				if (propList.Count < 1)
				{
					// Added even if the item converter left it null, so the list always ends with
					// exactly one item.
					propList.Add(newItem);
					changed = true;
				}
				else
				{
					if (changed)
						propList[0] = newItem;

					while (propList.Count > 1)
					{
						propList.RemoveAt(propList.Count - 1);
						changed = true;
					}
				}
			}
			else
			{
				// Find out minimal amount of items to convert in-place by fitting sourceList to the destination propList.
				Garmetra.List sourceList = sourceData.asList();
				// A 5-item source onto a 3-item list converts 3 items in place and appends 2. A
				// 2-item source converts 2 and removes the last one.
				int itemsToConvert = Math.Min(sourceList.Count, propList.Count);
				for (int i = 0; i < itemsToConvert; i++)
				{
					object newItem = propList[i];
					if (ConvertItemFromGarmetra(sourceList[i], ref newItem))
					{
						propList[i] = newItem;
						changed = true;
					}
				}
				// The rest of the source list is converted to added or removed items in the destination propList.
				if (sourceList.Count > propList.Count)
				{
					// add items
					for (int i = propList.Count; i < sourceList.Count; i++)
					{
						object newItem = null;
						// New items start from null so the item converter creates the value. Its
						// result flag is ignored because an append already counts as a change.
						ConvertItemFromGarmetra(sourceList[i], ref newItem);
						propList.Add(newItem);
					}
					changed = true;
				}
				else if (sourceList.Count < propList.Count)
				{
					// remove extra items
					while (sourceList.Count < propList.Count)
						propList.RemoveAt(propList.Count - 1);
					changed = true;
				}
			}
			// True when any item value or the item count changed.
			return changed;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			// destination type is expected to be a list with one or more items.
			// (only the first item is meant for serialization purposes as these properties are serialized as primitive types)
			if (destinationData.TypeKind != Garmetra.TypeKind.LIST)
				throw new BadGarmetraConversionException(this, destinationData);

			// Convert to multiple destination items when possible.
			Garmetra.List destination = destinationData.asList();
			IList sourceList = PropertyDataToList(sourceData);

			// Convert items.
			int itemsToConvert = Math.Min(sourceList.Count, destination.Count);
			for (int i = 0; i < itemsToConvert; i++)
				ConvertItemToGarmetra(sourceList[i], destination[i]);

			// Convert and add extra items.
			if (sourceList.Count > destination.Count) // added items
			{
				for (int i = destination.Count; i < sourceList.Count; i++)
					destination.Add(ConvertItemToGarmetra(sourceList[i], null));
			}
			else if (sourceList.Count < destination.Count) // removed items
				destination.Resize(sourceList.Count);
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			// Starts from an empty list of the item type, so every source item goes through the
			// append path.
			Garmetra.Data garmetraData = new Garmetra.List(new ListType(itemType));
			ConvertToGarmetra(data, ref garmetraData);
			return garmetraData;
		}

		#region Internal

		/// <summary>
		/// Type of the collection (generic list) which can be converted by this converter.
		/// </summary>
		private System.Type collectionType;

		/// <summary>
		/// Type of the list items convertible by this converter.
		/// </summary>
		private Garmetra.Type itemType;

		#endregion
	}
}
