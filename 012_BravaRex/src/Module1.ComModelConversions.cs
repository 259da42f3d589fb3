/*
 * Converts values of four BravaRex types to Garmetra.Data and to byte arrays, and converts Data
 * back into three of them, by passing every value through an in-memory binary buffer. Going toward
 * Data, the value or list is written into a BravaRex.Garmetra.BinaryWriter, and a BinaryReader
 * over that writer's Buffer feeds the Garmetra type named by typeName. Going back, the Data's own
 * Type writes it out and the matching Module1 Read helper parses it. The ToBytes methods call the
 * matching ToData method and then re-encode its Data with the same named type. In each method,
 * deepCopy picks BinaryMode.External when true and Internal when false, for both the writer and
 * the reader.
 */
using System;
using System.Collections.Generic;

internal partial class Module1
{
    /// <summary>
    /// Serializes one COMModel with the native Serializer, then lets the Garmetra type registered
    /// under typeName parse the buffer, so the returned Data has that type's layout. typeName must
    /// name a type that Env can resolve, and that type reads whatever the Serializer wrote.
    /// </summary>
    internal static unsafe Garmetra.Data ModelToData(BravaRex.COMModel value, bool deepCopy, string typeName)
    {
        // The reader below is built with the identical mode expression, so a change to one must be
        // mirrored in the other.
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // NativeWriter is cast to a raw pointer for the serializer, which is why this method
            // is marked unsafe. The list overloads go through Module1 write helpers that take the
            // managed writer, so they need no pointer.
            BravaRex.Serialization.Serializer.Write((void*)binaryWriter.NativeWriter, value);
            // The reader sits inside the writer's using block, so it reads writer.Buffer while the
            // writer is still undisposed. Moving it outside would leave it reading a buffer whose
            // writer has already been disposed.
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Follows the same steps as ModelToData but for a whole list, encoded by WriteCOMModelList.
    /// The named type reads the entire list back as one Data value.
    /// </summary>
    internal static Garmetra.Data ModelListToData(IList<BravaRex.COMModel> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Module1.WriteCOMModelList(binaryWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Produces bytes in two stages: ModelToData parses the serialized model into Data, then a
    /// fresh writer re-encodes that Data with the same named type. The result is therefore the
    /// Garmetra type's encoding rather than the raw Serializer output, and typeName is looked up
    /// once in each stage.
    /// </summary>
    internal static byte[] ModelToBytes(BravaRex.COMModel value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = Module1.ModelToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            // ExportData runs inside the using block, before the writer is disposed, and the
            // returned array is what the caller keeps.
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of ModelToBytes: it builds Data with ModelListToData, then re-encodes it
    /// with the named type into a new writer.
    /// </summary>
    internal static byte[] ModelListToBytes(IList<BravaRex.COMModel> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = Module1.ModelListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// The Data writes itself with its own Type, so no typeName is needed, and ReadCOMModelFull
    /// then parses the buffer. This works only when the Data's type emits the layout that
    /// ReadCOMModelFull reads.
    /// </summary>
    internal static BravaRex.COMModelFull DataToFullModel(Garmetra.Data data, bool deepCopy)
    {
        // A null Data throws before any writer is created, since data.Type is dereferenced below.
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Module1.ReadCOMModelFull(binaryReader);
        }
    }

    /// <summary>
    /// Fills the caller's list instead of returning one: the Data is written out with its own Type,
    /// and ReadCOMModelFullList receives the buffer reader together with value. Both arguments are
    /// checked first, so a null list fails before the Data is encoded.
    /// </summary>
    internal static void ReadFullModels(Garmetra.Data data, bool deepCopy, IList<BravaRex.COMModelFull> value)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        if (value == null)
            throw new ArgumentNullException(nameof (value));
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                Module1.ReadCOMModelFullList(binaryReader, value);
        }
    }

    /// <summary>
    /// Applies the same steps as ModelToData to a COMModelFull: raw serialization through the
    /// native writer pointer, then parsing by the type named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data FullModelToData(
      BravaRex.COMModelFull value,
      bool deepCopy,
      string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write((void*)binaryWriter.NativeWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// List form for COMModelFull: the list is written by WriteCOMModelFullList and read back as
    /// one Data of the named type.
    /// </summary>
    internal static Garmetra.Data FullModelListToData(
      IList<BravaRex.COMModelFull> value,
      bool deepCopy,
      string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Module1.WriteCOMModelFullList(binaryWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Builds the Data with FullModelToData, then re-encodes it with the same named type. The
    /// intermediate Data is dropped once the bytes are exported.
    /// </summary>
    internal static byte[] FullModelToBytes(
      BravaRex.COMModelFull value,
      bool deepCopy,
      string typeName)
    {
        Garmetra.Data data = Module1.FullModelToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// Chains FullModelListToData with a second encoding pass. Two writers are used in sequence:
    /// the first lives and is disposed inside FullModelListToData, and this one produces the final
    /// bytes.
    /// </summary>
    internal static byte[] FullModelListToBytes(
      IList<BravaRex.COMModelFull> value,
      bool deepCopy,
      string typeName)
    {
        Garmetra.Data data = Module1.FullModelListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// Turns Data into a ConfusionTable: data.Type encodes it and ReadConfusionTable decodes the
    /// buffer, with the same deepCopy mode on both sides.
    /// </summary>
    internal static BravaRex.ConfusionTable DataToConfusionTable(
      Garmetra.Data data,
      bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Module1.ReadConfusionTable(binaryReader);
        }
    }

    /// <summary>
    /// List version of DataToConfusionTable: the supplied list is handed to ReadConfusionTableList
    /// together with the reader over the Data's encoding.
    /// </summary>
    internal static void ReadConfusionTables(
      Garmetra.Data data,
      bool deepCopy,
      IList<BravaRex.ConfusionTable> value)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        // The list is validated here as well, so a null list is reported before any encoding work
        // is done.
        if (value == null)
            throw new ArgumentNullException(nameof (value));
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                Module1.ReadConfusionTableList(binaryReader, value);
        }
    }

    /// <summary>
    /// Serializes one ConfusionTable through the native pointer and reads the buffer as the named
    /// Garmetra type.
    /// </summary>
    internal static unsafe Garmetra.Data ConfusionTableToData(
      BravaRex.ConfusionTable value,
      bool deepCopy,
      string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write((void*)binaryWriter.NativeWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Encodes the tables with WriteConfusionTableList and reads the whole buffer as one Data of
    /// the named type.
    /// </summary>
    internal static Garmetra.Data ConfusionTableListToData(
      IList<BravaRex.ConfusionTable> value,
      bool deepCopy,
      string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Module1.WriteConfusionTableList(binaryWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Example with deepCopy false: ConfusionTableToData writes and reads in Internal mode, then a
    /// second Internal-mode writer re-encodes that Data and exports it as the returned byte array.
    /// </summary>
    internal static byte[] ConfusionTableToBytes(
      BravaRex.ConfusionTable value,
      bool deepCopy,
      string typeName)
    {
        Garmetra.Data data = Module1.ConfusionTableToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// List form: ConfusionTableListToData builds one Data for all tables, which the named type
    /// then writes into a fresh writer for export.
    /// </summary>
    internal static byte[] ConfusionTableListToBytes(
      IList<BravaRex.ConfusionTable> value,
      bool deepCopy,
      string typeName)
    {
        Garmetra.Data data = Module1.ConfusionTableListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// Turns Data into a CoordinateSystem2D: data.Type encodes it and ReadCoordinateSystem2D
    /// decodes the buffer. The Data's actual type must emit the single-coordinate-system layout
    /// that this reader parses.
    /// </summary>
    internal static BravaRex.CoordinateSystem2D DataToCoordinateSystem(
      Garmetra.Data data,
      bool deepCopy)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Module1.ReadCoordinateSystem2D(binaryReader);
        }
    }

    /// <summary>
    /// Hands value to ReadCoordinateSystem2DList together with a reader over the Data's own
    /// encoding. A null data or a null list throws ArgumentNullException before any writer exists.
    /// </summary>
    internal static void ReadCoordinateSystems(
      Garmetra.Data data,
      bool deepCopy,
      IList<BravaRex.CoordinateSystem2D> value)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        if (value == null)
            throw new ArgumentNullException(nameof (value));
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                Module1.ReadCoordinateSystem2DList(binaryReader, value);
        }
    }

    /// <summary>
    /// Serializes one CoordinateSystem2D via the native writer pointer and parses it as the named
    /// type. With deepCopy true, both the writer and the reader run in External mode.
    /// </summary>
    internal static unsafe Garmetra.Data CoordinateSystemToData(
      BravaRex.CoordinateSystem2D value,
      bool deepCopy,
      string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write((void*)binaryWriter.NativeWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Writes the list with WriteCoordinateSystem2DList and lets the named type read it as a single
    /// Data value.
    /// </summary>
    internal static Garmetra.Data CoordinateSystemListToData(
      IList<BravaRex.CoordinateSystem2D> value,
      bool deepCopy,
      string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Module1.WriteCoordinateSystem2DList(binaryWriter, value);
            using (BravaRex.Garmetra.BinaryReader binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }

    /// <summary>
    /// Two-stage conversion: CoordinateSystemToData builds the Data, then a second writer with the
    /// same mode re-encodes it, and ExportData returns the array.
    /// </summary>
    internal static byte[] CoordinateSystemToBytes(
      BravaRex.CoordinateSystem2D value,
      bool deepCopy,
      string typeName)
    {
        Garmetra.Data data = Module1.CoordinateSystemToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// List form: CoordinateSystemListToData builds the Data, which the same named type then
    /// re-encodes into the exported bytes.
    /// </summary>
    internal static byte[] CoordinateSystemListToBytes(
      IList<BravaRex.CoordinateSystem2D> value,
      bool deepCopy,
      string typeName)
    {
        Garmetra.Data data = Module1.CoordinateSystemListToData(value, deepCopy, typeName);
        using (BravaRex.Garmetra.BinaryWriter binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
}
