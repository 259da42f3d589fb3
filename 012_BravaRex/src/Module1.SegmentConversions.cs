using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;
using Data = Garmetra.Data;

internal partial class Module1
{

	/// <summary>
	///  Serializes a list of sampling parameters into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static Data SerializeGarmetra(IList<SamplingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// Both the writer and the reader are disposed before returning, so the returned Data must
		// not depend on the intermediate buffer staying alive.
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			WriteSamplingParamsList(writer, value);
			// The reader is opened on the writer's own buffer and must use the same binary mode as
			// the writer, or it will not read back what was just written.
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// The list is written in the buffer's raw layout and then parsed back by the named
				// type, so the helper's layout must match what that type expects to read; a type
				// name not known to Garmetra.Type.Env fails here, after the writing is done.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes sampling parameters into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinarySamplingParams(SamplingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// This outer writer is separate from the buffers used inside the conversion call; each
		// buffer is opened with the same mode flag and disposed on its own.
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The value is first turned into Garmetra.Data of the named type and then written again
			// through that type, so the bytes come out in the type's canonical binary form rather
			// than in the raw layout of the conversion helper.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SamplingParamsToData(value, deepCopy, typeName));
			// ExportData is taken inside the using block, because the writer's buffer is no longer
			// available once the writer is disposed.
			return writer.ExportData();
		}
	}

	/// <summary>
	///  Serializes a list of sampling parameters into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinaryIListOfSamplingParams(IList<SamplingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The list goes through the same two steps, conversion to Data and then writing
			// through the type, so the bytes for a list and for a single value use one scheme.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetra(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Deserializes a 2D segment from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <returns>Deserialized object.</returns>
	internal static BravaRex.Segment2D DeserializeGarmetraSegment2D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// The check is made before any buffer is allocated; without it, the call to data.Type
		// below would throw a less specific exception.
		if (data == null)
			throw new ArgumentNullException("data");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The data is written with its own type rather than a named one, so the bytes follow
			// whatever type the Data actually carries, and ReadSegment2D must be able to read
			// that layout.
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// The result is built from the buffer before the reader and writer are disposed.
				return ReadSegment2D(reader);
			}
		}
	}

	/// <summary>
	/// Deserializes a list of 2D segments from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="value">Preallocated list for deserialized objects.</param>
	internal static void ReadBinaryIListOfSegment2D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Segment2D> value)
	{
		// Both arguments are checked before any buffer is allocated, so a null list never leaves a
		// half-finished buffer behind.
		if (data == null)
			throw new ArgumentNullException("data");
		if (value == null)
			throw new ArgumentNullException("value");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// Items are read into the list the caller passes in; this method creates no list
				// and returns none.
				ReadSegment2DList(reader, value);
			}
		}
	}

	/// <summary>
	///  Serializes a 2D segment into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static unsafe Data SerializeGarmetraSegment2D(BravaRex.Segment2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The value is written straight into the native writer behind the Garmetra writer, so it
			// lands in the same buffer that the reader below reads back.
			var root = writer.NativeWriter;
			// ToPointer hands a raw pointer to the native serializer, which is why this method is
			// marked unsafe; the writer has to stay undisposed for the whole call.
			BravaRex.Serialization.Serializer.Write(root.ToPointer(), value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// The type is read from bytes laid out by the native serializer, so the named type
				// must match the layout of Segment2D.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes a list of 2D segments into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static Data SerializeGarmetraIListOfSegment2D(IList<BravaRex.Segment2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The list helper writes into the managed writer, while the single-value path goes
			// through the native writer; both feed the same reader.
			WriteSegment2DList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes a 2D segment into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinarySegment2D(BravaRex.Segment2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The single value is first built as Data of the named type and then written back
			// through that same type.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetraSegment2D(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	///  Serializes a list of 2D segments into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinaryIListOfSegment2D(IList<BravaRex.Segment2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The list is handled the same way as the single value, through
			// SerializeGarmetraIListOfSegment2D and then through the named type.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetraIListOfSegment2D(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Deserializes a 3D segment from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <returns>Deserialized object.</returns>
	internal static BravaRex.Segment3D DeserializeGarmetraSegment3D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The data is written with its own type, so GarmetraToSegment3D has to accept the layout of
			// that type.
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				return ReadSegment3D(reader);
			}
		}
	}

	/// <summary>
	/// Deserializes a list of 3D segments from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="value">Preallocated list for deserialized objects.</param>
	internal static void ReadBinaryIListOfSegment3D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Segment3D> value)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		if (value == null)
			throw new ArgumentNullException("value");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// Segments are read into the list the caller supplies.
				ReadSegment3DList(reader, value);
			}
		}
	}

	/// <summary>
	///  Serializes a 3D segment into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static unsafe Data SerializeGarmetraSegment3D(BravaRex.Segment3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			var root = writer.NativeWriter;
			// The native serializer writes through a raw pointer into the writer's buffer, so the
			// writer must not be disposed before this call returns.
			BravaRex.Serialization.Serializer.Write(root.ToPointer(), value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// The named type must match the native layout of Segment3D.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes a list of 3D segments into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static Data SerializeGarmetraIListOfSegment3D(IList<BravaRex.Segment3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			WriteSegment3DList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes a 3D segment into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinarySegment3D(BravaRex.Segment3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The 3D value goes through Data of the named type before its final bytes are written.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetraSegment3D(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	///  Serializes a list of 3D segments into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinaryIListOfSegment3D(IList<BravaRex.Segment3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The list path goes through SerializeGarmetraIListOfSegment3D and then through the named
			// type.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetraIListOfSegment3D(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Deserializes a segment fitting field from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <returns>Deserialized object.</returns>
	internal static BravaRex.SegmentFittingField DeserializeGarmetraSegmentFittingField(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The data is written with its own type, so GarmetraToSegmentFittingField reads bytes laid
			// out by that type.
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				return ReadSegmentFittingField(reader);
			}
		}
	}

	/// <summary>
	/// Deserializes a list of segment fitting fields from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="value">Preallocated list for deserialized objects.</param>
	internal static void ReadBinaryIListOfSegmentFittingField(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SegmentFittingField> value)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		if (value == null)
			throw new ArgumentNullException("value");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// Fields are read into the list the caller supplies.
				ReadSegmentFittingFieldList(reader, value);
			}
		}
	}

	/// <summary>
	///  Serializes a segment fitting field into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static unsafe Data SerializeGarmetraSegmentFittingField(BravaRex.SegmentFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			var root = writer.NativeWriter;
			// The native serializer writes into the writer's buffer through a raw pointer, so the
			// writer has to stay alive for the whole call.
			BravaRex.Serialization.Serializer.Write(root.ToPointer(), value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				// The named type must match the native layout of SegmentFittingField.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes a list of segment fitting fields into Garmetra.Data of the given type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <param name="typeName">Name of the Garmetra type to create.</param>
	/// <returns>Serialized data.</returns>
	internal static Data SerializeGarmetraIListOfSegmentFittingField(IList<BravaRex.SegmentFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			WriteSegmentFittingFieldList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	///  Serializes a segment fitting field into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">Value to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinarySegmentFittingField(BravaRex.SegmentFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The value is turned into Data and then written again through the named type.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetraSegmentFittingField(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	///  Serializes a list of segment fitting fields into the binary form of the given Garmetra type.
	/// </summary>
	/// <param name="value">List to serialize.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffers.</param>
	/// <param name="typeName">Name of the Garmetra type.</param>
	/// <returns>Serialized bytes.</returns>
	internal static byte[] WriteBinaryIListOfSegmentFittingField(IList<BravaRex.SegmentFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The list goes through SerializeGarmetraIListOfSegmentFittingField and then through the
			// named type.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, SerializeGarmetraIListOfSegmentFittingField(value, deepCopy, typeName));
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Deserializes a segment instances model id from Garmetra.Data.
	/// </summary>
	/// <param name="data">Garmetra.Data with serialized object data.</param>
	/// <param name="deepCopy">Selects the binary mode of the intermediate buffer.</param>
	/// <returns>Deserialized object.</returns>
	internal static BravaRex.SegmentInstancesModelId DeserializeGarmetraSegmentInstancesModelId(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
		{
			// The data is written with its own type; GarmetraToSegmentInstancesModelId then reads that
			// layout before the buffers are disposed.
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
			{
				return ReadSegmentInstancesModelId(reader);
			}
		}
	}
}
