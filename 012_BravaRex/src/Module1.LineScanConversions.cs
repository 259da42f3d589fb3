/*
 * Converts BravaRex line-scan camera basic params, camera models, local blindness values and
 * locate-objects model ids, both single values and lists, to and from Garmetra environment Data.
 * Each FromData and ToData method fills a BinaryWriter, opens a BinaryReader over the writer's
 * Buffer, and decodes it on the other side. FromData methods encode with data.Type and decode with
 * the matching Read helper. ToData methods encode with Serializer.Write or a Write list helper and
 * decode through the type that Garmetra.Type.Env resolves from typeName. ToBytes methods run
 * ToData, write that Data again with the same named type, and export the bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics.CodeAnalysis;
using Garmetra;

internal partial class Module1
{
/// <summary>
/// Fills the caller's list instead of returning one. Both data and value are checked before any
/// buffer is opened, so a null argument throws ArgumentNullException without creating a writer.
/// </summary>
internal static void LineScanCameraBasicParamsListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.LineScanCameraBasicParams> value)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}
	if (value == null)
	{
		throw new ArgumentNullException("value");
	}

	// deepCopy chooses the mode: true gives BinaryMode.External and false gives
	// BinaryMode.Internal. The reader below repeats the same choice, so writer and reader always
	// use one mode.
	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		// The Data is encoded by its own Type rather than by a named one, which is why no FromData
		// method takes a typeName.
		data.Type.WriteDataToBinary(writer, data);

		// The reader wraps writer.Buffer, so it has to be created and used inside the writer's
		// using block, while that buffer still belongs to a live writer.
		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// The helper decodes into value itself, and the method returns nothing.
			ReadLineScanCameraBasicParamsList(reader, value);
		}
	}
}
/// <summary>
/// Converts one managed value to environment Data of the type named by typeName; the name is
/// resolved through Garmetra.Type.Env each call, and the bytes written must fit that type's layout or
/// ReadDataFromBinary will fail. No null check is made on value or typeName here.
/// </summary>
internal static unsafe Garmetra.Data LineScanCameraBasicParamsToData(BravaRex.LineScanCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		#pragma warning disable 612,618
		BravaRex.Serialization.Serializer.Write(mput.NativeWriter.ToPointer(), value);
		#pragma warning restore 612,618
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// The result is whatever the named type decodes from the bytes just written, not the
			// managed object itself.
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}

/// <summary>
/// Unlike the FromData methods, this method does not check value or typeName for null. The list
/// helper writes the whole list into one buffer, which the named type then decodes as a single
/// Data.
/// </summary>
internal static Garmetra.Data LineScanCameraBasicParamsListToData(System.Collections.Generic.IList<BravaRex.LineScanCameraBasicParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		WriteLineScanCameraBasicParamsList(mput, value);
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}
/// <summary>
/// Bytes are made in two passes: the value first becomes Data through
/// LineScanCameraBasicParamsToData, and that Data is then written again by the same named type. So
/// typeName is resolved once in each pass.
/// </summary>
internal static byte[] LineScanCameraBasicParamsToBytes(BravaRex.LineScanCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	Garmetra.Data data = LineScanCameraBasicParamsToData(value, deepCopy, typeName);
	// This writer takes the same deepCopy mode as the first pass, so deepCopy true means External
	// in both passes.
	using (var b = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(b, data);
		// ExportData is called before the using block disposes the writer.
		return b.ExportData();
	}
}
/// <summary>
/// Same two-pass shape as the single-value method, except the list goes through
/// LineScanCameraBasicParamsListToData first.
/// </summary>
internal static byte[] LineScanCameraBasicParamsListToBytes(System.Collections.Generic.IList<BravaRex.LineScanCameraBasicParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	Garmetra.Data data = LineScanCameraBasicParamsListToData(value, deepCopy, typeName);
	using (var b = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(b, data);
		return b.ExportData();
	}
}
/// <summary>
/// Returns a new LineScanCameraModel decoded from data. Only data is null-checked, because there is
/// no typeName or output list to check.
/// </summary>
internal static BravaRex.LineScanCameraModel LineScanCameraModelFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}

	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		data.Type.WriteDataToBinary(writer, data);

		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// The return sits inside both using blocks, so the reader and writer are disposed only
			// after the model has been decoded.
			return ReadLineScanCameraModel(reader);
		}
	}
}
/// <summary>
/// List form of the model conversion. Its helpers are named ReadLineScanCameraModels and
/// WriteLineScanCameraModels, not with a List suffix like the basic-params pair.
/// </summary>
internal static void LineScanCameraModelListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LineScanCameraModel> value)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}
	if (value == null)
	{
		throw new ArgumentNullException("value");
	}

	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		data.Type.WriteDataToBinary(writer, data);

		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			ReadLineScanCameraModels(reader, value);
		}
	}
}
/// <summary>
/// Same native-pointer write as the basic-params version, here for a LineScanCameraModel. Neither
/// value nor typeName is checked.
/// </summary>
internal static unsafe Garmetra.Data LineScanCameraModelToData(BravaRex.LineScanCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		#pragma warning disable 612,618
		BravaRex.Serialization.Serializer.Write(mput.NativeWriter.ToPointer(), value);
		#pragma warning restore 612,618
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}

/// <summary>
/// The model list is encoded by WriteLineScanCameraModels and then decoded into one Data by the
/// type that typeName names.
/// </summary>
internal static Garmetra.Data LineScanCameraModelListToData(System.Collections.Generic.IList<BravaRex.LineScanCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		WriteLineScanCameraModels(mput, value);
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}
/// <summary>
/// The bytes come by way of Data, so the final content is what the named type writes, not the raw
/// output of Serializer.Write.
/// </summary>
internal static byte[] LineScanCameraModelToBytes(BravaRex.LineScanCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	Garmetra.Data data = LineScanCameraModelToData(value, deepCopy, typeName);
	using (var b = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(b, data);
		return b.ExportData();
	}
}
/// <summary>
/// List counterpart: LineScanCameraModelListToData builds the Data, and a second writer in the same
/// mode exports it.
/// </summary>
internal static byte[] LineScanCameraModelListToBytes(System.Collections.Generic.IList<BravaRex.LineScanCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	Garmetra.Data data = LineScanCameraModelListToData(value, deepCopy, typeName);
	using (var b = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(b, data);
		return b.ExportData();
	}
}
/// <summary>
/// Decodes one LocalBlindness with ReadLocalBlindness from the bytes that the Data's own type
/// writes.
/// </summary>
internal static BravaRex.LocalBlindness LocalBlindnessFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}

	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		data.Type.WriteDataToBinary(writer, data);

		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return ReadLocalBlindness(reader);
		}
	}
}
/// <summary>
/// Fills value with ReadLocalBlindnesses. As in the other list readers, data and value must both be
/// non-null.
/// </summary>
internal static void LocalBlindnessListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LocalBlindness> value)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}
	if (value == null)
	{
		throw new ArgumentNullException("value");
	}

	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		data.Type.WriteDataToBinary(writer, data);

		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			ReadLocalBlindnesses(reader, value);
		}
	}
}
/// <summary>
/// Encodes one LocalBlindness through the native pointer, then turns it into Data with the named
/// type.
/// </summary>
internal static unsafe Garmetra.Data LocalBlindnessToData(BravaRex.LocalBlindness value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		#pragma warning disable 612,618
		BravaRex.Serialization.Serializer.Write(mput.NativeWriter.ToPointer(), value);
		#pragma warning restore 612,618
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}

/// <summary>
/// WriteLocalBlindnesses encodes the list, and the named type reads all of it back as one Data.
/// </summary>
internal static Garmetra.Data LocalBlindnessListToData(System.Collections.Generic.IList<BravaRex.LocalBlindness> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		WriteLocalBlindnesses(mput, value);
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}
/// <summary>
/// Two passes as in the other ToBytes methods: LocalBlindnessToData, then a second write with the
/// same type and mode.
/// </summary>
internal static byte[] LocalBlindnessToBytes(BravaRex.LocalBlindness value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	Garmetra.Data data = LocalBlindnessToData(value, deepCopy, typeName);
	using (var b = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(b, data);
		// The byte array is taken while the second writer is still open.
		return b.ExportData();
	}
}
/// <summary>
/// The list form chains LocalBlindnessListToData with a second write through the same named type.
/// </summary>
internal static byte[] LocalBlindnessListToBytes(System.Collections.Generic.IList<BravaRex.LocalBlindness> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	Garmetra.Data data = LocalBlindnessListToData(value, deepCopy, typeName);
	using (var b = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(b, data);
		return b.ExportData();
	}
}
/// <summary>
/// Decodes a LocateObjectsModelId from data with ReadLocateObjectsModelId, using the mode that
/// deepCopy selects for both buffers.
/// </summary>
internal static BravaRex.LocateObjectsModelId LocateObjectsModelIdFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}

	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		data.Type.WriteDataToBinary(writer, data);

		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return ReadLocateObjectsModelId(reader);
		}
	}
}
/// <summary>
/// Fills value with ReadLocateObjectsModelIds after the null checks on data and value.
/// </summary>
internal static void LocateObjectsModelIdListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LocateObjectsModelId> value)
{
	if (data == null)
	{
		throw new ArgumentNullException("data");
	}
	if (value == null)
	{
		throw new ArgumentNullException("value");
	}

	using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		data.Type.WriteDataToBinary(writer, data);

		using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			ReadLocateObjectsModelIds(reader, value);
		}
	}
}
/// <summary>
/// Writes one LocateObjectsModelId through the native pointer, then decodes it with the named type.
/// </summary>
internal static unsafe Garmetra.Data LocateObjectsModelIdToData(BravaRex.LocateObjectsModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		#pragma warning disable 612,618
		BravaRex.Serialization.Serializer.Write(mput.NativeWriter.ToPointer(), value);
		#pragma warning restore 612,618
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}

/// <summary>
/// WriteLocateObjectsModelIds encodes the list, and the type resolved from typeName decodes it as
/// one Data.
/// </summary>
internal static Garmetra.Data LocateObjectsModelIdListToData(System.Collections.Generic.IList<BravaRex.LocateObjectsModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
{
	using (var mput = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
	{
		WriteLocateObjectsModelIds(mput, value);
		using (var m = new BravaRex.Garmetra.BinaryReader(mput.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(m);
		}
	}
}
}
