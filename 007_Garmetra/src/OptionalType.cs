using System;

namespace Garmetra
{
	/**
	 * Tip promenljive koja može imati nil vrednost.
	 */
	public class OptionalType : Type
	{
		/**
		 * Kreira tip bez imena.
		 */
		public OptionalType(Type itemType) : base() => this.itemType = itemType;

		/**
		 * Kreira tip bez imena.
		 */
		public OptionalType(string itemTypeName) : base() => itemType = new TypeRef(itemTypeName);

		/*
		 * Type promenljive.
		 */
		public Garmetra.Type ItemType { get => itemType; }

		/*
		 * Postavlja implementaciju okruženja u ovaj tip i sva sadržana ugneždena
		 * tipa.
		 */
		public override void SetEnvironment(Environment env)
		{
			// The item type may be an unresolved TypeRef, so the environment has to reach it.
			itemType.SetEnvironment(env);
		}

		public override TypeKind Kind => TypeKind.OPTIONAL;

		/*
		 * Puno prezime tipa, kada je neophodno pri povezivanju značajki ili
		 * uređivanju hijerarhije.
		 */
		public override string Name => itemType.Name + "*";

		/*
		 * Tip elementa.
		 */
		private Garmetra.Type itemType;

		public override Garmetra.Type Clone()
		{
			return new OptionalType(itemType.Clone()) {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			return other != null
				&& other.Kind == TypeKind.OPTIONAL
				&& this.Settings == other.Settings
				&& itemType.Equals(other.asOptionalType().ItemType);
		}
		
		public override int GetHashCode()
		{
			// The hash depends only on the item type, so equal optionals hash alike; XOR keeps it
			// apart from the item type's own hash.
			return itemType.GetHashCode() ^ 0x163a47;
		}

		public override Data NewData(Type properType)
		{
			// New optional values start as nil, not as the item's default.
			return new Optional(properType); // Nil
		}

		public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			// A bool flag comes first; the item data follows only when the flag is true, matching
			// the write order below.
			if (reader.ReadBool()) {
				Data itemData = itemType.ReadDataFromBinary(reader);
				return new Optional(properType, itemData);
			} else {
				return new Optional(properType);
			}
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			Optional alias = data.asOptional();
			if (alias.IsNil) {
				writer.WriteBool(false);
			} else {
				writer.WriteBool(true);
				itemType.WriteDataToBinary(writer, alias.Value);
			}
		}
		
		public override OptionalType asOptionalType()
		{
			return this;
		}
		
		
		public static Type ReadTypeFromData(Data _typeDescr)
		{
			// The description holds only the item type's description, with no optional wrapper
			// around it.
			return new OptionalType(Garmetra.Type.ReadTypeFromData(_typeDescr));
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			return Garmetra.Type.WriteTypeToData(_type.asOptionalType().ItemType);
		}


		/*
		 * Kreira podatak koji nije nil.
		 */
		public Garmetra.Data NewDataNotNil()
		{
			// The value is built with this type, not a properType argument.
			return new Optional(this, itemType.NewData());
		}

		public override string ToString() => "optional<" + itemType.ToString() + ">";
	}
}
