/*
 * Converts EdgeScanParams3D, Ellipse2D, Extremum1D and Extremum2D values, single or in lists, into
 * Garmetra.Data or byte arrays, and turns Data back into Ellipse2D, Extremum1D and Extremum2D
 * values. Every conversion round-trips through an in-memory binary buffer. Toward Data, the value
 * is written by Serializer.Write or a Write…List helper, and the buffer is parsed by the type
 * looked up by name in Garmetra.Type.Env. Back from Data, the Data is written by its own Type and
 * parsed by a Read… or Read…List helper. ToBytes methods build the Data first and then write it
 * once more through the named type before exporting.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
	/// <summary>
	/// Builds an Garmetra.Data by serializing the value into a writer buffer and then reading that
	/// buffer back through the type registered under typeName. The writer and reader must use the
	/// same mode; a buffer written in File mode and read in Clone mode, or the reverse, is not
	/// guaranteed to parse.
	/// </summary>
	internal unsafe static Garmetra.Data ToDataEdgeScanParams3D(EdgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// deepCopy picks the mode: false gives BinaryMode.Internal and true gives
		// BinaryMode.External. The reader below repeats the same expression, so writer and reader
		// in one call always share a mode.
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			// The reader below parses binaryWriter.Buffer, so it sees exactly what
			// Serializer.Write put through the native writer pointer here.
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			// The reader is nested inside the writer's using block, so it is disposed before the
			// writer whose Buffer it reads.
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				// typeName must name a type known to Garmetra.Type.Env whose binary layout matches what
				// Serializer.Write produced. A mismatched name reads the bytes as the wrong type
				// instead of failing up front.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// List counterpart of ToDataEdgeScanParams3D. The elements go through
	/// WriteEdgeScanParams3DList instead of Serializer.Write, so typeName must name a type whose
	/// layout matches what that helper writes.
	/// </summary>
	internal static Garmetra.Data ToDataEdgeScanParamsList(IList<EdgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			// No null or empty check is made here. What an empty list produces is decided by
			// WriteEdgeScanParams3DList.
			WriteEdgeScanParams3DList(binaryWriter, value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Produces bytes by first building the Garmetra.Data and then writing it again through the named
	/// type. The exported bytes therefore follow the runtime type's layout, not the raw Serializer
	/// layout. It costs two writers and one reader per call.
	/// </summary>
	internal static byte[] ToBytesEdgeScanParams3D(EdgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// The writer and reader used inside ToDataEdgeScanParams3D are already disposed when it
		// returns. Only the returned Data carries over into the second write.
		Garmetra.Data data = ToDataEdgeScanParams3D(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			// typeName is looked up again here. It is the same name that produced data, so the
			// write uses the type that parsed it.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// ExportData runs inside the using block, before the writer is disposed, and its array
			// is what the caller receives.
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// List counterpart of ToBytesEdgeScanParams3D, with the same build-then-rewrite steps and the
	/// same requirement that typeName match both stages.
	/// </summary>
	internal static byte[] ToBytesEdgeScanParamsList(IList<EdgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataEdgeScanParamsList(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// Turns a Garmetra.Data back into an Ellipse2D. The data is written by its own Type rather
	/// than a type looked up by name, and the bytes are parsed by ReadEllipse2D. That Type's binary
	/// layout must therefore be the one ReadEllipse2D expects.
	/// </summary>
	internal static Ellipse2D DataToEllipse2D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// data is rejected before any writer is created, since data.Type is dereferenced for the
		// write.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return ReadEllipse2D(reader);
			}
		}
	}

	/// <summary>
	/// Fills the caller-supplied list instead of returning one. Both arguments are checked for null
	/// before any buffer is built. Whether entries already in value are kept is left to
	/// ReadEllipse2DList.
	/// </summary>
	internal static void DataToEllipse2DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ellipse2D> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				// The reader passes straight to the helper, which must consume the list in the
				// layout data.Type wrote.
				ReadEllipse2DList(reader, value);
			}
		}
	}

	/// <summary>
	/// Mirror of DataToEllipse2D for the forward direction. Serializer.Write encodes the Ellipse2D,
	/// and the type named by typeName parses it into Data.
	/// </summary>
	internal unsafe static Garmetra.Data ToDataEllipse2D(Ellipse2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Ellipse2D list version of ToDataEllipse2D. WriteEllipse2DList fills the buffer, which the
	/// named type then parses.
	/// </summary>
	internal static Garmetra.Data ToDataEllipse2DList(IList<Ellipse2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			WriteEllipse2DList(binaryWriter, value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Builds the Data with ToDataEllipse2D, then writes it again through the named type. The
	/// exported bytes follow that type's layout.
	/// </summary>
	internal static byte[] ToBytesEllipse2D(Ellipse2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataEllipse2D(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// List form of ToBytesEllipse2D. It uses two writers and one reader, all in the mode chosen by
	/// deepCopy.
	/// </summary>
	internal static byte[] ToBytesEllipse2DList(IList<Ellipse2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataEllipse2DList(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// Same write-by-own-Type, read-by-helper steps as DataToEllipse2D, ending in ReadExtremum1D.
	/// </summary>
	internal static Extremum1D DataToExtremum1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// For example, with deepCopy true both the writer and the reader below use
		// BinaryMode.External, and with false both use BinaryMode.Internal.
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return ReadExtremum1D(reader);
			}
		}
	}

	/// <summary>
	/// Fills value from data using ReadExtremum1DList. It throws ArgumentNullException for either
	/// argument before creating a writer.
	/// </summary>
	internal static void DataToExtremum1DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Extremum1D> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				ReadExtremum1DList(reader, value);
			}
		}
	}

	/// <summary>
	/// Encodes one Extremum1D with Serializer.Write and parses it through the type registered under
	/// typeName. A mismatched name reads the bytes as the wrong type.
	/// </summary>
	internal unsafe static Garmetra.Data ToDataExtremum1D(Extremum1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Extremum1D list version. WriteExtremum1DList supplies the bytes that the named type parses.
	/// </summary>
	internal static Garmetra.Data ToDataExtremum1DList(IList<Extremum1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			WriteExtremum1DList(binaryWriter, value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Two-stage export for one Extremum1D: first ToDataExtremum1D, then a fresh writer in the same
	/// mode writes the Data through the named type.
	/// </summary>
	internal static byte[] ToBytesExtremum1D(Extremum1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataExtremum1D(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// List form of ToBytesExtremum1D. The first stage is ToDataExtremum1DList, so typeName must
	/// match what WriteExtremum1DList writes.
	/// </summary>
	internal static byte[] ToBytesExtremum1DList(IList<Extremum1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataExtremum1DList(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// Converts a Data back to an Extremum2D. The Data's own Type writes the buffer, and
	/// ReadExtremum2D parses it, so those two layouts must agree.
	/// </summary>
	internal static Extremum2D DataToExtremum2D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return ReadExtremum2D(reader);
			}
		}
	}

	/// <summary>
	/// Fills the caller's list through ReadExtremum2DList. Null data or a null list throws before
	/// any buffer is built.
	/// </summary>
	internal static void DataToExtremum2DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Extremum2D> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				ReadExtremum2DList(reader, value);
			}
		}
	}

	/// <summary>
	/// Encodes one Extremum2D with Serializer.Write and parses it with the type found under
	/// typeName in Garmetra.Type.Env.
	/// </summary>
	internal unsafe static Garmetra.Data ToDataExtremum2D(Extremum2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Extremum2D list version. WriteExtremum2DList fills the buffer, which the named type then
	/// parses.
	/// </summary>
	internal static Garmetra.Data ToDataExtremum2DList(IList<Extremum2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			WriteExtremum2DList(binaryWriter, value);
			using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
	}

	/// <summary>
	/// Builds the Data with ToDataExtremum2D, then writes it again through the same named type and
	/// exports the array.
	/// </summary>
	internal static byte[] ToBytesExtremum2D(Extremum2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataExtremum2D(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// List form of ToBytesExtremum2D. It runs the list conversion first and then the second write
	/// through the named type.
	/// </summary>
	internal static byte[] ToBytesExtremum2DList(IList<Extremum2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data data = ToDataExtremum2DList(value, deepCopy, typeName);
		using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter((!deepCopy) ? BinaryMode.Internal : BinaryMode.External))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// The array is exported before the using block disposes the writer.
			return binaryWriter.ExportData();
		}
	}
}
