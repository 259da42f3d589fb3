/*
 * Describes an optional value of a wrapped item type: the data is a Conditional that is either nil
 * or holds one item. In binary form a bool flag comes first and the item follows only when the
 * flag is true, so reading and writing must keep that order. The type description is just the item
 * type's description, unwrapped on write and wrapped again on read.
 */
namespace Garmetra
{
	public class ConditionalType : Type
	{
		private Type itemType;

		public ConditionalType(Type itemType)
		{
			this.itemType = itemType;
		}

		/// <summary>
		/// The item is only referenced by name here and is resolved once SetEnvironment passes the
		/// environment down to it.
		/// </summary>
		public ConditionalType(string itemTypeName)
		{
			this.itemType = new TypeRef(itemTypeName);
		}

		public Type ItemType => itemType;

		public override void SetEnvironment(Environment env)
		{
			itemType.SetEnvironment(env);
		}

		public override TypeKind Kind => TypeKind.CONDITIONAL;

		public override string Name => itemType.Name + "?";

		public override Type Clone()
		{
			return new ConditionalType(itemType.Clone())
			{
				Settings = Settings
			};
		}

		public override bool Equals(Type other)
		{
			return other != null && other.Kind == TypeKind.CONDITIONAL && Settings == other.Settings && itemType.Equals(other.asConditionalType().ItemType);
		}

		public override int GetHashCode()
		{
			return itemType.GetHashCode() ^ 0x103D70;
		}

		public override Data NewData(Type properType)
		{
			return new Conditional(properType);
		}

		public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			Data result;
			if (reader.ReadBool())
			{
				Data value = itemType.ReadDataFromBinary(reader);
				result = new Conditional(properType, value);
			}
			else
			{
				result = new Conditional(properType);
			}
			return result;
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			Conditional conditional = data.asConditional();
			if (conditional.IsNil)
			{
				writer.WriteBool(value: false);
				return;
			}
			writer.WriteBool(value: true);
			itemType.WriteDataToBinary(writer, conditional.Value);
		}

		public override ConditionalType asConditionalType()
		{
			return this;
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			return new ConditionalType(Type.ReadTypeFromData(_typeDescr));
		}

		public static Data WriteTypeToData(Type _type)
		{
			return Type.WriteTypeToData(_type.asConditionalType().ItemType);
		}
		
		/// <summary>
		/// Unlike NewData, which yields a nil value, this fills the conditional with the item
		/// type's default data.
		/// </summary>
		public Data NewDataNotNil()
		{
			return new Conditional(this, this.itemType.NewData());
		}

		public override string ToString()
		{
			return "conditional<" + itemType.ToString() + ">";
		}
	}
}
