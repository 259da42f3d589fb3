/*
 * Converts four value types (barcode grading diagnostics, blob splitting parameters, boxes and 3D
 * boxes) between Garmetra.Data and BravaRex objects by passing them through an in-memory binary
 * buffer. Each conversion creates a BinaryWriter, serializes the source into it, then opens a
 * BinaryReader over writer.Buffer and deserializes the target. deepCopy selects
 * BinaryMode.External or BinaryMode.Internal, and both ends use the same mode. Data-to-object
 * methods let the Data's own Type write the bytes and call a partial-class Read helper, while
 * object-to-Data methods write with Serializer.Write or a list helper and let the type named by
 * typeName read the bytes back.
 */
using System;
using static Garmetra.Type;
using BravaRex;
using BravaRex.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


static partial class Module1
{
    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe BarcodeGradingDiagnostic CloneDataToDiagnostic(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // The null check runs before any writer is created, so a null data throws
        // ArgumentNullException without touching the serialization layer.
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        // deepCopy picks the binary mode once, and the reader below gets the same mode, so the
        // bytes are read back under the mode they were written in.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The Data's own runtime Type serializes it, which is why this direction needs no
            // typeName argument.
            data.Type.WriteDataToBinary(writer, data);
            // The reader is built only after the write, so writer.Buffer already holds the
            // serialized Data. When the nested using blocks unwind, the reader is disposed before
            // the writer.
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // The partial-class helper decodes the buffer. Under C# using semantics, the
                // return value is fully produced before the reader and writer are disposed.
                return ReadBarcodeGradingDiagnostic(r);
            }
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe void CopyDataIntoDiagnostics(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BarcodeGradingDiagnostic> value)
    {
        // Both arguments are checked before serialization starts, so a null list fails before
        // anything is written.
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // Same write path as CloneDataToDiagnostic; only the read step at the end differs.
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // Results go into the caller's list instead of a return value. Whether existing
                // entries are kept is decided by ReadBarcodeGradingDiagnosticList.
                ReadBarcodeGradingDiagnosticList(r, value);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ DiagnosticToData(BarcodeGradingDiagnostic value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // This is the object-to-Data direction. Neither value nor typeName is checked here before
        // writing.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // Serializer.Write takes a raw pointer, so the writer's native handle is turned into a
            // void*; using that pointer is what requires the unsafe modifier.
            void* ptr = writer.NativeWriter.ToPointer();
            // value is written directly through the native pointer, and the layout it produces is
            // what the named type reads on the next step.
            Serializer.Write(ptr, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // typeName is resolved through Garmetra.Type.Env on every call, and that type
                // decodes the buffer into a new Data. The resulting Data's type therefore comes
                // from the name, not from value.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ DiagnosticListToData(IList<BarcodeGradingDiagnostic> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The list helper receives the managed writer rather than a raw pointer, unlike the
            // single-value path above.
            WriteBarcodeGradingDiagnosticList(writer, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // typeName has to name a type whose binary reader accepts the list layout written
                // by WriteBarcodeGradingDiagnosticList.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }

    /// <summary>从私有类型创建二进制</summary>
    internal static unsafe byte[] /* mscorlib */ DiagnosticToBytes(BarcodeGradingDiagnostic value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // The method goes through Data first, so value is serialized twice: once to build obj and
        // again below to export bytes.
        Garmetra.Data /* mscorlib,GarmetraLibrary */ obj = DiagnosticToData(value, deepCopy, typeName);
        // A fresh writer is needed because the one inside DiagnosticToData was disposed when its
        // using block ended.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The type is looked up again by the same name, so obj is written by the same type
            // that created it.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, obj);
            // ExportData hands back the writer's contents as a byte array, which stays valid after
            // the writer is disposed.
            return writer.ExportData();
        }
    }

    /// <summary>从私有类型创建二进制</summary>
    internal static unsafe byte[] /* mscorlib */ DiagnosticListToBytes(IList<BarcodeGradingDiagnostic> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // Same two-stage route as DiagnosticToBytes, except the first stage uses the list
        // conversion.
        Garmetra.Data /* mscorlib,GarmetraLibrary */ obj = DiagnosticListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, obj);
            // The exported bytes are the named type's own binary form of the list, not the raw
            // output of WriteBarcodeGradingDiagnosticList.
            return writer.ExportData();
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe BlobSplittingParams CloneDataToBlobParams(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // Same Data-to-object pattern as CloneDataToDiagnostic, with BlobSplittingParams as the
        // target type.
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The source Data's type writes it, and the reader below must use the matching mode.
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // ReadBlobSplittingParams must consume the layout that data.Type produced. A Data
                // of an unrelated type reaches this reader unchecked.
                return ReadBlobSplittingParams(r);
            }
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe void CopyDataIntoBlobParams(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BlobSplittingParams> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        // The list is validated up front, so a null list fails before the Data is serialized.
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // Read results are placed into the caller-supplied list.
                ReadBlobSplittingParamsList(r, value);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ BlobParamsToData(BlobSplittingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The unsafe pointer path mirrors DiagnosticToData, now for BlobSplittingParams.
            void* ptr = writer.NativeWriter.ToPointer();
            Serializer.Write(ptr, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // The Data's type is chosen by typeName, so a name that does not match the written
                // layout fails or misreads inside ReadDataFromBinary.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ BlobParamsListToData(IList<BlobSplittingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The list is serialized through the partial-class helper, not Serializer.Write.
            WriteBlobSplittingParamsList(writer, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // The named type turns the list bytes into a single Data object.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }

    /// <summary>从私有类型创建二进制</summary>
    internal static unsafe byte[] /* mscorlib */ BlobParamsToBytes(BlobSplittingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // First builds the Data through BlobParamsToData, using the same deepCopy and typeName for
        // both stages.
        Garmetra.Data /* mscorlib,GarmetraLibrary */ obj = BlobParamsToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The second write re-serializes obj with the type resolved from typeName.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, obj);
            // Only the exported byte array escapes; the intermediate Data and both writers are
            // left behind.
            return writer.ExportData();
        }
    }

    /// <summary>从私有类型创建二进制</summary>
    internal static unsafe byte[] /* mscorlib */ BlobParamsListToBytes(IList<BlobSplittingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // The list version chains through BlobParamsListToData in the same way.
        Garmetra.Data /* mscorlib,GarmetraLibrary */ obj = BlobParamsListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, obj);
            // Export happens inside the using block, before the writer is disposed.
            return writer.ExportData();
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe BravaRex.Box CloneDataToBox(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // Box conversions follow the same guard-then-roundtrip shape as the diagnostic methods
        // above.
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The Data writes itself through its Type, so the Box result depends on that type's
            // byte layout lining up with ReadBox.
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // ReadBox produces the returned Box from the buffer.
                return ReadBox(r);
            }
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe void CopyDataIntoBoxes(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Box> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        // A null target list is rejected even though data is valid.
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // ReadBoxList appends to or fills the caller's list; which of the two it does is
                // defined there, not here.
                ReadBoxList(r, value);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ BoxToData(BravaRex.Box value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The native pointer is taken from the writer that owns the buffer read back below.
            void* ptr = writer.NativeWriter.ToPointer();
            // Serializer.Write is called with a BravaRex.Box; its write-side layout must match the
            // type named by typeName.
            Serializer.Write(ptr, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // A fresh Data is created from the bytes by the type registered under typeName.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ BoxListToData(IList<BravaRex.Box> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // WriteBoxList writes the whole list, which is then decoded as one Data.
            WriteBoxList(writer, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }

    /// <summary>从私有类型创建二进制</summary>
    internal static unsafe byte[] /* mscorlib */ BoxToBytes(BravaRex.Box value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // Box to bytes runs in two stages: Box to Data, then Data to bytes under the same type
        // name.
        Garmetra.Data /* mscorlib,GarmetraLibrary */ obj = BoxToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // Re-resolving typeName here yields the type that read obj in BoxToData, so the
            // written form matches.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, obj);
            return writer.ExportData();
        }
    }

    /// <summary>从私有类型创建二进制</summary>
    internal static unsafe byte[] /* mscorlib */ BoxListToBytes(IList<BravaRex.Box> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // BoxListToData builds obj from the whole list before the byte export.
        Garmetra.Data /* mscorlib,GarmetraLibrary */ obj = BoxListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, obj);
            // The result is the named type's serialized form of the whole Box list.
            return writer.ExportData();
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe BravaRex.Box3D CloneDataToBox3D(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // 3D boxes use the same Data-to-object roundtrip, ending in ReadBox3D.
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The Data's own type serializes it under the mode chosen by deepCopy.
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // ReadBox3D turns the buffered bytes into the returned Box3D.
                return ReadBox3D(r);
            }
        }
    }

    /// <summary>从Amr.Data创建私有类型</summary>
    internal static unsafe void CopyDataIntoBox3Ds(Garmetra.Data /* mscorlib,GarmetraLibrary */ data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Box3D> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("data");
        }
        // The target list is checked before serializing, as in the other CopyDataInto methods.
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // ReadBox3DList fills the caller-supplied Box3D list from the buffer.
                ReadBox3DList(r, value);
            }
        }
    }

    /// <summary>从私有类型创建Amr.Data</summary>
    internal static unsafe Garmetra.Data /* mscorlib,GarmetraLibrary */ Box3DToData(BravaRex.Box3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The raw pointer lets Serializer.Write serialize the Box3D into the writer's native
            // buffer.
            void* ptr = writer.NativeWriter.ToPointer();
            Serializer.Write(ptr, value);
            using (BravaRex.Garmetra.BinaryReader r = new BravaRex.Garmetra.BinaryReader(writer.Buffer, ((deepCopy)) ? (BravaRex.Garmetra.BinaryMode.External) : (BravaRex.Garmetra.BinaryMode.Internal)))
            {
                // The Box3D bytes are decoded into Data by the type resolved from typeName.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(r);
            }
        }
    }
}
