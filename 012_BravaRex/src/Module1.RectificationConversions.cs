/*
 * Converts BravaRex values (ranges, character model ids, rectangles, rectification maps and
 * transforms, and lists of them) to and from Garmetra.Data and byte arrays by passing them through
 * a Garmetra binary buffer. Each conversion opens a BinaryWriter, writes the source into it, then
 * opens a BinaryReader over writer.Buffer and reads the target form, all inside the writer's using
 * block. The deepCopy flag picks BinaryMode.External when true and Internal when false, and every
 * writer and reader pair gets the same mode. Export methods first build a Data through the
 * matching ToData method, then write it again with the type found by typeName and return the
 * exported bytes.
 */
using System;
using System.Collections.Generic;

internal partial class Module1
{
    /// <summary>
    /// Works in two passes: RangesToData turns the list into a Data for typeName, and that Data is
    /// then written a second time by the same looked-up type. Both passes must agree on typeName
    /// and deepCopy, or the second write would use a different type or mode than the first.
    /// </summary>
    internal static byte[] ExportRangeListBytes(System.Collections.Generic.IList<BravaRex.Range> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = RangesToData(value, deepCopy, typeName);
        // A new writer is opened for the second pass. ExportData is called inside this using, so
        // the bytes are taken before the writer is disposed.
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Rebuilds a ReadCharactersModelId from a Data by writing the Data to a buffer and reading
    /// that buffer back with ReadReadCharactersModelId. No typeName is needed because the Data
    /// carries its own type.
    /// </summary>
    internal static BravaRex.ReadCharactersModelId ReadCharactersModelIdFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        // Cast to object so the null test compares the reference directly and bypasses any ==
        // operator that Garmetra.Data might define.
        if (data == null)
            throw new ArgumentNullException(@"data");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The Data's own Type does the writing, so the binary layout comes from that type.
            // ReadReadCharactersModelId has to accept that layout, or the read fails or returns
            // wrong fields.
            data.Type.WriteDataToBinary(writer, data);
            // The reader is nested inside the writer's using block, so writer.Buffer is read while
            // the writer is still alive. The mode matches the writer's mode.
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return ReadReadCharactersModelId(reader);
        }
    }

    /// <summary>
    /// Fills a list the caller supplies instead of returning a new one. Both arguments are checked
    /// before any writer is created, so a null argument throws without touching the buffer.
    /// </summary>
    internal static void FillCharactersModelIdListFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.ReadCharactersModelId> value)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        if (value == null)
            throw new ArgumentNullException("value");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            // ReadReadCharactersModelIdList writes into value in place, so the caller's list
            // reflects whatever that reader adds.
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                ReadReadCharactersModelIdList(reader, value);
        }
    }

    /// <summary>
    /// Declared unsafe because NativeWriter.ToPointer yields a raw pointer that Serializer.Write
    /// writes through. The value goes into the buffer in the serializer's format and is read back
    /// as a Data of the type named by typeName. That type must understand the same layout.
    /// </summary>
    internal static unsafe Garmetra.Data ToDataFromCharactersModelId(BravaRex.ReadCharactersModelId value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The pointer refers to this writer's native side, so it is valid only inside this
            // using block.
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    /// <summary>
    /// The list form writes through the managed WriteReadCharactersModelIdList helper instead of
    /// the pointer path, so it needs no unsafe context. The read-back step is the same as for a
    /// single value.
    /// </summary>
    internal static Garmetra.Data ToDataFromCharactersModelIdList(System.Collections.Generic.IList<BravaRex.ReadCharactersModelId> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            WriteReadCharactersModelIdList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    /// <summary>
    /// Trace: value goes to a Data through ToDataFromCharactersModelId (one writer and one reader),
    /// then that Data goes to bytes through a second writer. Each call therefore fills two buffers,
    /// and typeName is resolved by GetType in both stages.
    /// </summary>
    internal static byte[] ExportCharactersModelIdBytes(BravaRex.ReadCharactersModelId value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = ToDataFromCharactersModelId(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same two-stage export as the single-value form, with the list converted through
    /// ToDataFromCharactersModelIdList.
    /// </summary>
    internal static byte[] ExportCharactersModelIdListBytes(System.Collections.Generic.IList<BravaRex.ReadCharactersModelId> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = ToDataFromCharactersModelIdList(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same round trip as ReadCharactersModelIdFromData, decoded by ReadRectangle2D. A null data
    /// throws before any buffer is allocated.
    /// </summary>
    internal static BravaRex.Rectangle2D ReadRectangle2DFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The Data's runtime type decides the bytes that ReadRectangle2D then parses from the
            // start of the buffer.
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return ReadRectangle2D(reader);
        }
    }

    /// <summary>
    /// Appends decoded rectangles to the caller's list through ReadRectangle2DList. Null data or a
    /// null list throws ArgumentNullException first.
    /// </summary>
    internal static void FillRectangle2DListFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.Rectangle2D> value)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        if (value == null)
            throw new ArgumentNullException("value");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                ReadRectangle2DList(reader, value);
        }
    }

    /// <summary>
    /// Unsafe for the same reason as ToDataFromCharactersModelId: Serializer.Write gets the
    /// writer's native pointer. The result's type comes from typeName, not from the rectangle.
    /// </summary>
    internal static unsafe Garmetra.Data ToDataFromRectangle2D(BravaRex.Rectangle2D value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The serialized rectangle must be in a layout the typeName type can read, because the
            // reader below starts at the beginning of this buffer.
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    /// <summary>
    /// Writes the list with WriteRectangle2DList and reads it back as one Data of the named type.
    /// The value list is not null-checked here, so its handling of null rests on
    /// WriteRectangle2DList.
    /// </summary>
    internal static Garmetra.Data ToDataFromRectangle2DList(System.Collections.Generic.IList<BravaRex.Rectangle2D> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            WriteRectangle2DList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    /// <summary>
    /// Two-stage export: ToDataFromRectangle2D builds the Data, then the same named type writes it
    /// into a fresh writer whose ExportData result is returned.
    /// </summary>
    internal static byte[] ExportRectangle2DBytes(BravaRex.Rectangle2D value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = ToDataFromRectangle2D(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List version of the rectangle export. It shares the deepCopy mode and typeName across both
    /// stages.
    /// </summary>
    internal static byte[] ExportRectangle2DListBytes(System.Collections.Generic.IList<BravaRex.Rectangle2D> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = ToDataFromRectangle2DList(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a RectificationMap from a Data by writing the Data with its own type and reading the
    /// result with ReadRectificationMap.
    /// </summary>
    internal static BravaRex.RectificationMap ReadRectificationMapFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // The writer and reader share one mode. If the reader used a different mode, it would
            // read a buffer written under other settings.
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return ReadRectificationMap(reader);
        }
    }

    /// <summary>
    /// Fills value in place through ReadRectificationMapList. Both null checks come before the
    /// writer is created.
    /// </summary>
    internal static void FillRectificationMapListFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.RectificationMap> value)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        if (value == null)
            throw new ArgumentNullException("value");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                ReadRectificationMapList(reader, value);
        }
    }

    /// <summary>
    /// Writes the map through the native pointer with Serializer.Write, then reads it back as a
    /// Data of the type named by typeName. The pointer is used only inside the writer's using
    /// block.
    /// </summary>
    internal static unsafe Garmetra.Data ToDataFromRectificationMap(BravaRex.RectificationMap value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    /// <summary>
    /// The list of maps is written with WriteRectificationMapList, and the whole list becomes a
    /// single Data of the named type.
    /// </summary>
    internal static Garmetra.Data ToDataFromRectificationMapList(System.Collections.Generic.IList<BravaRex.RectificationMap> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            WriteRectificationMapList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
        }
    }

    /// <summary>
    /// Each call fills two buffers: one inside ToDataFromRectificationMap and one here for the
    /// exported bytes.
    /// </summary>
    internal static byte[] ExportRectificationMapBytes(BravaRex.RectificationMap value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = ToDataFromRectificationMap(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same as ExportRectificationMapBytes, with the list converted through
    /// ToDataFromRectificationMapList.
    /// </summary>
    internal static byte[] ExportRectificationMapListBytes(System.Collections.Generic.IList<BravaRex.RectificationMap> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var output = ToDataFromRectificationMapList(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, output);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Round trip for RectificationTransform: the Data writes itself, and
    /// ReadRectificationTransform parses the buffer before the writer is disposed.
    /// </summary>
    internal static BravaRex.RectificationTransform ReadRectificationTransformFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                return ReadRectificationTransform(reader);
        }
    }

    /// <summary>
    /// Appends decoded transforms to the caller's list through ReadRectificationTransformList. Null
    /// data or a null list throws before any buffer work starts.
    /// </summary>
    internal static void FillRectificationTransformListFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.RectificationTransform> value)
    {
        if (data == null)
            throw new ArgumentNullException(@"data");

        if (value == null)
            throw new ArgumentNullException("value");

        using (var writer = new BravaRex.Garmetra.BinaryWriter((deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // As in the other Fill methods, the Data's own type writes the buffer, so the element
            // layout must match what ReadRectificationTransformList expects.
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy == true ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
                ReadRectificationTransformList(reader, value);
        }
    }
}
