/*
 * Converts between Garmetra.Data values and the BravaRex types SegmentInstancesModelId,
 * SegmentScanField, ShapeRegion and ShapeRegionDeprecated by passing them through a temporary
 * binary buffer. For Data-to-object, the Data's own Type writes it into a BinaryWriter, a
 * BinaryReader is opened over that writer's Buffer, and a Read helper decodes the object or list.
 * For object-to-Data, either the native Serializer or a Write...List helper fills the writer, and
 * the Garmetra type named by typeName reads a Data back. The ToBytes methods build that Data first
 * and then serialize it again with the same named type. In every method deepCopy picks one
 * BinaryMode, which is used for both writer and reader, and the reader is disposed before the
 * writer whose buffer it reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex.Garmetra;

internal partial class Module1
{

	/// <summary>
	/// Decodes data as a list of SegmentInstancesModelId and puts the results into the caller's
	/// list through ReadSegmentInstancesModelIdList, instead of returning a new collection.
	/// </summary>
	internal static void FillSegmentInstancesModelIds(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SegmentInstancesModelId> value)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		// Both arguments are checked before any writer exists, so a null argument throws with
		// nothing to dispose.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		// deepCopy true selects BinaryMode.External and false selects BinaryMode.Internal; the
		// reader below uses the same choice, so the buffer is read back in the mode it was written
		// in.
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// The Data's own Type does the writing, not a type looked up by name, so the bytes
			// follow whatever Garmetra type data carries. The Read helper must accept that layout.
			data.Type.WriteDataToBinary(binaryWriter, data);
			// The reader wraps the writer's Buffer, so it can only be created after the write
			// finishes. The nested try/finally disposes it before the writer that owns the buffer.
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				ReadSegmentInstancesModelIdList(binaryReader, value);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Serializes one SegmentInstancesModelId with the native BravaRex Serializer and reads the
	/// bytes back as a Data of the Garmetra type named typeName.
	/// </summary>
	internal static unsafe Garmetra.Data SegmentInstancesModelIdToData(BravaRex.SegmentInstancesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			// The native handle comes from binaryWriter and is used only inside this try, while
			// the writer is still alive. Serializer.Write therefore fills the same buffer that the
			// reader opens next.
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				// The type is resolved by name from Garmetra.Type.Env on each call. The layout
				// that Serializer.Write produces must match what this type's ReadDataFromBinary
				// expects.
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			// Returning inside the try is safe because result has already been read out of the
			// buffer. The writer's finally runs only after that.
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Same as the single-value conversion, except the list is written by the managed
	/// WriteSegmentInstancesModelIdList helper instead of the native Serializer.
	/// </summary>
	internal static Garmetra.Data SegmentInstancesModelIdListToData(IList<BravaRex.SegmentInstancesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			WriteSegmentInstancesModelIdList(binaryWriter, value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Produces bytes in two passes. First, SegmentInstancesModelIdToData builds a Data with its
	/// own writer and reader, both already disposed. Second, a new writer re-serializes that Data
	/// with the typeName type. The bytes returned are therefore what the Garmetra type writes, not
	/// the raw Serializer output.
	/// </summary>
	internal static byte[] SegmentInstancesModelIdToBytes(BravaRex.SegmentInstancesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		Garmetra.Data data = SegmentInstancesModelIdToData(value, deepCopy, typeName);
		// The mode is chosen again from deepCopy, so both passes use the same mode. For example,
		// deepCopy false gives Internal in the inner call and here.
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			// The type is looked up by the same name used to build data, so writing and reading
			// agree on the type.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// ExportData runs before the finally block disposes the writer, so the bytes are taken
			// while its buffer still exists.
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// List counterpart of SegmentInstancesModelIdToBytes. It goes through
	/// SegmentInstancesModelIdListToData and then re-serializes with the named type.
	/// </summary>
	internal static byte[] SegmentInstancesModelIdListToBytes(IList<BravaRex.SegmentInstancesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		Garmetra.Data data = SegmentInstancesModelIdListToData(value, deepCopy, typeName);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Decodes a single SegmentScanField from data by writing data with its own Type and reading it
	/// back with ReadSegmentScanField.
	/// </summary>
	internal static BravaRex.SegmentScanField DataToSegmentScanField(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// deepCopy maps to the same mode for writer and reader: true gives External, false gives
		// Internal.
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				// Returning from the inner try still runs both finally blocks: the reader is
				// disposed first, then the writer.
				return ReadSegmentScanField(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// List form for SegmentScanField. Both arguments must be non-null, and the decoded items go
	/// into the caller's list through ReadSegmentScanFieldList.
	/// </summary>
	internal static void FillSegmentScanFields(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SegmentScanField> value)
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
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// The bytes come from data.Type, so ReadSegmentScanFieldList must accept whatever
			// layout that type writes.
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				ReadSegmentScanFieldList(binaryReader, value);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Writes one SegmentScanField through the native Serializer into the writer's handle, then
	/// reads a Data of the type named typeName from the same buffer.
	/// </summary>
	internal static unsafe Garmetra.Data SegmentScanFieldToData(BravaRex.SegmentScanField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			// The native pointer stays valid only while binaryWriter is undisposed, which holds
			// for the whole try block.
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Writes the list with WriteSegmentScanFieldList, then has the type named typeName read it
	/// back as one Data.
	/// </summary>
	internal static Garmetra.Data SegmentScanFieldListToData(IList<BravaRex.SegmentScanField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			WriteSegmentScanFieldList(binaryWriter, value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Builds a Data through SegmentScanFieldToData, then serializes it again with the typeName
	/// type and exports the bytes.
	/// </summary>
	internal static byte[] SegmentScanFieldToBytes(BravaRex.SegmentScanField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		Garmetra.Data data = SegmentScanFieldToData(value, deepCopy, typeName);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// List counterpart: SegmentScanFieldListToData builds the Data, and a fresh writer in the same
	/// mode re-serializes it and exports the bytes.
	/// </summary>
	internal static byte[] SegmentScanFieldListToBytes(IList<BravaRex.SegmentScanField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		Garmetra.Data data = SegmentScanFieldListToData(value, deepCopy, typeName);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Decodes one ShapeRegion from data through a round trip over the writer's buffer, using
	/// ReadShapeRegion. Only data is checked for null.
	/// </summary>
	internal static BravaRex.ShapeRegion DataToShapeRegion(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				// Both disposals run after ReadShapeRegion returns, in the order reader then
				// writer.
				return ReadShapeRegion(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Decodes a list of ShapeRegion into the caller's list through ReadShapeRegionList. Null data
	/// or a null list throws before any writer is created.
	/// </summary>
	internal static void FillShapeRegions(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ShapeRegion> value)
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
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				ReadShapeRegionList(binaryReader, value);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Writes one ShapeRegion through the native Serializer and reads it back as a Data of the type
	/// named typeName.
	/// </summary>
	internal static unsafe Garmetra.Data ShapeRegionToData(BravaRex.ShapeRegion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			// The native pointer comes from a writer that is still live here, so the serialized
			// bytes end up in the buffer the reader opens below.
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Writes the list with WriteShapeRegionList, then has the named type read the whole buffer as
	/// a single Data.
	/// </summary>
	internal static Garmetra.Data ShapeRegionListToData(IList<BravaRex.ShapeRegion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			WriteShapeRegionList(binaryWriter, value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Two-pass conversion: ShapeRegionToData builds the Data, then a new writer in the same mode
	/// writes it with the typeName type and exports the bytes.
	/// </summary>
	internal static byte[] ShapeRegionToBytes(BravaRex.ShapeRegion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		Garmetra.Data data = ShapeRegionToData(value, deepCopy, typeName);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// List counterpart: ShapeRegionListToData builds the Data, then it is re-serialized with the
	/// named type and exported before the writer is disposed.
	/// </summary>
	internal static byte[] ShapeRegionListToBytes(IList<BravaRex.ShapeRegion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		Garmetra.Data data = ShapeRegionListToData(value, deepCopy, typeName);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Decodes one ShapeRegionDeprecated from data with ReadShapeRegionDeprecated, using a writer
	/// and reader in the same mode.
	/// </summary>
	internal static BravaRex.ShapeRegionDeprecated DataToShapeRegionDeprecated(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return ReadShapeRegionDeprecated(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Decodes a list of ShapeRegionDeprecated into the caller's list through
	/// ReadShapeRegionDeprecatedList. Both arguments must be non-null.
	/// </summary>
	internal static void FillDeprecatedShapeRegions(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ShapeRegionDeprecated> value)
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
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				ReadShapeRegionDeprecatedList(binaryReader, value);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Writes one ShapeRegionDeprecated through the native Serializer into the writer's handle,
	/// then reads a Data of the type named typeName from the same buffer.
	/// </summary>
	internal static unsafe Garmetra.Data DeprecatedShapeRegionToData(BravaRex.ShapeRegionDeprecated value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				// The type named typeName must read the layout that Serializer.Write produced for
				// this value.
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Writes the list with WriteShapeRegionDeprecatedList, then the type named typeName reads the
	/// buffer back as a single Data. The reader is disposed before the writer.
	/// </summary>
	internal static Garmetra.Data DeprecatedShapeRegionListToData(IList<BravaRex.ShapeRegionDeprecated> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = default(BinaryWriter);
		BinaryReader binaryReader = default(BinaryReader);
		Garmetra.Data result = default(Garmetra.Data);
		BinaryMode mode = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
		binaryWriter = new BinaryWriter(mode);
		try
		{
			WriteShapeRegionDeprecatedList(binaryWriter, value);
			BinaryMode mode2 = (!deepCopy) ? BinaryMode.Internal : BinaryMode.External;
			binaryReader = new BinaryReader(binaryWriter.Buffer, mode2);
			try
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{
				((IDisposable)binaryReader).Dispose();
			}
			return result;
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}
}
