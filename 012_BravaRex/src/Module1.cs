/*
 * Converts Anchor3D, AnnotatedPoint2D and camera-model values, singly or as lists, to and from the
 * generic Garmetra.Data form and to raw bytes by round-tripping them through an in-memory binary
 * buffer. Each conversion writes the source into a BinaryWriter with one side's serializer. It
 * then opens a BinaryReader over that writer's buffer and decodes with the other side's reader, so
 * the binary layout is the only contract between the two forms. The deepCopy flag selects
 * BinaryMode.External or BinaryMode.Internal, and within each method the writer and reader get the
 * same mode. The class also declares pinned static exit-state fields and a native delete entry
 * point.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Collections.Generic;
using System.Security;

using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps this static field at one address for the life of the application
    /// domain, so native code can hold a pointer to it; the attribute works the same way on each of
    /// the fields below.
    /// </summary>
    [FixedAddressValueType()]
    internal static int ExitListCount;

    [FixedAddressValueType()]
    internal static e.Progress ExitProgressPrimary;

    [FixedAddressValueType()]
    internal static e.Progress ExitProgressSecondary;

    [FixedAddressValueType()]
    internal static int ExitHandlerDepth;

    [FixedAddressValueType()]
    internal static bool IsExiting;

    [FixedAddressValueType()]
    internal static e.Progress ExitProgressTertiary;

    [FixedAddressValueType()]
    internal static e.Progress ExitProgressQuaternary;

    /// <summary>
    /// The unsafe modifier is needed only because the field's type is a raw untyped pointer.
    /// </summary>
    [FixedAddressValueType()]
    internal static unsafe void *ExitListPointer;

    [FixedAddressValueType()]
    internal static int ExitFlags;

    /// <summary>
    /// This has no managed body. MethodImplOptions.Unmanaged marks it as native code, PreserveSig
    /// keeps the signature exactly as declared, and SuppressUnmanagedCodeSecurity skips the
    /// security stack walk on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    internal static extern unsafe void DeleteSized(void *p0, ulong p1);

    /// <summary>
    /// Decodes a single Anchor3D out of generic data by writing the data to binary and reading it
    /// back with ReadAnchor3D. If the data does not hold that layout, the failure comes from the
    /// reader, not from this method.
    /// </summary>
    internal static Anchor3D ConvertDataToAnchor3D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // The object cast makes this a reference comparison, so an overloaded equality operator on
        // Garmetra.Data cannot affect the null check.
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // deepCopy picks the mode: true gives BinaryMode.External, false gives
        // BinaryMode.Internal, and the reader below repeats the same choice so the buffer is
        // decoded in the mode it was written.
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // The source data serializes itself through its own runtime type, so any Garmetra.Data
            // works here; whether it holds an Anchor3D is only found out when the reader decodes
            // it.
            data.Type.WriteDataToBinary(writer, data);
            // The reader is nested inside the writer's using block, so the writer and the buffer
            // it exposes are still undisposed while the reader decodes.
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadAnchor3D(reader);
            }
        }
    }

    /// <summary>
    /// Decodes a list of Anchor3D into the caller-supplied list instead of returning a new one.
    /// Both arguments are checked for null before any buffer is built.
    /// </summary>
    internal static void ReadAnchor3DListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Anchor3D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // ReadAnchor3DList decides how elements land in value; this method only prepares
                // the reader.
                ReadAnchor3DList(reader, value);
            }
        }
    }

    /// <summary>
    /// This is the reverse of ConvertDataToAnchor3D. The value is written with the native
    /// Serializer, and the resulting bytes are decoded as whichever Garmetra type typeName names.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeAnchor3DToData(Anchor3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data result;
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // Serializer.Write works on a native writer pointer rather than the managed writer,
            // which is why this method is unsafe.
            Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // typeName is looked up in Garmetra.Type.Env, and that type's ReadDataFromBinary
                // turns the bytes into a Data instance.
                result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }

        return result;
    }

    /// <summary>
    /// This is the list form of SerializeAnchor3DToData. It writes through the managed
    /// WriteAnchor3DList rather than the native Serializer, so no pointer is involved.
    /// </summary>
    internal static Garmetra.Data SerializeAnchor3DListToData(IList<Anchor3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data result;
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteAnchor3DList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }

        return result;
    }

    internal static byte[] SerializeAnchor3DToBytes(Anchor3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        byte[] result;
        // The bytes are produced in two passes: first the value becomes Data of type typeName,
        // then that Data is written again by the same type into a fresh writer.
        Garmetra.Data data = SerializeAnchor3DToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData runs inside the using block, so the bytes are taken before the writer is
            // disposed.
            result = writer.ExportData();
        }

        return result;
    }

    /// <summary>
    /// This is the list form of SerializeAnchor3DToBytes, built on SerializeAnchor3DListToData.
    /// </summary>
    internal static byte[] SerializeAnchor3DListToBytes(IList<Anchor3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        byte[] result;
        Garmetra.Data data = SerializeAnchor3DListToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            result = writer.ExportData();
        }

        return result;
    }

    /// <summary>
    /// This is the AnnotatedPoint2D counterpart of ConvertDataToAnchor3D, decoding with
    /// ReadAnnotatedPoint2D.
    /// </summary>
    internal static AnnotatedPoint2D ConvertDataToAnnotatedPoint2D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadAnnotatedPoint2D(reader);
            }
        }
    }

    /// <summary>
    /// This fills the caller's list through ReadAnnotatedPoint2DList after checking both arguments
    /// for null.
    /// </summary>
    internal static void ReadAnnotatedPoint2DListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<AnnotatedPoint2D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadAnnotatedPoint2DList(reader, value);
            }
        }
    }

    /// <summary>
    /// This writes the point through the native Serializer and decodes the bytes as typeName.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeAnnotatedPoint2DToData(AnnotatedPoint2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data result;
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }

        return result;
    }

    /// <summary>
    /// This is the list form, written with the managed WriteAnnotatedPoint2DList.
    /// </summary>
    internal static Garmetra.Data SerializeAnnotatedPoint2DListToData(IList<AnnotatedPoint2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data result;
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteAnnotatedPoint2DList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }

        return result;
    }

    /// <summary>
    /// This uses two passes like SerializeAnchor3DToBytes: value to Data, then Data back to
    /// exported bytes with the same type.
    /// </summary>
    internal static byte[] SerializeAnnotatedPoint2DToBytes(AnnotatedPoint2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        byte[] result;
        Garmetra.Data data = SerializeAnnotatedPoint2DToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            result = writer.ExportData();
        }

        return result;
    }

    /// <summary>
    /// This is the list form of SerializeAnnotatedPoint2DToBytes.
    /// </summary>
    internal static byte[] SerializeAnnotatedPoint2DListToBytes(IList<AnnotatedPoint2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        byte[] result;
        Garmetra.Data data = SerializeAnnotatedPoint2DListToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            result = writer.ExportData();
        }

        return result;
    }

    /// <summary>
    /// The result is typed as AnyCameraModel, so the concrete camera model is whatever
    /// ReadAnyCameraModel decodes from the bytes.
    /// </summary>
    internal static AnyCameraModel ConvertDataToCameraModel(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadAnyCameraModel(reader);
            }
        }
    }

    /// <summary>
    /// Camera models decoded from data are put into the caller-supplied list; null data or a null
    /// list throws before any serialization.
    /// </summary>
    internal static void ReadCameraModelListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<AnyCameraModel> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The reader is positioned at the start of the freshly written buffer, so decoding
                // begins with the serialized data's first byte.
                ReadAnyCameraModelList(reader, value);
            }
        }
    }
}
