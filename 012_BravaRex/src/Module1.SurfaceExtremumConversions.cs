/*
 * Converts surface edges, extrema, formats and local-extrema verifications between BravaRex
 * objects, typed Data values from the Garmetra type environment, and plain byte arrays. Every
 * conversion goes through a temporary binary buffer: one side is written into a BinaryWriter, and
 * a BinaryReader opened over that writer's Buffer reads the other side back. The deepCopy flag
 * picks BinaryMode.External when true and Internal when false, and each method uses that same mode
 * for both its writer and its reader. The to-bytes methods first build a Data value through the
 * matching to-Data method and then serialize it again through the named type. Edges go only toward
 * Data and bytes here, while the other three types also convert from Data back to single objects
 * and lists.
 */
#pragma warning disable 0109 // new generates warning when no inherited member present
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using Garmetra;

internal partial class Module1
{
    /// <summary>
    /// Serializes one edge through a raw native pointer and rebuilds it as Data of the type named
    /// by typeName, so the bytes written by Serializer.Write must be in a layout that the named
    /// type's ReadDataFromBinary accepts.
    /// </summary>
    internal static unsafe Data EdgeToData(BravaRex.SurfaceEdge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        // deepCopy true gives BinaryMode.External and false gives Internal, and the reader below
        // repeats the same choice so both ends of the buffer agree on the mode.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // Serializer.Write takes a raw pointer rather than the managed writer, so the native
            // writer handle is converted with ToPointer first, which is why the method is unsafe.
            void* p = writer.NativeWriter.ToPointer();
            Serializer.Write(p, value);
            // The reader is opened over writer.Buffer inside the writer's using block, so the
            // writer is disposed only after the reader has finished and been disposed.
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // ReadDataFromBinary consumes the bytes written above, and which Data type results
                // is decided by typeName, not by the edge value.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// List counterpart of EdgeToData: WriteSurfaceEdge1DList writes the whole list into one
    /// buffer, which is read back as a single Data of the named type rather than one Data per
    /// element.
    /// </summary>
    internal static Data EdgeListToData(System.Collections.Generic.IList<BravaRex.SurfaceEdge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // This path goes through the managed writer, unlike the single-value path, so no
            // pointer conversion is needed here.
            WriteSurfaceEdge1DList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// Produces bytes in two passes: EdgeToData first turns the edge into Data, and that Data is
    /// then written by the named type into a fresh writer, so the output is the type's own binary
    /// form of the Data rather than the Serializer.Write layout.
    /// </summary>
    internal static byte[] EdgeToBytes(BravaRex.SurfaceEdge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        // EdgeToData disposes its own writer and reader before returning, so only the Data value
        // carries over into the second pass.
        Data data = EdgeToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData returns the written content as a byte array, and it is called before the
            // using block disposes the writer.
            return writer.ExportData();
        }
    }
    /// <summary>
    /// Uses the same two-pass scheme as EdgeToBytes, applied to the whole edge list through
    /// EdgeListToData.
    /// </summary>
    internal static byte[] EdgeListToBytes(System.Collections.Generic.IList<BravaRex.SurfaceEdge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = EdgeListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    /// <summary>
    /// Rebuilds a SurfaceExtremum from Data: the Data is serialized by its own type, taken from
    /// data.Type rather than looked up by name, and ReadSurfaceExtremum then reads the object back
    /// from those bytes.
    /// </summary>
    internal static BravaRex.SurfaceExtremum DataToExtremum(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // data is checked first because data.Type is dereferenced below; a null argument raises
        // ArgumentNullException naming "data" before any writer is created.
        if (data == null) throw new System.ArgumentNullException("data");

        using (BravaRex.Garmetra.BinaryWriter buffer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // Because the writer is driven by data.Type, any Data whose type writes the layout
            // that ReadSurfaceExtremum reads can be converted, whatever that type is called.
            data.Type.WriteDataToBinary(buffer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(buffer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadSurfaceExtremum(reader);
            }
        }
    }
    /// <summary>
    /// Fills a list that the caller supplies instead of returning a new one, so the caller chooses
    /// the list instance; both data and value are checked for null before any buffer is created.
    /// </summary>
    internal static void DataToExtremumList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.SurfaceExtremum> value)
    {
        if (data == null) throw new System.ArgumentNullException("data");
        if (value == null) throw new System.ArgumentNullException("value");

        using (BravaRex.Garmetra.BinaryWriter buffer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(buffer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(buffer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // ReadSurfaceExtremumList receives the reader and the target list and decodes the
                // buffered elements into that list.
                ReadSurfaceExtremumList(reader, value);
            }
        }
    }
    /// <summary>
    /// Follows the same pointer-based path as EdgeToData, here for a single SurfaceExtremum.
    /// </summary>
    internal static unsafe Data ExtremumToData(BravaRex.SurfaceExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            void* p = writer.NativeWriter.ToPointer();
            Serializer.Write(p, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// Works like EdgeListToData for extrema: WriteSurfaceExtremumList writes every element into
    /// one buffer, and that buffer becomes one Data of the named type.
    /// </summary>
    internal static Data ExtremumListToData(System.Collections.Generic.IList<BravaRex.SurfaceExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteSurfaceExtremumList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// Two-pass conversion: ExtremumToData builds the Data, and the named type then writes it into
    /// a new writer whose content is exported as bytes.
    /// </summary>
    internal static byte[] ExtremumToBytes(BravaRex.SurfaceExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = ExtremumToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    /// <summary>
    /// List version of ExtremumToBytes; the list goes through ExtremumListToData, so typeName is
    /// looked up once in each of the two passes.
    /// </summary>
    internal static byte[] ExtremumListToBytes(System.Collections.Generic.IList<BravaRex.SurfaceExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = ExtremumListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    /// <summary>
    /// Format counterpart of DataToExtremum: data must not be null, it is written through
    /// data.Type, and ReadSurfaceFormat reads the SurfaceFormat back from the temporary buffer.
    /// </summary>
    internal static BravaRex.SurfaceFormat DataToFormat(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null) throw new System.ArgumentNullException("data");

        using (BravaRex.Garmetra.BinaryWriter buffer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(buffer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(buffer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadSurfaceFormat(reader);
            }
        }
    }
    /// <summary>
    /// Writes the decoded SurfaceFormat items into the supplied list; a null data or value throws
    /// ArgumentNullException before any writer is allocated.
    /// </summary>
    internal static void DataToFormatList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.SurfaceFormat> value)
    {
        if (data == null) throw new System.ArgumentNullException("data");
        if (value == null) throw new System.ArgumentNullException("value");

        using (BravaRex.Garmetra.BinaryWriter buffer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(buffer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(buffer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // The reader and the caller's list are passed together, so the decoded formats end
                // up in value rather than in a return value.
                ReadSurfaceFormatList(reader, value);
            }
        }
    }
    /// <summary>
    /// Serializes one SurfaceFormat through the writer's raw pointer and reads it back as Data of
    /// the type named by typeName.
    /// </summary>
    internal static unsafe Data FormatToData(BravaRex.SurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            void* p = writer.NativeWriter.ToPointer();
            Serializer.Write(p, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// WriteSurfaceFormatList writes the whole list into the writer, and the named type reads it
    /// back as a single Data.
    /// </summary>
    internal static Data FormatListToData(System.Collections.Generic.IList<BravaRex.SurfaceFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteSurfaceFormatList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// Builds the Data through FormatToData and reserializes it with the named type; with deepCopy
    /// true both passes use BinaryMode.External, and with false both use Internal.
    /// </summary>
    internal static byte[] FormatToBytes(BravaRex.SurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = FormatToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    /// <summary>
    /// Applies the same two-pass scheme to a list of formats, going through FormatListToData.
    /// </summary>
    internal static byte[] FormatListToBytes(System.Collections.Generic.IList<BravaRex.SurfaceFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = FormatListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    /// <summary>
    /// Reads a SurfaceLocalExtremaVerification back from Data by serializing the Data with its own
    /// type and passing the reader to ReadSurfaceLocalExtremaVerification.
    /// </summary>
    internal static BravaRex.SurfaceLocalExtremaVerification DataToVerification(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null) throw new System.ArgumentNullException("data");

        using (BravaRex.Garmetra.BinaryWriter buffer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(buffer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(buffer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadSurfaceLocalExtremaVerification(reader);
            }
        }
    }
    /// <summary>
    /// List counterpart of DataToVerification: the decoded items go into the caller's list, and
    /// both arguments must be non-null.
    /// </summary>
    internal static void DataToVerificationList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.SurfaceLocalExtremaVerification> value)
    {
        if (data == null) throw new System.ArgumentNullException("data");
        if (value == null) throw new System.ArgumentNullException("value");

        using (BravaRex.Garmetra.BinaryWriter buffer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(buffer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(buffer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // ReadSurfaceLocalExtremaVerificationList decodes the buffered verifications into
                // the list the caller passed in.
                ReadSurfaceLocalExtremaVerificationList(reader, value);
            }
        }
    }
    /// <summary>
    /// Writes one verification through Serializer.Write on the writer's raw pointer and reads it
    /// back as Data of the type named by typeName.
    /// </summary>
    internal static unsafe Data VerificationToData(BravaRex.SurfaceLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            void* p = writer.NativeWriter.ToPointer();
            Serializer.Write(p, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// Whole-list conversion: WriteSurfaceLocalExtremaVerificationList fills one buffer, and the
    /// named type reads that buffer as one Data.
    /// </summary>
    internal static Data VerificationListToData(System.Collections.Generic.IList<BravaRex.SurfaceLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteSurfaceLocalExtremaVerificationList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
    /// <summary>
    /// Two passes: VerificationToData builds the Data, which the named type then writes into a
    /// fresh writer that is exported as bytes.
    /// </summary>
    internal static byte[] VerificationToBytes(BravaRex.SurfaceLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = VerificationToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    /// <summary>
    /// List version of VerificationToBytes, going through VerificationListToData; the returned
    /// array holds the named type's binary form of the whole list.
    /// </summary>
    internal static byte[] VerificationListToBytes(System.Collections.Generic.IList<BravaRex.SurfaceLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy
        , string typeName)
    {
        Data data = VerificationListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
