/*
 * Converts between Garmetra.Data values and BravaRex strings, string labels, Stripe1D and
 * StripeScanParams, one at a time or as lists, by round-tripping through an in-memory binary
 * buffer. To decode a Data value, a method writes it with its own data.Type and hands a reader
 * over that same buffer to a Read helper. To build a Data value, a method serializes the managed
 * value and reads it back with the type that Env.GetType returns for typeName. The ToBytes methods
 * build that Data first and then write it again into a fresh writer to export a byte array. In
 * every method deepCopy picks BinaryMode.External when true and Internal when false, and each
 * reader uses the same mode as the writer whose buffer it reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Decodes a Data value by passing the caller's list to ReadStringList to fill. Both arguments
    /// are checked for null before any writer is created, so a null list fails without serializing
    /// anything.
    /// </summary>
    internal static void FillStringListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<string> value)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // deepCopy true gives BinaryMode.External and false gives Internal. The same choice is
        // made again for the reader below.
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // The data is written by its own runtime type, so no type name is needed here. The
            // layout that type produces must be one ReadStringList can parse.
            data.Type.WriteDataToBinary(writer, data);
            // The reader is nested inside the writer's using block, so the writer is disposed only
            // after the reader has finished with writer.Buffer.
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadStringList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes the string through the native writer, then reinterprets the written bytes as the
    /// Garmetra type registered under typeName. That type must accept the layout Serializer.Write
    /// produces for a string.
    /// </summary>
    internal static unsafe Garmetra.Data StringToData(string value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // NativeWriter is turned into a raw pointer for the Serializer call, which is why the
            // method is unsafe. The pointer is used only while the writer is still inside its
            // using block.
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // The type is looked up only after writing, so any failure of the lookup for
                // typeName happens after the string has already been serialized.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Same round trip as StringToData, except that WriteStringList writes the whole list instead
    /// of Serializer.Write, so the target type must match that helper's layout.
    /// </summary>
    internal static Garmetra.Data StringListToData(IList<string> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteStringList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Goes through StringToData first, so the bytes are the typeName type's own encoding of the
    /// value rather than the raw Serializer output. With deepCopy false this creates two writers
    /// and one reader, all in Internal mode.
    /// </summary>
    internal static byte[] StringToBytes(string value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = StringToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // The type is fetched again by typeName instead of being taken from data.Type, so
            // Env.GetType runs twice per conversion: once inside StringToData and once here.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData is called before the using block disposes the writer, so the returned
            // array holds everything written above.
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of StringToBytes: StringListToData builds the typed value, then a second
    /// writer in the same mode re-encodes it for export.
    /// </summary>
    internal static byte[] StringListToBytes(IList<string> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = StringListToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Returns the StringLabel that ReadStringLabel decodes from the data's own binary form. Only
    /// data is null-checked, because the result is returned rather than written into a
    /// caller-supplied list.
    /// </summary>
    internal static BravaRex.StringLabel DataToStringLabel(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // The result is returned from inside both using blocks, so the reader and the
                // writer are disposed after ReadStringLabel returns.
                return ReadStringLabel(reader);
            }
        }
    }

    /// <summary>
    /// StringLabel version of FillStringListFromData. The output list must be non-null and is
    /// handed to ReadStringLabelList after data is written by its own type.
    /// </summary>
    internal static void FillStringLabelListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.StringLabel> value)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadStringLabelList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes a StringLabel through the native writer pointer and reads it back as the type
    /// named by typeName. The method needs unsafe for the same ToPointer call as StringToData.
    /// </summary>
    internal static unsafe Garmetra.Data StringLabelToData(BravaRex.StringLabel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// WriteStringLabelList writes the whole list into one buffer, which is then read back with the
    /// typeName type, so that type must match the list layout.
    /// </summary>
    internal static Garmetra.Data StringLabelListToData(IList<BravaRex.StringLabel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteStringLabelList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Two-pass conversion: StringLabelToData builds the typed value, then a second writer in the
    /// same mode re-encodes it with the typeName type for export.
    /// </summary>
    internal static byte[] StringLabelToBytes(BravaRex.StringLabel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = StringLabelToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of StringLabelToBytes, built on StringLabelListToData, with the same second
    /// lookup of typeName.
    /// </summary>
    internal static byte[] StringLabelListToBytes(IList<BravaRex.StringLabel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = StringLabelListToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a Stripe1D by writing data with its own type and passing a same-mode reader to
    /// ReadStripe1D. A null data throws before any writer is created.
    /// </summary>
    internal static BravaRex.Stripe1D DataToStripe1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadStripe1D(reader);
            }
        }
    }

    /// <summary>
    /// Fills the caller's Stripe1D list through ReadStripe1DList. Both data and value must be
    /// non-null, and both are checked before serialization starts.
    /// </summary>
    internal static void FillStripe1DListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Stripe1D> value)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadStripe1DList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes a Stripe1D through the native writer and reinterprets the bytes as the typeName
    /// type. The writer's buffer must stay alive until ReadDataFromBinary returns, which the nested
    /// using blocks ensure.
    /// </summary>
    internal static unsafe Garmetra.Data Stripe1DToData(BravaRex.Stripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// WriteStripe1DList writes the list, then the buffer is read back as the typeName type in the
    /// same mode as the writer.
    /// </summary>
    internal static Garmetra.Data Stripe1DListToData(IList<BravaRex.Stripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteStripe1DList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Builds the Data through Stripe1DToData, then writes it again with the typeName type into a
    /// new writer and exports the bytes.
    /// </summary>
    internal static byte[] Stripe1DToBytes(BravaRex.Stripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = Stripe1DToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of Stripe1DToBytes. The Data from Stripe1DListToData is re-encoded with the type
    /// fetched again by typeName.
    /// </summary>
    internal static byte[] Stripe1DListToBytes(IList<BravaRex.Stripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = Stripe1DListToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a StripeScanParams from the data's own binary form through ReadStripeScanParams.
    /// Only data is null-checked.
    /// </summary>
    internal static BravaRex.StripeScanParams DataToStripeScanParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadStripeScanParams(reader);
            }
        }
    }

    /// <summary>
    /// Fills the caller's StripeScanParams list through ReadStripeScanParamsList after checking
    /// that data and value are both non-null.
    /// </summary>
    internal static void FillStripeScanParamsListFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.StripeScanParams> value)
    {
        if (object.ReferenceEquals(data, null))
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadStripeScanParamsList(reader, value);
            }
        }
    }

    /// <summary>
    /// Serializes StripeScanParams through the native writer pointer, then reads the bytes back as
    /// the typeName type. That type must accept the layout Serializer.Write produces for
    /// StripeScanParams.
    /// </summary>
    internal static unsafe Garmetra.Data StripeScanParamsToData(BravaRex.StripeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            IntPtr nativeWriter = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// WriteStripeScanParamsList writes the list, then a reader in the same mode reads it back as
    /// the typeName type.
    /// </summary>
    internal static Garmetra.Data StripeScanParamsListToData(IList<BravaRex.StripeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WriteStripeScanParamsList(writer, value);
            using (var reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Goes through StripeScanParamsToData, then re-encodes the result with the typeName type in a
    /// fresh writer of the same mode and exports it as a byte array.
    /// </summary>
    internal static byte[] StripeScanParamsToBytes(BravaRex.StripeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        Garmetra.Data data = StripeScanParamsToData(value, deepCopy, typeName);
        using (var writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
}
