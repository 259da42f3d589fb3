/*
 * Converts OCR SVM models, organic models, output surface formats, paths and path fitting fields
 * between their typed form, the generic Data form and exported byte arrays, always by passing
 * through an in-memory binary buffer. Each conversion writes with one side's serializer into a
 * BravaRex.Garmetra.BinaryWriter, then opens a BinaryReader over that writer's Buffer and reads
 * with the other side's reader. Typed-to-Data methods look up the target type by name in
 * Garmetra.Type.Env, while Data-to-typed methods use the type carried by the Data itself. The
 * Serialize methods first call the matching typed-to-Data method and then write the result a
 * second time. deepCopy picks BinaryMode.External when true and Internal when false, and every
 * writer and reader in one call gets that same mode.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Garmetra;
using BravaRex;

internal partial class Module1
{
    /// <summary>
    /// Builds a Data from a list of OCR SVM models. The list is written with WriteOcrSvmModels, and
    /// the resulting bytes are read back as the type registered under typeName, so that type must
    /// read the layout WriteOcrSvmModels produces. SerializeOcrModelList uses this as its first
    /// pass.
    /// </summary>
    internal static Data RoundTripOcrModelList(IList<OcrSvmModel> value, bool deepCopy, string typeName)
    {
        // deepCopy true selects BinaryMode.External and false selects Internal; the reader below
        // receives the same choice, so both ends use one mode.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Module1.WriteOcrSvmModels(writer, value);

            // The reader is opened over writer.Buffer inside the writer's using block. As a
            // result, the writer is disposed only after reading has finished and the Data has been
            // produced.
            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Produces the exported bytes for one OCR SVM model in two passes. The model first becomes
    /// Data through ConvertOcrSvmModelToData with the same deepCopy and typeName, and that Data is
    /// then written out by the named type's WriteDataToBinary. The returned bytes therefore follow
    /// the layout of the type named by typeName.
    /// </summary>
    internal static byte[] SerializeOcrModel(OcrSvmModel value, bool deepCopy, string typeName)
    {
        Data data = Module1.ConvertOcrSvmModelToData(value, deepCopy, typeName);

        // A fresh writer, separate from the one used during the first conversion, holds the second
        // pass.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            // ExportData is evaluated before the using block disposes the writer, so the array is
            // taken while the writer is still open.
            return writer.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of SerializeOcrModel. The list becomes Data through RoundTripOcrModelList,
    /// and that Data is then written again by the named type and exported. typeName is looked up
    /// once in each pass, both times with the same name.
    /// </summary>
    internal static byte[] SerializeOcrModelList(IList<OcrSvmModel> value, bool deepCopy, string typeName)
    {
        Data data = Module1.RoundTripOcrModelList(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// Turns a Data back into an OrganicModel. The Data is written by its own Type rather than a
    /// named one, and ReadOrganicModel then reads those bytes, so the Data's type has to emit the
    /// layout ReadOrganicModel expects.
    /// </summary>
    internal static OrganicModel DeserializeOrganicModel(Data data, bool deepCopy)
    {
        // The null check comes before any writer is created, because data.Type is dereferenced
        // below.
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // Example: with deepCopy false, this writer and the reader below both run in
        // BinaryMode.Internal; with true, both run in External.
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Module1.ReadOrganicModel(reader);
            }
        }
    }

    /// <summary>
    /// Fills a caller-supplied list of organic models from a Data instead of returning a new one.
    /// The Data is written with its own type, and ReadOrganicModelList then reads those bytes into
    /// value.
    /// </summary>
    internal static void FillOrganicModelList(Data data, bool deepCopy, IList<OrganicModel> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // Both arguments are checked before any buffer work, so a null list stops the call before
        // anything is written.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                Module1.ReadOrganicModelList(reader, value);
            }
        }
    }

    /// <summary>
    /// Converts one OrganicModel into Data by writing it with BravaRex.Serialization.Serializer and
    /// reading the bytes back as the type registered under typeName. It is the first pass of
    /// SerializeOrganicModel. Neither value nor typeName is checked here.
    /// </summary>
    internal static unsafe Data OrganicModelToData(OrganicModel value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            // Serializer.Write takes a raw pointer obtained from writer.NativeWriter, which is why
            // the method is declared unsafe; the write goes through this writer, whose Buffer the
            // reader opens next.
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// List form of OrganicModelToData. WriteOrganicModelList produces the bytes instead of the
    /// pointer-based Serializer, so no unsafe context is needed.
    /// </summary>
    internal static Data OrganicModelListToData(IList<OrganicModel> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Module1.WriteOrganicModelList(writer, value);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Takes one OrganicModel to Data through OrganicModelToData, then to bytes through the named
    /// type's WriteDataToBinary.
    /// </summary>
    internal static byte[] SerializeOrganicModel(OrganicModel value, bool deepCopy, string typeName)
    {
        Data data = Module1.OrganicModelToData(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// Same two-pass path as SerializeOrganicModel, applied to a list, with OrganicModelListToData
    /// as the first pass.
    /// </summary>
    internal static byte[] SerializeOrganicModelList(IList<OrganicModel> value, bool deepCopy, string typeName)
    {
        Data data = Module1.OrganicModelListToData(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// Reads an OutputSurfaceFormat out of a Data. The Data is written with data.Type and the bytes
    /// are handed to ReadOutputSurfaceFormat; a null data throws ArgumentNullException before any
    /// buffer is made.
    /// </summary>
    internal static OutputSurfaceFormat DeserializeOutputSurfaceFormat(Data data, bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Module1.ReadOutputSurfaceFormat(reader);
            }
        }
    }

    /// <summary>
    /// Fills value with output surface formats read from data. data is checked first and value
    /// second, so when both are null the exception names data.
    /// </summary>
    internal static void FillOutputSurfaceFormatList(Data data, bool deepCopy, IList<OutputSurfaceFormat> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                Module1.ReadOutputSurfaceFormatList(reader, value);
            }
        }
    }

    /// <summary>
    /// Writes one OutputSurfaceFormat through the pointer-based Serializer and reads it back as the
    /// type named typeName. This yields the Data that SerializeOutputSurfaceFormat then exports.
    /// </summary>
    internal static unsafe Data OutputSurfaceFormatToData(OutputSurfaceFormat value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Writes the list with WriteOutputSurfaceFormatList and reads the bytes as the named type;
    /// SerializeOutputSurfaceFormatList builds on this.
    /// </summary>
    internal static Data OutputSurfaceFormatListToData(IList<OutputSurfaceFormat> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Module1.WriteOutputSurfaceFormatList(writer, value);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Exports one OutputSurfaceFormat as bytes. The value becomes Data through
    /// OutputSurfaceFormatToData, is written again by the named type, and the writer's contents are
    /// returned through ExportData.
    /// </summary>
    internal static byte[] SerializeOutputSurfaceFormat(OutputSurfaceFormat value, bool deepCopy, string typeName)
    {
        Data data = Module1.OutputSurfaceFormatToData(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// List form of SerializeOutputSurfaceFormat, with OutputSurfaceFormatListToData as the first
    /// pass.
    /// </summary>
    internal static byte[] SerializeOutputSurfaceFormatList(IList<OutputSurfaceFormat> value, bool deepCopy, string typeName)
    {
        Data data = Module1.OutputSurfaceFormatListToData(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// BravaRex.Path is written fully qualified here and in the other path methods because both
    /// System.IO and BravaRex are imported, which would make a bare Path ambiguous. The Data is
    /// written with its own type and then read by ReadPath.
    /// </summary>
    internal static BravaRex.Path DeserializePath(Data data, bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Module1.ReadPath(reader);
            }
        }
    }

    /// <summary>
    /// Fills value with paths read from data through ReadPathList, after checking data and then
    /// value for null.
    /// </summary>
    internal static void FillPathList(Data data, bool deepCopy, IList<BravaRex.Path> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                Module1.ReadPathList(reader, value);
            }
        }
    }

    /// <summary>
    /// Converts one path to Data through the pointer-based Serializer and the type named typeName;
    /// SerializePath calls this first.
    /// </summary>
    internal static unsafe Data PathToData(BravaRex.Path value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            BravaRex.Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Writes the path list with WritePathList and reads the bytes back as the type named typeName.
    /// </summary>
    internal static Data PathListToData(IList<BravaRex.Path> value, bool deepCopy, string typeName)
    {
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Module1.WritePathList(writer, value);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>
    /// Takes one path to Data through PathToData, writes that Data with the named type, and returns
    /// the exported bytes.
    /// </summary>
    internal static byte[] SerializePath(BravaRex.Path value, bool deepCopy, string typeName)
    {
        Data data = Module1.PathToData(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// Two-pass export for a list of paths, with PathListToData as the first pass.
    /// </summary>
    internal static byte[] SerializePathList(IList<BravaRex.Path> value, bool deepCopy, string typeName)
    {
        Data data = Module1.PathListToData(value, deepCopy, typeName);

        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);

            return writer.ExportData();
        }
    }

    /// <summary>
    /// Reads a PathFittingField from data, using data.Type to write the bytes and
    /// ReadPathFittingField to read them. As with the other Deserialize methods, a null data throws
    /// before any buffer exists.
    /// </summary>
    internal static PathFittingField DeserializePathFittingField(Data data, bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        using (BravaRex.Garmetra.BinaryWriter writer = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
            data.Type.WriteDataToBinary(writer, data);

            using (BravaRex.Garmetra.BinaryReader reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)) {
                return Module1.ReadPathFittingField(reader);
            }
        }
    }

}
