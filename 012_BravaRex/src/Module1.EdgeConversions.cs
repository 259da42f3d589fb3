/*
 * Converts between the typed Edge values (EdgeGoldenTemplate, EdgeModel, EdgeModel2,
 * EdgeScanParams, EdgeScanParams3D) and the generic Garmetra.Data form, always by way of a
 * temporary binary buffer. Each method fills a BinaryWriter, then either exports its bytes or
 * opens a BinaryReader over the same buffer and parses it on the other side. Typed-to-Data methods
 * encode with the typed writer (Serializer.Write or a WriteXList helper) and decode with the
 * Garmetra type looked up by typeName. Data-to-typed methods do the reverse: they encode with
 * data.Type and decode with a ReadX helper. Every Serialize method chains a ToData call with a
 * second writer that encodes the resulting Data again. The deepCopy flag picks BinaryMode.External
 * when true and Internal when false, and each method gives the same mode to its writer and its
 * reader.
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
    /// Converts one golden template to bytes in two stages: first into the generic Garmetra.Data form
    /// for typeName, then that data is written out again through the same named type. The same
    /// typeName governs both stages, so it must name a type registered in Garmetra.Type.Env that matches
    /// the template's layout.
    /// </summary>
    internal unsafe static byte[] SerializeTemplate(BravaRex.EdgeGoldenTemplate value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        // Declared before the try so the finally can reach it; it is assigned the writer as the
        // first statement of the try, so Dispose never runs on the default value.
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            // Stage one runs before any writer exists, so if it throws (for example on a typeName
            // unknown to Env) there is nothing to dispose here.
            global::Garmetra.Data data = SerializeEdgeGoldenTemplate(value, deepCopy, typeName);
            // deepCopy true gives BinaryMode.External and false gives Internal; this is the only
            // place the flag affects the second stage.
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                // The type is looked up again by the same name used in stage one, so the bytes are
                // the named type's encoding of the data that stage produced.
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                // The return value is computed before the finally runs, so ExportData is called
                // while the writer is still undisposed.
                return com.ExportData();
            }

            finally
            {
                // Runs on both success and exception, so a failing WriteDataToBinary still
                // releases the writer.
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// List form of SerializeTemplate: stage one turns the whole list into a single Data value, so
    /// typeName must name the type of the list as a whole, and it governs both stages as well.
    /// </summary>
    internal unsafe static byte[] SerializeTemplates(System.Collections.Generic.IList<BravaRex.EdgeGoldenTemplate> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            // Any failure converting the list surfaces here, before the writer below is created.
            global::Garmetra.Data data = SerializeEdgeGoldenTemplateList(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                // Writes the single Data value that stands for the entire list, not one element at
                // a time.
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                return com.ExportData();
            }

            finally
            {
                // Released whether or not the export succeeded.
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// Turns generic data into a typed EdgeModel with no typeName: data.Type encodes the data and
    /// ReadEdgeModel parses those same bytes, so the data's own type must lay out bytes exactly as
    /// ReadEdgeModel expects.
    /// </summary>
    internal unsafe static global::BravaRex.EdgeModel DeserializeModel(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        // Checked before allocating anything; without it the data.Type access inside the try would
        // fail after a writer had already been created.
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        // The writer and the reader below take the mode from the same deepCopy test, so both sides
        // of the buffer agree on it.
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // The data serializes itself through its own Garmetra type into the writer's buffer.
            data.Type.WriteDataToBinary(com, data);
            // The reader is opened over com.Buffer, so it sees exactly the bytes written on the
            // line above.
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // The typed value is returned before either finally runs, while the buffer is
                // still open.
                return ReadEdgeModel(com2);
            }

            finally
            {
                // The reader is disposed in the inner finally, before the outer finally disposes
                // the writer whose buffer it reads; keep this nesting so the buffer outlives the
                // reader.
                com2.Dispose();
            }
        }

        finally
        {
            // Runs last, after the reader is released, on both success and exception.
            com.Dispose();
        }
    }

    /// <summary>
    /// List form of DeserializeModel: it returns nothing and instead passes the caller's list to
    /// ReadEdgeModelList to be filled from the data's bytes.
    /// </summary>
    internal unsafe static void DeserializeModelsInto(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.EdgeModel> value)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        // Both arguments are validated before the writer is allocated, so a null list fails
        // without doing any serialization work.
        if (value is null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // As in DeserializeModel, the layout comes from data.Type, which must match what
            // ReadEdgeModelList parses.
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // The results reach the caller only through value; how existing entries are
                // treated is up to ReadEdgeModelList.
                ReadEdgeModelList(com2, value);
            }

            finally
            {
                // The reader goes first, then the writer in the outer finally.
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Reverse path of DeserializeModel: the native serializer writes the model straight through
    /// the writer's native pointer, and then the named Garmetra type reads those bytes as generic data.
    /// typeName must describe exactly the layout that Serializer.Write emits for EdgeModel.
    /// </summary>
    internal unsafe static global::Garmetra.Data ModelToData(global::BravaRex.EdgeModel value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // The raw native pointer behind the writer is used only inside this try, before the
            // finally disposes the writer.
            void* ptr = com.NativeWriter.ToPointer();
            // The typed serializer writes the model straight into the writer's buffer; no Garmetra
            // type is involved on this side.
            global::BravaRex.Serialization.Serializer.Write(ptr, value);
            // The reader wraps the buffer that Serializer.Write just filled, in the same mode as
            // the writer.
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // This is where typeName matters: the named type decodes the native bytes, so a
                // mismatch shows up here as a read failure or wrong data.
                return global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(com2);
            }

            finally
            {
                // The reader is released before the writer it reads from.
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// List form of ModelToData, except that the list is written through the WriteEdgeModelList
    /// helper instead of a native pointer, so typeName must describe the layout that helper emits
    /// for the whole list.
    /// </summary>
    internal unsafe static global::Garmetra.Data ModelsToData(System.Collections.Generic.IList<BravaRex.EdgeModel> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // Encodes every element into one buffer that the named type then reads back as a
            // single Data value.
            WriteEdgeModelList(com, value);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // The value is returned before both finallys run, reader first and then writer.
                return global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Typed model to bytes in two passes: ModelToData encodes and decodes through its own writer
    /// and reader, and disposes both before returning, then a second writer re-encodes the Data;
    /// the two writers are never open at once.
    /// </summary>
    internal unsafe static byte[] SerializeModel(global::BravaRex.EdgeModel value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            // Both passes share typeName, so it must fit the native EdgeModel layout and also be
            // the type used to write the final bytes.
            global::Garmetra.Data data = ModelToData(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                // Re-encodes the decoded data with the same named type, so the exported bytes are
                // its encoding, not the raw Serializer.Write output.
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                return com.ExportData();
            }

            finally
            {
                // Disposes only this second writer; the one used by ModelToData was released
                // inside that call.
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// List form of SerializeModel, built on ModelsToData; the same typeName decodes the list bytes
    /// and re-encodes the resulting Data.
    /// </summary>
    internal unsafe static byte[] SerializeModels(System.Collections.Generic.IList<BravaRex.EdgeModel> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            // Any failure in WriteEdgeModelList or the decode surfaces here, before this method
            // allocates its own writer.
            global::Garmetra.Data data = ModelsToData(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                return com.ExportData();
            }

            finally
            {
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// Same round trip as DeserializeModel, finished by ReadEdgeModel2, so data.Type must produce
    /// the layout that ReadEdgeModel2 reads.
    /// </summary>
    internal unsafe static global::BravaRex.EdgeModel2 DeserializeModel2(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // Parses the typed value from the bytes that data.Type wrote above.
                return ReadEdgeModel2(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's EdgeModel2 list through ReadEdgeModel2List; both arguments are
    /// null-checked before any writer exists.
    /// </summary>
    internal unsafe static void DeserializeModels2Into(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.EdgeModel2> value)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        if (value is null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // The list's bytes come from data.Type, so that type must encode a layout
            // ReadEdgeModel2List can parse.
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                ReadEdgeModel2List(com2, value);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Same path as ModelToData for EdgeModel2: Serializer.Write fills the buffer through the
    /// native pointer, then the type named by typeName decodes it.
    /// </summary>
    internal unsafe static global::Garmetra.Data Model2ToData(global::BravaRex.EdgeModel2 value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // The pointer is used only inside this try, while the writer is still undisposed.
            void* ptr = com.NativeWriter.ToPointer();
            global::BravaRex.Serialization.Serializer.Write(ptr, value);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // typeName must describe exactly what Serializer.Write emits for EdgeModel2.
                return global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// List form for EdgeModel2, encoded by WriteEdgeModel2List, so typeName must match that
    /// helper's layout for the whole list.
    /// </summary>
    internal unsafe static global::Garmetra.Data Models2ToData(System.Collections.Generic.IList<BravaRex.EdgeModel2> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            WriteEdgeModel2List(com, value);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                return global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Two-pass conversion for EdgeModel2: Model2ToData opens and releases its own writer and
    /// reader, then this writer re-encodes the Data with the same typeName.
    /// </summary>
    internal unsafe static byte[] SerializeModel2(global::BravaRex.EdgeModel2 value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            global::Garmetra.Data data = Model2ToData(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                // The exported bytes are the named type's encoding of the decoded data.
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                return com.ExportData();
            }

            finally
            {
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// List form for EdgeModel2, built on Models2ToData with a single typeName for both passes.
    /// </summary>
    internal unsafe static byte[] SerializeModels2(System.Collections.Generic.IList<BravaRex.EdgeModel2> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            global::Garmetra.Data data = Models2ToData(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                return com.ExportData();
            }

            finally
            {
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// Same round trip as DeserializeModel, finished by ReadEdgeScanParams; no typeName is taken,
    /// because data.Type decides the byte layout.
    /// </summary>
    internal unsafe static global::BravaRex.EdgeScanParams DeserializeScanParams(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // Parses the typed EdgeScanParams from the bytes data.Type just wrote.
                return ReadEdgeScanParams(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's EdgeScanParams list through ReadEdgeScanParamsList, after checking both
    /// arguments before any writer exists.
    /// </summary>
    internal unsafe static void DeserializeScanParamsInto(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.EdgeScanParams> value)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        if (value is null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // The results reach the caller only through value.
                ReadEdgeScanParamsList(com2, value);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Same path as ModelToData for EdgeScanParams: native serialization through the writer's
    /// pointer, then decoding by the type named by typeName.
    /// </summary>
    internal unsafe static global::Garmetra.Data ScanParamsToData(global::BravaRex.EdgeScanParams value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // The pointer is used only inside this try, before the writer is disposed.
            void* ptr = com.NativeWriter.ToPointer();
            global::BravaRex.Serialization.Serializer.Write(ptr, value);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                return global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// List form for EdgeScanParams, encoded by WriteEdgeScanParamsList, so typeName must match
    /// that helper's layout for the whole list.
    /// </summary>
    internal unsafe static global::Garmetra.Data ScanParamsListToData(System.Collections.Generic.IList<BravaRex.EdgeScanParams> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            WriteEdgeScanParamsList(com, value);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                return global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(com2);
            }

            finally
            {
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Two passes for a single EdgeScanParams: ScanParamsToData with its own buffers, then a fresh
    /// writer exports the re-encoded bytes.
    /// </summary>
    internal unsafe static byte[] SerializeScanParams(global::BravaRex.EdgeScanParams value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            global::Garmetra.Data data = ScanParamsToData(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                return com.ExportData();
            }

            finally
            {
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// List counterpart of SerializeScanParams, built on ScanParamsListToData with a single
    /// typeName for both passes.
    /// </summary>
    internal unsafe static byte[] SerializeScanParamsList2(System.Collections.Generic.IList<BravaRex.EdgeScanParams> value, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, String typeName)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        {
            global::Garmetra.Data data = ScanParamsListToData(value, deepCopy, typeName);
            global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com = writer;
                global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(com, data);
                // The array is obtained before the finally disposes this writer.
                return com.ExportData();
            }

            finally
            {
                com.Dispose();
            }
        }
    }

    /// <summary>
    /// Same round trip as DeserializeModel, finished by ReadEdgeScanParams3D, so data.Type must
    /// produce the layout that method reads.
    /// </summary>
    internal unsafe static global::BravaRex.EdgeScanParams3D DeserializeScanParams3D2(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // Parses the typed value from the buffer filled by data.Type.
                return ReadEdgeScanParams3D(com2);
            }

            finally
            {
                // The reader is released before the writer that owns its buffer.
                com2.Dispose();
            }
        }

        finally
        {
            com.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's EdgeScanParams3D list through ReadEdgeScanParams3DList; both arguments
    /// are null-checked before any writer is allocated.
    /// </summary>
    internal unsafe static void DeserializeScanParams3DInto(global::Garmetra.Data data, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.EdgeScanParams3D> value)
    {
        global::BravaRex.Garmetra.BinaryWriter com = default;
        global::BravaRex.Garmetra.BinaryReader com2 = default;
        if (data is null)
        {
            throw new System.ArgumentNullException(nameof(data));
        }

        if (value is null)
        {
            throw new System.ArgumentNullException(nameof(value));
        }

        global::BravaRex.Garmetra.BinaryWriter writer = new global::BravaRex.Garmetra.BinaryWriter(deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
        try
        {
            com = writer;
            // Encodes the list data with its own Garmetra type, so that type must match what
            // ReadEdgeScanParams3DList parses.
            data.Type.WriteDataToBinary(com, data);
            global::BravaRex.Garmetra.BinaryReader reader = new global::BravaRex.Garmetra.BinaryReader(com.Buffer, deepCopy ? global::BravaRex.Garmetra.BinaryMode.External : global::BravaRex.Garmetra.BinaryMode.Internal);
            try
            {
                com2 = reader;
                // Writes results only into value; nothing is returned.
                ReadEdgeScanParams3DList(com2, value);
            }

            finally
            {
                // The inner finally releases the reader first.
                com2.Dispose();
            }
        }

        finally
        {
            // Runs last, so the writer's buffer stays valid for the whole read above.
            com.Dispose();
        }
    }
}
