/*
 * Converts BravaRex values (point plots, profiles, golden templates, models and hashes) to and
 * from Garmetra Data objects and byte arrays by round-tripping through an in-memory binary buffer.
 * Each conversion writes its source into a BravaRex.Garmetra.BinaryWriter, opens a BinaryReader
 * over that writer's Buffer, and reads the target form back, so the writing and reading sides must
 * agree on layout. The deepCopy flag selects BinaryMode.External when true and Internal when
 * false, and every writer and reader in a call gets the same choice. The ToBytes methods call the
 * matching ToData method first, then serialize that Data again with the type named by typeName.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Garmetra;
using BravaRex;

internal static partial class Module1
{
	/// <summary>
	/// Serializes the list with WriteGoPointPlotList and reads those same bytes back as a Data of
	/// the named type; the reader is nested inside the writer's using block, so reading finishes
	/// before the writer is disposed.
	/// </summary>
	internal static Data PlotListToData(IList<BravaRex.GoPointPlot> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// For example, deepCopy true gives BinaryMode.External here, and the reader below is built
		// with External as well; false gives Internal for both.
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteGoPointPlotList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				// The type is looked up by name on every call, so typeName must name a type
				// registered in Garmetra.Type.Env whose binary layout matches what WriteGoPointPlotList
				// produced.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Builds bytes in two passes: GoPointPlotToData first turns the plot into a Data of the named
	/// type, then that type writes the Data into a fresh writer whose contents are exported.
	/// </summary>
	internal static byte[] PlotToBytes(BravaRex.GoPointPlot value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = GoPointPlotToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			// ExportData runs before the using block disposes the writer, so the array is taken
			// while the writer is still open.
			return writer.ExportData();
		}
	}

	/// <summary>
	/// List form of PlotToBytes; typeName is resolved twice, once inside PlotListToData and once
	/// here, so both passes rely on the same registered type.
	/// </summary>
	internal static byte[] PlotListToBytes(IList<BravaRex.GoPointPlot> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = PlotListToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Reverse direction: the Data writes itself using its own Type instead of a name lookup, and
	/// ReadGoProfile parses the result, so data.Type's binary layout must be one ReadGoProfile can
	/// read.
	/// </summary>
	internal static BravaRex.GoProfile DataToProfile2(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Rejected up front because data.Type is dereferenced below.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadGoProfile(reader);
			}
		}
	}

	/// <summary>
	/// Fills the caller's list instead of returning a new one; both arguments are checked before
	/// any writer is created, so a null in either throws without allocating a buffer.
	/// </summary>
	internal static void DataToProfileList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GoProfile> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				// Entries are read into the caller's list by ReadGoProfileList while the reader is
				// still open.
				ReadGoProfileList(reader, value);
			}
		}
	}

	/// <summary>
	/// Unlike the list conversions, a single profile is written by
	/// BravaRex.Serialization.Serializer.Write straight onto the writer's native handle; the unsafe
	/// modifier is needed for the IntPtr-to-pointer conversion, and the bytes it writes are then
	/// read as the named type.
	/// </summary>
	internal static unsafe Data ProfileToData(BravaRex.GoProfile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			// The native handle is used only inside the writer's using block, while the writer is
			// still alive.
			IntPtr nativeWriter = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Same write-then-read shape as PlotListToData, with WriteGoProfileList producing the bytes.
	/// </summary>
	internal static Data ProfileListToData(IList<BravaRex.GoProfile> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteGoProfileList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// ProfileToData runs the native serializer and builds the Data; a second writer then
	/// re-encodes that Data with the same named type.
	/// </summary>
	internal static byte[] ProfileToBytes(BravaRex.GoProfile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = ProfileToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Two-pass list encoding: ProfileListToData builds the Data, then the named type writes it out
	/// and the exported bytes are returned.
	/// </summary>
	internal static byte[] ProfileListToBytes(IList<BravaRex.GoProfile> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = ProfileListToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// The Data serializes itself through data.Type, and ReadGrayGoldenTemplate parses the buffer,
	/// so that layout must match what the template reader expects.
	/// </summary>
	internal static BravaRex.GrayGoldenTemplate DataToTemplate(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadGrayGoldenTemplate(reader);
			}
		}
	}

	/// <summary>
	/// Both data and the output list are null-checked before serialization;
	/// ReadGrayGoldenTemplateList then fills the caller's list.
	/// </summary>
	internal static void DataToTemplateList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GrayGoldenTemplate> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadGrayGoldenTemplateList(reader, value);
			}
		}
	}

	/// <summary>
	/// Writes one template through the native serializer on the writer's handle, then reads the
	/// buffer back as a Data of the type registered under typeName.
	/// </summary>
	internal static unsafe Data TemplateToData(BravaRex.GrayGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			IntPtr nativeWriter = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// List templates go through WriteGrayGoldenTemplateList rather than the native serializer,
	/// then the buffer is read as the named type.
	/// </summary>
	internal static Data TemplateListToData(IList<BravaRex.GrayGoldenTemplate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteGrayGoldenTemplateList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Builds the Data with TemplateToData, then writes it again with the type looked up by the
	/// same name and exports the bytes.
	/// </summary>
	internal static byte[] TemplateToBytes(BravaRex.GrayGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = TemplateToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Same two-pass encoding as TemplateToBytes, starting from TemplateListToData.
	/// </summary>
	internal static byte[] TemplateListToBytes(IList<BravaRex.GrayGoldenTemplate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = TemplateListToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Round-trips the Data through its own Type's binary form and parses the result with
	/// ReadGrayModel.
	/// </summary>
	internal static BravaRex.GrayModel DataToModel(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadGrayModel(reader);
			}
		}
	}

	/// <summary>
	/// Requires non-null data and a non-null destination list; ReadGrayModelList fills that list
	/// from the buffer written by data.Type.
	/// </summary>
	internal static void DataToModelList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GrayModel> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadGrayModelList(reader, value);
			}
		}
	}

	/// <summary>
	/// Same native-handle path as ProfileToData and TemplateToData, here for one GrayModel.
	/// </summary>
	internal static unsafe Data ModelToData(BravaRex.GrayModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			IntPtr nativeWriter = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Writes the models with WriteGrayModelList and reads the buffer back as a Data of the named
	/// type.
	/// </summary>
	internal static Data ModelListToData2(IList<BravaRex.GrayModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteGrayModelList(writer, value);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Two passes: ModelToData builds the Data, then the named type writes it into a new writer
	/// whose exported bytes are returned.
	/// </summary>
	internal static byte[] ModelToBytes(BravaRex.GrayModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = ModelToData(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// List counterpart of ModelToBytes, built on ModelListToData2 and the same type lookup.
	/// </summary>
	internal static byte[] ModelListToBytes2(IList<BravaRex.GrayModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = ModelListToData2(value, deepCopy, typeName);
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}

	/// <summary>
	/// Reverse conversion for a hash: data.Type writes the Data into the buffer and ReadHash parses
	/// it, with the writer and reader both using the mode chosen by deepCopy.
	/// </summary>
	internal static BravaRex.Hash DataToHash(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadHash(reader);
			}
		}
	}
}
