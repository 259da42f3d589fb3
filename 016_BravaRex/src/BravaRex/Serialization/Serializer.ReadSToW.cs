/*
 * Gives callers public Read and Write overloads that take a Stream, a byte array, an IntPtr or a
 * raw native reader or writer pointer. Each one forwards to the matching Serializer_Read or
 * Serializer_Write overload of this partial class, changing at most a pointer cast or a default
 * flag. Write covers two types and Read covers the rest, each type with its own family of
 * overloads. The no-flag IntPtr reads and no-flag Stream writes pass deepCopy as true, while the
 * Stream, byte-array and pointer reads pass no flag at all. No overload keeps state, so calls can
 * come in any order. Whether the parameter is out, [In, Out] ref or by value decides how much of
 * the read result reaches the caller.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace BravaRex.Serialization {
    public partial class Serializer {

        /// <summary>
        /// Forwards with deepCopy fixed to true, so Write(stream, p) behaves exactly like
        /// Write(stream, p, true); nothing is checked or buffered here before Serializer_Write
        /// runs.
        /// </summary>
        public static void Write(Stream stream, AnnotatedPoint2D value) {
            Serializer_Write(stream, value, true);
        }
        /// <summary>
        /// EditorBrowsableState.Never keeps this overload out of IntelliSense completion lists, but
        /// it stays public and callable. MarshalAs(U1) makes interop callers pass the flag as one
        /// byte, and the flag reaches Serializer_Write unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, AnnotatedPoint2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Write(stream, value, deepCopy);
        }
        /// <summary>
        /// The void* is cast to NativeAtl.BinaryWriter* with no runtime check, so it must point to
        /// a live writer of that type for the whole call. This path carries no deepCopy flag, and
        /// calling it needs an unsafe context.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Write(void* writer, AnnotatedPoint2D value) {
            Serializer_Write((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// Same three-overload shape as AnnotatedPoint2D: the plain stream form supplies deepCopy =
        /// true.
        /// </summary>
        public static void Write(Stream stream, Anchor3D value) {
            Serializer_Write(stream, value, true);
        }
        /// <summary>
        /// Forwards the caller's deepCopy choice as given; only the plain overload above fixes it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Write(Stream stream, Anchor3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Write(stream, value, deepCopy);
        }
        /// <summary>
        /// The writer pointer is reinterpreted as NativeAtl.BinaryWriter*; passing any other kind
        /// of pointer is not detected here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Write(void* writer, Anchor3D value) {
            Serializer_Write((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// With [In, Out] ref, the caller's current WeaverModelId goes into Serializer_Read, and
        /// whatever the callee leaves in it comes back. For managed callers ref is already two-way;
        /// the attributes only steer interop marshaling.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref WeaverModelId value) {
            Serializer_Read(stream, ref value);
        }
        /// <summary>
        /// The array reaches Serializer_Read untouched. No null, length or offset handling happens
        /// in this overload.
        /// </summary>
        public static void Read(byte[] data, [In, Out] ref WeaverModelId value) {
            Serializer_Read(data, ref value);
        }
        /// <summary>
        /// No flag given, so deepCopy defaults to true. For example, Read(ptr, ref id) runs
        /// Serializer_Read(ptr, ref id, true).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref WeaverModelId value) {
            Serializer_Read(data, ref value, true);
        }
        /// <summary>
        /// Same as the overload above, except that the caller picks deepCopy; it is passed through
        /// unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref WeaverModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        /// <summary>
        /// Casts the untyped reader to NativeAtl.BinaryReader* and keeps ref semantics, so the
        /// caller's value is both input and output as in the managed overloads.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref WeaverModelId value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// Because the parameter is out, the caller's variable need not be initialized and its old
        /// contents are never seen by the read. Passing out value onward means Serializer_Read must
        /// assign it before this method can return normally.
        /// </summary>
        public static void Read(Stream stream, out Vector3D value) {
            Serializer_Read(stream, out value);
        }
        /// <summary>
        /// Byte-array counterpart of the stream read. It also leaves the whole Vector3D to
        /// Serializer_Read to assign.
        /// </summary>
        public static void Read(byte[] data, out Vector3D value) {
            Serializer_Read(data, out value);
        }
        /// <summary>
        /// Default path: Read(ptr, out v) becomes Serializer_Read(ptr, out v, true).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out Vector3D value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out Vector3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        /// <summary>
        /// The pointer form passes no deepCopy flag, matching the Stream and byte-array forms
        /// rather than the IntPtr ones.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out Vector3D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// Vector2D uses the same out-parameter family as Vector3D, so the caller always gets a
        /// freshly assigned value when the call returns normally.
        /// </summary>
        public static void Read(Stream stream, out Vector2D value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out Vector2D value) {
            Serializer_Read(data, out value);
        }
        /// <summary>
        /// Without an explicit flag, deepCopy is true, the same as for every other no-flag IntPtr
        /// read here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out Vector2D value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out Vector2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        /// <summary>
        /// Reader pointer cast without validation; the out value is assigned by Serializer_Read.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out Vector2D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// ValueLimits_f64 is read as an out value: any prior contents of the caller's variable are
        /// discarded, not merged.
        /// </summary>
        public static void Read(Stream stream, out ValueLimits_f64 value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out ValueLimits_f64 value) {
            Serializer_Read(data, out value);
        }
        /// <summary>
        /// deepCopy true is supplied here, so this and the next overload behave the same when the
        /// caller passes true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out ValueLimits_f64 value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out ValueLimits_f64 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        /// <summary>
        /// Same native-reader route as the other out-typed families.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out ValueLimits_f64 value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// ValueLimits follows the out pattern as well; its Stream and byte-array reads forward
        /// with no extra arguments.
        /// </summary>
        public static void Read(Stream stream, out ValueLimits value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out ValueLimits value) {
            Serializer_Read(data, out value);
        }
        /// <summary>
        /// Defaults deepCopy to true before forwarding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out ValueLimits value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out ValueLimits value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        /// <summary>
        /// Casts the reader pointer and forwards out value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out ValueLimits value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// The value is taken by value but forwarded as ref value, so the callee gets a reference
        /// to this method's parameter copy. If Serializer_Read assigns a new object to it, the
        /// caller's variable keeps the old one; only changes made inside the passed object, for a
        /// reference type, reach the caller.
        /// </summary>
        public static void Read(Stream stream, TextThresholdingMethod value) {
            Serializer_Read(stream, ref value);
        }
        /// <summary>
        /// Same by-value-then-ref forwarding as the stream form, with the byte array passed through
        /// unchanged.
        /// </summary>
        public static void Read(byte[] data, TextThresholdingMethod value) {
            Serializer_Read(data, ref value);
        }
        /// <summary>
        /// deepCopy becomes true; the ref again points at this method's parameter copy, not at the
        /// caller's variable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TextThresholdingMethod value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TextThresholdingMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        /// <summary>
        /// Unlike the other four overloads in this family, the pointer form passes value itself
        /// rather than ref value, so it calls a different Serializer_Read signature.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, TextThresholdingMethod value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// TextSegmentationMethod is handled like TextThresholdingMethod: the caller passes by
        /// value and only this method's copy is open to reassignment.
        /// </summary>
        public static void Read(Stream stream, TextSegmentationMethod value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, TextSegmentationMethod value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TextSegmentationMethod value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TextSegmentationMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        /// <summary>
        /// Passes value without ref after casting to NativeAtl.BinaryReader*.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, TextSegmentationMethod value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// TextSegmentation uses the by-value family: what the caller sees afterwards depends only
        /// on what Serializer_Read changes inside the object it was given.
        /// </summary>
        public static void Read(Stream stream, TextSegmentation value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, TextSegmentation value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TextSegmentation value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TextSegmentation value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        /// <summary>
        /// The pointer form forwards the object directly, not by ref.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, TextSegmentation value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// TexemModel follows the same by-value pattern; replacing the reference inside
        /// Serializer_Read would not reach the caller.
        /// </summary>
        public static void Read(Stream stream, TexemModel value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, TexemModel value) {
            Serializer_Read(data, ref value);
        }
        /// <summary>
        /// Flagless IntPtr read, so deepCopy is true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TexemModel value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TexemModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, TexemModel value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// TensorFormat: forwarded by ref from a by-value parameter, as in the Text families above.
        /// </summary>
        public static void Read(Stream stream, TensorFormat value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, TensorFormat value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TensorFormat value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TensorFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, TensorFormat value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// Tensor uses the by-value family too; callers keep their own reference whatever
        /// Serializer_Read does with the local copy.
        /// </summary>
        public static void Read(Stream stream, Tensor value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, Tensor value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, Tensor value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, Tensor value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        /// <summary>
        /// No deepCopy and no ref on this path; the cast reader and the value go straight through.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, Tensor value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// TelecentricCameraModel is read by value in the same way, so the object the caller holds
        /// is the only channel for results.
        /// </summary>
        public static void Read(Stream stream, TelecentricCameraModel value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, TelecentricCameraModel value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TelecentricCameraModel value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, TelecentricCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, TelecentricCameraModel value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// TelecentricCameraBasicParams is a two-way ref family like WeaverModelId: the caller's
        /// variable itself can be overwritten.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref TelecentricCameraBasicParams value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref TelecentricCameraBasicParams value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref TelecentricCameraBasicParams value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref TelecentricCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref TelecentricCameraBasicParams value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// SvmModel returns to the by-value pattern, so reassigning value downstream stays local to
        /// this method.
        /// </summary>
        public static void Read(Stream stream, SvmModel value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, SvmModel value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, SvmModel value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, SvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, SvmModel value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// SurfaceStripe1D is passed [In, Out] ref, so the caller's current value is both input to
        /// and output from Serializer_Read.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref SurfaceStripe1D value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref SurfaceStripe1D value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref SurfaceStripe1D value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref SurfaceStripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref SurfaceStripe1D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// SurfaceRidge1D uses out: no input value is seen, and the result is always assigned on a
        /// normal return.
        /// </summary>
        public static void Read(Stream stream, out SurfaceRidge1D value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out SurfaceRidge1D value) {
            Serializer_Read(data, out value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceRidge1D value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceRidge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out SurfaceRidge1D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// SurfaceLocalExtremaVerification follows the out pattern; the Stream, byte-array and
        /// pointer reads pass no deepCopy.
        /// </summary>
        public static void Read(Stream stream, out SurfaceLocalExtremaVerification value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out SurfaceLocalExtremaVerification value) {
            Serializer_Read(data, out value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceLocalExtremaVerification value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out SurfaceLocalExtremaVerification value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// SurfaceFormat is a ref family, so the caller must give an initialized variable, which
        /// the read may update in place.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref SurfaceFormat value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref SurfaceFormat value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref SurfaceFormat value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref SurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref SurfaceFormat value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// SurfaceExtremum is read through out, and its IntPtr forms default deepCopy to true like
        /// all others here.
        /// </summary>
        public static void Read(Stream stream, out SurfaceExtremum value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out SurfaceExtremum value) {
            Serializer_Read(data, out value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceExtremum value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out SurfaceExtremum value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// SurfaceEdge1D: out-parameter family, forwarded unchanged.
        /// </summary>
        public static void Read(Stream stream, out SurfaceEdge1D value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out SurfaceEdge1D value) {
            Serializer_Read(data, out value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceEdge1D value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out SurfaceEdge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out SurfaceEdge1D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
        /// <summary>
        /// SurfaceCoordinatesFormat is a ref family; the caller's value goes in and may come back
        /// changed.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref SurfaceCoordinatesFormat value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref SurfaceCoordinatesFormat value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref SurfaceCoordinatesFormat value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref SurfaceCoordinatesFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref SurfaceCoordinatesFormat value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// Surface is taken by value and forwarded as ref value, so only changes made inside the
        /// passed object reach the caller.
        /// </summary>
        public static void Read(Stream stream, Surface value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, Surface value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, Surface value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, Surface value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        /// <summary>
        /// The pointer form passes the Surface object directly, matching the other by-value
        /// families.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, Surface value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, value);
        }
        /// <summary>
        /// StripeScanParams3D is two-way ref; the caller's variable receives whatever
        /// Serializer_Read stores.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref StripeScanParams3D value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref StripeScanParams3D value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref StripeScanParams3D value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref StripeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref StripeScanParams3D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// StripeScanParams mirrors StripeScanParams3D: ref throughout, with deepCopy true on the
        /// flagless IntPtr form.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref StripeScanParams value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref StripeScanParams value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref StripeScanParams value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref StripeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref StripeScanParams value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// Stripe1D is a ref family: an initialized variable goes in and the updated value comes
        /// back.
        /// </summary>
        public static void Read(Stream stream, [In, Out] ref Stripe1D value) {
            Serializer_Read(stream, ref value);
        }
        public static void Read(byte[] data, [In, Out] ref Stripe1D value) {
            Serializer_Read(data, ref value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref Stripe1D value) {
            Serializer_Read(data, ref value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, [In, Out] ref Stripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, ref value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, [In, Out] ref Stripe1D value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
        }
        /// <summary>
        /// StringLabel uses out, so the read produces a new value and ignores what the variable
        /// held before.
        /// </summary>
        public static void Read(Stream stream, out StringLabel value) {
            Serializer_Read(stream, out value);
        }
        public static void Read(byte[] data, out StringLabel value) {
            Serializer_Read(data, out value);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out StringLabel value) {
            Serializer_Read(data, out value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Read(IntPtr data, out StringLabel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
            Serializer_Read(data, out value, deepCopy);
        }
        /// <summary>
        /// As in every pointer overload, the void* is cast to NativeAtl.BinaryReader* without
        /// checking, and no deepCopy flag is passed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void Read(void* reader, out StringLabel value) {
            Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
        }
    }
}
