/*
 * Describes the string type, which has no parameters. Values are read and written through the
 * reader's and writer's string methods. The type description is a plain Null value.
 */
using System;

namespace Garmetra
{
	/**
	 * Definición del tipo: string.
	 */
	public class StringType : Type
	{
		public StringType() : base() { }

		/*
		 * Direktni tip svih podataka ovoga.
		 */
		public override Garmetra.TypeKind Kind => TypeKind.STRING;

		/*
		 * Puno prezime tipa.
		 */
		public override string Name => "String";

		
		public override string ToString() => "string";
		public override Type Clone()
		{
			return new StringType() {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			if (other == null
				|| other.Kind != TypeKind.STRING
				|| this.Settings != other.Settings)
			{
				return false;
			}
			// String types have no parameters, so matching kind and Settings means equal.
			return true;
		}

		public override Data NewData(Type properType)
		{
			return new String(properType);
		}

		public override Garmetra.Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			string value = reader.ReadString();
			return new String(properType, value);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			writer.WriteString(data.asString().Value);
		}
		
		public static Type ReadTypeFromData(Data _typeDescr)
		{
			// The descriptor holds nothing beyond the Null written by WriteTypeToData, so the
			// result of asNull is discarded.
			_typeDescr.asNull();
			return new StringType();
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			_type.asStringType();
			// The type is converted with asStringType before a field-less Null description is
			// returned.
			return new Null();
		}
		
		public override StringType asStringType()
		{
			return this;
		}
	}
}
