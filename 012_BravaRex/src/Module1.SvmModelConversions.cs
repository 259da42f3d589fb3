/*
 * Translates SvmModel objects and SvmModel lists into Garmetra.Data and byte arrays, and Data back
 * into them, using one BinaryWriter buffer per conversion. Decoding first makes data.Type write
 * the Data into the buffer, then reads it with ReadSvmModel or ReadSvmModelList. Encoding writes
 * the model into the buffer and has the type found in Garmetra.Type.Env under typeName read it
 * back as Data. The byte-array methods reuse the Data path and then serialize its result a second
 * time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;

partial class Module1
{
    #region SvmModel

    /// <summary>
    /// MarshalAs(UnmanagedType.U1) makes deepCopy a one-byte value when the method is called
    /// through interop. Here the flag picks BinaryMode.External when true and BinaryMode.Internal
    /// when false, and the reader opened on writer.Buffer must use the same mode as the writer.
    /// </summary>
    internal static SvmModel ConvertDataToSvmModel(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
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
                return ReadSvmModel(reader);
            }
        }
    }

    /// <summary>
    /// Both arguments are null-checked before any writer is created; the list itself is handed to
    /// ReadSvmModelList to be read into.
    /// </summary>
    internal static void ReadDataIntoSvmModelList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SvmModel> value)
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
                ReadSvmModelList(reader, value);
            }
        }
    }

    /// <summary>
    /// The reader is opened only after Serializer.Write has written through the NativeWriter
    /// pointer, so it starts on the encoded model.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeSvmModelToData(SvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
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
    /// WriteSvmModelList encodes the whole list into the writer, and then the named type decodes it
    /// just as it does for a single model.
    /// </summary>
    internal static Garmetra.Data SerializeSvmModelListToData(IList<SvmModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteSvmModelList(writer, value);
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                var targetType = Garmetra.Type.Env.GetType(typeName);
                return targetType.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// For a model m and a typeName t, the result is what t's WriteDataToBinary produces for
    /// SerializeSvmModelToData(m, deepCopy, t). t is resolved once inside that call and again here.
    /// </summary>
    internal static byte[] SerializeSvmModelToBytes(SvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var inMemory = SerializeSvmModelToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var targetType = Garmetra.Type.Env.GetType(typeName);
            targetType.WriteDataToBinary(writer, inMemory);
            return writer.ExportData();
        }
    }

    internal static byte[] SerializeSvmModelListToBytes(IList<SvmModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var inMemory = SerializeSvmModelListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            var targetType = Garmetra.Type.Env.GetType(typeName);
            targetType.WriteDataToBinary(writer, inMemory);
            return writer.ExportData();
        }
    }

    #endregion
}
