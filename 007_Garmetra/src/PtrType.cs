/*
 * Describes a type whose values hold two native pointers, Value and Func. Both are always written
 * as 64-bit integers, whatever the platform pointer size, so the data is 16 bytes. On read they
 * are narrowed to the platform size. The type description is a plain Null value.
 */
using System;
using NI = System.IntPtr;
namespace Garmetra
{
	/**
	 * Definición del tipo: ptr.
	 */
	public class PtrType : Type
	{
		/*
		 * Direktni tip svih podataka ovoga.
		 */
		public override Garmetra.TypeKind Kind => TypeKind.PTR;

		/*
		 * Puno prezime tipa.
		 */
		public override string Name => "Ptr";


		public override string ToString() => "ptr";
		public override Type Clone()
		{
			return new PtrType() {
				Settings = this.Settings
			};
		}
		public override bool Equals(Type other)
		{
			return other != null
				&& other.Kind == TypeKind.PTR
				&& this.Settings == other.Settings;
		}

		public override Garmetra.Data NewData(Type properType)
		{
			// A new value has both pointers set to zero.
			return new Ptr(properType, NI.Zero, NI.Zero);
		}

		public override Garmetra.Data ReadDataFromBinary(IBinaryReader reader, Type properType)
		{
			NI ptrValue;
			NI ptrFunc;
			if (NI.Size == 4) {
				// On 4-byte platforms each stored 64-bit value is cast to int before becoming a
				// pointer, which keeps its low 32 bits in the default unchecked context.
				ptrValue = new NI((int)reader.ReadI64());
				ptrFunc = new NI((int)reader.ReadI64());
			} else if (NI.Size == 8) {
				ptrValue = new NI(reader.ReadI64());
				ptrFunc = new NI(reader.ReadI64());
			} else {
				// Only 4- and 8-byte pointer sizes are handled.
				throw new ApplicationException("Unsupported platform.");
			}
			return new Ptr(properType, ptrValue, ptrFunc);
		}

		public override void WriteDataToBinary(IBinaryWriter writer, Data data)
		{
			// Value is written before Func, the order ReadDataFromBinary reads them in.
			writer.WriteI64(data.asPtr().Value.ToInt64());
			writer.WriteI64(data.asPtr().Func.ToInt64());
		}

		public override PtrType asPtrType()
		{
			return this;
		}
		
		
		public static Type ReadTypeFromData(Data _typeDescr)
		{
			return new PtrType();
		}
		public static Data WriteTypeToData(Garmetra.Type _type)
		{
			return new Null();
		}
	}
}
