internal partial class Module1
{
    /// <summary>
    /// Produces bytes in two stages. ConvertPdf417CodeParamsToData first turns the value into
    /// runtime data, and that call also receives typeName. The type resolved from typeName then
    /// writes the data into this method's writer, whose exported buffer is returned.
    /// </summary>
    internal static byte[] SerializeCodeParams(BravaRex.PDF417CodeParams value, bool deepCopy, string typeName)
    {
        // deepCopy true selects BinaryMode.External and false selects BinaryMode.Internal. Every
        // writer and reader in this class picks its mode the same way, so a writer and the reader
        // built over its buffer always share one mode.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = ConvertPdf417CodeParamsToData(value, deepCopy, typeName);
            // The writing type comes from typeName, not from data.Type, so the name must describe
            // the same layout as the data the conversion produced.
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            // ExportData runs inside the using block, so the array is taken from the writer before
            // the writer is disposed.
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of SerializeCodeParams. The whole list is converted into one data value, and the
    /// named type writes it in a single call.
    /// </summary>
    internal static byte[] SerializeCodeParamsList(System.Collections.Generic.IList<BravaRex.PDF417CodeParams> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = ConvertPdf417CodeParamsListToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Turns runtime data back into a PDF417DetectionParams by a byte round trip. The data's own
    /// type writes it, then ReadPDF417DetectionParams decodes the same buffer. No typeName is
    /// needed because data.Type already carries the layout.
    /// </summary>
    internal static BravaRex.PDF417DetectionParams DeserializeDetectionParams(Garmetra.Data data, bool deepCopy)
    {
        // Only data is guarded here. Without the check, a null would fail later at data.Type with
        // a less specific exception.
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            // The reader wraps writer.Buffer while still inside the writer's using block, so the
            // bytes are consumed before the writer is disposed.
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadPDF417DetectionParams(reader);
            }
        }
    }

    /// <summary>
    /// Fills a list the caller supplies instead of returning a new one. Both arguments are checked
    /// before any writer is created, so a null argument throws before any bytes are written.
    /// </summary>
    internal static void PopulateDetectionParamsList(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.PDF417DetectionParams> value)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                // The caller's list is handed to ReadPDF417DetectionParamsList, so whatever it
                // decodes ends up in that list rather than in a return value.
                ReadPDF417DetectionParamsList(reader, value);
            }
        }
    }

    /// <summary>
    /// Writes the value through the native writer, then reads the bytes back as runtime data of the
    /// named type, so the BravaRex layout must match what typeName describes.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeDetectionParamsToData(BravaRex.PDF417DetectionParams value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            // NativeWriter is a handle to the writer that ToPointer turns into a raw pointer for
            // the native Serializer.Write, which is why the method is marked unsafe.
            var ptr = writer.NativeWriter;
            // Serializer.Write fills the same writer whose Buffer the reader below consumes. This
            // buffer is the only link between the native write and the managed read.
            BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                var type = Garmetra.Type.Env.GetType(typeName);
                // The named type interprets the bytes as runtime data. The result is built before
                // both using blocks dispose the reader and the writer.
                return type.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Unlike the single-value version, this writes through WritePDF417DetectionParamsList on the
    /// managed writer and uses no raw pointer. The whole list comes back as one data value of the
    /// named type.
    /// </summary>
    internal static Garmetra.Data SerializeDetectionParamsListToData(System.Collections.Generic.IList<BravaRex.PDF417DetectionParams> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WritePDF417DetectionParamsList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                var type = Garmetra.Type.Env.GetType(typeName);
                return type.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Two writers are involved. SerializeDetectionParamsToData opens and disposes its own writer
    /// to build the data. This outer writer then receives that data's bytes for export. Because
    /// typeName is used on both legs, the type that read the data is the same one that writes it
    /// here.
    /// </summary>
    internal static byte[] SerializeDetectionParams(BravaRex.PDF417DetectionParams value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = SerializeDetectionParamsToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of SerializeDetectionParams. The values go from list to data through
    /// SerializeDetectionParamsListToData, then from data to bytes through this writer.
    /// </summary>
    internal static byte[] SerializeDetectionParamsList(System.Collections.Generic.IList<BravaRex.PDF417DetectionParams> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = SerializeDetectionParamsListToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same round trip as DeserializeDetectionParams. data.Type writes the bytes, and
    /// ReadPinholeCameraBasicParams decodes them from the writer's buffer in the matching mode.
    /// </summary>
    internal static BravaRex.PinholeCameraBasicParams DeserializeBasicCameraParams(Garmetra.Data data, bool deepCopy)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadPinholeCameraBasicParams(reader);
            }
        }
    }

    /// <summary>
    /// Same guards and flow as PopulateDetectionParamsList. Both arguments are checked first, then
    /// ReadPinholeCameraBasicParamsList receives the caller's list to fill.
    /// </summary>
    internal static void PopulateBasicCameraParamsList(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.PinholeCameraBasicParams> value)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadPinholeCameraBasicParamsList(reader, value);
            }
        }
    }

    /// <summary>
    /// Same native-pointer path as SerializeDetectionParamsToData. Serializer.Write fills the
    /// writer through its raw pointer, then the bytes are read back as data of the type named by
    /// typeName, so that type must match the layout the native writer produced.
    /// </summary>
    internal static unsafe Garmetra.Data SerializeBasicCameraParamsToData(BravaRex.PinholeCameraBasicParams value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var ptr = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                var type = Garmetra.Type.Env.GetType(typeName);
                return type.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Managed list path through WritePinholeCameraBasicParamsList. The list is written straight
    /// onto the writer, with no pointer conversion, before the named type reads it as one data
    /// value.
    /// </summary>
    internal static Garmetra.Data SerializeBasicCameraParamsListToData(System.Collections.Generic.IList<BravaRex.PinholeCameraBasicParams> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WritePinholeCameraBasicParamsList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                var type = Garmetra.Type.Env.GetType(typeName);
                return type.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Bytes come from two passes. SerializeBasicCameraParamsToData builds the data in its own
    /// writer, then the type resolved again from typeName writes it here for ExportData.
    /// </summary>
    internal static byte[] SerializeBasicCameraParams(BravaRex.PinholeCameraBasicParams value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = SerializeBasicCameraParamsToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of SerializeBasicCameraParams. It goes through
    /// SerializeBasicCameraParamsListToData, then writes and exports the resulting data with the
    /// same named type.
    /// </summary>
    internal static byte[] SerializeBasicCameraParamsList(System.Collections.Generic.IList<BravaRex.PinholeCameraBasicParams> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = SerializeBasicCameraParamsListToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same round trip as the other Deserialize methods. data.Type writes the data, and
    /// ReadPinholeCameraModel decodes the writer's buffer. A null data throws before any writer
    /// exists.
    /// </summary>
    internal static BravaRex.PinholeCameraModel DeserializePinholeCameraModel(Garmetra.Data data, bool deepCopy)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadPinholeCameraModel(reader);
            }
        }
    }

    /// <summary>
    /// Fills the caller's PinholeCameraModel list from data. Both arguments are checked up front,
    /// and ReadPinholeCameraModelList receives the list directly.
    /// </summary>
    internal static void PopulatePinholeCameraModelList(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.PinholeCameraModel> value)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadPinholeCameraModelList(reader, value);
            }
        }
    }

    /// <summary>
    /// Native-pointer path for a whole camera model. Serializer.Write writes the value through the
    /// writer's raw pointer, then the type named by typeName reads those bytes as runtime data.
    /// </summary>
    internal static unsafe Garmetra.Data SerializePinholeCameraModelToData(BravaRex.PinholeCameraModel value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var ptr = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                var type = Garmetra.Type.Env.GetType(typeName);
                return type.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Writes the list with WritePinholeCameraModelList on the managed writer. The named type then
    /// reads the bytes back as a single data value.
    /// </summary>
    internal static Garmetra.Data SerializePinholeCameraModelListToData(System.Collections.Generic.IList<BravaRex.PinholeCameraModel> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            WritePinholeCameraModelList(writer, value);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                var type = Garmetra.Type.Env.GetType(typeName);
                return type.ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// The value first becomes data through SerializePinholeCameraModelToData, which uses its own
    /// writer. The data is then written into this writer by the same named type and exported.
    /// </summary>
    internal static byte[] SerializePinholeCameraModel(BravaRex.PinholeCameraModel value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = SerializePinholeCameraModelToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of SerializePinholeCameraModel. It goes from list to data, then to bytes, with
    /// typeName resolved once in each of the two steps.
    /// </summary>
    internal static byte[] SerializePinholeCameraModelList(System.Collections.Generic.IList<BravaRex.PinholeCameraModel> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            var data = SerializePinholeCameraModelListToData(value, deepCopy, typeName);
            var type = Garmetra.Type.Env.GetType(typeName);
            type.WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Decodes a Pixel from runtime data. data.Type writes the data, then ReadPixel reads the
    /// writer's buffer with the same BinaryMode the writer used.
    /// </summary>
    internal static BravaRex.Pixel DeserializePixel(Garmetra.Data data, bool deepCopy)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                return ReadPixel(reader);
            }
        }
    }

    /// <summary>
    /// Fills the caller's Pixel list from data, following the same guard, write and read steps as
    /// the other Populate methods. ReadPixelList receives the list directly.
    /// </summary>
    internal static void PopulatePixelList(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.Pixel> value)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");
        if (value == null)
            throw new System.ArgumentNullException("value");
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
            {
                ReadPixelList(reader, value);
            }
        }
    }
}
