/*
 * Converts IntensityThresholdParams in both directions between the BravaRex object and
 * Garmetra.Data, and on to byte arrays. Every method follows one pattern: write into a
 * BinaryWriter, then read the writer's buffer with a BinaryReader in the same mode. Data-to-object
 * methods let data.Type do the writing and the typed read helpers do the reading. Object-to-Data
 * methods serialize the object and let the type named by typeName read it. The ToBytes methods
 * build on the ToData methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using Garmetra;
using static Garmetra.Type;

internal unsafe partial class Module1
{
    /// <summary>
    /// The bool is marshaled as a single byte, and a null data throws before any writer is created.
    /// </summary>
    internal static BravaRex.IntensityThresholdParams CopyDataToIntensityThresholdParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        // deepCopy false selects BinaryMode.Internal, true selects BinaryMode.External, and the
        // reader below uses the same choice.
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // The Data's own Type writes it, so this direction needs no type name.
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return ReadIntensityThresholdParams(reader);
        }
    }

    /// <summary>
    /// Fills the caller's list instead of returning one; data is checked for null before value, so
    /// a call with both null reports data.
    /// </summary>
    internal static void CopyDataToIntensityThresholdParamsList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.IntensityThresholdParams> value)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        if (value == null)
            throw new ArgumentNullException("value");
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                ReadIntensityThresholdParamsList(reader, value);
        }
    }

    internal static unsafe Garmetra.Data CopyIntensityThresholdParamsToData(BravaRex.IntensityThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // The object goes through Serializer.Write via the writer's native handle, which needs
            // the unsafe context this method declares.
            Serializer.Write((void*)writer.NativeWriter, value);

            // The reader wraps writer.Buffer inside the writer's using block, so the buffer is
            // still live while the named type reads it.
            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static Garmetra.Data CopyIntensityThresholdParamsListToData(IList<BravaRex.IntensityThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // A list is written by WriteIntensityThresholdParamsList rather than Serializer.Write,
            // and the named type then reads that list encoding.
            WriteIntensityThresholdParamsList(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static byte[] CopyIntensityThresholdParamsToBytes(BravaRex.IntensityThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The value is first turned into Data and then written again by the same named type, so
        // the exported bytes are that type's encoding rather than the raw serializer output.
        var data = CopyIntensityThresholdParamsToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData runs before the using block disposes the writer.
            return writer.ExportData();
        }
    }

    internal static byte[] CopyIntensityThresholdParamsListToBytes(IList<BravaRex.IntensityThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = CopyIntensityThresholdParamsListToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
