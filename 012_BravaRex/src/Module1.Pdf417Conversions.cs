/*
 * Converts path fitting fields, PCA models, PDF417 codes and PDF417 code parameters to and from
 * Garmetra.Data, one value or a list at a time, by round-tripping through a binary buffer. Every
 * conversion writes one side into a BinaryWriter, then opens a BinaryReader over that writer's
 * Buffer and reads the other side, all inside the writer's using block. The deepCopy flag picks
 * BinaryMode.External when true and Internal when false, and each writer and reader in a method
 * gets that same mode. The Serialize methods chain two steps: first a Convert method turns the
 * value into Data, then that Data is written again in the format of the type named by typeName and
 * exported as bytes.
 */
using System;
using BravaRex;
using System.Collections.Generic;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
    /// <summary>
    /// Reads a Garmetra.Data holding a list back into PathFittingField items. The data is written
    /// out in its own Type's binary format, and those bytes are parsed by ReadPathFittingFieldList
    /// into the caller's list. Both arguments are checked for null before any writer is created, so
    /// a null input never allocates a buffer.
    /// </summary>
    internal static void FillPathFittingFieldsFromData(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<PathFittingField> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }
        // The writer is the only owner of the intermediate bytes, and they exist only for the life
        // of this block.
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            // The reader works directly on writer.Buffer, so it has to be created and fully read
            // before the enclosing using disposes the writer.
            using (var readable = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadPathFittingFieldList(readable, value);
            }
        }
    }

    /// <summary>
    /// Converts a single value to Data. Serializer.Write encodes the value through the writer's
    /// native pointer, which is why the method is unsafe. The Garmetra type found in Type.Env under
    /// typeName then parses those bytes, so its layout has to match what Serializer.Write emits for
    /// PathFittingField.
    /// </summary>
    internal unsafe static Garmetra.Data ConvertPathFittingFieldToData(PathFittingField value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(writer1.NativeWriter.ToPointer(), value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// List variant of the conversion above, using WritePathFittingFieldList in place of
    /// Serializer.Write. Unlike the Fill method it does not check value for null itself.
    /// </summary>
    internal static Garmetra.Data ConvertPathFittingFieldsToData(IList<PathFittingField> value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WritePathFittingFieldList(writer1, value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// Produces bytes in two passes. ConvertPathFittingFieldToData builds the Data with its own
    /// writer and reader. The type named by typeName then writes that Data into a fresh writer, so
    /// the exported bytes follow that type's binary layout rather than the raw Serializer output.
    /// </summary>
    internal static byte[] SerializePathFittingField(PathFittingField value, bool deepCopy, string typeName)
    {
        Garmetra.Data dat = ConvertPathFittingFieldToData(value, deepCopy, typeName);
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer1, dat);
            // ExportData runs before the writer is disposed, so the bytes are taken while the
            // buffer is still valid.
            return writer1.ExportData();
        }
    }

    /// <summary>
    /// List version of the serializer above. It uses the same lookup by typeName for both passes,
    /// so the type that parses the list is the one that writes it out.
    /// </summary>
    internal static byte[] SerializePathFittingFields(IList<PathFittingField> value, bool deepCopy, string typeName)
    {
        Garmetra.Data dat = ConvertPathFittingFieldsToData(value, deepCopy, typeName);
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer1, dat);
            return writer1.ExportData();
        }
    }

    /// <summary>
    /// Reverse of ConvertPcaModelToData. The data is written by its own Type, not by a name lookup,
    /// and ReadPCAModel parses exactly one model from the resulting bytes.
    /// </summary>
    internal static BravaRex.PCAModel ReadPcaModel(Garmetra.Data data, bool deepCopy)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer1, data);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadPCAModel(readable);
            }
        }
    }

    /// <summary>
    /// Same round trip as the path fitting fields fill. ReadPCAModelList receives the caller's list
    /// and fills it from the data's binary form.
    /// </summary>
    internal static void FillPcaModelsFromData(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.PCAModel> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var readable = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadPCAModelList(readable, value);
            }
        }
    }

    /// <summary>
    /// Encodes one PCAModel through the native pointer and has the type named typeName parse it
    /// into Data.
    /// </summary>
    internal unsafe static Garmetra.Data ConvertPcaModelToData(BravaRex.PCAModel value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(writer1.NativeWriter.ToPointer(), value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// Writes the whole list with WritePCAModelList, then has the named type read it back as a
    /// single Data value.
    /// </summary>
    internal static Garmetra.Data ConvertPcaModelsToData(IList<BravaRex.PCAModel> value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WritePCAModelList(writer1, value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// Converts to Data first, then re-encodes that Data with the same named type and returns the
    /// exported bytes.
    /// </summary>
    internal static byte[] SerializePcaModel(BravaRex.PCAModel value, bool deepCopy, string typeName)
    {
        Garmetra.Data dat = ConvertPcaModelToData(value, deepCopy, typeName);
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer1, dat);
            return writer1.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of SerializePcaModel, chaining ConvertPcaModelsToData and a second write
    /// through the named type.
    /// </summary>
    internal static byte[] SerializePcaModels(IList<BravaRex.PCAModel> value, bool deepCopy, string typeName)
    {
        Garmetra.Data dat = ConvertPcaModelsToData(value, deepCopy, typeName);
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer1, dat);
            return writer1.ExportData();
        }
    }

    /// <summary>
    /// Writes data with its own Type, then parses a single PDF417Code from the bytes with
    /// ReadPDF417Code. A null data throws before any buffer is allocated.
    /// </summary>
    internal static BravaRex.PDF417Code ReadPdf417Code(Garmetra.Data data, bool deepCopy)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer1, data);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadPDF417Code(readable);
            }
        }
    }

    /// <summary>
    /// Fills the caller's list with PDF417Code items read by ReadPDF417CodeList from the data's
    /// binary form. Both arguments are null-checked first.
    /// </summary>
    internal static void FillPdf417CodesFromData(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.PDF417Code> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var readable = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadPDF417CodeList(readable, value);
            }
        }
    }

    /// <summary>
    /// Encodes one PDF417Code through the writer's native pointer, then has the type named typeName
    /// parse those bytes into Data.
    /// </summary>
    internal unsafe static Garmetra.Data ConvertPdf417CodeToData(BravaRex.PDF417Code value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(writer1.NativeWriter.ToPointer(), value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// Writes the list with WritePDF417CodeList and has the type named typeName read it back as one
    /// Data.
    /// </summary>
    internal static Garmetra.Data ConvertPdf417CodesToData(IList<BravaRex.PDF417Code> value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WritePDF417CodeList(writer1, value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// Two-pass serialization: the Convert step builds the Data, then the same named type writes it
    /// into a fresh buffer whose bytes are exported.
    /// </summary>
    internal static byte[] SerializePdf417Code(BravaRex.PDF417Code value, bool deepCopy, string typeName)
    {
        Garmetra.Data dat = ConvertPdf417CodeToData(value, deepCopy, typeName);
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer1, dat);
            return writer1.ExportData();
        }
    }

    /// <summary>
    /// List version. The intermediate Data comes from ConvertPdf417CodesToData, and the exported
    /// bytes follow the named type's layout.
    /// </summary>
    internal static byte[] SerializePdf417Codes(IList<BravaRex.PDF417Code> value, bool deepCopy, string typeName)
    {
        Garmetra.Data dat = ConvertPdf417CodesToData(value, deepCopy, typeName);
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer1, dat);
            return writer1.ExportData();
        }
    }

    /// <summary>
    /// Parses one PDF417CodeParams from the bytes produced when data's own Type writes it.
    /// </summary>
    internal static BravaRex.PDF417CodeParams ReadPdf417CodeParams(Garmetra.Data data, bool deepCopy)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer1, data);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadPDF417CodeParams(readable);
            }
        }
    }

    /// <summary>
    /// Fills the caller's list with ReadPDF417CodeParamsList after null-checking data and value.
    /// </summary>
    internal static void FillPdf417CodeParamsFromData(Garmetra.Data data, bool deepCopy, System.Collections.Generic.IList<BravaRex.PDF417CodeParams> value)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }
        if (value == null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);
            using (var readable = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadPDF417CodeParamsList(readable, value);
            }
        }
    }

    /// <summary>
    /// Encodes one parameter set with Serializer.Write through the native pointer and converts it
    /// into Data of the type named typeName.
    /// </summary>
    internal unsafe static Garmetra.Data ConvertPdf417CodeParamsToData(BravaRex.PDF417CodeParams value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(writer1.NativeWriter.ToPointer(), value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }

    /// <summary>
    /// List conversion for parameter sets. WritePDF417CodeParamsList encodes the items, and the
    /// named type reads the buffer back as one Data value. No serializer method for parameter sets
    /// follows here.
    /// </summary>
    internal static Garmetra.Data ConvertPdf417CodeParamsListToData(IList<BravaRex.PDF417CodeParams> value, bool deepCopy, string typeName)
    {
        using (var writer1 = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WritePDF417CodeParamsList(writer1, value);
            using (var readable = new BinaryReader(writer1.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(readable);
            }
        }
    }
}
