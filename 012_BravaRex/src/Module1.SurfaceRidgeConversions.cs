/*
 * Converts SurfaceRidge1D values and lists to and from Garmetra.Data and byte arrays through an
 * in-memory binary buffer. To read, the Data is encoded with its own type's WriteDataToBinary, and
 * a BinaryReader on the same buffer is handed to ReadSurfaceRidge1D or ReadSurfaceRidge1DList. To
 * write, the value fills the buffer and the Garmetra type named by typeName decodes it. In every
 * method, a true deepCopy picks BinaryMode.External and a false one picks BinaryMode.Internal, for
 * writer and reader alike.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;

partial class Module1
{
    #region SurfaceRidge1D

    /// <summary>
    /// A null data throws ArgumentNullException before any buffer exists. The reader is nested
    /// inside the writer's using block, so the writer whose Buffer it reads is not disposed until
    /// ReadSurfaceRidge1D returns.
    /// </summary>
    internal static SurfaceRidge1D ConvertDataToSurfaceRidge1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadSurfaceRidge1D(reader);
            }
        }
    }

    /// <summary>
    /// Returns nothing: after data and value pass their null checks, the caller's list goes
    /// straight to ReadSurfaceRidge1DList along with the reader.
    /// </summary>
    internal static void ReadDataIntoSurfaceRidge1DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceRidge1D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadSurfaceRidge1DList(reader, value);
            }
        }
    }

    /// <summary>
    /// The method is unsafe because Serializer.Write takes the raw pointer from NativeWriter. The
    /// reader is built only after that write, and the type found under typeName in
    /// Garmetra.Type.Env turns the buffer into the returned Data.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeSurfaceRidge1DToData(SurfaceRidge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var to = writer.NativeWriter;
            global::BravaRex.Serialization.Serializer.Write(to.ToPointer(), value);
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                var targetType = Garmetra.Type.Env.GetType(typeName);
                return targetType.ReadDataFromBinary(reader);
            }
        }
    }

    internal static Garmetra.Data SerializeSurfaceRidge1DListToData(IList<SurfaceRidge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteSurfaceRidge1DList(writer, value);
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                var targetType = Garmetra.Type.Env.GetType(typeName);
                return targetType.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Encodes twice: the Data from SerializeSurfaceRidge1DToData is written again by the same
    /// named type into a fresh writer, and that writer's ExportData supplies the returned array.
    /// </summary>
    internal static byte[] SerializeSurfaceRidge1DToBytes(SurfaceRidge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var inMemory = SerializeSurfaceRidge1DToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var targetType = Garmetra.Type.Env.GetType(typeName);
            targetType.WriteDataToBinary(writer, inMemory);
            return writer.ExportData();
        }
    }

    internal static byte[] SerializeSurfaceRidge1DListToBytes(IList<SurfaceRidge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var inMemory = SerializeSurfaceRidge1DListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var targetType = Garmetra.Type.Env.GetType(typeName);
            targetType.WriteDataToBinary(writer, inMemory);
            return writer.ExportData();
        }
    }

    #endregion
}
