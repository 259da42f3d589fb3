/*
 * Converts scan-parameter, surface, coordinate-format and edge values between the typed BravaRex
 * objects, the dynamic Garmetra.Data form and exported byte arrays, all by round trips through a
 * BinaryWriter buffer. Deserialize and Populate methods write a Data value into a writer using its
 * own Data.Type, then read that buffer back with a typed reader. Convert methods go the other way:
 * they write the typed value, then read a Data value with the type that Garmetra.Type.Env.GetType
 * returns for typeName. Serialize methods chain a Convert call with a second write of the
 * resulting Data and export the bytes. In every method the deepCopy flag picks the BinaryMode, and
 * every writer and reader is disposed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;

internal partial class Module1
{
	/// <summary>
	/// Turns a StripeScanParams list into bytes in two passes: StripeScanParamsListToData builds a
	/// Garmetra.Data, then a fresh writer writes that Data with the named type and exports it. The
	/// U1 attribute marshals deepCopy as a one-byte value across interop.
	/// </summary>
	internal static byte[] SerializeScanParamsList(IList<StripeScanParams> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = StripeScanParamsListToData(value, deepCopy, typeName);

		// deepCopy true selects BinaryMode.External and false selects BinaryMode.Internal; every
		// writer and reader in this class follows the same choice.
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// typeName must resolve through Garmetra.Type.Env to the type used to write the Data;
			// Convert methods build the Data with this same name.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// The bytes are exported inside the try, so the array is taken before the finally
			// block disposes the writer.
			array = binaryWriter.ExportData();
		}
		finally
		{

			// The finally block disposes the writer even when the lookup or write throws; the
			// exception still reaches the caller.
			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// Rebuilds a StripeScanParams3D from a Data value by writing the Data with its own type, then
	/// reading that buffer back with the typed reader. No typeName is needed because the Data
	/// carries its type.
	/// </summary>
	internal static global::BravaRex.StripeScanParams3D DeserializeScanParams3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy)
	{
		// Assertions
		if (data == null)
		{
			// Null data is rejected before any writer is created, so nothing needs disposing on
			// this path.
			throw new ArgumentNullException("data");
		}

		// Local Variables
		global::BravaRex.StripeScanParams3D returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// The Data writes itself using its own Type, so the resulting bytes follow whatever
			// layout that type defines.
			data.Type.WriteDataToBinary(binaryWriter, data);

			// The reader is built over the writer's Buffer in the same mode. With deepCopy true,
			// both are External; with false, both are Internal.
			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// ReadStripeScanParams3D consumes the bytes that were just written, so the Data's
				// type has to match what this reader expects.
				returnValue = ReadStripeScanParams3D(binaryReader);
			}
			finally
			{

				// The inner finally disposes the reader first, then the outer finally disposes the
				// writer whose Buffer the reader was built on.
				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Fills the caller's list from a list-shaped Data value, using the same write-then-read round
	/// trip as the single-item methods. The method returns nothing; results arrive only through
	/// value.
	/// </summary>
	internal static void PopulateScanParams3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, IList<StripeScanParams3D> value)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			// Both arguments are checked before any buffer work, so a null list fails early.
			throw new ArgumentNullException("value");
		}

		// Local Variables
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// ReadStripeScanParams3DList receives the caller's list directly. Whether existing
				// items are kept or replaced depends on that reader.
				ReadStripeScanParams3DList(binaryReader, value);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}
	}

	/// <summary>
	/// Converts a StripeScanParams3D into a Garmetra.Data. The value is written through a native
	/// pointer by the serializer, and the bytes are then read back as the type named by typeName.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertScanParams3DToData(global::BravaRex.StripeScanParams3D value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		global::BravaRex.Garmetra.BinaryReader binaryReader = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// The writer's NativeWriter handle becomes a raw pointer, which is why this method is
			// marked unsafe.
			void* ptr = binaryWriter.NativeWriter.ToPointer();

			// Serializer.Write fills the writer's buffer through the pointer. The reader below
			// sees those bytes only because it is built over this same writer's Buffer.
			global::BravaRex.Serialization.Serializer.Write(ptr, value);


			// The reader is created after the write finishes, so the Buffer it wraps already holds
			// the serialized value.
			global::BravaRex.Garmetra.BinaryReader ownedReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				binaryReader = ownedReader;

				// The named type interprets the bytes, so typeName must describe the same layout
				// that Serializer.Write produced.
				returnValue = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{

				ownedReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Builds a Garmetra.Data from a StripeScanParams3D list. Unlike the single-value version, it
	/// writes through the managed WriteStripeScanParams3DList helper and uses no pointer, so it is
	/// not unsafe.
	/// </summary>
	internal static global::Garmetra.Data ConvertScanParams3DListToData(IList<StripeScanParams3D> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		global::BravaRex.Garmetra.BinaryReader binaryReader = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// The whole list goes into one buffer, which the named type then reads as a single
			// Data value.
			Module1.WriteStripeScanParams3DList(binaryWriter, value);


			global::BravaRex.Garmetra.BinaryReader ownedReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				binaryReader = ownedReader;

				returnValue = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{

				ownedReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Two passes: ConvertScanParams3DToData builds the Data through one writer, then a second
	/// writer with the same mode and type writes it out for ExportData.
	/// </summary>
	internal static byte[] SerializeScanParams3D(global::BravaRex.StripeScanParams3D value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = ConvertScanParams3DToData(value, deepCopy, typeName);

		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// The same typeName is used for the conversion and for this write, so the exported
			// bytes use the named type's layout.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			array = binaryWriter.ExportData();
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// List counterpart of SerializeScanParams3D: it converts the list to Data with
	/// ConvertScanParams3DListToData, then writes and exports it in a second writer.
	/// </summary>
	internal static byte[] SerializeScanParams3DList(IList<StripeScanParams3D> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = ConvertScanParams3DListToData(value, deepCopy, typeName);

		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			array = binaryWriter.ExportData();
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// Rebuilds a Surface from a Data value. The Data is written with its own type, and ReadSurface
	/// reads the result back from the same buffer.
	/// </summary>
	internal static global::BravaRex.Surface DeserializeSurface(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		// Local Variables
		global::BravaRex.Surface returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// The reader is disposed in the inner finally whether ReadSurface returns or
				// throws.
				returnValue = ReadSurface(binaryReader);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Fills a caller-supplied Surface list from a Data value, rejecting null for either argument
	/// before any writer is created.
	/// </summary>
	internal static void PopulateSurfaceList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, IList<global::BravaRex.Surface> value)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		// Local Variables
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// ReadSurfaceList reads from the buffer that data.Type just wrote.
				ReadSurfaceList(binaryReader, value);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}
	}

	/// <summary>
	/// Converts a Surface into Data by writing it through the native pointer and reading it back
	/// with the type named by typeName.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertSurfaceToData(global::BravaRex.Surface value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		global::BravaRex.Garmetra.BinaryReader binaryReader = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			void* ptr = binaryWriter.NativeWriter.ToPointer();

			// This is the only step that touches the buffer directly by pointer; every later step
			// goes through the reader.
			global::BravaRex.Serialization.Serializer.Write(ptr, value);


			global::BravaRex.Garmetra.BinaryReader ownedReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				binaryReader = ownedReader;

				returnValue = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{

				ownedReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Writes the Surface list with WriteSurfaceList, then reads the buffer back as a single Data
	/// value of the named type.
	/// </summary>
	internal static global::Garmetra.Data ConvertSurfaceListToData(IList<global::BravaRex.Surface> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		global::BravaRex.Garmetra.BinaryReader binaryReader = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// The list is written before the reader exists, so the reader's view of the Buffer
			// holds the complete list.
			Module1.WriteSurfaceList(binaryWriter, value);


			global::BravaRex.Garmetra.BinaryReader ownedReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				binaryReader = ownedReader;

				returnValue = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{

				ownedReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Produces Surface bytes in two passes: ConvertSurfaceToData, then a second writer that writes
	/// the Data and exports it.
	/// </summary>
	internal static byte[] SerializeSurface(global::BravaRex.Surface value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = ConvertSurfaceToData(value, deepCopy, typeName);

		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// If typeName cannot be resolved, this method fails after ConvertSurfaceToData has
			// already run its own lookup with the same name.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			array = binaryWriter.ExportData();
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// List version of SerializeSurface: it converts with ConvertSurfaceListToData, then writes and
	/// exports through a separate writer.
	/// </summary>
	internal static byte[] SerializeSurfaceList(IList<global::BravaRex.Surface> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = ConvertSurfaceListToData(value, deepCopy, typeName);

		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			array = binaryWriter.ExportData();
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// Rebuilds a SurfaceCoordinatesFormat from a Data value using the same pattern: null check,
	/// write the Data with its own type, then read with the matching typed reader.
	/// </summary>
	internal static global::BravaRex.SurfaceCoordinatesFormat DeserializeSurfaceCoordinatesFormat(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		// Local Variables
		global::BravaRex.SurfaceCoordinatesFormat returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// ReadSurfaceCoordinatesFormat's result is kept in returnValue and returned only
				// after both finally blocks have run.
				returnValue = ReadSurfaceCoordinatesFormat(binaryReader);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Fills a caller-supplied SurfaceCoordinatesFormat list from a Data value. Null data or a null
	/// list throws ArgumentNullException before any buffer exists.
	/// </summary>
	internal static void PopulateSurfaceCoordinatesFormatList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, IList<global::BravaRex.SurfaceCoordinatesFormat> value)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		// Local Variables
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// The list is filled in place, so items read before a failure may already be in
				// value when the exception propagates.
				ReadSurfaceCoordinatesFormatList(binaryReader, value);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}
	}

	/// <summary>
	/// Converts a SurfaceCoordinatesFormat into Data through the pointer-based serializer, then
	/// reads it back as the type named by typeName.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertSurfaceCoordinatesFormatToData(global::BravaRex.SurfaceCoordinatesFormat value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		global::BravaRex.Garmetra.BinaryReader binaryReader = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			void* ptr = binaryWriter.NativeWriter.ToPointer();

			// Serializer.Write picks the overload for SurfaceCoordinatesFormat here, so the bytes
			// follow that type's serializer.
			global::BravaRex.Serialization.Serializer.Write(ptr, value);


			global::BravaRex.Garmetra.BinaryReader ownedReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				binaryReader = ownedReader;

				returnValue = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{

				ownedReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Writes the coordinate-format list with WriteSurfaceCoordinatesFormatList, then reads one
	/// Data value of the named type from that buffer.
	/// </summary>
	internal static global::Garmetra.Data ConvertSurfaceCoordinatesFormatListToData(IList<global::BravaRex.SurfaceCoordinatesFormat> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		global::BravaRex.Garmetra.BinaryReader binaryReader = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// This call fixes the byte layout; the type looked up below has to read that same
			// layout.
			Module1.WriteSurfaceCoordinatesFormatList(binaryWriter, value);


			global::BravaRex.Garmetra.BinaryReader ownedReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				binaryReader = ownedReader;

				returnValue = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
			finally
			{

				ownedReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Gives the exported bytes of one SurfaceCoordinatesFormat by converting it to Data and then
	/// writing that Data in a second writer.
	/// </summary>
	internal static byte[] SerializeSurfaceCoordinatesFormat(global::BravaRex.SurfaceCoordinatesFormat value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = ConvertSurfaceCoordinatesFormatToData(value, deepCopy, typeName);

		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			// The Data from the conversion is written again with the looked-up type, and the
			// export that follows captures only this second writer's bytes.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			array = binaryWriter.ExportData();
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// List form of SerializeSurfaceCoordinatesFormat, with the same two-writer sequence and the
	/// same deepCopy mode in both writers.
	/// </summary>
	internal static byte[] SerializeSurfaceCoordinatesFormatList(IList<global::BravaRex.SurfaceCoordinatesFormat> value, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, string typeName)
	{
		// Local Variables
		global::Garmetra.Data data = null;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		byte[] array;
		// Statements
		data = ConvertSurfaceCoordinatesFormatListToData(value, deepCopy, typeName);

		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			array = binaryWriter.ExportData();
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return array;
	}

	/// <summary>
	/// Rebuilds a SurfaceEdge1D from a Data value. It writes the Data with its own type and reads
	/// the buffer with ReadSurfaceEdge1D, with both objects sharing the mode chosen by deepCopy.
	/// </summary>
	internal static global::BravaRex.SurfaceEdge1D DeserializeSurfaceEdge1D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		// Local Variables
		global::BravaRex.SurfaceEdge1D returnValue;
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// The reader has to consume bytes in the layout data.Type wrote, so a Data of
				// another type will not read correctly here.
				returnValue = ReadSurfaceEdge1D(binaryReader);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			ownedWriter?.Dispose();
		}

		return returnValue;
	}

	/// <summary>
	/// Fills a caller-supplied SurfaceEdge1D list from a Data value, with the same null checks and
	/// nested disposal as the other Populate methods.
	/// </summary>
	internal static void PopulateSurfaceEdge1DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]
	bool deepCopy, IList<global::BravaRex.SurfaceEdge1D> value)
	{
		// Assertions
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		// Local Variables
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;
		// Statements
		global::BravaRex.Garmetra.BinaryWriter ownedWriter = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
		try
		{
			binaryWriter = ownedWriter;

			data.Type.WriteDataToBinary(binaryWriter, data);

			global::BravaRex.Garmetra.BinaryReader binaryReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
			try
			{
				// ReadSurfaceEdge1DList adds its results to value through the reader built on the
				// freshly written buffer.
				ReadSurfaceEdge1DList(binaryReader, value);
			}
			finally
			{

				binaryReader?.Dispose();
			}
		}
		finally
		{

			// The writer is disposed last, after the reader that wraps its Buffer, including when
			// the read throws.
			ownedWriter?.Dispose();
		}
	}
}
