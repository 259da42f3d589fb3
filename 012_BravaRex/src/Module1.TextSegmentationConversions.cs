/*
 * Converts texem models, text segmentations, segmentation methods and thresholding methods between
 * Garmetra.Data values, typed .NET values and exported byte arrays by round-tripping through a
 * temporary binary buffer. Read and Wrap methods fill a BinaryWriter, then decode from a
 * BinaryReader built over writer.Buffer. Read methods fill it from the Data value's own type, and
 * Wrap methods fill it from a typed serializer. The deepCopy flag gives BinaryMode.External when
 * true and BinaryMode.Internal when false, and the same mode goes to both sides of each round
 * trip. Export methods call the matching Wrap method first and then serialize that Data a second
 * time to get bytes.
 */
using System;
using System.Collections.Generic;
using BravaRex;
using BravaRex.Garmetra;

internal partial class Module1
{
    /// <summary>
    /// Re-serializes data with its runtime type and decodes the buffer through ReadTexemModelList
    /// into the caller's list, so results arrive in value rather than as a return. The bytes
    /// data.Type writes must be in the list layout that reader expects.
    /// </summary>
    internal static void ReadTexemModelsFromData(Garmetra.Data data, bool deepCopy, IList<TexemModel> value)
    {
        // Both null checks run before any writer is allocated, so a null argument throws
        // ArgumentNullException without touching the buffer.
        if (data == null) throw new ArgumentNullException(nameof(data));
        if (value == null) throw new ArgumentNullException(nameof(value));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            // The reader is created over writer.Buffer only after the write above has filled it.
            // It is nested inside the writer's using, so it is disposed before the buffer's owner.
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadTexemModelList(reader, value);
            }
        }
    }

    /// <summary>
    /// Writes one TexemModel with the generic BravaRex serializer through a raw pointer to the
    /// writer's native writer, which is why the method is marked unsafe. The type registered under
    /// typeName then reads that buffer back as Data. Neither value nor typeName is null-checked
    /// here.
    /// </summary>
    internal unsafe static Garmetra.Data WrapTexemModelAsData(TexemModel value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The lookup by typeName decides how the bytes are interpreted, so the named type
                // must read the layout Serializer.Write produced.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// List counterpart of the single wrap. WriteTexemModelList writes the whole sequence instead
    /// of the pointer-based serializer, so no unsafe context is needed. typeName must name a type
    /// that reads that list layout.
    /// </summary>
    internal static Garmetra.Data WrapTexemModelsAsData(IList<TexemModel> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteTexemModelList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Produces bytes in two passes. WrapTexemModelAsData turns the model into Data, resolving
    /// typeName once. The same name is then resolved again, and that type writes the Data into a
    /// fresh writer whose ExportData result is returned. With deepCopy false, both writers and the
    /// reader involved use BinaryMode.Internal.
    /// </summary>
    internal static byte[] ExportTexemModelBytes(TexemModel value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = WrapTexemModelAsData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // The named type writes here, not data.Type, so the exported layout follows typeName.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same two-pass export as the single-model version. The intermediate Data comes from
    /// WrapTexemModelsAsData, so the list layout is what gets exported.
    /// </summary>
    internal static byte[] ExportTexemModelListBytes(IList<TexemModel> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = WrapTexemModelsAsData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Reads exactly one segmentation through ReadTextSegmentation; an empty or list-shaped data
    /// value is not checked for here and goes straight to that reader.
    /// </summary>
    internal static TextSegmentation ReadTextSegmentation(Garmetra.Data data, bool deepCopy)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // Serializing with data.Type rather than a caller-supplied name means the bytes
            // reflect the Data's actual type, whatever the reader below expects.
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadTextSegmentation(reader);
            }
        }
    }

    /// <summary>
    /// Decodes into the supplied list through ReadTextSegmentationList. Both arguments are checked
    /// first, so a null list fails before data is serialized.
    /// </summary>
    internal static void ReadTextSegmentations(Garmetra.Data data, bool deepCopy, IList<TextSegmentation> value)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));
        if (value == null) throw new ArgumentNullException(nameof(value));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadTextSegmentationList(reader, value);
            }
        }
    }

    /// <summary>
    /// Same pointer-based single write as the texem wrap, applied to one TextSegmentation. The
    /// buffer is then read back as Data by the type named typeName.
    /// </summary>
    internal unsafe static Garmetra.Data WrapTextSegmentationAsData(TextSegmentation value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// WriteTextSegmentationList produces the sequence layout, which the named type then reads as a
    /// single Data value holding the list.
    /// </summary>
    internal static Garmetra.Data WrapTextSegmentationsAsData(IList<TextSegmentation> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteTextSegmentationList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// First builds Data through WrapTextSegmentationAsData, then writes it again with the named
    /// type to get the returned byte array. The value therefore passes through the buffer twice.
    /// </summary>
    internal static byte[] ExportTextSegmentationBytes(TextSegmentation value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = WrapTextSegmentationAsData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of the export. Its bytes carry the layout WriteTextSegmentationList produced, as
    /// read and rewritten by the named type.
    /// </summary>
    internal static byte[] ExportTextSegmentationListBytes(IList<TextSegmentation> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = WrapTextSegmentationsAsData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Single-value read decoded by ReadTextSegmentationMethod; the deepCopy flag only chooses the
    /// BinaryMode used for the temporary writer and reader.
    /// </summary>
    internal static TextSegmentationMethod ReadTextSegmentationMethod(Garmetra.Data data, bool deepCopy)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The inner reader returns before either using block ends, so the decoded method
                // is obtained while the buffer is still alive.
                return ReadTextSegmentationMethod(reader);
            }
        }
    }

    /// <summary>
    /// Fills value through ReadTextSegmentationMethodList, with the same null checks and the same
    /// write-then-read order as the other list readers.
    /// </summary>
    internal static void ReadTextSegmentationMethods(Garmetra.Data data, bool deepCopy, IList<TextSegmentationMethod> value)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));
        if (value == null) throw new ArgumentNullException(nameof(value));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadTextSegmentationMethodList(reader, value);
            }
        }
    }

    /// <summary>
    /// Single TextSegmentationMethod wrap. Serializer.Write takes the writer's native pointer, so
    /// the method must run in an unsafe context.
    /// </summary>
    internal unsafe static Garmetra.Data WrapTextSegmentationMethodAsData(TextSegmentationMethod value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// List wrap for segmentation methods. The list writer runs before the reader is created over
    /// the buffer it filled.
    /// </summary>
    internal static Garmetra.Data WrapTextSegmentationMethodsAsData(IList<TextSegmentationMethod> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteTextSegmentationMethodList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Two-pass export: wrap to Data, then serialize that Data with the type resolved from
    /// typeName, and return ExportData from the second writer.
    /// </summary>
    internal static byte[] ExportTextSegmentationMethodBytes(TextSegmentationMethod value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = WrapTextSegmentationMethodAsData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List export built on WrapTextSegmentationMethodsAsData. typeName is resolved in both passes,
    /// so it must name the same list-reading type each time.
    /// </summary>
    internal static byte[] ExportTextSegmentationMethodListBytes(IList<TextSegmentationMethod> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = WrapTextSegmentationMethodsAsData(value, deepCopy, typeName);
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>
    /// Single-value read decoded by ReadTextThresholdingMethod, following the same write-then-read
    /// round trip through a temporary buffer.
    /// </summary>
    internal static TextThresholdingMethod ReadTextThresholdingMethod(Garmetra.Data data, bool deepCopy)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // data.Type writes the value, and the ReadTextThresholdingMethod overload then decodes
            // exactly one value from that buffer.
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadTextThresholdingMethod(reader);
            }
        }
    }

    /// <summary>
    /// Fills value through ReadTextThresholdingMethodList. It rejects a null data or list before
    /// any serialization happens.
    /// </summary>
    internal static void ReadTextThresholdingMethods(Garmetra.Data data, bool deepCopy, IList<TextThresholdingMethod> value)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));
        if (value == null) throw new ArgumentNullException(nameof(value));

        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadTextThresholdingMethodList(reader, value);
            }
        }
    }

    /// <summary>
    /// Single TextThresholdingMethod wrap. The pointer-based Serializer.Write fills the buffer, and
    /// the named type reads it back as Data.
    /// </summary>
    internal unsafe static Garmetra.Data WrapTextThresholdingMethodAsData(TextThresholdingMethod value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// List wrap for thresholding methods. WriteTextThresholdingMethodList fills the buffer, and
    /// the type resolved from typeName reads it back as one Data value.
    /// </summary>
    internal static Garmetra.Data WrapTextThresholdingMethodsAsData(IList<TextThresholdingMethod> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteTextThresholdingMethodList(writer, value);
            using (BinaryReader reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }
}
