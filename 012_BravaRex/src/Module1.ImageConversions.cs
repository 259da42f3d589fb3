/*
 * Converts image-related values (Hough circles, images, image formats, local-extrema verifications
 * and histogram extremum lists) among three forms: typed objects, generic Data instances and
 * exported byte arrays. Every conversion is an in-memory binary round trip: one side writes into a
 * BinaryWriter, and the other side reads the result back through a BinaryReader opened over that
 * writer's Buffer. Typed-to-Data methods write with the native Serializer or a Write...List
 * helper, then read with the type that Env.GetType resolves from typeName. Data-to-typed methods
 * do the reverse, using data.Type and a Read... helper. The Serialize methods add a second pass on
 * the ToData result, writing that Data again through the named type and exporting the bytes, while
 * deepCopy picks BinaryMode.External when true and Internal when false for every writer and reader
 * in a call.
 */
using Garmetra;
using static Garmetra.Type;
using BravaRex;
using BravaRex.Garmetra;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Turns a list of histogram extrema into bytes in two passes:
    /// DeserializeHistogramExtremumListToData first builds a Data of the type named by typeName,
    /// then that same type writes the Data into a fresh writer whose contents are exported. With
    /// deepCopy false both passes run in BinaryMode.Internal; with true, both run in External.
    /// </summary>
    internal static byte[] SerializeHistogramExtrema(IList<HistogramExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // Starts as null so the finally block skips disposal when the helper call or the writer
        // constructor throws before assignment.
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = DeserializeHistogramExtremumListToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            // Uses the same typeName and mode that built tmp, so the exported bytes are the named
            // type's binary form of that Data.
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            // ExportData is called before the finally block disposes the writer, so the array is
            // taken while the writer is still open.
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Rebuilds a HoughCircle from a generic Data: the Data's own type writes it into a temporary
    /// writer, and ReadHoughCircle parses the same bytes through a reader opened on that writer's
    /// Buffer. deepCopy false selects BinaryMode.Internal for both writer and reader; true selects
    /// External for both.
    /// </summary>
    internal static HoughCircle DeserializeHoughCircle(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // A null data is rejected before any writer is created, so nothing needs disposing on that
        // path.
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // Declared outside the inner try so it outlives the reader; the nested finally blocks
        // dispose the reader first and then the writer whose Buffer it read.
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                // The writer is assigned inside the call argument; if its constructor throws,
                // binaryWriter stays null and the outer finally's null-conditional Dispose does
                // nothing.
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                // Both ternaries test the same deepCopy, so the reader interprets the buffer in
                // the mode it was written in; for deepCopy true, writer and reader are both
                // External.
                return ReadHoughCircle(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Same round trip as DeserializeHoughCircle, but ReadHoughCircleList puts the parsed circles
    /// into the caller-supplied list. The method returns nothing, so results reach the caller only
    /// through value.
    /// </summary>
    internal static void DeserializeHoughCircles(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HoughCircle> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        // The target list is checked after data, so when both are null the exception names data.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                ReadHoughCircleList(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Builds a generic Data from a HoughCircle: the native Serializer writes the value straight
    /// through the writer's unmanaged handle, and the type named by typeName reads those bytes back
    /// as Data. Declared unsafe because the handle is passed on as a raw pointer.
    /// </summary>
    internal unsafe static Data HoughCircleToData(HoughCircle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
                // The raw handle is used only inside this try, while binaryWriter has not yet been
                // disposed.
                IntPtr nativeWriter = binaryWriter.NativeWriter;
                BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
                // The parse follows the type that typeName resolves to, not the HoughCircle that
                // was written, and the reader uses the same mode as the writer.
                return Env.GetType(typeName).ReadDataFromBinary(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// List form of HoughCircleToData: WriteHoughCircleList writes the whole list through the
    /// managed writer instead of the native Serializer, and the named type reads the result as one
    /// Data. No pointer is taken, so the method is not marked unsafe.
    /// </summary>
    internal static Data HoughCirclesToData(IList<HoughCircle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                WriteHoughCircleList(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
                return Env.GetType(typeName).ReadDataFromBinary(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Serializes a single HoughCircle by first converting it with HoughCircleToData and then
    /// having the same named type write that Data into a second writer. The first writer and reader
    /// are already disposed by HoughCircleToData's finally blocks before this writer is created.
    /// </summary>
    internal static byte[] SerializeHoughCircle(HoughCircle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = HoughCircleToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Same two-pass scheme as SerializeHoughCircle for a list: HoughCirclesToData yields one Data
    /// for the whole list, and its bytes are exported as a single array rather than one array per
    /// circle.
    /// </summary>
    internal static byte[] SerializeHoughCircles(IList<HoughCircle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = HoughCirclesToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Image counterpart of DeserializeHoughCircle: data.Type writes the Data into a temporary
    /// writer and ReadImage parses it back from that writer's Buffer, with deepCopy choosing
    /// External (true) or Internal (false) for both sides.
    /// </summary>
    internal static Image DeserializeImage(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                // The writing type comes from the Data itself, so, unlike the ToData methods, no
                // typeName lookup through Env is involved.
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                return ReadImage(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Fills the caller's Image list from a Data holding a list; both arguments are checked for
    /// null before any buffer is created, data first.
    /// </summary>
    internal static void DeserializeImages(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Image> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                // ReadImageList writes into value directly, so the caller sees the images through
                // its own list after the call returns.
                ReadImageList(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Converts one Image to Data: the native Serializer writes through the writer's raw handle,
    /// then a reader opened on the same writer's Buffer is parsed by the type that typeName
    /// resolves to.
    /// </summary>
    internal unsafe static Data ImageToData(Image value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
                IntPtr nativeWriter = binaryWriter.NativeWriter;
                BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
                return Env.GetType(typeName).ReadDataFromBinary(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Writes the Image list with WriteImageList, then reads it back as a single Data of the named
    /// type; the nested finally blocks dispose the reader before the writer.
    /// </summary>
    internal static Data ImagesToData(IList<Image> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                WriteImageList(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
                return Env.GetType(typeName).ReadDataFromBinary(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Produces bytes for one Image: ImageToData runs its own writer and reader pair to build the
    /// Data, then a second writer in the same mode receives that Data from the named type, and
    /// ExportData returns the array before disposal.
    /// </summary>
    internal static byte[] SerializeImage(Image value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = ImageToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// List version of SerializeImage; Env.GetType(typeName) is resolved twice per call, once
    /// inside ImagesToData and once here.
    /// </summary>
    internal static byte[] SerializeImages(IList<Image> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = ImagesToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Restores an ImageFormat from Data with the same write-then-read cycle: data.Type writes,
    /// ReadImageFormat reads from the writer's Buffer, and the nested finally blocks release the
    /// reader and then the writer even when either step throws.
    /// </summary>
    internal static ImageFormat DeserializeImageFormat(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                return ReadImageFormat(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Fills a caller-owned ImageFormat list from Data; it returns nothing and reports results only
    /// through value, after rejecting a null data and then a null value.
    /// </summary>
    internal static void DeserializeImageFormats(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageFormat> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                ReadImageFormatList(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// ImageFormat counterpart of ImageToData; like the other single-value ToData methods, it
    /// passes the writer's native handle on as a pointer, which is why it is declared unsafe.
    /// </summary>
    internal unsafe static Data ImageFormatToData(ImageFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
                IntPtr nativeWriter = binaryWriter.NativeWriter;
                BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
                // The reader's mode mirrors the writer's: with deepCopy false, both are Internal.
                return Env.GetType(typeName).ReadDataFromBinary(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Uses WriteImageFormatList on the managed writer, so no pointer is needed and the method is
    /// not marked unsafe.
    /// </summary>
    internal static Data ImageFormatsToData(IList<ImageFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                WriteImageFormatList(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
                return Env.GetType(typeName).ReadDataFromBinary(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Two passes for one ImageFormat: ImageFormatToData builds the Data with its own disposed
    /// buffers, then the named type writes it again here and the writer's contents are exported.
    /// </summary>
    internal static byte[] SerializeImageFormat(ImageFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = ImageFormatToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// List form of SerializeImageFormat; the whole list becomes one Data and then one byte array,
    /// both passes in the mode deepCopy picks.
    /// </summary>
    internal static byte[] SerializeImageFormats(IList<ImageFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            Data tmp = ImageFormatsToData(value, deepCopy, typeName);
            binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External);
            Env.GetType(typeName).WriteDataToBinary(binaryWriter, tmp);
            return binaryWriter.ExportData();
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Rebuilds an ImageLocalExtremaVerification from Data. A null data throws
    /// ArgumentNullException before any writer exists; otherwise the type stored in data writes it
    /// and ReadImageLocalExtremaVerification reads it back from the same buffer.
    /// </summary>
    internal static ImageLocalExtremaVerification DeserializeImageLocalExtremaVerification(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                return ReadImageLocalExtremaVerification(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External));
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }

    /// <summary>
    /// Fills a caller-supplied list of ImageLocalExtremaVerification values from one Data, checking
    /// data and then value for null before any buffer is allocated.
    /// </summary>
    internal static void DeserializeImageLocalExtremaVerifications(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocalExtremaVerification> value)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        BinaryWriter binaryWriter = default(BinaryWriter);
        try
        {
            BinaryReader binaryReader = default(BinaryReader);
            try
            {
                data.Type.WriteDataToBinary(binaryWriter = new BinaryWriter((deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), data);
                // The list is filled through value rather than returned, and the reader and writer
                // are released by the finally blocks whether or not reading succeeds.
                ReadImageLocalExtremaVerificationList(binaryReader = new BinaryReader(binaryWriter.Buffer, (deepCopy == false) ? BinaryMode.Internal : BinaryMode.External), value);
            }
            finally
            {
                ((IDisposable)binaryReader)?.Dispose();
            }
        }
        finally
        {
            ((IDisposable)binaryWriter)?.Dispose();
        }
    }
}
