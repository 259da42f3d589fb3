/*
 * Converts BravaRex values (rectification transforms, regions, region processing parameters and
 * one-dimensional ridges) to and from Garmetra.Data, and to byte arrays, by passing them through
 * an in-memory binary buffer. Each conversion writes with a Garmetra BinaryWriter, then reads the
 * opposite form back from that writer's Buffer with a BinaryReader. The deepCopy flag selects
 * BinaryMode.External when true and BinaryMode.Internal when false, and the writer and reader of
 * one call always get the same mode. Byte conversions first build Data, then write that Data again
 * with the type named by typeName and export the writer's bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

partial class Module1 {
    /// <summary>
    /// Writes one value with BravaRex.Serialization.Serializer into the writer's native handle,
    /// then has the Garmetra type found by typeName parse the buffer into a Data object.
    /// Serializer.Write takes the raw pointer from NativeWriter.ToPointer(), and that pointer use
    /// is why the method is marked unsafe.
    /// </summary>
    internal static unsafe Garmetra.Data RectificationTransformToData(BravaRex.RectificationTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var nativeWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            BravaRex.Serialization.Serializer.Write(nativeWriter.NativeWriter.ToPointer(), value);
            // The reader is created only after the write has finished, so it reads the filled
            // buffer. It sits inside the writer's using block, so it is disposed first and the
            // writer stays alive for as long as the reader uses its Buffer.
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(nativeWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Unlike the single-value path, the whole list goes through WriteRectificationTransformList
    /// rather than Serializer, and the result is read back as one Data of the type named by
    /// typeName.
    /// </summary>
    internal static Garmetra.Data RectificationTransformListToData(IList<BravaRex.RectificationTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            WriteRectificationTransformList(binaryWriter, value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Works in two stages: RectificationTransformToData builds the Data, and then that Data is
    /// written again with the same named type into a new writer. GetType(typeName) is therefore
    /// looked up once in each stage.
    /// </summary>
    internal static byte[] RectificationTransformToBytes(BravaRex.RectificationTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = RectificationTransformToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            // Writing the Data with the type looked up by name, not with data.Type, makes the
            // output layout follow typeName.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            // ExportData is called inside the using block, so the bytes are taken before the
            // writer is disposed.
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// This is the list form of RectificationTransformToBytes: the list becomes a single Data
    /// through RectificationTransformListToData, and that Data is then written out as bytes.
    /// </summary>
    internal static byte[] RectificationTransformListToBytes(IList<BravaRex.RectificationTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = RectificationTransformListToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// Throws ArgumentNullException for null data before any writer is created. No type name is
    /// needed because the Data writes itself through its own Type, and ReadRegion then decodes one
    /// Region from the resulting buffer.
    /// </summary>
    internal static BravaRex.Region DataToRegion(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            // The deepCopy mode set here also has to be passed to the reader, because the reader
            // is built over this writer's Buffer.
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadRegion(binaryReader);
        }
    }
    /// <summary>
    /// Checks data first and value second, so a call with both arguments null reports "data". After
    /// the same round trip as DataToRegion, the caller's list goes to ReadRegionList, which fills
    /// it. The method returns nothing, so the caller reads the result from that list.
    /// </summary>
    internal static void FillRegionsFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Region> value) {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadRegionList(binaryReader, value);
        }
    }
    /// <summary>
    /// Works the same way as RectificationTransformToData but for a Region: it serializes the value
    /// natively and parses it as the type named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data RegionToData(BravaRex.Region value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var nativeWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            BravaRex.Serialization.Serializer.Write(nativeWriter.NativeWriter.ToPointer(), value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(nativeWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Writes the list through WriteRegionList and reads the whole buffer back as one Data of type
    /// typeName.
    /// </summary>
    internal static Garmetra.Data RegionListToData(IList<BravaRex.Region> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            WriteRegionList(binaryWriter, value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// First builds Data with RegionToData, then writes that Data with the type named typeName and
    /// returns the exported bytes.
    /// </summary>
    internal static byte[] RegionToBytes(BravaRex.Region value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = RegionToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// The list form: RegionListToData makes one Data for the whole list, and it is written once as
    /// bytes.
    /// </summary>
    internal static byte[] RegionListToBytes(IList<BravaRex.Region> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = RegionListToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// Throws on null data. The Data writes itself through its own Type, and
    /// ReadRegionProcessingParams decodes one parameter set from that buffer.
    /// </summary>
    internal static BravaRex.RegionProcessingParams DataToRegionProcessingParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadRegionProcessingParams(binaryReader);
        }
    }
    /// <summary>
    /// Validates data and then value in that order. The decoded entries go into the caller's list
    /// through ReadRegionProcessingParamsList rather than being returned.
    /// </summary>
    internal static void FillRegionProcessingParamsFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.RegionProcessingParams> value) {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadRegionProcessingParamsList(binaryReader, value);
        }
    }
    /// <summary>
    /// Serializes the parameters through the native writer pointer and reads them back as the type
    /// named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data RegionProcessingParamsToData(BravaRex.RegionProcessingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var nativeWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            BravaRex.Serialization.Serializer.Write(nativeWriter.NativeWriter.ToPointer(), value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(nativeWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Writes the list with WriteRegionProcessingParamsList and then parses the buffer as a single
    /// Data.
    /// </summary>
    internal static Garmetra.Data RegionProcessingParamsListToData(IList<BravaRex.RegionProcessingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            WriteRegionProcessingParamsList(binaryWriter, value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Converts in two steps, RegionProcessingParamsToData and then WriteDataToBinary with the same
    /// named type, and returns the exported bytes.
    /// </summary>
    internal static byte[] RegionProcessingParamsToBytes(BravaRex.RegionProcessingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = RegionProcessingParamsToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// Writes the list as one Data from RegionProcessingParamsListToData and returns the bytes
    /// exported from the second writer.
    /// </summary>
    internal static byte[] RegionProcessingParamsListToBytes(IList<BravaRex.RegionProcessingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = RegionProcessingParamsListToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// Throws ArgumentNullException on null data. Otherwise the Data is written through its own
    /// Type and read back as a single Ridge1D by ReadRidge1D.
    /// </summary>
    internal static BravaRex.Ridge1D DataToRidge1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return ReadRidge1D(binaryReader);
        }
    }
    /// <summary>
    /// The null checks on data and value run before any buffer exists. ReadRidge1DList then fills
    /// the caller's list from the serialized Data.
    /// </summary>
    internal static void FillRidge1DsFromData(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Ridge1D> value) {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                ReadRidge1DList(binaryReader, value);
        }
    }
    /// <summary>
    /// Serializes one Ridge1D natively, which needs the unsafe pointer, and parses the buffer as
    /// the type named typeName.
    /// </summary>
    internal static unsafe Garmetra.Data Ridge1DToData(BravaRex.Ridge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var nativeWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            BravaRex.Serialization.Serializer.Write(nativeWriter.NativeWriter.ToPointer(), value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(nativeWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Writes the list through WriteRidge1DList and reads the whole buffer back as one Data.
    /// </summary>
    internal static Garmetra.Data Ridge1DListToData(IList<BravaRex.Ridge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            WriteRidge1DList(binaryWriter, value);
            using (var binaryReader = new BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
        }
    }
    /// <summary>
    /// Goes from the value to Data through Ridge1DToData, then writes that Data with the named type
    /// and exports the bytes.
    /// </summary>
    internal static byte[] Ridge1DToBytes(BravaRex.Ridge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = Ridge1DToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
    /// <summary>
    /// The list form: one Data for the whole list, written once with the named type and exported as
    /// a single byte array.
    /// </summary>
    internal static byte[] Ridge1DListToBytes(IList<BravaRex.Ridge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName) {
        Garmetra.Data data = Ridge1DListToData(value, deepCopy, typeName);
        using (var binaryWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }
}
