/*
 * Converts between managed values (TextThresholdingMethod, ValueLimits, ValueLimits_f64, Vector2D,
 * Vector3D and lists of them) and Data objects or serialized byte arrays by round-tripping them
 * through a BinaryWriter buffer. To read a value out of a Data, the Data's own type writes it to a
 * buffer, and a type-specific Read helper parses that buffer. To build a Data, the value goes into
 * a buffer through Serializer.Write or a Write…List helper, and the type named by typeName reads a
 * Data back from it. The ToBinary methods first build a Data this way, then have the same named
 * type write it again and export the bytes. Within one call, every writer and reader uses the same
 * BinaryMode chosen from deepCopy.
 */
using BravaRex;
using BravaRex.Garmetra;
using Garmetra;
using static Garmetra.Type;
using System.Collections.Generic;
using System;

internal partial class Module1
{
    /// <summary>
    /// 指定された値を<paramref name="typeName"/>の型の<see cref="Data"/>オブジェクトに変換し、
    /// シリアル化されたバイト列を作成し返します。
    /// </summary>
    /// <param name="value">変換元となる値。</param>
    /// <param name="deepCopy"><c>true</c>は作成するシリアル化データをディープコピー動作を伴うものとして扱う事、<c>false</c>はシャロウコピー動作を伴うものとして扱う事を表します。</param>
    /// <param name="typeName">作成するシリアル化データの型の名前。</param>
    /// <returns>作成したバイト配列。</returns>
    internal static byte[] TextThresholdingMethodToBinary(TextThresholdingMethod value, bool deepCopy, string typeName)
    {
        // Starts as null so the finally block disposes the writer only if it was created; if the
        // wrapping on the next step throws, nothing is disposed.
        BinaryWriter writer = null;

        try
        {
            var data = WrapTextThresholdingMethodAsData(value, deepCopy, typeName);
            // deepCopy picks the mode: true gives BinaryMode.External and false gives
            // BinaryMode.Internal. The same flag was already passed to the wrapping step, so both
            // steps agree on the copy behaviour.
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            // The type looked up by typeName, not data.Type, serializes the Data, so the name must
            // resolve to a type that can write what the wrapping step produced.
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            // The bytes are exported while the writer is still alive; the finally block disposes
            // it only after the array has been taken.
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// List counterpart of the method above, with the same sequence: wrap the whole list as one
    /// Data, write it with the named type, and export the bytes.
    /// </summary>
    internal static byte[] TextThresholdingMethodListToBinary(IList<TextThresholdingMethod> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            var data = WrapTextThresholdingMethodsAsData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Turns a Data into a ValueLimits by having the Data serialize itself and then parsing that
    /// buffer with ReadValueLimits. A null data throws before any writer is allocated.
    /// </summary>
    internal static ValueLimits DataToValueLimits(Data data, bool deepCopy)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            // data.Type writes the bytes, so the layout is whatever the Data's own type produces,
            // and ReadValueLimits must accept that layout.
            data.Type.WriteDataToBinary(dataWriter, data);
            // The reader works directly over the writer's Buffer, so the writer has to stay
            // undisposed until reading ends.
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return ReadValueLimits(dataReader);
        }
        finally
        {
            // Disposing the reader before the writer keeps the shared buffer owned by a live
            // writer for as long as the reader exists.
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Same round trip as DataToValueLimits, but for a list. It returns nothing and hands the
    /// caller's list to ReadValueLimitsList to fill. Both arguments are checked for null before any
    /// writer is created.
    /// </summary>
    internal static void FillValueLimitsFromData(Data data, bool deepCopy, IList<ValueLimits> value)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            ReadValueLimitsList(dataReader, value);
        }
        finally
        {
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Marked unsafe because the value is written through a raw pointer to the writer's native
    /// buffer.
    /// </summary>
    internal static unsafe Data ValueLimitsToData(ValueLimits value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;

        try
        {
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            var pointer = writer.NativeWriter;
            // Serializer.Write puts the value's bytes at the writer's native position. The type
            // named by typeName must read exactly that layout, or the returned Data is wrong.
            BravaRex.Serialization.Serializer.Write(pointer.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            // The Data is created by the named type, not by the value itself, so typeName decides
            // how the written bytes are interpreted.
            return Env.GetType(typeName).ReadDataFromBinary(reader);
        }
        finally
        {
            reader?.Dispose();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Uses WriteValueLimitsList instead of a pointer write, so this method needs no unsafe
    /// context. The named type then reads the whole buffer back as a single Data.
    /// </summary>
    internal static Data ValueLimitsListToData(IList<ValueLimits> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;

        try
        {
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            WriteValueLimitsList(writer, value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return Env.GetType(typeName).ReadDataFromBinary(reader);
        }
        finally
        {
            reader?.Dispose();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Makes two passes. ValueLimitsToData uses its own writer and reader, disposed before it
    /// returns, to build a Data. A second writer here then serializes that Data and exports the
    /// bytes.
    /// </summary>
    internal static byte[] ValueLimitsToBinary(ValueLimits value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            // The same typeName is used both to parse the value into a Data and to write it out
            // again, so the two passes cannot disagree on the type.
            var data = ValueLimitsToData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// List form of ValueLimitsToBinary: ValueLimitsListToData builds one Data for the whole list,
    /// and a fresh writer serializes it to a byte array.
    /// </summary>
    internal static byte[] ValueLimitsListToBinary(IList<ValueLimits> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            var data = ValueLimitsListToData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// This works like DataToValueLimits, but for the double-precision range type. data.Type must
    /// have the same layout that ReadValueLimits_f64 expects.
    /// </summary>
    internal static ValueLimits_f64 DataToValueLimitsF64(Data data, bool deepCopy)
    {
        // Same null-then-dispose pattern as the other readers; see DataToValueLimits for the order
        // of steps.
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return ReadValueLimits_f64(dataReader);
        }
        finally
        {
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Double-precision counterpart of FillValueLimitsFromData. It rejects a null data or a null
    /// list, then lets ReadValueLimitsF64List fill the caller's list from the re-serialized buffer.
    /// </summary>
    internal static void FillValueLimitsF64FromData(Data data, bool deepCopy, IList<ValueLimits_f64> value)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            ReadValueLimitsF64List(dataReader, value);
        }
        finally
        {
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Writes the ValueLimits_f64 through the writer's native pointer and lets the named type read
    /// a Data from that buffer, as ValueLimitsToData does for the single-precision type.
    /// </summary>
    internal static unsafe Data ValueLimitsF64ToData(ValueLimits_f64 value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;

        try
        {
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            var pointer = writer.NativeWriter;
            // The bytes come straight from the struct via Serializer.Write, so the named type must
            // match the ValueLimits_f64 layout.
            BravaRex.Serialization.Serializer.Write(pointer.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return Env.GetType(typeName).ReadDataFromBinary(reader);
        }
        finally
        {
            reader?.Dispose();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// List form for ValueLimits_f64: WriteValueLimitsF64List fills the buffer, and the named type
    /// reads it back as one Data.
    /// </summary>
    internal static Data ValueLimitsF64ListToData(IList<ValueLimits_f64> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;

        try
        {
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            WriteValueLimitsF64List(writer, value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return Env.GetType(typeName).ReadDataFromBinary(reader);
        }
        finally
        {
            reader?.Dispose();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Two-pass conversion: ValueLimitsF64ToData builds a Data with its own disposed writer and
    /// reader, then this writer serializes that Data with the same named type.
    /// </summary>
    internal static byte[] ValueLimitsF64ToBinary(ValueLimits_f64 value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            var data = ValueLimitsF64ToData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// List variant of ValueLimitsF64ToBinary, with the same two passes and the same single
    /// typeName for both.
    /// </summary>
    internal static byte[] ValueLimitsF64ListToBinary(IList<ValueLimits_f64> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            var data = ValueLimitsF64ListToData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Reads a Vector2D out of any Data whose own type writes bytes that ReadVector2D can parse. A
    /// null data throws ArgumentNullException before any allocation.
    /// </summary>
    internal static Vector2D DataToVector2D(Data data, bool deepCopy)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            // Reader and writer share one buffer, which is why the finally block below releases
            // the reader first.
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return ReadVector2D(dataReader);
        }
        finally
        {
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's Vector2D list from a Data. Both arguments are validated before a writer
    /// exists, so a null argument leaves nothing to dispose.
    /// </summary>
    internal static void FillVector2DFromData(Data data, bool deepCopy, IList<Vector2D> value)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            ReadVector2DList(dataReader, value);
        }
        finally
        {
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Unsafe because Serializer.Write receives the raw native pointer of the writer. The named
    /// type then parses the written Vector2D bytes into a Data.
    /// </summary>
    internal static unsafe Data Vector2DToData(Vector2D value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;

        try
        {
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            var pointer = writer.NativeWriter;
            BravaRex.Serialization.Serializer.Write(pointer.ToPointer(), value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return Env.GetType(typeName).ReadDataFromBinary(reader);
        }
        finally
        {
            reader?.Dispose();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Builds one Data for a whole Vector2D list. WriteVector2DList writes the elements, and
    /// Env.GetType(typeName) reads them back as a single value.
    /// </summary>
    internal static Data Vector2DListToData(IList<Vector2D> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;
        BinaryReader reader = null;

        try
        {
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            WriteVector2DList(writer, value);
            reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            return Env.GetType(typeName).ReadDataFromBinary(reader);
        }
        finally
        {
            reader?.Dispose();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Vector2D to bytes in two passes: Vector2DToData first, then a fresh writer in the same mode
    /// serializes the Data and exports it.
    /// </summary>
    internal static byte[] Vector2DToBinary(Vector2D value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            var data = Vector2DToData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// List form of Vector2DToBinary. The intermediate writer and reader inside Vector2DListToData
    /// are disposed before this method's writer is created.
    /// </summary>
    internal static byte[] Vector2DListToBinary(IList<Vector2D> value, bool deepCopy, string typeName)
    {
        BinaryWriter writer = null;

        try
        {
            var data = Vector2DListToData(value, deepCopy, typeName);
            writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
        finally
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Reads a Vector3D from a Data by re-serializing the Data with its own type and parsing the
    /// buffer with ReadVector3D.
    /// </summary>
    internal static Vector3D DataToVector3D(Data data, bool deepCopy)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            // ReadVector3D must accept the layout written by data.Type; the mode on both sides
            // comes from the same deepCopy flag.
            return ReadVector3D(dataReader);
        }
        finally
        {
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }

    /// <summary>
    /// Vector3D counterpart of the other Fill methods: it checks both arguments for null,
    /// re-serializes the Data, and lets ReadVector3DList fill the caller's list.
    /// </summary>
    internal static void FillVector3DFromData(Data data, bool deepCopy, IList<Vector3D> value)
    {
        BinaryWriter dataWriter = null;
        BinaryReader dataReader = null;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        try
        {
            dataWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal);
            data.Type.WriteDataToBinary(dataWriter, data);
            dataReader = new BinaryReader(dataWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal);
            ReadVector3DList(dataReader, value);
        }
        finally
        {
            // Reader first, then writer, so the buffer the reader used is released by its owning
            // writer last.
            dataReader?.Dispose();
            dataWriter?.Dispose();
        }
    }
}
