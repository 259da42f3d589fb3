/*
 * Describes the blob type: it creates Blob data and moves it through binary streams as a 32-bit
 * size, a 64-bit pointer and, only when the pointer is zero, the raw bytes. The type has no
 * parameters, so its description is Null and reading one always yields a fresh BlobType.
 */
namespace Garmetra
{
	public class BlobType : Type
	{

		public override TypeKind Kind => TypeKind.BLOB;

		public override string Name => "Blob";

		public override string ToString()
		{
			return "blob";
		}

		public override Type Clone()
		{
			return new BlobType
			{
				Settings = Settings
			};
		}

		public override bool Equals(Type other)
		{
			return other != null && other.Kind == TypeKind.BLOB && other.Settings == Settings;
		}

		public override Data NewData(Type properType)
		{
			return new Blob(properType);
		}

		/// <summary>
		/// A negative size marks corrupt data and throws; a nonzero pointer produces a Blob over
		/// that address, and no bytes are read from the stream.
		/// </summary>
		public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{       
			int num = reader.ReadI32();
			if (num < 0)
			{
				throw new StreamDataException();
			}
			var ptr = new System.IntPtr(reader.ReadI64());
			if (ptr != System.IntPtr.Zero)
			{
				return new Blob(properType, ptr, num);
			}
			return new Blob(properType, reader.ReadBlob(num));
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			Blob blob = data.asBlob();
			writer.WriteI32(blob.Size);
			writer.WriteI64(blob.Pointer.ToInt64());
			if (blob.Pointer == System.IntPtr.Zero)
			{
				writer.WriteBlob(blob.Data);
			}
		}

		public override BlobType asBlobType()
		{
			return this;
		}

		public static Type ReadTypeFromData(Data _typeDescr)
		{
			return new BlobType();
		}

		public static Data WriteTypeToData(Type _type)
		{
			return new Null();
		}
	}
}
