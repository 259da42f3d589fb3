/*
 * Describes a list type over one element type, given either as a type or by name through a
 * TypeRef. Binary data is written as an I32 count followed by each element, encoded by the element
 * type. SetEnvironment, Clone and Equals all recurse into the element type. The type description
 * is just the element type's description, and ReadTypeFromData wraps whatever that yields in a new
 * ListType.
 */
using System;

namespace Garmetra
{
	/**
	 * Definición del tipo: list.
	 */
	public class ListType : Type
	{
		/**
		 * Kreira tip bez imena.
		 */
		public ListType(Type itemsType) : base() => this.itemsType = itemsType;

		/**
		 * Kreira tip bez imena.
		 */
		public ListType(string itemsTypeName) : base() => itemsType = new TypeRef(itemsTypeName);

		/**
		 * Type promenljive.
		 */
		public Type ItemsType => itemsType;

		/*
		 * Postavlja implementaciju okruženja u ovaj tip i sva sadržana ugneždena
		 * tipa.
		 */
		public override void SetEnvironment(Environment env)
		{
			// Forwards the environment to the element type, which this type does not otherwise
			// use.
			itemsType.SetEnvironment(env);
		}

		public override TypeKind Kind => TypeKind.LIST;

		/**
		 * Puno prezime tipa: ime tipa elemenata sa nastavkom "Array".
		 */
		public override string Name => itemsType.Name + "Array";

		/**
		 * Tip elementa.
		 */
		private Type itemsType;


		public override string ToString() => "list<" + itemsType.ToString() + ">";
		public override Type Clone()
		{
			return new ListType(itemsType.Clone()) {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			return other != null
				&& other.Kind == TypeKind.LIST
				&& other.Settings == this.Settings
				&& itemsType.Equals(other.asListType().ItemsType);
		}

		public override Garmetra.Data NewData(Type properType)
		{
			return new List(properType);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			List alias = data.asList();
			// The count comes first so the reader knows how many elements follow; an empty list
			// writes only the count 0.
			writer.WriteI32(alias.Count);
			for (int a = 0; a < alias.Count; a++)
			{
				itemsType.WriteDataToBinary(writer, alias[a]);
			}
		}

		public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			int count = reader.ReadI32();
			// A negative count cannot come from WriteDataToBinary, so it is treated as corrupt
			// stream data.
			if (count < 0) throw new StreamDataException();
			List ret = new List(properType);
			for (int a = 0; a < count; a++)
			{
				ret.Add(itemsType.ReadDataFromBinary(reader));
			}
			return ret;
		}

		public override ListType asListType()
		{
			return this;
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			return new ListType(Garmetra.Type.ReadTypeFromData(_typeDescr));
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			// No marker for the list itself is written, so the list wrapper is supplied by the
			// caller that chooses ListType.ReadTypeFromData.
			return Garmetra.Type.WriteTypeToData(_type.asListType().ItemsType);
		}
	}
}
