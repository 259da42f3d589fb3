/*
 * Converts Garmetra.Data into TelecentricCameraBasicParams, singly or into a caller's list, and
 * turns a single value back into Data. Each conversion goes through one binary buffer whose
 * BinaryMode is External when deepCopy is true and Internal otherwise. For reading, data.Type
 * writes the Data and ReadTelecentricCameraBasicParams, or its list form, decodes it. For writing,
 * Serializer.Write fills the buffer and the type named by typeName decodes it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;

partial class Module1
{
    #region TelecentricCameraBasicParams

    /// <summary>
    /// Null data throws ArgumentNullException. The reader lives inside the writer's using block
    /// because it reads writer.Buffer.
    /// </summary>
    internal static BravaRex.TelecentricCameraBasicParams ConvertDataToTelecentricCameraBasicParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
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
                return ReadTelecentricCameraBasicParams(reader);
            }
        }
    }

    /// <summary>
    /// The caller's list and the reader are passed to ReadTelecentricCameraBasicParamsList after
    /// both null checks pass.
    /// </summary>
    internal static void ReadDataIntoTelecentricCameraBasicParamsList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TelecentricCameraBasicParams> value)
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
                ReadTelecentricCameraBasicParamsList(reader, value);
            }
        }
    }

    /// <summary>
    /// The method is unsafe because the serializer writes through the pointer from NativeWriter
    /// before the reader is opened on the filled buffer.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeTelecentricCameraBasicParamsToData(BravaRex.TelecentricCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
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

    #endregion
}
