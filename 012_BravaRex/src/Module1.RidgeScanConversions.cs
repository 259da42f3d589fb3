/*
 * Converts RidgeScanParams, RidgeScanParams3D, Ring2D and SamplingParams values to and from
 * Garmetra Data objects and byte arrays by passing them through an in-memory binary buffer. Each
 * conversion writes into a BravaRex.Garmetra.BinaryWriter, then opens a BinaryReader over that
 * writer's Buffer and reads the result back in the target form. Data-to-value conversions
 * serialize the Data with its own Type and decode it with the module's Read* helpers.
 * Value-to-Data conversions write with Serializer.Write or a Write*List helper and decode with a
 * type looked up by name in Garmetra.Type.Env. The ToBytes methods first build Data through the
 * matching ToData method and then serialize that Data again into a second writer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Garmetra;
using BravaRex;
using BravaRex.Garmetra;

internal static partial class Module1
{
	/// <summary>
	/// Gets the result by writing data with its own Type into a buffer and decoding that buffer
	/// with ReadRidgeScanParams. No type names are compared, so the binary form of data's type must
	/// match the layout ReadRidgeScanParams expects.
	/// </summary>
	internal static RidgeScanParams ConvertDataToRidgeScanParams(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Checked before data.Type is dereferenced, so a null argument fails with an
		// ArgumentNullException naming "data" rather than a NullReferenceException.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		RidgeScanParams result;
		// deepCopy true selects BinaryMode.External and false selects Internal. The same choice is
		// repeated for the reader so the buffer is read in the mode it was written in.
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			// The reader is nested inside the writer's using block. This keeps the writer
			// undisposed for the whole read of its Buffer.
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = ReadRidgeScanParams(binaryReader);
			}
		}
		// Returned only after both the reader and the writer have been disposed.
		return result;
	}

	/// <summary>
	/// Uses the same round trip as ConvertDataToRidgeScanParams, but the decoded items go into the
	/// caller's list through ReadRidgeScanParamsList instead of being returned. Whether existing
	/// items are kept is decided by that helper.
	/// </summary>
	internal static void FillRidgeScanParamsList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Both arguments are checked before any buffer is created, so a null list causes no
		// serialization work.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadRidgeScanParamsList(binaryReader, value);
			}
		}
	}

	/// <summary>
	/// Marked unsafe because it passes a raw pointer from the writer's NativeWriter to
	/// Serializer.Write. typeName must resolve in Garmetra.Type.Env to a type that can read what
	/// the serializer produced for this value.
	/// </summary>
	internal unsafe static Data RidgeScanParamsToData(RidgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			// The reader below reads binaryWriter.Buffer, so this native write has to land in that
			// same buffer before the reader is constructed.
			BravaRex.Serialization.Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				// The type is looked up by name on every call. What an unknown name yields depends
				// on Env.GetType.
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}

	/// <summary>
	/// Same as RidgeScanParamsToData, except the list is written through WriteRidgeScanParamsList.
	/// The value argument is not null-checked here and is passed straight to that helper.
	/// </summary>
	internal static Data RidgeScanParamsListToData(IList<RidgeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteRidgeScanParamsList(binaryWriter, value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}

	/// <summary>
	/// Runs two passes. First the value becomes Data through RidgeScanParamsToData, using its own
	/// writer and reader. Then that Data is written into a fresh writer and exported. For example,
	/// with deepCopy false, both writers and the reader all use BinaryMode.Internal, and typeName
	/// is resolved twice.
	/// </summary>
	internal static byte[] RidgeScanParamsToBytes(RidgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = RidgeScanParamsToData(value, deepCopy, typeName);
		byte[] result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// ExportData is called inside the using block because the writer is disposed when the
			// block ends.
			result = binaryWriter.ExportData();
		}
		return result;
	}

	/// <summary>
	/// List counterpart of RidgeScanParamsToBytes. It gets the Data from RidgeScanParamsListToData
	/// and then exports it through a second writer.
	/// </summary>
	internal static byte[] RidgeScanParamsListToBytes(IList<RidgeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = RidgeScanParamsListToData(value, deepCopy, typeName);
		byte[] result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
		}
		return result;
	}

	/// <summary>
	/// Same write-then-read round trip as ConvertDataToRidgeScanParams, decoded with
	/// ReadRidgeScanParams3D. The binary form of data's type must match that reader's layout.
	/// </summary>
	internal static RidgeScanParams3D ConvertDataToRidgeScanParams3D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		RidgeScanParams3D result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = ReadRidgeScanParams3D(binaryReader);
			}
		}
		return result;
	}

	/// <summary>
	/// Fills the caller's list through ReadRidgeScanParams3DList after null checks on both
	/// arguments.
	/// </summary>
	internal static void FillRidgeScanParams3DList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams3D> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadRidgeScanParams3DList(binaryReader, value);
			}
		}
	}

	/// <summary>
	/// Writes the 3D value through the native writer pointer, then rebuilds it as Data using the
	/// type named by typeName.
	/// </summary>
	internal unsafe static Data RidgeScanParams3DToData(RidgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			BravaRex.Serialization.Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}

	/// <summary>
	/// Encodes the list with WriteRidgeScanParams3DList and reads it back as Data of the named
	/// type. The list itself is not null-checked here.
	/// </summary>
	internal static Data RidgeScanParams3DListToData(IList<RidgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteRidgeScanParams3DList(binaryWriter, value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}

	/// <summary>
	/// Builds Data through RidgeScanParams3DToData, then serializes that Data again with the same
	/// named type and exports the bytes.
	/// </summary>
	internal static byte[] RidgeScanParams3DToBytes(RidgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = RidgeScanParams3DToData(value, deepCopy, typeName);
		byte[] result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
		}
		return result;
	}

	/// <summary>
	/// Goes through RidgeScanParams3DListToData, then re-serializes the Data into a new writer and
	/// exports it, so typeName is resolved in two places.
	/// </summary>
	internal static byte[] RidgeScanParams3DListToBytes(IList<RidgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = RidgeScanParams3DListToData(value, deepCopy, typeName);
		byte[] result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
		}
		return result;
	}

	/// <summary>
	/// Decodes a Ring2D by serializing data with its own Type and reading the buffer back with
	/// ReadRing2D.
	/// </summary>
	internal static Ring2D ConvertDataToRing2D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		Ring2D result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = ReadRing2D(binaryReader);
			}
		}
		return result;
	}

	/// <summary>
	/// Ring2D list counterpart. Both arguments are checked before any buffer is created, and the
	/// decoding is left to ReadRing2DList.
	/// </summary>
	internal static void FillRing2DList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ring2D> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadRing2DList(binaryReader, value);
			}
		}
	}

	/// <summary>
	/// Sends the Ring2D through Serializer.Write on the raw native writer pointer, so the reader
	/// can read the written bytes from binaryWriter.Buffer.
	/// </summary>
	internal unsafe static Data Ring2DToData(Ring2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			BravaRex.Serialization.Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}

	/// <summary>
	/// Writes the Ring2D list with WriteRing2DList and decodes the buffer with the type registered
	/// under typeName.
	/// </summary>
	internal static Data Ring2DListToData(IList<Ring2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteRing2DList(binaryWriter, value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}

	/// <summary>
	/// Performs two serializations: first through Ring2DToData, then through a second writer whose
	/// contents ExportData returns as a byte array.
	/// </summary>
	internal static byte[] Ring2DToBytes(Ring2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = Ring2DToData(value, deepCopy, typeName);
		byte[] result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
		}
		return result;
	}

	/// <summary>
	/// Same two-pass path as Ring2DToBytes, starting from Ring2DListToData.
	/// </summary>
	internal static byte[] Ring2DListToBytes(IList<Ring2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = Ring2DListToData(value, deepCopy, typeName);
		byte[] result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
		}
		return result;
	}

	/// <summary>
	/// Decodes SamplingParams by writing data with its own Type and reading the resulting buffer
	/// with ReadSamplingParams.
	/// </summary>
	internal static SamplingParams ConvertDataToSamplingParams(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		SamplingParams result;
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = ReadSamplingParams(binaryReader);
			}
		}
		return result;
	}

	/// <summary>
	/// Fills the caller's list through ReadSamplingParamsList. A null data or a null list throws
	/// before any serialization starts.
	/// </summary>
	internal static void FillSamplingParamsList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SamplingParams> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadSamplingParamsList(binaryReader, value);
			}
		}
	}

	/// <summary>
	/// Unsafe because Serializer.Write takes the writer's native pointer. The Data returned is
	/// produced by the type that typeName names, reading the bytes the serializer wrote.
	/// </summary>
	internal unsafe static Data SamplingParamsToData(SamplingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			BravaRex.Serialization.Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			Data result;
			using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			return result;
		}
	}
}
