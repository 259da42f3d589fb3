/*
 * Converts locate-object and locate-point model ids, locations, matrices and MLP models between
 * native values, Garmetra Data objects and byte arrays, and every method does it by passing
 * through a binary buffer. Deserialize methods write a Data through its own Type into a
 * BinaryWriter, then decode the value from that writer's buffer with a BinaryReader. Convert
 * methods go the other way: they write the value, then read a Data back using the type that
 * typeName resolves to. Serialize methods run a Convert step and then write the result again
 * through the same named type before exporting bytes. The deepCopy flag selects
 * BinaryMode.External when true and Internal when false, and every writer and reader in one call,
 * including the nested Convert call, gets the same mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BravaRex;
using BravaRex.Garmetra;
using Data = Garmetra.Data;

internal partial class Module1
{
    /// <summary>
    /// Turns the value into Data through LocateObjectsModelIdToData, then writes that Data again
    /// with the type looked up by typeName and returns the exported bytes. The same typeName drives
    /// both steps, so the Data's layout must match the type used to write it.
    /// </summary>
    internal static byte[] SerializeLocateObjectsModel(LocateObjectsModelId value, bool deepCopy, string typeName)
    {
        var data = LocateObjectsModelIdToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// List form of the method above: the whole list becomes one Data, which is written once, so
    /// the result is a single byte array and not one per element.
    /// </summary>
    internal static byte[] SerializeLocateObjectsModels(IList<LocateObjectsModelId> value, bool deepCopy, string typeName)
    {
        var data = LocateObjectsModelIdListToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// Throws before any writer exists when data is null. The Data's own Type writes it, so no type
    /// name is needed here. The reader is opened on writer.Buffer only after the write, so it
    /// decodes exactly the bytes just produced.
    /// </summary>
    internal static LocatePointsModelId DeserializeLocatePointsModel(Data data, bool deepCopy)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        // Recomputed from the same flag, so it always equals the writer's mode. The reader has to
        // decode in the mode the bytes were written in.
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        return ReadLocatePointsModelId(reader);
    }
    /// <summary>
    /// Fills the list the caller passes in and returns nothing. Both arguments are checked for null
    /// first, so a null list fails before any work is done.
    /// </summary>
    internal static void DeserializeLocatePointsModels(Data data, bool deepCopy, IList<LocatePointsModelId> value)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        if (value is null)
            throw new ArgumentNullException("value");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        ReadLocatePointsModelIds(reader, value);
    }
    /// <summary>
    /// Marked unsafe because it hands the writer's native pointer to
    /// BravaRex.Serialization.Serializer.Write, which writes the value straight into the writer's
    /// buffer and skips a managed write method.
    /// </summary>
    internal static unsafe Data ConvertLocatePointsModelToData(LocatePointsModelId value, bool deepCopy, string typeName)
    {
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var writerPtr = writer.NativeWriter;
        // The pointer comes from a writer that the using declaration keeps alive until the method
        // returns, so the native write and the read below both see a live buffer.
        BravaRex.Serialization.Serializer.Write(writerPtr.ToPointer(), value);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        var dataType = Garmetra.Type.Env.GetType(typeName);
        // The named type decides how the bytes are parsed into Data. If typeName names a type
        // whose layout differs from what Serializer.Write produced, the read decodes the wrong
        // fields.
        return dataType.ReadDataFromBinary(reader);
    }
    /// <summary>
    /// Unlike the single-value form, the list is written by the managed WriteLocatePointsModelIds
    /// helper, so no pointer and no unsafe context are needed.
    /// </summary>
    internal static Data ConvertLocatePointsModelsToData(IList<LocatePointsModelId> value, bool deepCopy, string typeName)
    {
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        WriteLocatePointsModelIds(writer, value);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        var dataType = Garmetra.Type.Env.GetType(typeName);
        return dataType.ReadDataFromBinary(reader);
    }
    /// <summary>
    /// Goes from value to Data and then to bytes, opening a second, separate writer for the final
    /// encoding. Only the exported copy of that writer's contents is returned, so the array stays
    /// usable after the writer is disposed.
    /// </summary>
    internal static byte[] SerializeLocatePointsModel(LocatePointsModelId value, bool deepCopy, string typeName)
    {
        var data = ConvertLocatePointsModelToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    internal static byte[] SerializeLocatePointsModels(IList<LocatePointsModelId> value, bool deepCopy, string typeName)
    {
        var data = ConvertLocatePointsModelsToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// Same round trip as the point-model deserializer: the Data is written by its own Type, then
    /// read back as a Location from the same buffer.
    /// </summary>
    internal static Location DeserializeLocation(Data data, bool deepCopy)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        return ReadLocation(reader);
    }
    /// <summary>
    /// Decoded elements are handed to ReadLocations together with the caller's list, and nothing is
    /// returned. A null data or list throws ArgumentNullException before any buffer is created.
    /// </summary>
    internal static void DeserializeLocations(Data data, bool deepCopy, IList<Location> value)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        if (value is null)
            throw new ArgumentNullException("value");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        ReadLocations(reader, value);
    }
    /// <summary>
    /// Writes the Location through the writer's native pointer, then reads it back as Data of the
    /// named type. The writer must outlive that pointer, and the using scope ensures this.
    /// </summary>
    internal static unsafe Data ConvertLocationToData(Location value, bool deepCopy, string typeName)
    {
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var writerPtr = writer.NativeWriter;
        BravaRex.Serialization.Serializer.Write(writerPtr.ToPointer(), value);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        var dataType = Garmetra.Type.Env.GetType(typeName);
        return dataType.ReadDataFromBinary(reader);
    }
    /// <summary>
    /// Uses the managed WriteLocations helper for the whole list. The list then comes back as a
    /// single Data of the named type.
    /// </summary>
    internal static Data ConvertLocationsToData(IList<Location> value, bool deepCopy, string typeName)
    {
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        WriteLocations(writer, value);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        var dataType = Garmetra.Type.Env.GetType(typeName);
        return dataType.ReadDataFromBinary(reader);
    }
    /// <summary>
    /// Location is encoded twice: once through ConvertLocationToData into Data, then through a new
    /// writer into the returned bytes.
    /// </summary>
    internal static byte[] SerializeLocation(Location value, bool deepCopy, string typeName)
    {
        var data = ConvertLocationToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// List form of SerializeLocation. The entire list ends up in one exported byte array.
    /// </summary>
    internal static byte[] SerializeLocations(IList<Location> value, bool deepCopy, string typeName)
    {
        var data = ConvertLocationsToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// The Data is written by its own Type and read back as a Matrix. The null check runs first, so
    /// no writer is created for a null input.
    /// </summary>
    internal static Matrix DeserializeMatrix(Data data, bool deepCopy)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        return ReadMatrix(reader);
    }
    /// <summary>
    /// Decodes a list of matrices into the caller's list through ReadMatrices. Both arguments must
    /// be non-null.
    /// </summary>
    internal static void DeserializeMatrices(Data data, bool deepCopy, IList<Matrix> value)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        if (value is null)
            throw new ArgumentNullException("value");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        ReadMatrices(reader, value);
    }
    /// <summary>
    /// Native-pointer path for one Matrix. Serializer.Write fills the writer, and the named type
    /// parses the result into Data.
    /// </summary>
    internal static unsafe Data ConvertMatrixToData(Matrix value, bool deepCopy, string typeName)
    {
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var writerPtr = writer.NativeWriter;
        BravaRex.Serialization.Serializer.Write(writerPtr.ToPointer(), value);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        var dataType = Garmetra.Type.Env.GetType(typeName);
        return dataType.ReadDataFromBinary(reader);
    }
    /// <summary>
    /// Managed list path: WriteMatrices fills the writer, and the named type reads the whole list
    /// back as one Data.
    /// </summary>
    internal static Data ConvertMatricesToData(IList<Matrix> value, bool deepCopy, string typeName)
    {
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        WriteMatrices(writer, value);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        var dataType = Garmetra.Type.Env.GetType(typeName);
        return dataType.ReadDataFromBinary(reader);
    }
    /// <summary>
    /// Matrix is turned into Data and then re-encoded with the same named type. The exported bytes
    /// are returned.
    /// </summary>
    internal static byte[] SerializeMatrix(Matrix value, bool deepCopy, string typeName)
    {
        var data = ConvertMatrixToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// Whole-list serialization for matrices, with typeName used in both the convert step and the
    /// final write.
    /// </summary>
    internal static byte[] SerializeMatrices(IList<Matrix> value, bool deepCopy, string typeName)
    {
        var data = ConvertMatricesToData(value, deepCopy, typeName);
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        var type = Garmetra.Type.Env.GetType(typeName);
        type.WriteDataToBinary(writer, data);
        return writer.ExportData();
    }
    /// <summary>
    /// Decodes an MlpModel from Data by the same write-then-read pass through one buffer. Both the
    /// writer and the reader take their mode from deepCopy.
    /// </summary>
    internal static MlpModel DeserializeMlpModel(Data data, bool deepCopy)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        return ReadMlpModel(reader);
    }
    /// <summary>
    /// List form for MLP models. ReadMlpModels decodes into the list the caller supplies, after
    /// both arguments pass the null checks.
    /// </summary>
    internal static void DeserializeMlpModels(Data data, bool deepCopy, IList<MlpModel> value)
    {
        if (data is null)
            throw new ArgumentNullException("data");
        if (value is null)
            throw new ArgumentNullException("value");
        var mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var writer = new BinaryWriter(mode);
        data.Type.WriteDataToBinary(writer, data);
        mode = deepCopy ? BinaryMode.External : BinaryMode.Internal;
        using var reader = new BinaryReader(writer.Buffer, mode);
        ReadMlpModels(reader, value);
    }
}
