/*
 * Converts FeatureClass, Gap1D, GoldenTemplate2Model and GoPointPlot values, singly or as lists,
 * to and from the generic Garmetra.Data form, and some of them to raw bytes. Every conversion
 * round-trips through an in-memory binary buffer: the source is written into a BinaryWriter, a
 * BinaryReader is opened over that writer's Buffer, and the target is read back. The binary layout
 * one side writes must therefore match what the other side reads. The deepCopy flag picks the
 * BinaryMode, and writer and reader always get the same mode. The ToBytes methods build Data
 * first, then serialize it again with the named type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
    /// <summary>
    /// Turns generic Data into a FeatureClass by letting the data's own runtime type serialize it,
    /// then reading that binary back with ReadFeatureClass.
    /// </summary>
    internal static FeatureClass DataToFeatureClass(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // deepCopy maps to BinaryMode 1 when true and 0 when false; the same mapping is used for
        // the reader below so both sides agree on the mode.
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            // data.Type, not a caller-supplied type name, decides the layout here, so the layout
            // ReadFeatureClass reads is the one that type writes.
            data.Type.WriteDataToBinary(writer, data);
            // The reader is nested inside the writer's using block, so the writer, whose Buffer it
            // reads, is not disposed until reading has finished.
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return ReadFeatureClass(reader);
            }
        }
    }

    /// <summary>
    /// Same round trip as DataToFeatureClass, but the decoded list goes into the caller's
    /// collection rather than being returned.
    /// </summary>
    internal static void FillFeatureClasses(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<FeatureClass> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // Both arguments are checked before any buffer is created, so a null list fails without
        // serializing anything.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                // ReadFeatureClassList receives the caller's list and fills it.
                ReadFeatureClassList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes a FeatureClass through the writer's native handle, then has the type registered
    /// under typeName read it back as Data. It is marked unsafe because the native writer is passed
    /// as a raw pointer.
    /// </summary>
    internal static unsafe Garmetra.Data FeatureClassToData(FeatureClass value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            // NativeWriter exposes the underlying writer as an IntPtr; ToPointer converts it to
            // the void pointer that Serializer.Write takes.
            IntPtr nativeWriter = writer.NativeWriter;
            Serializer.Write(nativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                // The type is looked up by name in Garmetra.Type.Env for each call, so typeName
                // must name a type whose binary layout matches what Serializer.Write produced for
                // a FeatureClass.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// List counterpart of FeatureClassToData: the list is written with WriteFeatureClassList
    /// instead of Serializer.Write, then read back as Data of the named type.
    /// </summary>
    internal static Garmetra.Data FeatureClassListToData(IList<FeatureClass> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            // The layout written here must be one the type named by typeName can read as a whole
            // list.
            WriteFeatureClassList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Produces bytes in two stages: first value to Data, then Data serialized again by the same
    /// named type into a fresh writer.
    /// </summary>
    internal static byte[] FeatureClassToBytes(FeatureClass value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The intermediate Data comes from its own writer and reader pair, which are already
        // disposed by the time the second writer is created.
        Garmetra.Data data = FeatureClassToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            // The same typeName is used for the write as for the earlier read, so the bytes follow
            // that type's layout.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData returns the written content as an array before the writer is disposed at
            // the end of the using block.
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of FeatureClassToBytes: list to Data through FeatureClassListToData, then Data to
    /// bytes with the same named type and mode.
    /// </summary>
    internal static byte[] FeatureClassListToBytes(IList<FeatureClass> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = FeatureClassListToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Gap1D version of DataToFeatureClass: the data's own type writes it and ReadGap1D decodes the
    /// buffer.
    /// </summary>
    internal static Gap1D DataToGap1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return ReadGap1D(reader);
            }
        }
    }

    /// <summary>
    /// Reads a Gap1D list from Data into the caller's collection; a null data or null list is
    /// rejected before any serialization.
    /// </summary>
    internal static void FillGap1Ds(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Gap1D> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                ReadGap1DList(reader, value);
            }
        }
    }

    /// <summary>
    /// Writes a single Gap1D through the native writer pointer and reads the buffer back as Data of
    /// the type named by typeName.
    /// </summary>
    internal static unsafe Garmetra.Data Gap1DToData(Gap1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            Serializer.Write(nativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Writes the Gap1D list with WriteGap1DList and reads it back as one Data value of the named
    /// type.
    /// </summary>
    internal static Garmetra.Data Gap1DListToData(IList<Gap1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            WriteGap1DList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Builds Data with Gap1DToData, then serializes it again with the same named type to return a
    /// byte array.
    /// </summary>
    internal static byte[] Gap1DToBytes(Gap1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = Gap1DToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same two-stage path for a list: Gap1DListToData first, then the named type writes the result
    /// and ExportData returns the bytes.
    /// </summary>
    internal static byte[] Gap1DListToBytes(IList<Gap1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = Gap1DListToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a GoldenTemplate2Model from Data by serializing through data.Type and reading the
    /// result with ReadGoldenTemplate2Model.
    /// </summary>
    internal static GoldenTemplate2Model DataToGoldenTemplate2Model(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return ReadGoldenTemplate2Model(reader);
            }
        }
    }

    /// <summary>
    /// Fills the caller's GoldenTemplate2Model list from Data; both arguments must be non-null.
    /// </summary>
    internal static void FillGoldenTemplate2Models(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<GoldenTemplate2Model> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                ReadGoldenTemplate2ModelList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes one GoldenTemplate2Model through the raw native writer pointer, then the named
    /// type reads it back into Data.
    /// </summary>
    internal static unsafe Garmetra.Data GoldenTemplate2ModelToData(GoldenTemplate2Model value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            Serializer.Write(nativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Writes the model list with WriteGoldenTemplate2ModelList; the named type must read that
    /// layout as a single Data value.
    /// </summary>
    internal static Garmetra.Data GoldenTemplate2ModelListToData(IList<GoldenTemplate2Model> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            WriteGoldenTemplate2ModelList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Model to Data through GoldenTemplate2ModelToData, then Data to bytes with a second writer in
    /// the same mode.
    /// </summary>
    internal static byte[] GoldenTemplate2ModelToBytes(GoldenTemplate2Model value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = GoldenTemplate2ModelToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form: GoldenTemplate2ModelListToData supplies the Data, which the named type then
    /// writes out as bytes.
    /// </summary>
    internal static byte[] GoldenTemplate2ModelListToBytes(IList<GoldenTemplate2Model> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = GoldenTemplate2ModelListToData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a GoPointPlot from Data by letting data.Type write it and ReadGoPointPlot read the
    /// buffer.
    /// </summary>
    internal static GoPointPlot DataToGoPointPlot(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                return ReadGoPointPlot(reader);
            }
        }
    }

    /// <summary>
    /// Fills the caller's GoPointPlot list from Data through ReadGoPointPlotList after both
    /// arguments are null-checked.
    /// </summary>
    internal static void FillGoPointPlots(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<GoPointPlot> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                ReadGoPointPlotList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes one GoPointPlot through the native writer pointer, then has the type named by
    /// typeName read it back as Data.
    /// </summary>
    internal static unsafe Garmetra.Data GoPointPlotToData(GoPointPlot value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter((BinaryMode)(deepCopy ? 1 : 0)))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            Serializer.Write(nativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, (BinaryMode)(deepCopy ? 1 : 0)))
            {
                // As in the other ToData methods, the result is read while the writer is still
                // alive, because the reader is nested inside the writer's using block.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
}
