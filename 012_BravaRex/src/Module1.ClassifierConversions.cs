/*
 * Moves classifier values between managed objects, Garmetra.Data and byte arrays by writing each
 * value with a binary writer and reading the same buffer back in the target form. Deserialize and
 * Populate methods write a Data value using its own Type, then decode the buffer with the matching
 * Read helper. Convert methods go the other way: they write a managed value and read it back as
 * Data of the type named by typeName. Serialize methods chain a Convert call with a second write
 * and export the bytes. Every writer and reader in a method uses the same mode,
 * BinaryMode.External when deepCopy is true and Internal otherwise.
 */
using System;
using System.Collections.Generic;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
	/// <summary>
	/// Converts to Garmetra.Data first and then writes that data out, so the bytes follow the layout of
	/// the named Garmetra type rather than the managed field layout.
	/// </summary>
	internal static byte[] SerializeClassConfidence(ClassConfidence value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertClassConfidenceToData(value, deepCopy, typeName);
		// A second, fresh writer is used for the output, so the returned bytes hold only the final
		// encoding and not the intermediate one made during conversion.
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			// The type is looked up by name again rather than taken from data.Type, so typeName
			// must name a type registered in Garmetra.Type.Env both times it is resolved.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// ExportData is called inside the using block, before the writer is disposed.
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// Follows the same two-step path as SerializeClassConfidence, but the Data comes from the list
	/// converter, so typeName has to name a registered type that can handle the list encoding.
	/// </summary>
	internal static byte[] SerializeClassConfidenceList(IList<ClassConfidence> value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertClassConfidenceListToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// No typeName is taken here because the Data is written with its own Type, so
	/// ReadClassifiedRectangle must accept whatever layout data.Type produces.
	/// </summary>
	internal static ClassifiedRectangle DeserializeClassifiedRectangle(Garmetra.Data data, bool deepCopy)
	{
		// A null Data is rejected before any writer is created, because data.Type would otherwise
		// be dereferenced.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			// The reader wraps the writer's Buffer and is built only after WriteDataToBinary, so
			// it sees the full encoding; it also sits inside the writer's using block so the
			// buffer is still live while it is read.
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return ReadClassifiedRectangle(binaryReader);
			}
		}
	}
	/// <summary>
	/// Instead of returning a list, this fills the caller's list through
	/// ReadClassifiedRectangleList.
	/// </summary>
	internal static void PopulateClassifiedRectangleList(Garmetra.Data data, bool deepCopy, IList<ClassifiedRectangle> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Both arguments are checked before any encoding, so a null list fails without any work
		// being done.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				ReadClassifiedRectangleList(binaryReader, value);
			}
		}
	}
	/// <summary>
	/// The value goes through the native writer as raw bytes and is then re-read as the named Garmetra
	/// type, so the Serializer layout for ClassifiedRectangle and the registered type must agree
	/// field for field.
	/// </summary>
	internal unsafe static Garmetra.Data ConvertClassifiedRectangleToData(ClassifiedRectangle value, bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			// Serializer.Write takes the raw pointer to the native writer, which is why the method
			// is unsafe; the pointer is used only while the managed writer is still undisposed.
			Serializer.Write(nativeWriter.ToPointer(), value);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				// The registered type decodes the bytes that Serializer.Write produced in the same
				// mode, giving a Data object that no longer depends on this writer.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}
	/// <summary>
	/// The list is encoded by the managed WriteClassifiedRectangleList helper rather than
	/// Serializer.Write, so that helper decides the element and list layout that the registered
	/// type must read.
	/// </summary>
	internal static Garmetra.Data ConvertClassifiedRectangleListToData(IList<ClassifiedRectangle> value, bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			// Writing must finish before the reader is created over Buffer, or the reader would
			// see a partial encoding.
			WriteClassifiedRectangleList(binaryWriter, value);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}
	/// <summary>
	/// Each serialise call walks the value twice, once into Garmetra.Data and once into bytes, so the
	/// cost is about two full encodings per call.
	/// </summary>
	internal static byte[] SerializeClassifiedRectangle(ClassifiedRectangle value, bool deepCopy, string typeName)
	{
		// With deepCopy true and typeName "T", the conversion writes the value in External mode
		// and reads it as Data of T, then a new External writer writes that Data as T and exports
		// it; with false, every step uses Internal instead.
		Garmetra.Data data = ConvertClassifiedRectangleToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	internal static byte[] SerializeClassifiedRectangleList(IList<ClassifiedRectangle> value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertClassifiedRectangleListToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// Same round trip as DeserializeClassifiedRectangle, but ReadClassifyObjectModelId decodes the
	/// bytes that data.Type writes.
	/// </summary>
	internal static ClassifyObjectModelId DeserializeClassifyObjectModelId(Garmetra.Data data, bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return ReadClassifyObjectModelId(binaryReader);
			}
		}
	}
	/// <summary>
	/// Fills the caller's list through ReadClassifyObjectModelIdList; a null data or null list
	/// throws before any buffer is made.
	/// </summary>
	internal static void PopulateClassifyObjectModelIdList(Garmetra.Data data, bool deepCopy, IList<ClassifyObjectModelId> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				ReadClassifyObjectModelIdList(binaryReader, value);
			}
		}
	}
	/// <summary>
	/// Raw native write followed by a typed read, as in ConvertClassifiedRectangleToData, so the
	/// Serializer layout must match the type named by typeName.
	/// </summary>
	internal unsafe static Garmetra.Data ConvertClassifyObjectModelIdToData(ClassifyObjectModelId value, bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}
	/// <summary>
	/// The list is written by WriteClassifyObjectModelIdList and then read back as a single Data of
	/// the named type.
	/// </summary>
	internal static Garmetra.Data ConvertClassifyObjectModelIdListToData(IList<ClassifyObjectModelId> value, bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			WriteClassifyObjectModelIdList(binaryWriter, value);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}
	/// <summary>
	/// Converts to Data first and then writes that Data with the same named type, so typeName is
	/// resolved once in each step.
	/// </summary>
	internal static byte[] SerializeClassifyObjectModelId(ClassifyObjectModelId value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertClassifyObjectModelIdToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// Chains ConvertClassifyObjectModelIdListToData with a second write of the resulting Data; an
	/// unregistered typeName would fail during the first step.
	/// </summary>
	internal static byte[] SerializeClassifyObjectModelIdList(IList<ClassifyObjectModelId> value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertClassifyObjectModelIdListToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// Decodes the encoding of data.Type with ReadColorThresholdParams; the deepCopy mode is shared
	/// by the writer and the reader.
	/// </summary>
	internal static ColorThresholdParams DeserializeColorThresholdParams(Garmetra.Data data, bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return ReadColorThresholdParams(binaryReader);
			}
		}
	}
	/// <summary>
	/// Both arguments are checked first, and then ReadColorThresholdParamsList fills the caller's
	/// list from the re-encoded Data.
	/// </summary>
	internal static void PopulateColorThresholdParamsList(Garmetra.Data data, bool deepCopy, IList<ColorThresholdParams> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				ReadColorThresholdParamsList(binaryReader, value);
			}
		}
	}
	/// <summary>
	/// Writes the managed value through the native writer pointer and re-reads it as the type named
	/// by typeName.
	/// </summary>
	internal unsafe static Garmetra.Data ConvertColorThresholdParamsToData(ColorThresholdParams value, bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}
	/// <summary>
	/// Encodes the list with WriteColorThresholdParamsList and reads it back as Data of the named
	/// type.
	/// </summary>
	internal static Garmetra.Data ConvertColorThresholdParamsListToData(IList<ColorThresholdParams> value, bool deepCopy, string typeName)
	{
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			WriteColorThresholdParamsList(binaryWriter, value);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}
	/// <summary>
	/// Builds the Data with ConvertColorThresholdParamsToData, then writes it with the same named
	/// type into a new writer and exports the bytes.
	/// </summary>
	internal static byte[] SerializeColorThresholdParams(ColorThresholdParams value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertColorThresholdParamsToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// Does the same as SerializeColorThresholdParams for a list, using the list converter for the
	/// first step.
	/// </summary>
	internal static byte[] SerializeColorThresholdParamsList(IList<ColorThresholdParams> value, bool deepCopy, string typeName)
	{
		Garmetra.Data data = ConvertColorThresholdParamsListToData(value, deepCopy, typeName);
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}
	/// <summary>
	/// Re-encodes the Data with its own Type and hands the buffer to ReadCOMModel.
	/// </summary>
	internal static COMModel DeserializeCOMModel(Garmetra.Data data, bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				return ReadCOMModel(binaryReader);
			}
		}
	}
	/// <summary>
	/// Fills the caller's list through ReadCOMModelList after checking that neither argument is
	/// null.
	/// </summary>
	internal static void PopulateCOMModelList(Garmetra.Data data, bool deepCopy, IList<COMModel> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((deepCopy ? BinaryMode.External : BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy ? BinaryMode.External : BinaryMode.Internal)))
			{
				ReadCOMModelList(binaryReader, value);
			}
		}
	}
}
