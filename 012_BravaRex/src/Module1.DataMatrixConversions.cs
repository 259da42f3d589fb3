/*
 * Converts values between the generic Garmetra.Data form and BravaRex data-matrix structures
 * (codes, matrices, code parameters, detection parameters and lists of some of them), always by a
 * round trip through an in-memory binary buffer. Each method writes the source into a
 * BinaryWriter, opens a BinaryReader over that writer's Buffer, and reads the target form back
 * from the same bytes. The deepCopy flag selects BinaryMode.External when true and Internal when
 * false, and each method gives the same mode to its writer and its reader. The byte-array methods
 * first build a Data through the matching ToData method, then write it a second time with a fresh
 * writer and export the bytes. Types named by string are looked up through
 * Garmetra.Type.Env.GetType on every call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
internal partial class Module1
{

    /// <summary>
    /// Turns one Data into one DataCode: the Data is serialized with its own type's writer, and
    /// ReadDataCode parses those bytes back. The reader is built over tmp.Buffer inside the
    /// writer's using block, so the writer is not disposed until reading has finished.
    /// </summary>
    internal static BravaRex.DataCode ConvertDataToCode(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // Rejected up front because the next steps dereference data.Type.
        if (data == null) throw new ArgumentNullException("data");
        // Example: deepCopy = true gives External for both writer and reader, and false gives
        // Internal for both. The two modes are never mixed within one call.
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // The layout comes from data.Type, the runtime type of the value, not from any name
            // the caller passes.
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadDataCode(tmp1);
        }
    }

    /// <summary>
    /// Same round trip as ConvertDataToCode, but the parsed elements go into the caller's list
    /// through ReadDataCodeList, and nothing is returned.
    /// </summary>
    internal static void FillDataCodeList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataCode> value)
    {
        if (data == null) throw new ArgumentNullException("data");
        // Both arguments are checked before any serialization work starts.
        if (value == null) throw new ArgumentNullException("value");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadDataCodeList(tmp1, value);
        }
    }

    /// <summary>
    /// Reverse direction: Serializer.Write puts the DataCode into the writer through its native
    /// handle, and the type registered under typeName reads it back as Data. The method is unsafe
    /// because ToPointer hands the handle over as a raw pointer.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertCodeToData(BravaRex.DataCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(tmp.NativeWriter.ToPointer(), value);
            // The type of the result is whatever GetType returns for typeName; it is not inferred
            // from value, so the name must match the layout Serializer.Write produced.
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }

    /// <summary>
    /// List form of ConvertCodeToData: WriteDataCodeList serializes the whole list into one buffer,
    /// and the named type reads it back as a single Data.
    /// </summary>
    internal static Garmetra.Data ConvertCodeListToData(IList<BravaRex.DataCode> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteDataCodeList(tmp, value);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }

    /// <summary>
    /// Two passes: ConvertCodeToData does its own write-and-read round trip, then the resulting
    /// Data is written again and exported as a byte array.
    /// </summary>
    internal static byte[] ConvertCodeToBytes(BravaRex.DataCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = ConvertCodeToData(value, deepCopy, typeName);
        // A new writer is needed here because the one used inside ConvertCodeToData has already
        // been disposed when that call returns.
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // Writes with the type looked up by typeName, the same lookup that produced data, so
            // typeName is resolved twice per call.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(tmp, data);
            // The bytes are exported while the writer is still inside its using block, before it
            // is disposed.
            return tmp.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of ConvertCodeToBytes: the list becomes one Data through
    /// ConvertCodeListToData, which is then written again and exported.
    /// </summary>
    internal static byte[] ConvertCodeListToBytes(IList<BravaRex.DataCode> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = ConvertCodeListToData(value, deepCopy, typeName);
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(tmp, data);
            return tmp.ExportData();
        }
    }

    /// <summary>
    /// Same pattern as ConvertDataToCode, but ReadDataMatrix parses the bytes as one DataMatrix.
    /// </summary>
    internal static BravaRex.DataMatrix ConvertDataToMatrix(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null) throw new ArgumentNullException("data");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadDataMatrix(tmp1);
        }
    }

    /// <summary>
    /// Fills the caller's list of DataMatrix values through ReadDataMatrixList instead of returning
    /// a new list.
    /// </summary>
    internal static void FillDataMatrixList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataMatrix> value)
    {
        // Checked before data.Type is dereferenced.
        if (data == null) throw new ArgumentNullException("data");
        if (value == null) throw new ArgumentNullException("value");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadDataMatrixList(tmp1, value);
        }
    }

    /// <summary>
    /// Serializes the DataMatrix through the writer's raw native pointer, then reads it back as
    /// Data of the type named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertMatrixToData(BravaRex.DataMatrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(tmp.NativeWriter.ToPointer(), value);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }

    /// <summary>
    /// WriteDataMatrixList writes the whole list into one buffer, so the result is a single Data
    /// holding all the elements.
    /// </summary>
    internal static Garmetra.Data ConvertMatrixListToData(IList<BravaRex.DataMatrix> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteDataMatrixList(tmp, value);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }

    /// <summary>
    /// Builds Data with ConvertMatrixToData, then writes it again with a fresh writer using the
    /// same named type and returns the exported bytes.
    /// </summary>
    internal static byte[] ConvertMatrixToBytes(BravaRex.DataMatrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = ConvertMatrixToData(value, deepCopy, typeName);
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(tmp, data);
            return tmp.ExportData();
        }
    }

    /// <summary>
    /// List version: ConvertMatrixListToData produces the Data, which is then written again and
    /// exported as bytes.
    /// </summary>
    internal static byte[] ConvertMatrixListToBytes(IList<BravaRex.DataMatrix> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = ConvertMatrixListToData(value, deepCopy, typeName);
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(tmp, data);
            return tmp.ExportData();
        }
    }

    /// <summary>
    /// Data-to-structure conversion for DataMatrixCodeParams, using ReadDataMatrixCodeParams on the
    /// round-tripped bytes.
    /// </summary>
    internal static BravaRex.DataMatrixCodeParams ConvertDataToMatrixCodeParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null) throw new ArgumentNullException("data");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadDataMatrixCodeParams(tmp1);
        }
    }

    /// <summary>
    /// The caller's list is handed to ReadDataMatrixCodeParamsList, which reads the code-parameter
    /// elements from the round-tripped buffer.
    /// </summary>
    internal static void FillMatrixCodeParamsList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataMatrixCodeParams> value)
    {
        if (data == null) throw new ArgumentNullException("data");
        if (value == null) throw new ArgumentNullException("value");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadDataMatrixCodeParamsList(tmp1, value);
        }
    }

    /// <summary>
    /// Writes the code parameters through Serializer.Write on the native writer pointer, then
    /// parses them as the type named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertMatrixCodeParamsToData(BravaRex.DataMatrixCodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(tmp.NativeWriter.ToPointer(), value);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }

    /// <summary>
    /// WriteDataMatrixCodeParamsList serializes the list, and the named type reads the whole buffer
    /// back as one Data.
    /// </summary>
    internal static Garmetra.Data ConvertMatrixCodeParamsListToData(IList<BravaRex.DataMatrixCodeParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteDataMatrixCodeParamsList(tmp, value);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }

    /// <summary>
    /// Two-step conversion: parameters become Data through ConvertMatrixCodeParamsToData, then that
    /// Data is written again and exported as bytes.
    /// </summary>
    internal static byte[] ConvertMatrixCodeParamsToBytes(BravaRex.DataMatrixCodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = ConvertMatrixCodeParamsToData(value, deepCopy, typeName);
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(tmp, data);
            return tmp.ExportData();
        }
    }

    /// <summary>
    /// List counterpart: the Data from ConvertMatrixCodeParamsListToData is written again with the
    /// named type and exported.
    /// </summary>
    internal static byte[] ConvertMatrixCodeParamsListToBytes(IList<BravaRex.DataMatrixCodeParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = ConvertMatrixCodeParamsListToData(value, deepCopy, typeName);
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(tmp, data);
            return tmp.ExportData();
        }
    }

    /// <summary>
    /// Parses a Data into one DataMatrixDetectionParams with ReadDataMatrixDetectionParams after
    /// serializing it with data.Type.
    /// </summary>
    internal static BravaRex.DataMatrixDetectionParams ConvertDataToDetectionParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null) throw new ArgumentNullException("data");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadDataMatrixDetectionParams(tmp1);
        }
    }

    /// <summary>
    /// Fills the caller's list from the round-tripped buffer through
    /// ReadDataMatrixDetectionParamsList; both arguments are checked first.
    /// </summary>
    internal static void FillDetectionParamsList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataMatrixDetectionParams> value)
    {
        if (data == null) throw new ArgumentNullException("data");
        if (value == null) throw new ArgumentNullException("value");
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(tmp, data);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadDataMatrixDetectionParamsList(tmp1, value);
        }
    }

    /// <summary>
    /// Serializes the detection parameters through the native writer pointer and reads them back as
    /// Data of the type named typeName, using the same mode for writer and reader.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertDetectionParamsToData(BravaRex.DataMatrixDetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var tmp = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(tmp.NativeWriter.ToPointer(), value);
            using (var tmp1 = new BravaRex.Garmetra.BinaryReader(tmp.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(tmp1);
        }
    }
}
