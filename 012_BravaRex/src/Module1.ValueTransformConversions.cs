/*
 * Provides the ImageValueCoordinateTransform conversions: Data to object, Data into a caller's
 * list, object or list to Data, and object or list to bytes. All of them stage the value in a
 * BinaryWriter and read it back from writer.Buffer with a BinaryReader opened in the same mode.
 * When starting from Data, data.Type writes and a typed read helper rebuilds the objects. When
 * producing Data, the object is serialized and the type looked up by typeName reads it. The
 * byte-array methods reuse the ToData methods and write their result once more.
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
    /// A null data throws ArgumentNullException; otherwise a new transform is read back from data's
    /// binary form.
    /// </summary>
    internal static BravaRex.ImageValueCoordinateTransform CopyDataToValueCoordinateTransform(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        // deepCopy false gives BinaryMode.Internal, true gives BinaryMode.External; a mismatched mode
        // between write and read could misread the stream.
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // Writing is delegated to data.Type, so no typeName parameter is needed in this
            // direction.
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return ReadImageValueCoordinateTransform(reader);
        }
    }

    /// <summary>
    /// Fills the caller's value list instead of returning one; data is validated before value.
    /// </summary>
    internal static void CopyDataToValueCoordinateTransformList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ImageValueCoordinateTransform> value)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        if (value == null)
            throw new ArgumentNullException("value");
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                ReadImageValueCoordinateTransformList(reader, value);
        }
    }

    internal static unsafe Garmetra.Data CopyValueCoordinateTransformToData(BravaRex.ImageValueCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // The native writer handle is passed to Serializer.Write as a void pointer, which
            // requires this method to be unsafe.
            Serializer.Write((void*)writer.NativeWriter, value);

            // The reader is created only after Serializer.Write has finished, so it sees the
            // complete buffer; the named type then builds the Data from it.
            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static Garmetra.Data CopyValueCoordinateTransformListToData(IList<BravaRex.ImageValueCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // A list is encoded by WriteImageValueCoordinateTransformList, not by
            // Serializer.Write.
            WriteImageValueCoordinateTransformList(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static byte[] CopyValueCoordinateTransformToBytes(BravaRex.ImageValueCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The transform is turned into Data first, and that Data is written again below, so the
        // value is encoded twice before the bytes are exported.
        var data = CopyValueCoordinateTransformToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // typeName is resolved again, so the same type that read the buffer also writes the
            // exported bytes.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    internal static byte[] CopyValueCoordinateTransformListToBytes(IList<BravaRex.ImageValueCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The list goes through CopyValueCoordinateTransformListToData before being re-encoded
        // with the same named type.
        var data = CopyValueCoordinateTransformListToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
