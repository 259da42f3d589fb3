/*
 * Converts BravaRex interval, KNN model, labeled 2D point and lens distortion values to and from
 * Garmetra Data by passing them through an in-memory binary buffer. To read from Data, the Data's
 * own type writes it into a BinaryWriter, and a BinaryReader over that writer's buffer feeds the
 * class's Read helpers. To write to Data, Serializer.Write or a Write list helper fills the
 * buffer, and the Garmetra type named by typeName reads it back. The ToBytes methods build that
 * Data first and then serialize it again with the same named type.
 */
using System;
using System.Collections.Generic;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using Garmetra;

internal partial class Module1
{
    /// <summary>
    /// Returns one Interval read from data. The data is serialized with its own type, and the
    /// resulting buffer is parsed by ReadInterval.
    /// </summary>
    internal static BravaRex.Interval ConvertDataToInterval(Garmetra.Data data, bool deepCopy)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        // deepCopy selects BinaryMode.External when true and BinaryMode.Internal when false. The
        // reader below repeats the same expression, so the writer and the reader that reads its
        // buffer always run in the same mode.
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // data.Type is used rather than a type looked up by name, so the type the Data carries
            // decides the byte layout that ReadInterval receives.
            data.Type.WriteDataToBinary(binaryWriter, data);
            // The reader is built on binaryWriter.Buffer, so it is nested inside the writer's
            // using block and is consumed before the writer is disposed.
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The value is returned from inside both using blocks, so the reader and then the
                // writer are disposed as the method exits, including when ReadInterval throws.
                return ReadInterval(binaryReader);
            }
        }
    }

    /// <summary>
    /// List form of the conversion above. Instead of returning a result, it passes the reader and
    /// the caller's list to ReadIntervals, so results reach the caller through value. Both
    /// arguments are checked for null before any writer is created.
    /// </summary>
    internal static void ConvertDataToIntervals(Garmetra.Data data, bool deepCopy, IList<BravaRex.Interval> value)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        if (value is null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // value is passed through as given, and nothing in this method clears it first.
                ReadIntervals(binaryReader, value);
            }
        }
    }

    /// <summary>
    /// Reverse direction: Serializer.Write fills the writer through its native writer pointer, then
    /// the Garmetra type named typeName reads the buffer into a new Data. The method is marked
    /// unsafe because ToPointer yields a raw pointer. Neither value nor typeName is checked for
    /// null here.
    /// </summary>
    internal static unsafe Garmetra.Data IntervalToData(BravaRex.Interval value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The type is looked up by name only at this point, so typeName must name a type
                // whose binary reader accepts the bytes Serializer.Write produced for an Interval.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }

    /// <summary>
    /// Same as IntervalToData, but for a list. Here WriteIntervalList fills the buffer, so no
    /// pointer is taken and the method needs no unsafe context.
    /// </summary>
    internal static Garmetra.Data IntervalsToData(IList<BravaRex.Interval> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteIntervalList(binaryWriter, value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }

    /// <summary>
    /// Works in two passes. IntervalToData first builds a Data with the named type, then a fresh
    /// writer serializes that Data again with the same type, and ExportData returns the bytes. For
    /// example, with deepCopy true both the inner conversion and the second writer run in External
    /// mode.
    /// </summary>
    internal static byte[] IntervalToBytes(BravaRex.Interval value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = IntervalToData(value, deepCopy, typeName);
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // typeName is looked up again here instead of reusing data.Type, so both passes depend
            // on the same name resolving to the same type.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// List counterpart of IntervalToBytes. It builds the Data through IntervalsToData and then
    /// applies the same second serialization.
    /// </summary>
    internal static byte[] IntervalsToBytes(IList<BravaRex.Interval> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = IntervalsToData(value, deepCopy, typeName);
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// KNNModel counterpart of ConvertDataToInterval. Only the final call differs: the reader goes
    /// to ReadKNNModel.
    /// </summary>
    internal static BravaRex.KNNModel ConvertDataToKnnModel(Garmetra.Data data, bool deepCopy)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadKNNModel(binaryReader);
            }
        }
    }

    /// <summary>
    /// After the same null checks on data and value, this hands the caller's list to ReadKnnModels
    /// together with the reader.
    /// </summary>
    internal static void ConvertDataToKnnModels(Garmetra.Data data, bool deepCopy, IList<BravaRex.KNNModel> value)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        if (value is null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadKnnModels(binaryReader, value);
            }
        }
    }

    /// <summary>
    /// Writes a KNNModel with Serializer.Write through the writer's native pointer. The type named
    /// typeName then reads the buffer back as Data.
    /// </summary>
    internal static unsafe Garmetra.Data KnnModelToData(BravaRex.KNNModel value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // typeName must match a type whose reader accepts the KNNModel layout written just
                // above.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }

    /// <summary>
    /// For the list case, WriteKnnModels fills the buffer before the named type reads it.
    /// </summary>
    internal static Garmetra.Data KnnModelsToData(IList<BravaRex.KNNModel> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteKnnModels(binaryWriter, value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }

    /// <summary>
    /// Builds Data through KnnModelToData, then serializes that Data again with the named type and
    /// exports the bytes.
    /// </summary>
    internal static byte[] KnnModelToBytes(BravaRex.KNNModel value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = KnnModelToData(value, deepCopy, typeName);
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// List version of KnnModelToBytes, going through KnnModelsToData before the second
    /// serialization.
    /// </summary>
    internal static byte[] KnnModelsToBytes(IList<BravaRex.KNNModel> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = KnnModelsToData(value, deepCopy, typeName);
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// LabeledPoint2D counterpart of the Data-to-value conversions. It ends by handing the reader
    /// to ReadLabeledPoint2D.
    /// </summary>
    internal static BravaRex.LabeledPoint2D ConvertDataToLabeledPoint2D(Garmetra.Data data, bool deepCopy)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadLabeledPoint2D(binaryReader);
            }
        }
    }

    /// <summary>
    /// Checks data and value for null, then lets ReadLabeledPoint2Ds read from the buffer into the
    /// caller's list.
    /// </summary>
    internal static void ConvertDataToLabeledPoints2D(Garmetra.Data data, bool deepCopy, IList<BravaRex.LabeledPoint2D> value)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        if (value is null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadLabeledPoint2Ds(binaryReader, value);
            }
        }
    }

    /// <summary>
    /// Writes a single LabeledPoint2D with Serializer.Write through the native pointer before the
    /// named type reads it back. This is why the method is unsafe.
    /// </summary>
    internal static unsafe Garmetra.Data LabeledPoint2DToData(BravaRex.LabeledPoint2D value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }

    /// <summary>
    /// For the list case, WriteLabeledPoint2Ds fills the buffer, and the type named typeName turns
    /// it into Data.
    /// </summary>
    internal static Garmetra.Data LabeledPoints2DToData(IList<BravaRex.LabeledPoint2D> value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteLabeledPoint2Ds(binaryWriter, value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }

    /// <summary>
    /// Two-pass byte export for one point: LabeledPoint2DToData first, then a second serialization
    /// with the same named type.
    /// </summary>
    internal static byte[] LabeledPoint2DToBytes(BravaRex.LabeledPoint2D value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = LabeledPoint2DToData(value, deepCopy, typeName);
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// Two-pass byte export for a list of points, built on LabeledPoints2DToData.
    /// </summary>
    internal static byte[] LabeledPoints2DToBytes(IList<BravaRex.LabeledPoint2D> value, bool deepCopy, string typeName)
    {
        Garmetra.Data data = LabeledPoints2DToData(value, deepCopy, typeName);
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
            return binaryWriter.ExportData();
        }
    }

    /// <summary>
    /// LensDistortion counterpart. The data is serialized with its own type, and the buffer is read
    /// back through ReadLensDistortion.
    /// </summary>
    internal static BravaRex.LensDistortion ConvertDataToLensDistortion(Garmetra.Data data, bool deepCopy)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return ReadLensDistortion(binaryReader);
            }
        }
    }

    /// <summary>
    /// Null checks on both arguments come first, then ReadLensDistortions receives the reader and
    /// the caller's list.
    /// </summary>
    internal static void ConvertDataToLensDistortions(Garmetra.Data data, bool deepCopy, IList<BravaRex.LensDistortion> value)
    {
        if (data is null)
        {
            throw new ArgumentNullException("data");
        }
        if (value is null)
        {
            throw new ArgumentNullException("value");
        }
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(binaryWriter, data);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadLensDistortions(binaryReader, value);
            }
        }
    }

    /// <summary>
    /// Writes a LensDistortion into the buffer with Serializer.Write through the native pointer.
    /// The type named typeName then reads it as Data.
    /// </summary>
    internal static unsafe Garmetra.Data LensDistortionToData(BravaRex.LensDistortion value, bool deepCopy, string typeName)
    {
        using (BinaryWriter binaryWriter = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Serializer.Write(binaryWriter.NativeWriter.ToPointer(), value);
            using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // As in the other ToData methods, the reader runs in the same mode as the writer.
                // The named type parses the buffer with its own rules, so it must fit the
                // LensDistortion layout.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
            }
        }
    }
}
