/*
 * Converts camera models, 2D arcs, arc fitting fields and barcode grades, alone or in lists,
 * between their typed form, generic Garmetra.Data values and byte arrays, using an in-memory
 * binary round trip for each step. To reach Data, the value is written into a BinaryWriter, and a
 * BinaryReader over that writer's buffer lets the type named by typeName parse it back as Data.
 * The reverse path has the Data's own type write itself, and a typed Read helper rebuilds the
 * value. The byte variants first build Data, then have the same named type write it into a second
 * writer and export the bytes. In every method, deepCopy picks the BinaryMode for both the writer
 * and the reader: true gives External, false gives Internal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

internal unsafe partial class Module1
{
    /// <summary>
    /// Serializes one camera model and re-reads it as Data of the type registered under typeName.
    /// The reader is built over bw.Buffer, so its try block sits inside the writer's. The reader is
    /// therefore disposed first, and the writer's buffer stays alive for the whole read.
    /// </summary>
    internal static Garmetra.Data	CameraModelToData(BravaRex.AnyCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        // These start as null and are assigned only inside the method, so each finally block
        // disposes an object that was actually created.
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        // For example, deepCopy = false makes this writer and the reader below both use
        // BinaryMode.Internal. The two must be built from the same condition to stay in step.
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            // The class is compiled unsafe so the native writer handle can be passed as a raw
            // pointer to the serializer.
            BravaRex.Serialization.Serializer.Write ((void*) bw.NativeWriter, value);
            // The reader consumes the bytes just written, so it must be created only after
            // Serializer.Write has finished.
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                // The type is looked up by name at run time. The Data it returns is the only
                // result that outlives the two disposed streams.
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Same round trip as CameraModelToData, but the whole list is encoded by
    /// WriteAnyCameraModelList, so typeName must name a type that reads a list encoding.
    /// </summary>
    internal static Garmetra.Data	CameraModelListToData2(IList<BravaRex.AnyCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            // The list is passed on as given, with no null check here, so any handling of a null
            // or empty list rests with WriteAnyCameraModelList.
            WriteAnyCameraModelList (bw, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Produces bytes in two passes: CameraModelToData builds the Data, then a fresh writer
    /// re-encodes it through the same named type. The bytes come from that type's
    /// WriteDataToBinary, not straight from the serializer.
    /// </summary>
    internal static byte[]	CameraModelToBytes(BravaRex.AnyCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = CameraModelToData(value, deepCopy, typeName);
        // A new writer is needed because the one used by CameraModelToData was disposed before it
        // returned.
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            // typeName is resolved again here, so it must name the same registered type in both
            // passes.
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            // ExportData is called inside the using block because the writer is disposed when the
            // block ends.
            a = bw.ExportData ();
        }
        return a;
    }
    /// <summary>
    /// The list form of CameraModelToBytes: it builds the Data with CameraModelListToData2, then
    /// re-encodes it with a fresh writer in the mode chosen by deepCopy.
    /// </summary>
    internal static byte[]	CameraModelListToBytes2(IList<BravaRex.AnyCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = CameraModelListToData2(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }

     /// <summary>
     /// Turns Data back into an Arc2D. The Data's own Type writes it into a buffer, and ReadArc2D
     /// parses that buffer, so the Data must hold an encoding that ReadArc2D accepts.
     /// </summary>
     internal static BravaRex.Arc2D	DataToArc2D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;

        // Data is checked before any writer is created, because data.Type is dereferenced below.
        if (data == null) throw new ArgumentNullException ("data");

        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            // No type name is needed in this direction: the Data carries its own Type, which does
            // the encoding.
            data.Type.WriteDataToBinary (bw, data);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                // Returning from inside the try is allowed: ReadArc2D finishes reading before
                // either finally block disposes the reader and then the writer.
                return	ReadArc2D (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
    }
    /// <summary>
    /// Decodes Data into a list of arcs. The caller supplies the target list, and the method
    /// returns nothing.
    /// </summary>
    internal static void		DataIntoArc2DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Arc2D> value)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;

        if (data == null) throw new ArgumentNullException ("data");
        // The target list is checked up front, so a null list fails before any stream is created.
        if (value == null) throw new ArgumentNullException ("value");

        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            data.Type.WriteDataToBinary (bw, data);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                         // ReadArc2DList receives the caller's list and fills it from the reader.
                         // Whether existing items are kept is decided there.
                         ReadArc2DList (br, value);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
    }
    /// <summary>
    /// The single-arc counterpart of DataToArc2D. Serializer.Write encodes the arc, and the type
    /// named by typeName reads it back as Data.
    /// </summary>
    internal static Garmetra.Data	Arc2DToData(BravaRex.Arc2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            BravaRex.Serialization.Serializer.Write ((void*) bw.NativeWriter, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Like Arc2DToData, but WriteArc2DList encodes the whole list before the named type reads it
    /// back as one Data.
    /// </summary>
    internal static Garmetra.Data	Arc2DListToData(IList<BravaRex.Arc2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            // This writes the list layout that ReadArc2DList expects when DataIntoArc2DList
            // decodes it later, provided the Data's type writes those bytes back unchanged.
            WriteArc2DList (bw, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Two stages, Arc2DToData and then WriteDataToBinary into a new writer, so the exported bytes
    /// follow the named type's binary format.
    /// </summary>
    internal static byte[]	Arc2DToBytes(BravaRex.Arc2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = Arc2DToData(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }
    /// <summary>
    /// The list form of Arc2DToBytes. The intermediate Data from Arc2DListToData is written again
    /// with a writer whose mode is also set by deepCopy.
    /// </summary>
    internal static byte[]	Arc2DListToBytes(IList<BravaRex.Arc2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = Arc2DListToData(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }

     /// <summary>
     /// Rebuilds one ArcFittingField from Data, using the same write-then-read round trip as
     /// DataToArc2D, but finishing with ReadArcFittingField.
     /// </summary>
     internal static BravaRex.ArcFittingField	DataToArcFittingField(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;

        if (data == null) throw new ArgumentNullException ("data");

        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            data.Type.WriteDataToBinary (bw, data);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                return	ReadArcFittingField (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
    }
    /// <summary>
    /// Fills the caller's list of arc fitting fields from Data. Both arguments are checked for null
    /// before a writer is made.
    /// </summary>
    internal static void		DataIntoArcFittingFieldList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ArcFittingField> value)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;

        if (data == null) throw new ArgumentNullException ("data");
        if (value == null) throw new ArgumentNullException ("value");

        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            data.Type.WriteDataToBinary (bw, data);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                         ReadArcFittingFieldList (br, value);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
    }
    /// <summary>
    /// Encodes one arc fitting field with Serializer.Write and hands the bytes to the type named by
    /// typeName to build the Data.
    /// </summary>
    internal static Garmetra.Data	ArcFittingFieldToData(BravaRex.ArcFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            BravaRex.Serialization.Serializer.Write ((void*) bw.NativeWriter, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Encodes the list with WriteArcFittingFieldList, and the named type reads the result back as
    /// a single Data value.
    /// </summary>
    internal static Garmetra.Data	ArcFittingFieldListToData(IList<BravaRex.ArcFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            WriteArcFittingFieldList (bw, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Builds the Data with ArcFittingFieldToData, then exports it through a fresh writer. The same
    /// typeName governs both stages.
    /// </summary>
    internal static byte[]	ArcFittingFieldToBytes(BravaRex.ArcFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = ArcFittingFieldToData(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }
    /// <summary>
    /// List variant of the bytes conversion for arc fitting fields. The writer from the first stage
    /// is already disposed, so a second writer is created here.
    /// </summary>
    internal static byte[]	ArcFittingFieldListToBytes(IList<BravaRex.ArcFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = ArcFittingFieldListToData(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }

     /// <summary>
     /// Rebuilds BarcodeGrades from Data: the Data's own Type writes the bytes, and
     /// ReadBarcodeGrades parses them.
     /// </summary>
     internal static BravaRex.BarcodeGrades	DataToBarcodeGrades(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;

        if (data == null) throw new ArgumentNullException ("data");

        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            data.Type.WriteDataToBinary (bw, data);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                return	ReadBarcodeGrades (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
    }
    /// <summary>
    /// Decodes Data into the caller's list of BarcodeGrades. It fails on a null data or list before
    /// doing any encoding.
    /// </summary>
    internal static void		DataIntoBarcodeGradesList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.BarcodeGrades> value)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;

        if (data == null) throw new ArgumentNullException ("data");
        if (value == null) throw new ArgumentNullException ("value");

        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            data.Type.WriteDataToBinary (bw, data);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                         ReadBarcodeGradesList (br, value);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
    }
    /// <summary>
    /// Serializes one BarcodeGrades value and re-reads it as Data of the named type. The reader is
    /// disposed before the writer that owns the buffer.
    /// </summary>
    internal static Garmetra.Data	BarcodeGradesToData(BravaRex.BarcodeGrades value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            BravaRex.Serialization.Serializer.Write ((void*) bw.NativeWriter, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Encodes the list with WriteBarcodeGradesList, then has the named type read it back as Data.
    /// </summary>
    internal static Garmetra.Data	BarcodeGradesListToData(IList<BravaRex.BarcodeGrades> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        BravaRex.Garmetra.BinaryReader br = null;
        Garmetra.Data d;
        bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
        try
        {
            WriteBarcodeGradesList (bw, value);
            br = new BravaRex.Garmetra.BinaryReader (bw.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal));
            try
            {
                d = Garmetra.Type.Env.GetType (typeName).ReadDataFromBinary (br);
            }
            finally
            {
                ((IDisposable) br).Dispose ();
            }
        }
        finally
        {
            ((IDisposable) bw).Dispose ();
        }
        return d;
    }
    /// <summary>
    /// Builds BarcodeGrades Data first, then encodes it with the named type into a new writer. The
    /// exported array is returned after that writer is disposed.
    /// </summary>
    internal static byte[]	BarcodeGradesToBytes(BravaRex.BarcodeGrades value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = BarcodeGradesToData(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }
    /// <summary>
    /// List variant for BarcodeGrades. BarcodeGradesListToData builds the Data, and ExportData
    /// copies out the bytes before the using block disposes the writer.
    /// </summary>
    internal static byte[]	BarcodeGradesListToBytes(IList<BravaRex.BarcodeGrades> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string @typeName)
    {
        BravaRex.Garmetra.BinaryWriter bw = null;
        byte[] a;
        var d = BarcodeGradesListToData(value, deepCopy, typeName);
        using (bw = new BravaRex.Garmetra.BinaryWriter ((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
        {
            Garmetra.Type.Env.GetType (typeName).WriteDataToBinary (bw, d);
            a = bw.ExportData ();
        }
        return a;
    }
}
