/*
 * Converts four OCR value types (MLP models, OCR models, OCR results and SVM models) to and from
 * Garmetra.Data values and byte arrays by round-tripping through an in-memory binary stream. Each
 * conversion writes the source into a BinaryWriter, builds a BinaryReader over that writer's
 * Buffer, and reads the target form back, so the binary layout is the only bridge between the two
 * object models. Incoming Data is encoded by its own Type, while outgoing Data is decoded by the
 * type Env.GetType resolves from typeName. The deepCopy flag selects BinaryMode.External or
 * BinaryMode.Internal for every writer and reader in a call. The Serialize methods build on the
 * ToData conversions and then encode the Data once more to export bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using static Garmetra.Type;
using IBinaryReader = Garmetra.IBinaryReader;
using IBinaryWriter = Garmetra.IBinaryWriter;

internal partial class Module1
{
    /// <summary>
    /// Turns a Data value back into one OcrMlpModel: the value is first encoded by its own Type,
    /// then decoded by ReadOcrMlpModel, so the Data's binary layout must be one ReadOcrMlpModel can
    /// parse.
    /// </summary>
    internal static OcrMlpModel ConvertDataToMlpModel(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        // Checked before any writer exists, so a null argument throws without allocating a buffer.
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // External when deepCopy is true, Internal otherwise; the reader built from this writer's
        // buffer is given the same mode.
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            // The reader is constructed over the writer's Buffer rather than over exported bytes,
            // and only after WriteDataToBinary returns, so the buffer already holds the complete
            // encoding when decoding starts.
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return ReadOcrMlpModel(reader);
            }
            finally
            {
                // The nested finally disposes the reader before the writer whose Buffer it was
                // built on, and runs even if decoding throws.
                reader.Dispose();
            }
        }
        finally
        {
            // Runs on every exit, including a throw from WriteDataToBinary before any reader has
            // been created.
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Same round trip as ConvertDataToMlpModel, but for a Data holding a sequence: the caller's
    /// list is handed to ReadOcrMlpModels to receive the decoded models, and nothing is returned.
    /// </summary>
    internal static void FillMlpModels(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<OcrMlpModel> value)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // Both arguments are validated before encoding starts, so a null list throws before any
        // data is written.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                ReadOcrMlpModels(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Encodes a single OcrMlpModel with the native Serializer and reads the bytes back as a Data;
    /// the Garmetra type that Env.GetType returns for typeName decides how the stream is
    /// interpreted.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertMlpModelToData(OcrMlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            // The unsafe context is needed because NativeWriter is turned into a raw pointer for
            // Serializer.Write; the reader below is built over writer.Buffer, so the bytes emitted
            // through that pointer are what get decoded.
            Serializer.Write(writer.NativeWriter.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                // The type is looked up on each call; the Data is returned from inside the try,
                // and both finally blocks still dispose the reader and the writer.
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// List counterpart of ConvertMlpModelToData: the whole list goes through WriteOcrMlpModels on
    /// the managed writer instead of through Serializer, and the result is a single Data of the
    /// named type.
    /// </summary>
    internal static Garmetra.Data ConvertMlpModelsToData(IList<OcrMlpModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            WriteOcrMlpModels(writer, value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Produces bytes in two passes: ConvertMlpModelToData first round-trips the model into a Data
    /// of typeName, and that Data is then encoded again by the same named type into a fresh writer
    /// whose contents ExportData returns. For example, with deepCopy true, the inner writer and
    /// reader and this outer writer all use BinaryMode.External.
    /// </summary>
    internal static byte[] SerializeMlpModel(OcrMlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        // Runs before the outer writer is created, so a failure during conversion leaves nothing
        // here to dispose.
        var data = ConvertMlpModelToData(value, deepCopy, typeName);
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData is called inside the try, before Dispose in the finally, so the bytes are
            // taken while the writer is still alive.
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Same two-pass path as SerializeMlpModel, applied to a list: ConvertMlpModelsToData yields
    /// one Data, which is re-encoded and exported.
    /// </summary>
    internal static byte[] SerializeMlpModels(IList<OcrMlpModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        var data = ConvertMlpModelsToData(value, deepCopy, typeName);
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            // Env.GetType(typeName) is looked up again here, separately from the lookup inside
            // ConvertMlpModelsToData.
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Data-to-OcrModel version of the round trip: encode with data.Type, then decode with
    /// ReadOcrModel over the same buffer.
    /// </summary>
    internal static OcrModel ConvertDataToOcrModel(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            // The encoder comes from data.Type, not from a name passed in, so any Data whose
            // encoding ReadOcrModel can parse will convert.
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return ReadOcrModel(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Fills the caller's OcrModel list from a Data through ReadOcrModels, after the same null
    /// checks and round trip as FillMlpModels.
    /// </summary>
    internal static void FillOcrModels(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<OcrModel> value)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                ReadOcrModels(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Single OcrModel to Data: Serializer.Write goes through the native writer pointer, then
    /// ReadDataFromBinary of the type named by typeName decodes the result.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertOcrModelToData(OcrModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Serializer.Write(writer.NativeWriter.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Writes the OcrModel list with WriteOcrModels and reads one Data of the named type back from
    /// the same buffer.
    /// </summary>
    internal static Garmetra.Data ConvertOcrModelsToData(IList<OcrModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            WriteOcrModels(writer, value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Two-step byte export for one OcrModel: convert to Data with ConvertOcrModelToData, then
    /// encode that Data again and return ExportData.
    /// </summary>
    internal static byte[] SerializeOcrModel(OcrModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        var data = ConvertOcrModelToData(value, deepCopy, typeName);
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Byte export for an OcrModel list through ConvertOcrModelsToData followed by a second
    /// encoding pass.
    /// </summary>
    internal static byte[] SerializeOcrModels(IList<OcrModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        var data = ConvertOcrModelsToData(value, deepCopy, typeName);
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Decodes one OcrResult from a Data; the reader is disposed before the writer even when
    /// ReadOcrResult throws.
    /// </summary>
    internal static OcrResult ConvertDataToOcrResult(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return ReadOcrResult(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Fills the caller's OcrResult list through ReadOcrResults after validating both arguments.
    /// </summary>
    internal static void FillOcrResults(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<OcrResult> value)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                ReadOcrResults(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// One OcrResult goes through the native Serializer and comes back as a Data of the named type.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertOcrResultToData(OcrResult value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Serializer.Write(writer.NativeWriter.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// The OcrResult list is encoded by WriteOcrResults and read back as one Data.
    /// </summary>
    internal static Garmetra.Data ConvertOcrResultsToData(IList<OcrResult> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            WriteOcrResults(writer, value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// OcrResult bytes: the Data made by ConvertOcrResultToData is re-encoded by the same named
    /// type and exported.
    /// </summary>
    internal static byte[] SerializeOcrResult(OcrResult value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        var data = ConvertOcrResultToData(value, deepCopy, typeName);
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// OcrResult list bytes, built the same way from ConvertOcrResultsToData.
    /// </summary>
    internal static byte[] SerializeOcrResults(IList<OcrResult> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        var data = ConvertOcrResultsToData(value, deepCopy, typeName);
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Decodes one OcrSvmModel from a Data through ReadOcrSvmModel, using the same
    /// encode-then-decode round trip.
    /// </summary>
    internal static OcrSvmModel ConvertDataToOcrSvmModel(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return ReadOcrSvmModel(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// List filler for OcrSvmModel; the decoding step here is ReadOcrSvmModelList, which receives
    /// the caller's list.
    /// </summary>
    internal static void FillOcrSvmModels(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<OcrSvmModel> value)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                ReadOcrSvmModelList(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
    
    /// <summary>
    /// Encodes an OcrSvmModel with the native Serializer and returns it as a Data of the named
    /// type, with the writer and reader modes again following deepCopy.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertOcrSvmModelToData(OcrSvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;
        writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
        try
        {
            Serializer.Write(writer.NativeWriter.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            try
            {
                return Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
}
