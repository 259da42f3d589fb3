/*
 * Moves Circle2D, Circle3D, CircleFittingField and ClassConfidence values, and lists of them,
 * between typed objects, Garmetra.Data instances and byte arrays by passing them through an
 * in-memory binary buffer. Each conversion writes one side into a BinaryWriter, opens a
 * BinaryReader over that writer's Buffer and reads the other side back. The binary layout is
 * therefore the only contract between the typed read/write helpers and the Garmetra type that
 * interprets the data. The deepCopy flag picks BinaryMode.External or BinaryMode.Internal, and the
 * writer and reader of one call use the same test. The ToBytes methods call the matching
 * ConvertToData method first, then serialize the resulting Data a second time and export the
 * bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Garmetra;
using static Garmetra.Type;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
		/// <summary>
		/// Decodes a Data that holds a list of Circle2D into the caller's list. The data's own type
		/// writes it to binary, and ReadCircle2DList reads those bytes into value. Both arguments
		/// are checked for null before any writer is created, so a rejected call allocates nothing.
		/// </summary>
		internal static void FillCircle2DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Circle2D> value)
		{
			// Both start at their default values so the finally blocks can refer to them. Each is
			// assigned as the first statement of its try, before anything in that try can fail.
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			BinaryReader binaryReader2;
			// The writer is created outside the try, so if construction throws there is nothing
			// yet to dispose. The reader below uses the same deepCopy test, so both halves of the
			// round trip share one BinaryMode.
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			// writerDone becomes true only after every step has succeeded. The finally then skips
			// disposal and the Dispose after the try runs instead, so the writer is disposed once
			// on either path.
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				// Uses the data's own Type rather than a looked-up type name, so the bytes follow
				// the layout that this Data carries.
				data.Type.WriteDataToBinary(binaryWriter, data);
				// The reader reads from the writer's Buffer while the writer is still undisposed.
				// The dispose order below (reader first, then writer) keeps that buffer in place
				// for as long as the reader exists.
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					// If this throws, readerDone stays false. The inner finally disposes the
					// reader, then the exception reaches the outer finally, which disposes the
					// writer.
					ReadCircle2DList(binaryReader, value);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				// On success the reader is disposed here, after its bytes have been consumed and
				// before writerDone hands the writer to the final Dispose.
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				// Runs only on failure: any exception after the writer was assigned leaves
				// writerDone false and disposes it here.
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
		}
		/// <summary>
		/// Builds a Data of the type registered under typeName from one Circle2D. Serializer.Write
		/// puts the value into the writer's native buffer, and that type's ReadDataFromBinary
		/// parses it back. The value is written before Env.GetType is called, so a failed lookup
		/// still passes through both finally blocks, which dispose the reader and writer.
		/// </summary>
		internal static unsafe Garmetra.Data ConvertCircle2DToData(Circle2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				// Serializer takes the raw native writer obtained through ToPointer, which is why
				// this method is marked unsafe. The managed BinaryWriter is still the object
				// disposed below.
				Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					// The named type reads whatever bytes Serializer.Write produced. The result is
					// only meaningful when typeName names a type whose layout matches the Circle2D
					// serialization.
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			// result is assigned only on the path that throws nothing, so it is definitely set
			// when control reaches this return.
			return result;
		}
		/// <summary>
		/// Same round trip as the single-value converter, but WriteCircle2DList encodes the list
		/// through the managed writer. No raw pointer is involved, so the method is not unsafe.
		/// </summary>
		internal static Garmetra.Data ConvertCircle2DListToData(IList<Circle2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				WriteCircle2DList(binaryWriter, value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Produces bytes in two stages: the value becomes a Data under typeName, then the same
		/// type writes that Data into a fresh writer whose contents ExportData returns. For one
		/// circle the path is Circle2D, binary, Data, binary, byte[], using two writers; the first
		/// is disposed inside ConvertCircle2DToData.
		/// </summary>
		internal static byte[] Circle2DToBytes(Circle2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			byte[] bytes;
			// The conversion runs before this method's writer exists, so a failure here throws
			// with nothing of this method's to clean up.
			var data = ConvertCircle2DToData(value, deepCopy, typeName);
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
				// The bytes are exported before the writer is disposed, while its contents are
				// still available.
				bytes = binaryWriter.ExportData();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return bytes;
		}
		/// <summary>
		/// List counterpart of Circle2DToBytes: converts the whole list to one Data under typeName,
		/// then writes and exports that Data.
		/// </summary>
		internal static byte[] Circle2DListToBytes(IList<Circle2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			byte[] bytes;
			var data = ConvertCircle2DListToData(value, deepCopy, typeName);
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
				bytes = binaryWriter.ExportData();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return bytes;
		}
		/// <summary>
		/// Turns a Data back into a Circle3D. The data's own type writes it to binary, and
		/// ReadCircle3D parses those bytes into the returned value. Only data is null-checked,
		/// because there is no output list.
		/// </summary>
		internal static Circle3D ReadCircle3DFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			BinaryReader binaryReader2;
			Circle3D result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				data.Type.WriteDataToBinary(binaryWriter, data);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					// An exception from ReadCircle3D leaves result unassigned and propagates after
					// both disposals, so the method never returns a partly read value.
					result = ReadCircle3D(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Circle3D counterpart of FillCircle2DList. The decoded elements go into the
		/// caller-supplied list through ReadCircle3DList, and both arguments must be non-null.
		/// </summary>
		internal static void FillCircle3DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Circle3D> value)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			BinaryReader binaryReader2;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				data.Type.WriteDataToBinary(binaryWriter, data);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					// The list is passed in rather than returned, so the caller decides which
					// IList implementation receives the elements.
					ReadCircle3DList(binaryReader, value);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
		}
		/// <summary>
		/// Serializes one Circle3D through the native writer pointer, then lets the type named by
		/// typeName read it back as a Data. The dispose rules match the other converters: reader
		/// before writer, each disposed once on success or failure.
		/// </summary>
		internal static unsafe Garmetra.Data ConvertCircle3DToData(Circle3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Encodes a Circle3D list with WriteCircle3DList and reads it back as a Data of the named
		/// type. There is no null check on value in this method itself.
		/// </summary>
		internal static Garmetra.Data ConvertCircle3DListToData(IList<Circle3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				WriteCircle3DList(binaryWriter, value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Byte form of a single Circle3D via ConvertCircle3DToData. Env.GetType(typeName) is
		/// looked up once in the conversion and again here before writing.
		/// </summary>
		internal static byte[] Circle3DToBytes(Circle3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			byte[] bytes;
			var data = ConvertCircle3DToData(value, deepCopy, typeName);
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
				bytes = binaryWriter.ExportData();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return bytes;
		}
		/// <summary>
		/// Byte form of a Circle3D list: the list becomes one Data, which the named type writes to
		/// a new writer before ExportData copies the result out.
		/// </summary>
		internal static byte[] Circle3DListToBytes(IList<Circle3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			byte[] bytes;
			var data = ConvertCircle3DListToData(value, deepCopy, typeName);
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
				bytes = binaryWriter.ExportData();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return bytes;
		}
		/// <summary>
		/// Reads a CircleFittingField out of a Data by writing the data with its own type and
		/// parsing the bytes with ReadCircleFittingField. A null data throws before any buffer is
		/// created.
		/// </summary>
		internal static CircleFittingField ReadCircleFittingFieldFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			BinaryReader binaryReader2;
			CircleFittingField result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				data.Type.WriteDataToBinary(binaryWriter, data);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					// Reading happens while the writer is still alive, because the reader's input
					// is the writer's Buffer.
					result = ReadCircleFittingField(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Fills the caller's list with CircleFittingField elements decoded from data. Both data
		/// and value are checked for null up front, and the writer and reader are disposed whether
		/// or not ReadCircleFittingFieldList throws.
		/// </summary>
		internal static void FillCircleFittingFieldList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CircleFittingField> value)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			BinaryReader binaryReader2;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				data.Type.WriteDataToBinary(binaryWriter, data);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					ReadCircleFittingFieldList(binaryReader, value);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
		}
		/// <summary>
		/// Converts one CircleFittingField to a Data of the type named by typeName, using the same
		/// native Serializer.Write step as the other single-value converters.
		/// </summary>
		internal static unsafe Garmetra.Data ConvertCircleFittingFieldToData(CircleFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				// This write goes straight into the native buffer, and the BinaryReader created
				// next sees it through the managed Buffer property.
				Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Encodes a CircleFittingField list with WriteCircleFittingFieldList and has the named
		/// type read the bytes back as a single Data.
		/// </summary>
		internal static Garmetra.Data ConvertCircleFittingFieldListToData(IList<CircleFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				WriteCircleFittingFieldList(binaryWriter, value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Byte form of one CircleFittingField: converted to Data under typeName, then rewritten by
		/// that type and exported.
		/// </summary>
		internal static byte[] CircleFittingFieldToBytes(CircleFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			byte[] bytes;
			var data = ConvertCircleFittingFieldToData(value, deepCopy, typeName);
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
				bytes = binaryWriter.ExportData();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return bytes;
		}
		/// <summary>
		/// Byte form of a CircleFittingField list. typeName must resolve in Env for both the
		/// conversion and the final write.
		/// </summary>
		internal static byte[] CircleFittingFieldListToBytes(IList<CircleFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			byte[] bytes;
			var data = ConvertCircleFittingFieldListToData(value, deepCopy, typeName);
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
				bytes = binaryWriter.ExportData();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return bytes;
		}
		/// <summary>
		/// Decodes a ClassConfidence from a Data by writing the data with its own type and reading
		/// it back with ReadClassConfidence. deepCopy only selects the BinaryMode used on both
		/// sides.
		/// </summary>
		internal static ClassConfidence ReadClassConfidenceFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			BinaryReader binaryReader2;
			ClassConfidence result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				data.Type.WriteDataToBinary(binaryWriter, data);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = ReadClassConfidence(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Fills the caller's ClassConfidence list from data. The checks, buffer round trip and
		/// dispose order are the same as in the other Fill methods.
		/// </summary>
		internal static void FillClassConfidenceList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassConfidence> value)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			BinaryReader binaryReader2;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				data.Type.WriteDataToBinary(binaryWriter, data);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					// If this fails partway through, the caller's list may already hold some
					// elements, because the exception propagates after cleanup without any
					// rollback here.
					ReadClassConfidenceList(binaryReader, value);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
		}
		/// <summary>
		/// Builds a Data of the named type from one ClassConfidence by serializing it through the
		/// native writer and reading it back with ReadDataFromBinary.
		/// </summary>
		internal static unsafe Garmetra.Data ConvertClassConfidenceToData(ClassConfidence value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
		/// <summary>
		/// Encodes a ClassConfidence list with WriteClassConfidenceList and reads it back as one
		/// Data of the type named by typeName. Both the writer and the reader use the mode chosen
		/// by deepCopy.
		/// </summary>
		internal static Garmetra.Data ConvertClassConfidenceListToData(IList<ClassConfidence> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
		{
			BinaryWriter binaryWriter = default(BinaryWriter);
			BinaryReader binaryReader = default(BinaryReader);
			BinaryReader binaryReader2;
			Garmetra.Data result;
			var createdWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal));
			bool writerDone = false;
			try
			{
				binaryWriter = createdWriter;
				WriteClassConfidenceList(binaryWriter, value);
				binaryReader2 = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal));
				bool readerDone = false;
				try
				{
					binaryReader = binaryReader2;
					result = Env.GetType(typeName).ReadDataFromBinary(binaryReader);
					readerDone = true;
				}
				finally
				{
					if (!readerDone)
					{
						binaryReader.Dispose();
					}
				}
				binaryReader.Dispose();
				writerDone = true;
			}
			finally
			{
				if (!writerDone)
				{
					binaryWriter.Dispose();
				}
			}
			binaryWriter.Dispose();
			return result;
		}
}
