/*
 * Converts values of several types (Box3D, ByteBuffer, CharacterFeatures, CharacterSample,
 * Circle2D and their lists) to and from Garmetra.Data or byte arrays by round-tripping through one
 * in-memory binary buffer. Each conversion writes the source into a Garmetra BinaryWriter, opens a
 * BinaryReader over that writer's Buffer, and reads the target form back. The reader is disposed
 * in an inner finally before the writer's outer finally runs. The deepCopy flag becomes the
 * BinaryMode, 1 when true and 0 when false, and writer and reader always get the same mode. The
 * ToBytes methods build a Data with the matching ToData method, then encode it again with a second
 * writer.
 */
using System.Collections.Generic;
using BravaRex;

internal partial class Module1
{
    /// <summary>
    /// Turns the list into Data by writing it with WriteBox3DList and letting the Garmetra type
    /// named by typeName parse those bytes, so the list layout must be one that type can read.
    /// </summary>
    internal static Garmetra.Data Box3DListToData(IList<Box3D> value, bool deepCopy, string typeName)
    {
        // The cast maps deepCopy true to BinaryMode 1 and false to 0; the reader below repeats the
        // same expression so both sides agree on the mode.
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            WriteBox3DList(writer, value);
            // The reader wraps writer.Buffer, so it is created after all writing is done and is
            // disposed before the writer that owns the buffer.
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                // An unknown typeName or bytes that do not fit the type fail here, and both
                // finally blocks still dispose reader and writer; on success the Data is returned
                // before the disposals run.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Takes two binary passes: the value is first turned into Data through Box3DToData with a
    /// first writer, then that Data is written again by a second, fresh writer here.
    /// </summary>
    internal static byte[] Box3DToBytes(Box3D value, bool deepCopy, string typeName)
    {
        var garmetraMessage = Box3DToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            // The type is looked up by name again rather than taken from garmetraMessage.Type, so
            // the same typeName drives both passes.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            // ExportData is called while the writer is still alive; the array it returns is what
            // the caller keeps after Dispose in the finally.
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// List counterpart of Box3DToBytes: Box3DListToData does the first pass and this writer does
    /// the second, with the same mode and typeName in both.
    /// </summary>
    internal static byte[] Box3DListToBytes(IList<Box3D> value, bool deepCopy, string typeName)
    {
        var garmetraMessage = Box3DListToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Reverse direction: the Data is serialized by its own Type, so no typeName is needed, and
    /// ReadByteBuffer parses the bytes into the result.
    /// </summary>
    internal static BravaRex.ByteBuffer DataToByteBuffer(Garmetra.Data data, bool deepCopy)
    {
        // ReferenceEquals tests for null without going through any user-defined == operator on
        // Data.
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            // data.Type must write a layout ReadByteBuffer accepts, because the reader starts at
            // the beginning of this same buffer.
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return ReadByteBuffer(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's list instead of returning one; both arguments are checked before any
    /// writer is created, so a null argument allocates nothing.
    /// </summary>
    internal static void DataToByteBufferList(Garmetra.Data data, bool deepCopy, IList<BravaRex.ByteBuffer> value)
    {
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        if (global::System.Object.ReferenceEquals(value, null))
        {
            // The literal gives the same parameter name nameof(value) would.
            throw new global::System.ArgumentNullException("value");
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                // ReadByteBufferList adds into value; what happens to items already in the list
                // depends on that helper.
                ReadByteBufferList(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Unlike the list version, the single value is written through Serializer.Write on a raw
    /// pointer from the writer's NativeWriter, which is why the method is unsafe.
    /// </summary>
    internal static unsafe Garmetra.Data ByteBufferToData(BravaRex.ByteBuffer value, bool deepCopy, string typeName)
    {
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            {
                // The inner block limits nativeWriter to the write; the pointer is only meaningful
                // while the writer is alive and is not used after reading starts.
                var nativeWriter = writer.NativeWriter;
                BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            }

            // The reader sees the bytes Serializer.Write put through the native pointer because
            // both work on the same writer buffer.
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Same path as Box3DListToData, with WriteByteBufferList producing the bytes that the type
    /// named by typeName parses.
    /// </summary>
    internal static Garmetra.Data ByteBufferListToData(IList<BravaRex.ByteBuffer> value, bool deepCopy, string typeName)
    {
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            WriteByteBufferList(writer, value);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// For example, with deepCopy true the buffer is encoded once by Serializer.Write in mode 1,
    /// parsed into Data, then encoded again in mode 1 by this second writer before export.
    /// </summary>
    internal static byte[] ByteBufferToBytes(BravaRex.ByteBuffer value, bool deepCopy, string typeName)
    {
        var garmetraMessage = ByteBufferToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// The first pass goes through ByteBufferListToData, so a list that WriteByteBufferList or the
    /// named type cannot handle fails before this writer is created.
    /// </summary>
    internal static byte[] ByteBufferListToBytes(IList<BravaRex.ByteBuffer> value, bool deepCopy, string typeName)
    {
        var garmetraMessage = ByteBufferListToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Same shape as DataToByteBuffer: the Data writes itself with its own Type and
    /// ReadCharacterFeatures parses the result from offset zero.
    /// </summary>
    internal static BravaRex.CharacterFeatures DataToCharacterFeatures(Garmetra.Data data, bool deepCopy)
    {
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return ReadCharacterFeatures(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Fills the supplied list through ReadCharacterFeaturesList; data and value are both
    /// null-checked first, each reported under its own parameter name.
    /// </summary>
    internal static void DataToCharacterFeaturesList(Garmetra.Data data, bool deepCopy, IList<BravaRex.CharacterFeatures> value)
    {
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        if (global::System.Object.ReferenceEquals(value, null))
        {
            throw new global::System.ArgumentNullException("value");
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                // Only runs after data.Type has written the whole Data, since the reader is
                // created over the finished buffer.
                ReadCharacterFeaturesList(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Writes one CharacterFeatures directly through the native pointer, as ByteBufferToData does,
    /// then parses it with the type named by typeName.
    /// </summary>
    internal static unsafe Garmetra.Data CharacterFeaturesToData(BravaRex.CharacterFeatures value, bool deepCopy, string typeName)
    {
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            {
                var nativeWriter = writer.NativeWriter;
                // Serializer.Write works on the raw native pointer, so the value's encoding goes
                // straight into the writer's buffer without a managed Write helper.
                BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            }

            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// WriteCharacterFeaturesList lays out the whole list in one buffer, and the named type reads
    /// it back as a single Data.
    /// </summary>
    internal static Garmetra.Data CharacterFeaturesListToData(IList<BravaRex.CharacterFeatures> value, bool deepCopy, string typeName)
    {
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            WriteCharacterFeaturesList(writer, value);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Two writers exist in sequence: CharacterFeaturesToData creates and disposes its own writer
    /// before this one is created, so only one buffer is open at a time.
    /// </summary>
    internal static byte[] CharacterFeaturesToBytes(BravaRex.CharacterFeatures value, bool deepCopy, string typeName)
    {
        var garmetraMessage = CharacterFeaturesToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Calls CharacterFeaturesListToData first; its writer and reader are already disposed when
    /// this writer is created.
    /// </summary>
    internal static byte[] CharacterFeaturesListToBytes(IList<BravaRex.CharacterFeatures> value, bool deepCopy, string typeName)
    {
        var garmetraMessage = CharacterFeaturesListToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Converts Data back to a CharacterSample: the Data writes itself and ReadCharacterSample
    /// reads it, so the Data's type must match what that reader expects.
    /// </summary>
    internal static BravaRex.CharacterSample DataToCharacterSample(Garmetra.Data data, bool deepCopy)
    {
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                // The returned sample is produced while the reader is open; disposal follows in
                // the finally blocks.
                return ReadCharacterSample(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Same checks and order as the other list readers: reject null data, reject a null target
    /// list, then write, read and fill.
    /// </summary>
    internal static void DataToCharacterSampleList(Garmetra.Data data, bool deepCopy, IList<BravaRex.CharacterSample> value)
    {
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        if (global::System.Object.ReferenceEquals(value, null))
        {
            throw new global::System.ArgumentNullException("value");
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                ReadCharacterSampleList(reader, value);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// The single sample goes through Serializer.Write on the native pointer, and the type named by
    /// typeName must accept that encoding.
    /// </summary>
    internal static unsafe Garmetra.Data CharacterSampleToData(BravaRex.CharacterSample value, bool deepCopy, string typeName)
    {
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            {
                var nativeWriter = writer.NativeWriter;
                BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
            }

            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// The sample list is written with WriteCharacterSampleList before any reader exists, so the
    /// reader sees the complete list.
    /// </summary>
    internal static Garmetra.Data CharacterSampleListToData(IList<BravaRex.CharacterSample> value, bool deepCopy, string typeName)
    {
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            WriteCharacterSampleList(writer, value);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// For example, with deepCopy false both the CharacterSampleToData pass and the export pass
    /// below use BinaryMode 0.
    /// </summary>
    internal static byte[] CharacterSampleToBytes(BravaRex.CharacterSample value, bool deepCopy, string typeName)
    {
        var garmetraMessage = CharacterSampleToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Two-pass list export: CharacterSampleListToData builds the Data, and this writer serializes
    /// it again with the type looked up by typeName.
    /// </summary>
    internal static byte[] CharacterSampleListToBytes(IList<BravaRex.CharacterSample> value, bool deepCopy, string typeName)
    {
        var garmetraMessage = CharacterSampleListToData(value, deepCopy, typeName);
        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, garmetraMessage);
            return writer.ExportData();
        }
        finally
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// Same pattern as the other DataTo methods: null check, self-serialize through data.Type, then
    /// ReadCircle2D parses the result.
    /// </summary>
    internal static BravaRex.Circle2D DataToCircle2D(Garmetra.Data data, bool deepCopy)
    {
        if (global::System.Object.ReferenceEquals(data, null))
        {
            throw new global::System.ArgumentNullException(nameof(data));
        }

        var writer = new global::BravaRex.Garmetra.BinaryWriter(((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
        try
        {
            data.Type.WriteDataToBinary(writer, data);
            var reader = new global::BravaRex.Garmetra.BinaryReader(writer.Buffer, ((global::BravaRex.Garmetra.BinaryMode)(deepCopy ? 1 : 0)));
            try
            {
                // ReadCircle2D reads from the start of the buffer that data.Type just filled, so
                // its layout must match that type's output.
                return ReadCircle2D(reader);
            }
            finally
            {
                reader.Dispose();
            }
        }
        finally
        {
            writer.Dispose();
        }
    }
}
