/*
 * Describes the fundamental bool type: its data are Bool values that default to false and are read
 * or written as one bool through the binary reader and writer.
 */
namespace Garmetra
{
	public class BoolType : Type
	{
		public override bool HasConstBinarySize => true;

		/// <summary>
		/// Bool data take the same constant size as an int; the Writer shown stores a bool as a
		/// 32-bit 1 or 0.
		/// </summary>
		protected override int GetDataSizeInternal()
		{
			return IntType.DataSize;
		}

		public override bool IsFundamental => true;

		public override TypeKind Kind => TypeKind.BOOL;

		public override string Name => "Bool";

		public override string ToString()
		{
			return "bool";
		}

		public override Type Clone()
		{
			return new BoolType
			{
				Settings = Settings
			};
		}

		public override bool Equals(Type other)
		{
			return other != null && other.Kind == TypeKind.BOOL && other.Settings == Settings;
		}

		public override Data NewData(Type properType)
		{
			return new Bool(properType, false);
		}

		public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			bool value = reader.ReadBool();
			return new Bool(properType, value);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			writer.WriteBool(data.asBool().Value);
		}

		public override BoolType asBoolType()
		{
			return this;
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			return new BoolType();
		}

		/// <summary>
		/// Bool has no parameters, so its type description is Null.
		/// </summary>
		public static Data WriteTypeToData(Type _type)
		{
			return new Null();
		}
	}
}
