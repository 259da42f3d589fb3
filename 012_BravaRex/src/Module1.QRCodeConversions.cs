/*
 * Converts ProfileStripe, QRCode, QuadraticFunction and Range values to and from Garmetra.Data
 * objects or byte arrays, always by going through an in-memory Garmetra binary stream. Each
 * conversion writes its source into a Garmetra BinaryWriter, opens a BinaryReader over that
 * writer's Buffer, and reads the target back out. The byte layout the writer produces is the only
 * thing linking the two sides. The deepCopy flag selects BinaryMode.External when true and
 * BinaryMode.Internal when false, and every writer and reader in a call gets that same choice. The
 * byte-array methods first build a Data through the matching ToData method, then write that Data a
 * second time to export its bytes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using BravaRex;

partial class Module1
{
	/// <summary>
	/// Decodes a Data into profile stripes. The Data is serialized by its own Type, and the
	/// caller's list is handed to ReadProfileStripeList, which receives the decoded stripes.
	/// Nothing is returned, so the result exists only in value.
	/// </summary>
	internal static void FillProfileStripes(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ProfileStripe> value)
	{
		// These locals are declared here and assigned inside the using statements, and each using
		// still disposes the object it created.
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		// Both arguments are checked before any writer is created. A null argument fails with an
		// ArgumentNullException naming that parameter, and no stream is opened.
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		if (value == null) {
			throw new ArgumentNullException("value");
		}
		// The ternary maps deepCopy to a mode: true gives External, false gives Internal. The
		// reader below repeats the same mapping.
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			// The data's own Type does the writing, so the stream holds whatever layout that type
			// produces. ReadProfileStripeList then has to find a profile-stripe list in that
			// layout.
			data.Type.WriteDataToBinary(binWr, data);
			// The reader wraps the writer's Buffer and is opened inside the writer's using block.
			// This keeps the writer undisposed while its bytes are read.
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				ReadProfileStripeList(binRd, value);
			}
		}
	}
	
	/// <summary>
	/// Works in the opposite direction. The stripe is serialized straight into the writer's native
	/// handle, and the Garmetra type registered under typeName reads those bytes as a Data.
	/// typeName has to name a type whose binary layout matches what Serializer.Write produces for a
	/// ProfileStripe.
	/// </summary>
	internal static unsafe Garmetra.Data ProfileStripeToData(ProfileStripe value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			// NativeWriter is an IntPtr. ToPointer turns it into the raw pointer that
			// Serializer.Write takes, which is why this method is marked unsafe.
			IntPtr ptr_binWr = binWr.NativeWriter;
			global::BravaRex.Serialization.Serializer.Write(ptr_binWr.ToPointer(), value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				// Garmetra.Type.Env.GetType resolves typeName again on every call. The Data is
				// built from the reader before both using blocks dispose their streams.
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// List form of ProfileStripeToData. WriteProfileStripeList writes the whole list, and the
	/// typeName type reads it back as a single Data. value is passed on to the writer without a
	/// null check here.
	/// </summary>
	internal static Garmetra.Data ProfileStripesToData(IList<ProfileStripe> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			WriteProfileStripeList(binWr, value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Produces bytes in two passes. ProfileStripeToData first turns the stripe into a Data, then a
	/// fresh writer in the same mode lets the typeName type write that Data, and ExportData returns
	/// the result. For example, with deepCopy true, both writers and the reader use
	/// BinaryMode.External.
	/// </summary>
	internal static byte[] ProfileStripeToBytes(ProfileStripe value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		// The Data is complete before the export writer is opened, so the first writer and reader
		// are already disposed when the second writer starts.
		Garmetra.Data data = ProfileStripeToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			// ExportData is taken inside the using block, before binWr is disposed.
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// The same two-pass export as ProfileStripeToBytes. Here the Data comes from
	/// ProfileStripesToData, so the bytes hold the whole list as one value of the typeName type.
	/// </summary>
	internal static byte[] ProfileStripesToBytes(IList<ProfileStripe> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		Garmetra.Data data = ProfileStripesToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Decodes a single QRCode. The Data is written by its own Type, and ReadQRCode reads one
	/// QRCode from the resulting stream. A null data throws ArgumentNullException before any stream
	/// is created.
	/// </summary>
	internal static QRCode DataToQRCode(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// This variable only changes when ReadQRCode returns. An exception thrown during writing
		// or reading propagates out through the using blocks instead of returning this default.
		QRCode functionReturnValue = default(QRCode);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			data.Type.WriteDataToBinary(binWr, data);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = ReadQRCode(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// QRCode counterpart of FillProfileStripes. Both arguments must be non-null, and
	/// ReadQRCodeList receives the caller's list to fill from the decoded stream.
	/// </summary>
	internal static void FillQRCodes(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<QRCode> value)
	{
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		if (value == null) {
			throw new ArgumentNullException("value");
		}
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			data.Type.WriteDataToBinary(binWr, data);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				ReadQRCodeList(binRd, value);
			}
		}
	}
	
	/// <summary>
	/// Serializes one QRCode through the writer's native pointer, then reads those bytes back as a
	/// Data of the type named typeName. Both pointer use and type lookup work as in
	/// ProfileStripeToData.
	/// </summary>
	internal static unsafe Garmetra.Data QRCodeToData(QRCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			IntPtr ptr_binWr = binWr.NativeWriter;
			// The same raw-pointer Serializer.Write call as for ProfileStripe, here given a
			// QRCode. The bytes it writes must match the layout expected by typeName's type.
			global::BravaRex.Serialization.Serializer.Write(ptr_binWr.ToPointer(), value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Writes the QRCode list with WriteQRCodeList and reads it back as one Data of the typeName
	/// type.
	/// </summary>
	internal static Garmetra.Data QRCodesToData(IList<QRCode> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			WriteQRCodeList(binWr, value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Two passes: QRCodeToData builds the Data, then a new writer in the same mode re-serializes
	/// it through the typeName type and exports the bytes. typeName is looked up once in each pass.
	/// </summary>
	internal static byte[] QRCodeToBytes(QRCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		Garmetra.Data data = QRCodeToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// List version of QRCodeToBytes. QRCodesToData supplies the Data, and it is then written out
	/// and exported the same way.
	/// </summary>
	internal static byte[] QRCodesToBytes(IList<QRCode> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		Garmetra.Data data = QRCodesToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Decodes one QuadraticFunction. The Data is serialized by its own Type, and
	/// ReadQuadraticFunction reads a single value from the stream. A null data throws
	/// ArgumentNullException before any writer is made.
	/// </summary>
	internal static QuadraticFunction DataToQuadraticFunction(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		QuadraticFunction functionReturnValue = default(QuadraticFunction);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			data.Type.WriteDataToBinary(binWr, data);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = ReadQuadraticFunction(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Fills the caller's list with quadratic functions. Both arguments are null-checked first, and
	/// then ReadQuadraticFunctionList reads from the re-serialized Data.
	/// </summary>
	internal static void FillQuadraticFunctions(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<QuadraticFunction> value)
	{
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		if (value == null) {
			throw new ArgumentNullException("value");
		}
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			data.Type.WriteDataToBinary(binWr, data);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				ReadQuadraticFunctionList(binRd, value);
			}
		}
	}
	
	/// <summary>
	/// Turns one QuadraticFunction into a Data. The value is written through the native writer
	/// pointer, and the bytes are read back by the type named typeName. unsafe is required for
	/// ToPointer.
	/// </summary>
	internal static unsafe Garmetra.Data QuadraticFunctionToData(QuadraticFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			IntPtr ptr_binWr = binWr.NativeWriter;
			global::BravaRex.Serialization.Serializer.Write(ptr_binWr.ToPointer(), value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// WriteQuadraticFunctionList writes the list, and the typeName type reads it back as one Data.
	/// value goes to the writer unchecked.
	/// </summary>
	internal static Garmetra.Data QuadraticFunctionsToData(IList<QuadraticFunction> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			WriteQuadraticFunctionList(binWr, value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// The bytes come from two writers: one inside QuadraticFunctionToData, then this one, which
	/// re-serializes that Data with the same mode and typeName before ExportData.
	/// </summary>
	internal static byte[] QuadraticFunctionToBytes(QuadraticFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		Garmetra.Data data = QuadraticFunctionToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// List variant of QuadraticFunctionToBytes. QuadraticFunctionsToData supplies the Data that is
	/// exported here.
	/// </summary>
	internal static byte[] QuadraticFunctionsToBytes(IList<QuadraticFunction> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		Garmetra.Data data = QuadraticFunctionsToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Decodes one Range. The Data is serialized by its own Type, and ReadRange reads a single
	/// Range from that stream. A null data throws ArgumentNullException before any stream is
	/// opened.
	/// </summary>
	internal static Range DataToRange(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		Range functionReturnValue = default(Range);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			data.Type.WriteDataToBinary(binWr, data);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = ReadRange(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Range counterpart of the other Fill methods. Both arguments must be non-null, and
	/// ReadRangeList fills the caller's list from the stream.
	/// </summary>
	internal static void FillRanges(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Range> value)
	{
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		if (value == null) {
			throw new ArgumentNullException("value");
		}
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			data.Type.WriteDataToBinary(binWr, data);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				ReadRangeList(binRd, value);
			}
		}
	}
	
	/// <summary>
	/// Serializes a Range straight into the writer's native handle, then reads those bytes as a
	/// Data of the typeName type. The reader stays inside the writer's using block so the buffer is
	/// read before disposal.
	/// </summary>
	internal static unsafe Garmetra.Data RangeToData(Range value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			IntPtr ptr_binWr = binWr.NativeWriter;
			global::BravaRex.Serialization.Serializer.Write(ptr_binWr.ToPointer(), value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// WriteRangeList writes the list, and the typeName type reads it as one Data, using the same
	/// deepCopy mode on both sides.
	/// </summary>
	internal static Garmetra.Data RangesToData(IList<Range> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data functionReturnValue = default(Garmetra.Data);
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		global::BravaRex.Garmetra.BinaryReader binRd = null;
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			WriteRangeList(binWr, value);
			using (binRd = new global::BravaRex.Garmetra.BinaryReader(binWr.Buffer, (deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
				functionReturnValue = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binRd);
			}
		}
		return functionReturnValue;
	}
	
	/// <summary>
	/// Exports a Range as bytes in two passes. RangeToData builds the Data, then a second writer in
	/// the same mode re-serializes it through the typeName type, and ExportData returns the bytes.
	/// </summary>
	internal static byte[] RangeToBytes(Range value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		byte[] functionReturnValue = null;
		global::BravaRex.Garmetra.BinaryWriter binWr = null;
		Garmetra.Data data = RangeToData(value, deepCopy, typeName);
		using (binWr = new global::BravaRex.Garmetra.BinaryWriter((deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal))) {
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binWr, data);
			functionReturnValue = binWr.ExportData();
		}
		return functionReturnValue;
	}
}
