/*
 * Describes the type whose only value is Null. Its values take no bytes in binary form, and its
 * type description is a plain Null value.
 */
using System;

namespace Garmetra
{
	public class NullType : Type
	{
		public override Garmetra.TypeKind Kind => TypeKind.NULL;
		public override string Name => "Null";

		public override string ToString()
		{
			// The text form is void, while Name is Null.
			return "void";
		}

		public override Type Clone()
		{
			return new NullType() {
				Settings = this.Settings
			};
		}

		public override bool Equals(Garmetra.Type other)
		{
			return other != null
				&& other.Kind == TypeKind.NULL
				&& this.Settings == other.Settings;
		}
		
		public override Data NewData(Type properType)
		{
			return new Null(properType);
		}

		public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			// Reads nothing, matching WriteDataToBinary, which writes nothing.
			return new Null(properType);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
		}

		public override NullType asNullType()
		{
			return this;
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			// The description carries no fields, so it is ignored.
			return new NullType();
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			return new Null();
		}
	}
}
