/*
 * Moves ImageLocationCoordinateTransform values between BravaRex objects, Garmetra.Data and byte
 * arrays, for single values and for lists. Each conversion is a round trip through an in-memory
 * binary buffer: one side writes, then a reader in the same BinaryMode reads that buffer back.
 * Reading from Data relies on data.Type to write, while building Data relies on the type resolved
 * from typeName through Garmetra.Type.Env to read. The byte-array methods call the matching ToData
 * method and then re-encode its result.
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
    /// Returns a new transform read from data; null data throws ArgumentNullException before any
    /// buffer is allocated.
    /// </summary>
    internal static BravaRex.ImageLocationCoordinateTransform CopyDataToCoordinateTransform(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        // deepCopy false selects BinaryMode.Internal, true selects BinaryMode.External; every writer
        // and reader in this method repeats that choice.
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // data.Type serializes the value, so the reader below must accept whatever layout that
            // type writes.
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return ReadImageLocationCoordinateTransform(reader);
        }
    }

    /// <summary>
    /// Results land in the caller-supplied list; the method returns nothing, and both data and
    /// value are rejected if null.
    /// </summary>
    internal static void CopyDataToCoordinateTransformList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ImageLocationCoordinateTransform> value)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        if (value == null)
            throw new ArgumentNullException("value");
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                ReadImageLocationCoordinateTransformList(reader, value);
        }
    }

    internal static unsafe Garmetra.Data CopyCoordinateTransformToData(BravaRex.ImageLocationCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // Serializer.Write takes the native writer as a void pointer, hence the unsafe
            // modifier on this method.
            Serializer.Write((void*)writer.NativeWriter, value);

            // Env.GetType(typeName) picks the Data type, and its ReadDataFromBinary consumes the
            // bytes just written from writer.Buffer.
            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static Garmetra.Data CopyCoordinateTransformListToData(IList<BravaRex.ImageLocationCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // Lists use WriteImageLocationCoordinateTransformList instead of Serializer.Write.
            WriteImageLocationCoordinateTransformList(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static byte[] CopyCoordinateTransformToBytes(BravaRex.ImageLocationCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // Two encodings happen here: the object becomes Data first, then that Data is written
        // again by the same named type to produce the returned bytes.
        var data = CopyCoordinateTransformToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    internal static byte[] CopyCoordinateTransformListToBytes(IList<BravaRex.ImageLocationCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The list is converted to Data by CopyCoordinateTransformListToData, then re-encoded by
        // the type named typeName.
        var data = CopyCoordinateTransformListToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
