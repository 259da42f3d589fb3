/*
 * Converts telecentric camera parameter lists, camera models, tensors, tensor formats and texem
 * models between in-memory values, Garmetra Data objects and byte arrays, always by passing the
 * value through a BinaryWriter and then a BinaryReader. The ToData methods write the value into a
 * writer, open a reader over that writer's buffer, and let the Garmetra type named by typeName
 * read a Data back. The ToBytes methods first build that Data, then have the same named type write
 * it into a second writer and export its bytes. The DataTo methods run the other way: the Data's
 * own type writes it out, and a typed Read helper rebuilds the value. In every method, deepCopy
 * picks the binary mode of each writer and reader it creates.
 */
using Garmetra;
using BravaRex;
using BravaRex.Garmetra;
using System;
using System.Collections.Generic;

internal partial class Module1
{
    /// <summary>
    /// Builds a Data for a list of basic camera parameters in two steps:
    /// WriteTelecentricCameraBasicParamsList puts the list into a writer, then the type looked up
    /// by typeName reads the same bytes back as a Data. The list encoding and the named type's
    /// layout must match, or the read fails or yields wrong values.
    /// </summary>
    internal static Data BasicParamsListToData(IList<TelecentricCameraBasicParams> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            // deepCopy true gives BinaryMode.External and false gives BinaryMode.Internal. The
            // same rule sets the reader's mode below, so writer and reader always agree.
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            WriteTelecentricCameraBasicParamsList(w, value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            // The reader wraps the writer's own buffer, so it must be created after the write has
            // finished. The writer must stay alive until reading is done, which is why both are
            // disposed only in the finally block.
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            // The reader is disposed before the writer whose buffer it reads. The null checks
            // cover an exception thrown before either object was assigned.
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Produces bytes by first turning the value into a Data with
    /// SerializeTelecentricCameraBasicParamsToData, then writing that Data with a new writer. The
    /// conversion therefore passes through two writers, and both steps use the same typeName.
    /// </summary>
    internal static byte[] BasicParamsToBytes(TelecentricCameraBasicParams value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = SerializeTelecentricCameraBasicParamsToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            // The Data is written through the type resolved from typeName, not through data.Type.
            // The caller's typeName therefore decides the byte layout.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);

            return w.ExportData();
        }
        finally
        {
            // Only the second-step writer is disposed here. The first step's writer and reader
            // live inside the callee.
            w?.Dispose();
        }
    }

    /// <summary>
    /// Same two-step path as BasicParamsToBytes, except that the first step goes through
    /// BasicParamsListToData.
    /// </summary>
    internal static byte[] BasicParamsListToBytes(IList<TelecentricCameraBasicParams> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = BasicParamsListToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);
            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// The null check runs before any writer is created, so a null data throws
    /// ArgumentNullException and allocates nothing.
    /// </summary>
    internal static TelecentricCameraModel DataToCameraModel(Data data, bool deepCopy)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            // The Data writes itself through its own Type, so any Data whose binary form matches
            // what ReadTelecentricCameraModel expects can be converted.
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            // The reader starts at the beginning of the buffer just written, so its content is
            // exactly one serialized Data.
            return ReadTelecentricCameraModel(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Returns nothing and places the decoded models in the caller's list instead. Both data and
    /// value are checked for null before any writer is created.
    /// </summary>
    internal static void DataToCameraModelList(Data data, bool deepCopy, IList<TelecentricCameraModel> value)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            // ReadTelecentricCameraModelList receives the caller's list directly, so the caller
            // sees whatever it adds.
            ReadTelecentricCameraModelList(r, value);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Marked unsafe because the value is written through a raw native pointer taken from the
    /// writer, not through a managed Write helper.
    /// </summary>
    internal static unsafe Data CameraModelToData(TelecentricCameraModel value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            // The pointer belongs to w. It is used only while w is alive, and w is disposed last
            // in the finally block.
            var ptr = w.NativeWriter;
            BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// List counterpart of CameraModelToData. The list goes through
    /// WriteTelecentricCameraModelList, and the named type reads it back as one Data.
    /// </summary>
    internal static Data CameraModelListToData(IList<TelecentricCameraModel> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            WriteTelecentricCameraModelList(w, value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Two writers are involved: one inside CameraModelToData and a second one here. Each is
    /// disposed by the method that created it.
    /// </summary>
    internal static byte[] CameraModelToBytes(TelecentricCameraModel value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = CameraModelToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);

            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// Same path as CameraModelToBytes, starting from the list conversion.
    /// </summary>
    internal static byte[] CameraModelListToBytes(IList<TelecentricCameraModel> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = CameraModelListToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);
            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// Mirrors DataToCameraModel, but the bytes are decoded with ReadTensor. A null data throws
    /// before any allocation.
    /// </summary>
    internal static Tensor DataToTensor(Data data, bool deepCopy)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return ReadTensor(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's list through ReadTensorList. A null data or null list throws
    /// ArgumentNullException before any buffer is created.
    /// </summary>
    internal static void DataToTensorList(Data data, bool deepCopy, IList<Tensor> value)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            ReadTensorList(r, value);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Same native-pointer write as CameraModelToData, applied to a Tensor. The named Garmetra type
    /// then reads the result as a Data.
    /// </summary>
    internal static unsafe Data TensorToData(Tensor value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            // The pointer stays valid only while w is alive. The reader below also wraps w's
            // buffer, so w is disposed after r.
            var ptr = w.NativeWriter;
            BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// WriteTensorList encodes the whole list in one buffer, and the named type must read that same
    /// list layout.
    /// </summary>
    internal static Data TensorListToData(IList<Tensor> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            WriteTensorList(w, value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Two-step conversion: TensorToData builds the Data, then the same named type writes it out.
    /// With deepCopy false, both steps use Internal mode.
    /// </summary>
    internal static byte[] TensorToBytes(Tensor value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = TensorToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);

            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// Same two-step path as TensorToBytes, starting from TensorListToData.
    /// </summary>
    internal static byte[] TensorListToBytes(IList<Tensor> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = TensorListToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);
            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// Decodes a Data into a TensorFormat by letting the Data write itself and reading the result
    /// with ReadTensorFormat.
    /// </summary>
    internal static TensorFormat DataToTensorFormat(Data data, bool deepCopy)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return ReadTensorFormat(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Caller-supplied list variant of DataToTensorFormat. Both arguments are checked for null
    /// before the try block.
    /// </summary>
    internal static void DataToTensorFormatList(Data data, bool deepCopy, IList<TensorFormat> value)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            ReadTensorFormatList(r, value);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Writes the TensorFormat through the native pointer exactly as TensorToData does, then reads
    /// it back as a Data of the named type.
    /// </summary>
    internal static unsafe Data TensorFormatToData(TensorFormat value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            var ptr = w.NativeWriter;
            BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// List form of TensorFormatToData. The list encoding from WriteTensorFormatList must match the
    /// type named by typeName.
    /// </summary>
    internal static Data TensorFormatListToData(IList<TensorFormat> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            WriteTensorFormatList(w, value);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }

    /// <summary>
    /// Chains TensorFormatToData and a second write through the named type. An exception in the
    /// first step leaves w null, and the null check in finally handles that.
    /// </summary>
    internal static byte[] TensorFormatToBytes(TensorFormat value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = TensorFormatToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);

            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// Same two-step path as TensorFormatToBytes, starting from TensorFormatListToData.
    /// </summary>
    internal static byte[] TensorFormatListToBytes(IList<TensorFormat> value, bool deepCopy, string typeName)
    {
        BinaryWriter w = default;
        try
        {
            var data = TensorFormatListToData(value, deepCopy, typeName);
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(w, data);
            return w.ExportData();
        }
        finally
        {
            w?.Dispose();
        }
    }

    /// <summary>
    /// Same Data-to-value path as the other DataTo methods. ReadTexemModel decodes the buffer, and
    /// a null data throws before any writer exists.
    /// </summary>
    internal static TexemModel DataToTexemModel(Data data, bool deepCopy)
    {
        BinaryWriter w = default;
        BinaryReader r = default;
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        try
        {
            var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            w = new BinaryWriter(mode);
            data.Type.WriteDataToBinary(w, data);
            var dmode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
            r = new BinaryReader(w.Buffer, dmode);
            // The model is returned from inside the try block. The finally block still disposes
            // the reader and then the writer before control reaches the caller.
            return ReadTexemModel(r);
        }
        finally
        {
            r?.Dispose();
            w?.Dispose();
        }
    }
}
