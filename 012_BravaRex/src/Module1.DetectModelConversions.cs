/*
 * Converts detection parameters and model-id values, alone or in lists, to and from Garmetra Data
 * or raw bytes by round-tripping them through a paired binary writer and reader. Going to Data,
 * the module's own serializers write the value and the Garmetra type found by typeName reads it
 * back. Going from Data, the Data's own type writes it and the module's readers rebuild the value.
 * The byte methods first build Data that way, then have the same named type write it out and
 * export the buffer. In every method deepCopy only picks the binary mode: false gives Internal,
 * true gives External, and the writer and its reader always get the same mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Serialization;
using BinaryMode = BravaRex.Garmetra.BinaryMode;
using BinaryReader = BravaRex.Garmetra.BinaryReader;
using BinaryWriter = BravaRex.Garmetra.BinaryWriter;
using Data = Garmetra.Data;

internal partial class Module1
{
	/// <summary>
	/// Serializes the list with the module's own list writer, then has the named Garmetra type parse
	/// those bytes back as Data, so the result's layout is whatever that type reads. Throws if
	/// typeName does not resolve to a type able to read this encoding.
	/// </summary>
	internal static Data ParamsListToData(IList<DataMatrixDetectionParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		// The same deepCopy-to-mode mapping is repeated on each writer and reader below; change
		// them together so a reader never reads a buffer written in the other mode.
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			WriteDataMatrixDetectionParamsList(binaryWriter, value);
			// The reader reads straight from the writer's buffer, so it is disposed in the inner
			// finally while the writer is still alive, and the writer only in the outer one.
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				// A typeName that does not resolve, or names a type whose reader disagrees with
				// the list encoding, fails here. The exception still passes through both finally
				// blocks, so the reader and writer are disposed first.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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

	internal static byte[] ParamsToBytes(DataMatrixDetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		// The Data is built before any writer exists, so if that conversion throws, nothing needs
		// disposing here.
		Data data = ConvertDetectionParamsToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// The same typeName drives both the Data conversion and this write, so the exported
			// bytes are in that type's encoding. Passing a different name here than the conversion
			// used would write Data with a type that did not read it.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// List form of ParamsToBytes: ParamsListToData runs first with the same deepCopy and typeName,
	/// then the named type writes that Data into a fresh writer and the buffer is exported as a
	/// byte array.
	/// </summary>
	internal static byte[] ParamsListToBytes(IList<DataMatrixDetectionParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		Data data = ParamsListToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// Inverse of DetectAnomalies1ModelIdToData. No typeName is taken because the Data carries its
	/// own type, which writes it out for the module's reader to parse.
	/// </summary>
	internal static DetectAnomalies1ModelId DataToDetectAnomalies1ModelId(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		// A null Data throws before any writer is created, so nothing is left to dispose.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// This works only if the Data's type writes the same layout that
			// ReadDetectAnomalies1ModelId expects; Data built from another type can fail or decode
			// wrongly at the next read.
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return ReadDetectAnomalies1ModelId(binaryReader);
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
	/// List form of DataToDetectAnomalies1ModelId. Nothing is returned: the decoded ids are read
	/// into the list the caller passes in.
	/// </summary>
	internal static void FillDetectAnomalies1ModelIds(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DetectAnomalies1ModelId> value)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Both arguments are checked before any writer is created, so a null list fails fast and
		// no buffers are allocated.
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
				ReadDetectAnomalies1ModelIdList(binaryReader, value);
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
	/// Single values are written through Serializer.Write on the writer's native pointer rather
	/// than a managed list helper, which is why this method is unsafe. The pointer is used only
	/// while the writer is still undisposed inside the try.
	/// </summary>
	internal unsafe static Data DetectAnomalies1ModelIdToData(DetectAnomalies1ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// The pointer comes from the writer created just above and is used before the reader
			// opens its buffer, so everything Serializer.Write emits is in that buffer when the
			// named type reads it.
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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
	/// Same round trip as DetectAnomalies1ModelIdToData, but the whole list is encoded by
	/// WriteDetectAnomalies1ModelIdList, so typeName must name a type that reads a list encoding
	/// rather than a single id.
	/// </summary>
	internal static Data DetectAnomalies1ModelIdsToData(IList<DetectAnomalies1ModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// Writing must finish before the reader is built over the buffer, because the reader
			// is given the buffer as it stands at that point.
			WriteDetectAnomalies1ModelIdList(binaryWriter, value);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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

	internal static byte[] DetectAnomalies1ModelIdToBytes(DetectAnomalies1ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		// GetType(typeName) is resolved twice for one call, once inside
		// DetectAnomalies1ModelIdToData and again below. An unresolvable name therefore fails in
		// the first call, before this writer is created.
		Data data = DetectAnomalies1ModelIdToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// Same as DetectAnomalies1ModelIdToBytes for a list; the Data comes from
	/// DetectAnomalies1ModelIdsToData and must come from the same typeName used to write it out.
	/// </summary>
	internal static byte[] DetectAnomalies1ModelIdsToBytes(IList<DetectAnomalies1ModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		Data data = DetectAnomalies1ModelIdsToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// Same Data-to-value round trip as DataToDetectAnomalies1ModelId, but the final parse is
	/// ReadDetectAnomalies2ModelId, so the Data's type must write that layout.
	/// </summary>
	internal static DetectAnomalies2ModelId DataToDetectAnomalies2ModelId(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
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
				return ReadDetectAnomalies2ModelId(binaryReader);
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
	/// Fills the caller's list from Data. As with the other fill methods, null data or a null list
	/// throws ArgumentNullException before any buffer is made.
	/// </summary>
	internal static void FillDetectAnomalies2ModelIds(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DetectAnomalies2ModelId> value)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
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
				ReadDetectAnomalies2ModelIdList(binaryReader, value);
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
	/// Writes one DetectAnomalies2ModelId through the native writer pointer, then lets the type
	/// named by typeName parse it into Data. Both disposals happen even if that lookup or parse
	/// throws.
	/// </summary>
	internal unsafe static Data DetectAnomalies2ModelIdToData(DetectAnomalies2ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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
	/// List encoding comes from WriteDetectAnomalies2ModelIdList. The returned Data is whatever the
	/// named type reads from that list encoding.
	/// </summary>
	internal static Data DetectAnomalies2ModelIdsToData(IList<DetectAnomalies2ModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			WriteDetectAnomalies2ModelIdList(binaryWriter, value);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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
	/// Bytes come from writing the Data produced by DetectAnomalies2ModelIdToData with the same
	/// named type, so the two calls must agree on deepCopy and typeName.
	/// </summary>
	internal static byte[] DetectAnomalies2ModelIdToBytes(DetectAnomalies2ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		Data data = DetectAnomalies2ModelIdToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// List counterpart of DetectAnomalies2ModelIdToBytes, built in the same two steps: first Data,
	/// then a fresh writer and export.
	/// </summary>
	internal static byte[] DetectAnomalies2ModelIdsToBytes(IList<DetectAnomalies2ModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		Data data = DetectAnomalies2ModelIdsToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// Rebuilds a DetectFeaturesModelId by having the Data's own type write it and
	/// ReadDetectFeaturesModelId parse the bytes.
	/// </summary>
	internal static DetectFeaturesModelId DataToDetectFeaturesModelId(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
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
				return ReadDetectFeaturesModelId(binaryReader);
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
	/// The decoded DetectFeaturesModelId values go into the caller-supplied list rather than a
	/// newly returned one.
	/// </summary>
	internal static void FillDetectFeaturesModelIds(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DetectFeaturesModelId> value)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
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
				ReadDetectFeaturesModelIdList(binaryReader, value);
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
	/// Uses the unsafe native-pointer write for a single DetectFeaturesModelId, like the other
	/// single-value ToData methods in this file.
	/// </summary>
	internal unsafe static Data DetectFeaturesModelIdToData(DetectFeaturesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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
	/// The list is serialized with WriteDetectFeaturesModelIdList, and the resulting bytes are
	/// parsed as Data by the type named typeName.
	/// </summary>
	internal static Data DetectFeaturesModelIdsToData(IList<DetectFeaturesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			WriteDetectFeaturesModelIdList(binaryWriter, value);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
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
	/// Two steps, the same as the other ToBytes methods: DetectFeaturesModelIdToData first, then
	/// the named type writes that Data and the writer's buffer is exported.
	/// </summary>
	internal static byte[] DetectFeaturesModelIdToBytes(DetectFeaturesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		Data data = DetectFeaturesModelIdToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// List form of DetectFeaturesModelIdToBytes; its Data step is DetectFeaturesModelIdsToData.
	/// </summary>
	internal static byte[] DetectFeaturesModelIdsToBytes(IList<DetectFeaturesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		BinaryWriter binaryWriter = null;
		Data data = DetectFeaturesModelIdsToData(value, deepCopy, typeName);
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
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
	/// Only the Data-to-value direction is present for DrawingStyle. The Data's type writes it and
	/// ReadDrawingStyle parses the bytes.
	/// </summary>
	internal static DrawingStyle DataToDrawingStyle(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		BinaryWriter binaryWriter = null;
		BinaryReader binaryReader = null;
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		binaryWriter = new BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
		try
		{
			// The Data must come from a type whose binary form matches what ReadDrawingStyle
			// reads, because the bytes are passed on unchanged.
			data.Type.WriteDataToBinary(binaryWriter, data);
			binaryReader = new BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External);
			try
			{
				// The style is returned from inside both try blocks, so the reader and then the
				// writer are disposed after ReadDrawingStyle finishes and before the caller gets
				// the value.
				return ReadDrawingStyle(binaryReader);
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
}
