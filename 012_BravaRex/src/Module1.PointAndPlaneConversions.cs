/*
 * Converts Pixel, Plane3D, Point2D and Point3D values, and lists of them, to and from
 * Garmetra.Data by round-tripping them through a temporary binary buffer. In the value-to-data
 * direction, a BinaryWriter is filled either by BravaRex.Serialization.Serializer (single values)
 * or by a Write…List helper (lists). A BinaryReader over writer.Buffer then lets the Garmetra type
 * named by typeName decode the buffer. The data-to-value direction is the reverse: data.Type
 * encodes itself and a Read… helper decodes the result. The deepCopy flag picks the BinaryMode,
 * and each method passes the same mode to both its writer and its reader.
 */
using BravaRex;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Serializes the pixel through the writer's native handle, then has the type registered under
    /// typeName read those bytes back as a Data. The reader is created inside the writer's using
    /// block, so the read finishes before the writer is disposed.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertPixelToData(BravaRex.Pixel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // A false deepCopy selects BinaryMode.Internal and a true one selects BinaryMode.External.
        // The reader below repeats the same test, so the buffer is written and read in the same
        // mode.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            // ToPointer turns the IntPtr into a raw void pointer for the serializer. That is why
            // the method is marked unsafe.
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                // typeName must resolve through Garmetra.Type.Env, and that type must accept the
                // byte layout the serializer just produced.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// List variant. WritePixelList lays out the elements instead of Serializer.Write, so no unsafe
    /// pointer is needed. value is passed on without a null check here.
    /// </summary>
    internal static Garmetra.Data ConvertPixelListToData(IList<BravaRex.Pixel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            WritePixelList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Works in two passes. ConvertPixelToData first builds a Data, then a fresh writer re-encodes
    /// it with the same named type. The exported bytes are therefore in that type's own encoding,
    /// not the serializer's raw output. Both passes use the same deepCopy mode.
    /// </summary>
    internal static byte[] PixelToBytes(BravaRex.Pixel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPixelToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData is called while the writer is still open, before the using block disposes
            // it.
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same two-pass scheme as PixelToBytes, built on ConvertPixelListToData.
    /// </summary>
    internal static byte[] PixelListToBytes(IList<BravaRex.Pixel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPixelListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Reverse direction. The encoding type comes from data.Type rather than a name, so no typeName
    /// parameter is needed. The null check comes first because data.Type would otherwise be
    /// dereferenced on null.
    /// </summary>
    internal static BravaRex.Plane3D ConvertDataToPlane3D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            // data writes itself with its own type. ReadPlane3D then decodes the buffer, so that
            // type must emit the layout ReadPlane3D expects.
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return ReadPlane3D(reader);
            }
        }
    }

    /// <summary>
    /// Instead of returning a list, this decodes into the caller's value list. Both arguments are
    /// checked for null before any buffer is created, so a null argument throws without doing any
    /// serialization.
    /// </summary>
    internal static void FillPlane3DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Plane3D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                // What happens to entries already in value is decided by ReadPlane3DList.
                ReadPlane3DList(reader, value);
            }
        }
    }

    /// <summary>
    /// Plane3D counterpart of ConvertPixelToData: native serializer write, then a read by the type
    /// named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertPlane3DToData(BravaRex.Plane3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// WritePlane3DList encodes the list, and the named type decodes it into a single Data.
    /// </summary>
    internal static Garmetra.Data ConvertPlane3DListToData(IList<BravaRex.Plane3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            WritePlane3DList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// First pass builds the Data with ConvertPlane3DToData. The second pass re-encodes it with the
    /// same type and mode and exports the bytes.
    /// </summary>
    internal static byte[] Plane3DToBytes(BravaRex.Plane3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPlane3DToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of Plane3DToBytes, with ConvertPlane3DListToData as the first pass.
    /// </summary>
    internal static byte[] Plane3DListToBytes(IList<BravaRex.Plane3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPlane3DListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a Point2D from any Data whose own type writes the layout ReadPoint2D reads. A null
    /// data throws ArgumentNullException("data").
    /// </summary>
    internal static BravaRex.Point2D ConvertDataToPoint2D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return ReadPoint2D(reader);
            }
        }
    }

    /// <summary>
    /// Fills value with Point2D elements decoded by ReadPoint2DList. data is checked before value,
    /// so if both are null the exception names "data".
    /// </summary>
    internal static void FillPoint2DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Point2D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                // The reader and writer stay open across this call and are disposed only after the
                // list has been filled.
                ReadPoint2DList(reader, value);
            }
        }
    }

    /// <summary>
    /// Point2D version of the single-value path: the serializer writes through the native writer
    /// pointer, then Garmetra.Type.Env.GetType(typeName) reads the Data.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertPoint2DToData(BravaRex.Point2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Point2D list path. Only WritePoint2DList differs from the other list converters.
    /// </summary>
    internal static Garmetra.Data ConvertPoint2DListToData(IList<BravaRex.Point2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            WritePoint2DList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Converts to Data and then re-serializes. As a result, GetType(typeName) is looked up twice,
    /// once inside ConvertPoint2DToData and once here.
    /// </summary>
    internal static byte[] Point2DToBytes(BravaRex.Point2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPoint2DToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Point2D list bytes, built from ConvertPoint2DListToData and then re-encoded by the same
    /// named type.
    /// </summary>
    internal static byte[] Point2DListToBytes(IList<BravaRex.Point2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPoint2DListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Point3D decode. It writes data with data.Type into a buffer whose mode follows deepCopy,
    /// then ReadPoint3D parses it.
    /// </summary>
    internal static BravaRex.Point3D ConvertDataToPoint3D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return ReadPoint3D(reader);
            }
        }
    }

    /// <summary>
    /// Point3D list fill. It validates data and then value, round-trips data through a buffer, and
    /// hands the reader to ReadPoint3DList.
    /// </summary>
    internal static void FillPoint3DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Point3D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                ReadPoint3DList(reader, value);
            }
        }
    }

    /// <summary>
    /// Point3D encode. Serializer.Write needs the raw writer pointer, hence the unsafe modifier.
    /// </summary>
    internal static unsafe Garmetra.Data ConvertPoint3DToData(BravaRex.Point3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Point3D list encode through WritePoint3DList. The resulting Data's type is whatever typeName
    /// names.
    /// </summary>
    internal static Garmetra.Data ConvertPoint3DListToData(IList<BravaRex.Point3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            WritePoint3DList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, !deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Two-pass Point3D export. For example, with deepCopy false, both the conversion writer and
    /// this writer run in BinaryMode.Internal.
    /// </summary>
    internal static byte[] Point3DToBytes(BravaRex.Point3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPoint3DToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Point3D list export. It builds the Data with ConvertPoint3DListToData, then re-encodes it
    /// with the named type and returns writer.ExportData().
    /// </summary>
    internal static byte[] Point3DListToBytes(IList<BravaRex.Point3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = ConvertPoint3DListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(!deepCopy ? BravaRex.Garmetra.BinaryMode.Internal : BravaRex.Garmetra.BinaryMode.External))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
