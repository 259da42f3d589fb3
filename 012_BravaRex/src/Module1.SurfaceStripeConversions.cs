/*
 * Moves SurfaceStripe1D values, single or in lists, between their typed form, Garmetra.Data and
 * byte arrays by writing into a binary buffer and reading it straight back. Data becomes a value
 * when data.Type writes itself into the buffer and a BinaryReader over writer.Buffer goes to
 * ReadSurfaceStripe1D or ReadSurfaceStripe1DList. A value becomes Data when the type that
 * Garmetra.Type.Env returns for typeName reads the buffer. Here deepCopy is used only to choose
 * BinaryMode.External (true) or BinaryMode.Internal (false) for each writer and reader.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;

partial class Module1
{
    #region SurfaceStripe1D

    /// <summary>
    /// data must be non-null, or ArgumentNullException is thrown. Writing finishes before the
    /// reader is created over the same Buffer, and the nested using blocks dispose the reader
    /// before the writer.
    /// </summary>
    internal static SurfaceStripe1D ConvertDataToSurfaceStripe1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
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
                return ReadSurfaceStripe1D(reader);
            }
        }
    }

    /// <summary>
    /// Has no return value. The decoding happens in ReadSurfaceStripe1DList, which receives the
    /// caller's list and the reader once both arguments pass their null checks.
    /// </summary>
    internal static void ReadDataIntoSurfaceStripe1DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceStripe1D> value)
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
                ReadSurfaceStripe1DList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializer.Write is given a pointer from writer.NativeWriter, which is why the method is
    /// unsafe. The bytes it leaves in writer.Buffer are then decoded by the Garmetra type named
    /// typeName.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeSurfaceStripe1DToData(SurfaceStripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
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

    /// <summary>
    /// The list is written with WriteSurfaceStripe1DList rather than Serializer.Write, then decoded
    /// by the named type in the same way as a single value.
    /// </summary>
    internal static Garmetra.Data SerializeSurfaceStripe1DListToData(IList<SurfaceStripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteSurfaceStripe1DList(writer, value);
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                var targetType = Garmetra.Type.Env.GetType(typeName);
                return targetType.ReadDataFromBinary(reader);
            }
        }
    }

    internal static byte[] SerializeSurfaceStripe1DToBytes(SurfaceStripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var inMemory = SerializeSurfaceStripe1DToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var targetType = Garmetra.Type.Env.GetType(typeName);
            targetType.WriteDataToBinary(writer, inMemory);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Builds the Data first through SerializeSurfaceStripe1DListToData, then writes it back out
    /// with the same named type into a second writer and returns ExportData, so two buffers are
    /// filled in turn.
    /// </summary>
    internal static byte[] SerializeSurfaceStripe1DListToBytes(IList<SurfaceStripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var inMemory = SerializeSurfaceStripe1DListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var targetType = Garmetra.Type.Env.GetType(typeName);
            targetType.WriteDataToBinary(writer, inMemory);
            return writer.ExportData();
        }
    }

    #endregion
}
