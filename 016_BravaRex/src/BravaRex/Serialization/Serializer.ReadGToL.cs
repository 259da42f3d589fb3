/*
 * Deserializes values of many BravaRex types, plus long and int, from a managed stream, a byte
 * array, a raw native buffer or a native reader the caller already holds. Most types get the same
 * chain of overloads. The Stream and Byte[] forms open a NativeAtl.BinaryReader in a using block
 * and pass its Native pointer to the void* form. The two-argument IntPtr form forwards to the
 * three-argument form with deepCopy set to true. Only the void* and IntPtr-with-deepCopy forms
 * reach native code, through Serializer_Read for the BravaRex types or
 * NativeAtl.BinaryReader.Deserialize for long and int.
 */
namespace BravaRex.Serialization
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.ComponentModel;

    public unsafe partial class Serializer
    {
        /// <summary>
        /// Reads a long straight from a native buffer. value is an out parameter, so it may be a
        /// field inside a movable heap object, and C# allows its address to be taken only inside
        /// fixed, which pins it while Deserialize writes through the pointer. MarshalAs U1 makes
        /// deepCopy cross an interop boundary as a single byte instead of the default four-byte
        /// BOOL. EditorBrowsable Never hides the overload from IntelliSense, but it stays callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out long value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                // The pin lasts only for this block, so the address given to Deserialize is held
                // still only until that call returns. The long* type picks the Deserialize
                // overload for an 8-byte target; the int overloads further down pass int* for a
                // 4-byte one.
                fixed (long* pinnedValue = &value)
                {
                    NativeAtl.BinaryReader.Deserialize((void*) data, deepCopy, pinnedValue);
                }
            }
        }

        /// <summary>
        /// Reads the next long through a reader the caller already has. This method neither creates
        /// nor disposes that reader, so keeping it alive is the caller's job. There is no deepCopy
        /// flag here, unlike the IntPtr form. The cast to NativeAtl.BinaryReader* is unchecked,
        /// like every pointer cast in C#.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out long value)
        {
            fixed (long* pinnedValue = &value)
            {
                NativeAtl.BinaryReader.Deserialize((NativeAtl.BinaryReader*) reader, pinnedValue);
            }
        }

        /// <summary>
        /// Stream entry point for Location. A NativeAtl.BinaryReader is built over the stream, and
        /// its Native pointer goes to the void* overload below, which does the read. The using
        /// block disposes the reader whether Read returns or throws, so the Native pointer is only
        /// used while the reader is alive. If the read throws, the caller's out variable is left
        /// unassigned.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.Location value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Same path as the Stream form, but the reader is built over a byte array. Each call
        /// builds and disposes its own reader, so no reader state carries from one call to the
        /// next. To read several values in sequence from one reader, call the void* overloads with
        /// a single reader's Native pointer.
        /// </summary>
        public static void Read(Byte[] data, out global::BravaRex.Location value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Fixes deepCopy to true, so Read(ptr, out loc) runs exactly as Read(ptr, out loc, true).
        /// The other two-argument IntPtr overloads in this class follow the same rule.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Location value)
        {
            Read(data, out value, true);
        }

        /// <summary>
        /// Passes the raw buffer and the deepCopy flag unchanged to the Serializer_Read overload
        /// chosen by the out Location signature. Handing value on as out meets C#'s rule that an
        /// out parameter is assigned before a normal return.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Location value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Casts the untyped pointer to NativeAtl.BinaryReader* without any check. The argument has
        /// to be a real reader pointer, such as the reader.Native that the Stream and Byte[] forms
        /// pass in.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.Location value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// LocatePointsModelId is taken by ref, not out. The caller's variable has to be assigned
        /// before the call, and its current contents are what Serializer_Read receives. [In] and
        /// [Out] mark the value to be copied both ways when it is marshaled. Overload choice
        /// depends on this: Read(stream, ref id) compiles, and Read(stream, out id) does not.
        /// </summary>
        public static void Read(Stream stream, [In] [Out] ref global::BravaRex.LocatePointsModelId value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, ref value);
            }
        }

        /// <summary>
        /// Byte-array form of the ref read. The reader exists only inside the using block, and
        /// value comes back through the same ref.
        /// </summary>
        public static void Read(Byte[] data, [In] [Out] ref global::BravaRex.LocatePointsModelId value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, ref value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true, the same as every shorter IntPtr overload here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.LocatePointsModelId value)
        {
            Read(data, ref value, true);
        }

        /// <summary>
        /// The ref passes straight through to Serializer_Read, so whatever it writes lands in the
        /// caller's variable with no copy in between.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.LocatePointsModelId value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, ref value, deepCopy);
            }
        }

        /// <summary>
        /// Unchecked reader-pointer cast, then the ref read.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In] [Out] ref global::BravaRex.LocatePointsModelId value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, ref value);
        }

        /// <summary>
        /// LocateObjectsModelId uses the same ref pattern as LocatePointsModelId. The caller passes
        /// an assigned variable, and it is updated in place through the reader built over the
        /// stream.
        /// </summary>
        public static void Read(Stream stream, [In] [Out] ref global::BravaRex.LocateObjectsModelId value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, ref value);
            }
        }

        public static void Read(Byte[] data, [In] [Out] ref global::BravaRex.LocateObjectsModelId value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, ref value);
            }
        }

        /// <summary>
        /// The short IntPtr form again chooses deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.LocateObjectsModelId value)
        {
            Read(data, ref value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.LocateObjectsModelId value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, ref value, deepCopy);
            }
        }

        /// <summary>
        /// Reads LocateObjectsModelId through an existing reader, which the caller keeps alive and
        /// disposes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In] [Out] ref global::BravaRex.LocateObjectsModelId value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, ref value);
        }

        /// <summary>
        /// LocalBlindness is read through out, so any value the caller's variable held before the
        /// call is not passed in. The variable counts as assigned only after a normal return.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.LocalBlindness value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.LocalBlindness value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// deepCopy true by default. Pass false explicitly through the next overload to choose
        /// otherwise.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.LocalBlindness value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.LocalBlindness value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for LocalBlindness. The cast is unchecked.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.LocalBlindness value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// LineScanCameraModel is passed by plain value, neither ref nor out. The caller's variable
        /// is never reassigned, and Serializer_Read works on the very instance handed in here.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.LineScanCameraModel value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.LineScanCameraModel value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// The same instance goes on unchanged with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.LineScanCameraModel value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.LineScanCameraModel value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Forwards the caller's instance and the cast reader pointer to Serializer_Read.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.LineScanCameraModel value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// LineScanCameraBasicParams is taken by [In] [Out] ref, so the caller supplies an assigned
        /// variable that Serializer_Read receives and may change.
        /// </summary>
        public static void Read(Stream stream, [In] [Out] ref global::BravaRex.LineScanCameraBasicParams value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, ref value);
            }
        }

        public static void Read(Byte[] data, [In] [Out] ref global::BravaRex.LineScanCameraBasicParams value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, ref value);
            }
        }

        /// <summary>
        /// Two-argument IntPtr form, deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.LineScanCameraBasicParams value)
        {
            Read(data, ref value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.LineScanCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, ref value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for the ref read of LineScanCameraBasicParams.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In] [Out] ref global::BravaRex.LineScanCameraBasicParams value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, ref value);
        }

        /// <summary>
        /// LinearFunction follows the out pattern: the reader is opened over the stream, the read
        /// runs, and the reader is disposed before the method returns.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.LinearFunction value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.LinearFunction value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Forwards with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.LinearFunction value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.LinearFunction value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reads LinearFunction through the caller's reader. The out value is assigned by
        /// Serializer_Read.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.LinearFunction value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// Line3D is taken by ref, so call sites write Read(stream, ref line). Using out instead
        /// selects no overload.
        /// </summary>
        public static void Read(Stream stream, [In] [Out] ref global::BravaRex.Line3D value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, ref value);
            }
        }

        public static void Read(Byte[] data, [In] [Out] ref global::BravaRex.Line3D value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, ref value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.Line3D value)
        {
            Read(data, ref value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.Line3D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, ref value, deepCopy);
            }
        }

        /// <summary>
        /// Unchecked cast of the reader pointer, then the ref read of Line3D.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In] [Out] ref global::BravaRex.Line3D value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, ref value);
        }

        /// <summary>
        /// Line2D uses out, unlike Line3D just above. A call site that works for one of them cannot
        /// simply swap in the other type.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.Line2D value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.Line2D value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Line2D value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Line2D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for Line2D.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.Line2D value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// LensDistortion is passed by plain value. Serializer_Read gets the caller's instance, and
        /// the caller's variable keeps referring to the same one afterwards.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.LensDistortion value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.LensDistortion value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// The same LensDistortion instance is forwarded with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.LensDistortion value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.LensDistortion value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reads into the given LensDistortion through an existing reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.LensDistortion value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// LabeledPoint2D is read through out, by way of a reader built over the stream and
        /// disposed at the end of the using block.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.LabeledPoint2D value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.LabeledPoint2D value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.LabeledPoint2D value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.LabeledPoint2D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for LabeledPoint2D.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.LabeledPoint2D value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// KNNModel is passed by plain value, like the other model types in this file. The instance
        /// given is the one Serializer_Read receives.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.KNNModel value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.KNNModel value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Forwards the KNNModel instance with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.KNNModel value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.KNNModel value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Casts the reader pointer and forwards the caller's KNNModel.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.KNNModel value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// Interval uses the out pattern. If Serializer_Read throws, the using block still disposes
        /// the reader, and the caller's variable stays unassigned.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.Interval value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.Interval value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Interval value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Interval value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for Interval.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.Interval value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// IntensityThresholdParams is read through out, in the same stream-to-reader-to-void*
        /// sequence.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.IntensityThresholdParams value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.IntensityThresholdParams value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.IntensityThresholdParams value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.IntensityThresholdParams value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reads IntensityThresholdParams through the caller's reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.IntensityThresholdParams value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// int has the full set of five overloads. Like long, its last two call
        /// NativeAtl.BinaryReader.Deserialize directly instead of Serializer_Read.
        /// </summary>
        public static void Read(Stream stream, out int value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out int value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// deepCopy true, so Read(ptr, out n) equals Read(ptr, out n, true).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out int value)
        {
            Read(data, out value, true);
        }

        /// <summary>
        /// Same pinning as the long version above, with int* in place of long*. The pointer type
        /// selects a 4-byte target.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out int value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                // fixed is required because value is an out parameter whose storage may move.
                // Pinning holds it still for the duration of the Deserialize call.
                fixed (int* pinnedValue = &value)
                {
                    NativeAtl.BinaryReader.Deserialize((void*) data, deepCopy, pinnedValue);
                }
            }
        }

        /// <summary>
        /// Reads an int through an existing reader. The reader is neither created nor disposed
        /// here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out int value)
        {
            // The pin covers only the Deserialize call. After the block ends, value is an ordinary
            // out parameter again.
            fixed (int* pinnedValue = &value)
            {
                NativeAtl.BinaryReader.Deserialize((NativeAtl.BinaryReader*) reader, pinnedValue);
            }
        }

        /// <summary>
        /// ImageValueCoordinateTransform is passed by plain value, so the instance the caller gives
        /// is the one the read works on.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.ImageValueCoordinateTransform value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.ImageValueCoordinateTransform value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Forwards the same instance with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.ImageValueCoordinateTransform value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.ImageValueCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for ImageValueCoordinateTransform.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.ImageValueCoordinateTransform value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// ImageLocationCoordinateTransform takes out, while ImageValueCoordinateTransform above
        /// takes plain value. The two coordinate transforms are called differently.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.ImageLocationCoordinateTransform value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.ImageLocationCoordinateTransform value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.ImageLocationCoordinateTransform value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.ImageLocationCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reads ImageLocationCoordinateTransform through the caller's reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.ImageLocationCoordinateTransform value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// ImageLocalExtremaVerification follows the out pattern through a reader built over the
        /// stream.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.ImageLocalExtremaVerification value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.ImageLocalExtremaVerification value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.ImageLocalExtremaVerification value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.ImageLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for ImageLocalExtremaVerification.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.ImageLocalExtremaVerification value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// ImageFormat is read through out, in the same stream-to-reader sequence.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.ImageFormat value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.ImageFormat value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.ImageFormat value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.ImageFormat value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Unchecked reader cast, then the out read of ImageFormat.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.ImageFormat value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// Image is passed by plain value. The caller's Image variable is never replaced, and
        /// Serializer_Read receives that same instance.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.Image value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.Image value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Forwards the Image with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.Image value)
        {
            Read(data, value, true);
        }

        /// <summary>
        /// Passes the raw buffer, the caller's Image and deepCopy to Serializer_Read.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.Image value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reads into the given Image through an existing reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.Image value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// HoughCircle is taken by [In] [Out] ref, so its current value goes in and the result
        /// comes back in the same variable.
        /// </summary>
        public static void Read(Stream stream, [In] [Out] ref global::BravaRex.HoughCircle value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, ref value);
            }
        }

        public static void Read(Byte[] data, [In] [Out] ref global::BravaRex.HoughCircle value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, ref value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.HoughCircle value)
        {
            Read(data, ref value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In] [Out] ref global::BravaRex.HoughCircle value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, ref value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for HoughCircle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In] [Out] ref global::BravaRex.HoughCircle value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, ref value);
        }

        /// <summary>
        /// HistogramExtremum uses out, so a value assigned before the call is ignored.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.HistogramExtremum value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.HistogramExtremum value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.HistogramExtremum value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.HistogramExtremum value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reads HistogramExtremum through the caller's reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.HistogramExtremum value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// Histogram is passed by plain value, unlike HistogramExtremum just above, which uses out.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.Histogram value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.Histogram value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Forwards the Histogram with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.Histogram value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.Histogram value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reads into the given Histogram through an existing reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.Histogram value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// Heatmap follows the plain-value pattern. The reader lives only inside the using block.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.Heatmap value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.Heatmap value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.Heatmap value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.Heatmap value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for Heatmap.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.Heatmap value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// Hash is read through out, via a reader that is disposed when the method returns or
        /// throws.
        /// </summary>
        public static void Read(Stream stream, out global::BravaRex.Hash value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, out value);
            }
        }

        public static void Read(Byte[] data, out global::BravaRex.Hash value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, out value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Hash value)
        {
            Read(data, out value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out global::BravaRex.Hash value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, out value, deepCopy);
            }
        }

        /// <summary>
        /// Reads Hash through the caller's reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out global::BravaRex.Hash value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, out value);
        }

        /// <summary>
        /// GrayModel is passed by plain value, so the instance given is the one handed on.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.GrayModel value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.GrayModel value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Forwards the GrayModel with deepCopy true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GrayModel value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GrayModel value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for GrayModel.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.GrayModel value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// GrayGoldenTemplate follows the plain-value pattern through a per-call reader.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.GrayGoldenTemplate value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.GrayGoldenTemplate value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// deepCopy true by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GrayGoldenTemplate value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GrayGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reads into the given GrayGoldenTemplate through an existing reader.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.GrayGoldenTemplate value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// GoProfile is passed by plain value. Its reader is built over the stream and disposed
        /// after the read.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.GoProfile value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        public static void Read(Byte[] data, global::BravaRex.GoProfile value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Defaults deepCopy to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GoProfile value)
        {
            Read(data, value, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GoProfile value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
        {
            unsafe
            {
                Serializer_Read(data, value, deepCopy);
            }
        }

        /// <summary>
        /// Reader-pointer form for GoProfile.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, global::BravaRex.GoProfile value)
        {
            Serializer_Read((NativeAtl.BinaryReader*) reader, value);
        }

        /// <summary>
        /// GoPointPlot is passed by plain value, in the same stream-to-reader-to-void* sequence.
        /// </summary>
        public static void Read(Stream stream, global::BravaRex.GoPointPlot value)
        {
            using (var reader = new NativeAtl.BinaryReader(stream))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Byte-array form for GoPointPlot. Each call builds and disposes its own reader.
        /// </summary>
        public static void Read(Byte[] data, global::BravaRex.GoPointPlot value)
        {
            using (var reader = new NativeAtl.BinaryReader(data))
            {
                Read(reader.Native, value);
            }
        }

        /// <summary>
        /// Forwards the GoPointPlot with deepCopy true, so it resolves to the three-argument IntPtr
        /// overload for this type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, global::BravaRex.GoPointPlot value)
        {
            Read(data, value, true);
        }
    }
}
