/*
 * Turns ImageLocalExtremaVerification values, singly or as a list, into Garmetra.Data of a type
 * looked up by name, and from there into byte arrays. Each ToData method serializes the value into
 * an in-memory BinaryWriter and reads that same buffer back through the named type's
 * ReadDataFromBinary. Each ToBytes method calls its ToData counterpart first, then writes the
 * resulting Data again and exports it, so every value is encoded twice on that path.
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
    internal static unsafe Garmetra.Data CopyLocalExtremaToData(BravaRex.ImageLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // Serializer.Write takes the writer's native handle as an untyped pointer, which is
            // why this method is declared unsafe.
            Serializer.Write((void*)writer.NativeWriter, value);

            // The reader is built on writer.Buffer only after writing is done, while the writer is
            // still open; returning from inside both using blocks disposes the reader first, then
            // the writer.
            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static Garmetra.Data CopyLocalExtremaListToData(IList<BravaRex.ImageLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            WriteImageLocalExtremaVerificationList(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    internal static byte[] CopyLocalExtremaToBytes(BravaRex.ImageLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = CopyLocalExtremaToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            // typeName is resolved through Env a second time here, so the bytes come from the same
            // type that produced data.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    internal static byte[] CopyLocalExtremaListToBytes(IList<BravaRex.ImageLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = CopyLocalExtremaListToData(value, deepCopy, typeName);

        using (var writer = new BinaryWriter(deepCopy == false ? BinaryMode.Internal : BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
