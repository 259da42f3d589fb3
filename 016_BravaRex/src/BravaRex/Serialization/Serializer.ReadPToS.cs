/*
 * Deserializes values of many types into caller-supplied variables and instances, with each Read
 * overload doing no reading itself and forwarding to a helper reached through the static import of
 * Module1. Most types get a Stream entry point, a byte-array entry point and pointer entry points,
 * the pointer ones hidden from editor completion. An IntPtr call without a flag forwards to its
 * sibling with deepCopy set to true, and a void* reader is cast to NativeAtl.BinaryReader* before
 * it is passed on. Types returned through out are reset to default first so they can go on by ref;
 * types taken by ref feed the caller's current value in; types taken by value cannot have the
 * caller's variable replaced. No state is kept here, and checks of null or malformed input, if
 * any, belong to the helpers.
 */
namespace BravaRex.Serialization;

using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

using static Module1;
using BinaryReader = NativeAtl.BinaryReader;

public partial class Serializer
{
  /// <summary>
  /// The caller's string goes to bgv by ref, so anything bgv stores replaces the caller's variable
  /// directly; this method makes no null check of stream before forwarding.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref string value)
  {
    bgv(stream, ref value);
  }
  /// <summary>
  /// Overload resolution picks bgv's byte-array form from the argument type; a bare null literal
  /// here is ambiguous between the Stream, byte[] and void* overloads and will not compile, so
  /// callers must pass a typed buffer.
  /// </summary>
  public static unsafe void Read(byte[] data, [In, Out] ref string value)
  {
    bgv(data, ref value);
  }
  /// <summary>
  /// EditorBrowsableState.Never only hides this overload from completion lists; it stays callable,
  /// and with no flag it forwards with deepCopy true, so Read(p, ref s) behaves exactly like
  /// Read(p, ref s, true).
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref string value)
  {
    Read(data, ref value, true);
  }
  /// <summary>
  /// The deepCopy flag reaches bgv unchanged and is never inspected here; MarshalAs U1 matters only
  /// when the method is called through interop, where the bool travels as one byte instead of the
  /// four-byte Win32 BOOL.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref string value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bgv(data, ref value, deepCopy);
  }
  /// <summary>
  /// The untyped pointer is cast to NativeAtl.BinaryReader* with no runtime check, so it must
  /// already address such a reader; strings read from a reader go to asf rather than bgv.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref string value)
  {
    asf((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// An out parameter is unassigned on entry and C# forbids passing it on by ref until it is
  /// assigned, so it is set to default first; any field bgu leaves untouched therefore reads as
  /// default.
  /// </summary>
  public static unsafe void Read(Stream stream, out Sphere3D value)
  {
    value = default;
    bgu(stream, ref value);
  }
  /// <summary>
  /// Same reset-then-forward order as the Stream form, with the byte-array overload of bgu chosen
  /// by argument type.
  /// </summary>
  public static unsafe void Read(byte[] data, out Sphere3D value)
  {
    value = default;
    bgu(data, ref value);
  }
  /// <summary>
  /// Delegates to the flagged overload below with true, so the reset to default happens there and
  /// not twice.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Sphere3D value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Sphere3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bgu(data, ref value, deepCopy);
  }
  /// <summary>
  /// Sphere3D uses bgu for every input kind, the BinaryReader* argument selecting its pointer form;
  /// only the cast differs from the IntPtr path.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Sphere3D value)
  {
    value = default;
    bgu((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// Here value is an ordinary by-value parameter, so the ref handed to bgs points at this method's
  /// own parameter; if bgs assigns a new value to it, that assignment does not reach the caller's
  /// variable.
  /// </summary>
  public static unsafe void Read(Stream stream, SpatialMap value)
  {
    bgs(stream, ref value);
  }
  public static unsafe void Read(byte[] data, SpatialMap value)
  {
    bgs(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, SpatialMap value)
  {
    Read(data, value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, SpatialMap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    // Unlike the out overloads there is no reset to default before forwarding, because a by-value
    // parameter already holds what the caller passed.
    bgs(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, SpatialMap value)
  {
    // The reader path switches to bgt, which receives value by value rather than by ref, matching
    // how this overload itself takes it.
    bgt((BinaryReader*)reader, value);
  }
  /// <summary>
  /// Because value aliases the caller's storage, the default written first is already visible to
  /// the caller; if bgr throws partway, the caller keeps default or whatever bgr wrote before
  /// failing.
  /// </summary>
  public static unsafe void Read(Stream stream, out Size value)
  {
    value = default;
    bgr(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out Size value)
  {
    value = default;
    bgr(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Size value)
  {
    Read(data, out value, true);
  }
  /// <summary>
  /// Example: Read(p, out size) enters the two-argument overload, which calls this one with
  /// deepCopy true; size is reset to default, then bgr runs with p and true.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Size value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bgr(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Size value)
  {
    value = default;
    bgr((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// [In, Out] ref hands the caller's current value to bgp as input and takes the result back in
  /// the same variable; C# requires the caller to initialize it before the call.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref ShapeRegionDeprecated value)
  {
    bgp(stream, ref value);
  }
  public static unsafe void Read(byte[] data, [In, Out] ref ShapeRegionDeprecated value)
  {
    bgp(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref ShapeRegionDeprecated value)
  {
    Read(data, ref value, true);
  }
  /// <summary>
  /// No reset to default here, unlike the out-typed overloads: with ref, whatever the caller held
  /// stays visible to bgp along with the deepCopy flag.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref ShapeRegionDeprecated value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bgp(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref ShapeRegionDeprecated value)
  {
    // ShapeRegionDeprecated read from a reader pointer goes to bgq, a different helper from the
    // bgp used by the Stream, byte-array and IntPtr forms.
    bgq((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// ShapeRegion takes value by value, so bgn gets a ref to this method's parameter and cannot
  /// replace the caller's variable; any writes it makes before failing remain in whatever that
  /// parameter refers to.
  /// </summary>
  public static unsafe void Read(Stream stream, ShapeRegion value)
  {
    bgn(stream, ref value);
  }
  public static unsafe void Read(byte[] data, ShapeRegion value)
  {
    bgn(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, ShapeRegion value)
  {
    Read(data, value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, ShapeRegion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bgn(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, ShapeRegion value)
  {
    // The reader path calls bgo with value by value, the same shape as the SpatialMap and bgt
    // pairing above.
    bgo((BinaryReader*)reader, value);
  }
  /// <summary>
  /// SegmentScanField follows the out pattern: reset to default, then bgm for every input kind,
  /// including the reader pointer further down.
  /// </summary>
  public static unsafe void Read(Stream stream, out SegmentScanField value)
  {
    value = default;
    bgm(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out SegmentScanField value)
  {
    value = default;
    bgm(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out SegmentScanField value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out SegmentScanField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bgm(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out SegmentScanField value)
  {
    value = default;
    bgm((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// SegmentInstancesModelId is passed by ref, so the caller's existing identifier is visible to
  /// bgk before it is overwritten.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref SegmentInstancesModelId value)
  {
    bgk(stream, ref value);
  }
  public static unsafe void Read(byte[] data, [In, Out] ref SegmentInstancesModelId value)
  {
    bgk(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref SegmentInstancesModelId value)
  {
    Read(data, ref value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref SegmentInstancesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bgk(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref SegmentInstancesModelId value)
  {
    // Reader input goes to bgl instead of bgk, keeping the by-ref value; writes bgl makes before
    // any failure stay in the caller's variable.
    bgl((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// The default assignment comes before bgj so the out variable is definitely assigned when passed
  /// on by ref; removing it would not compile.
  /// </summary>
  public static unsafe void Read(Stream stream, out SegmentFittingField value)
  {
    value = default;
    bgj(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out SegmentFittingField value)
  {
    value = default;
    bgj(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out SegmentFittingField value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out SegmentFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bgj(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out SegmentFittingField value)
  {
    value = default;
    bgj((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// Segment3D is taken by ref and keeps the caller's value as input to bgh, while Segment2D below
  /// is taken through out and reset first.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref Segment3D value)
  {
    bgh(stream, ref value);
  }
  public static unsafe void Read(byte[] data, [In, Out] ref Segment3D value)
  {
    bgh(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref Segment3D value)
  {
    Read(data, ref value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref Segment3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bgh(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref Segment3D value)
  {
    // The reader form pairs with bgi, a separate helper from bgh.
    bgi((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// bgg serves all of Segment2D's overloads; only the first argument's type decides which form
  /// runs.
  /// </summary>
  public static unsafe void Read(Stream stream, out Segment2D value)
  {
    value = default;
    bgg(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out Segment2D value)
  {
    value = default;
    bgg(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Segment2D value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Segment2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bgg(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Segment2D value)
  {
    value = default;
    bgg((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// SamplingParams uses the out pattern with bgf; the caller's previous contents are discarded by
  /// the reset before bgf starts.
  /// </summary>
  public static unsafe void Read(Stream stream, out SamplingParams value)
  {
    value = default;
    bgf(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out SamplingParams value)
  {
    value = default;
    bgf(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out SamplingParams value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out SamplingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bgf(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out SamplingParams value)
  {
    value = default;
    bgf((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// Ring2D is reset to default and forwarded to bge; default-valued fields remain wherever bge
  /// writes nothing.
  /// </summary>
  public static unsafe void Read(Stream stream, out Ring2D value)
  {
    value = default;
    bge(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out Ring2D value)
  {
    value = default;
    bge(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Ring2D value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Ring2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bge(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Ring2D value)
  {
    value = default;
    bge((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// RidgeScanParams3D passes by ref to bgc, so settings already in the caller's variable are what
  /// bgc starts from.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref RidgeScanParams3D value)
  {
    bgc(stream, ref value);
  }
  public static unsafe void Read(byte[] data, [In, Out] ref RidgeScanParams3D value)
  {
    bgc(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref RidgeScanParams3D value)
  {
    Read(data, ref value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref RidgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bgc(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref RidgeScanParams3D value)
  {
    // Reader input goes to bgd, the partner of bgc for this type.
    bgd((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// RidgeScanParams mirrors the 3D variant above with bga for Stream, byte-array and IntPtr input.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref RidgeScanParams value)
  {
    bga(stream, ref value);
  }
  public static unsafe void Read(byte[] data, [In, Out] ref RidgeScanParams value)
  {
    bga(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref RidgeScanParams value)
  {
    Read(data, ref value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref RidgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bga(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref RidgeScanParams value)
  {
    // The cast pointer goes to bgb, keeping value by ref.
    bgb((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// Ridge1D uses the out pattern, with bfz for every input kind.
  /// </summary>
  public static unsafe void Read(Stream stream, out Ridge1D value)
  {
    value = default;
    bfz(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out Ridge1D value)
  {
    value = default;
    bfz(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Ridge1D value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Ridge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfz(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Ridge1D value)
  {
    value = default;
    bfz((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// RegionProcessingParams is reset to default before bfy reads into it, so earlier contents never
  /// reach bfy.
  /// </summary>
  public static unsafe void Read(Stream stream, out RegionProcessingParams value)
  {
    value = default;
    bfy(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out RegionProcessingParams value)
  {
    value = default;
    bfy(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out RegionProcessingParams value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out RegionProcessingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfy(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out RegionProcessingParams value)
  {
    value = default;
    bfy((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// Region is taken by value; bfw gets a ref to the local parameter, so the caller's variable
  /// cannot be swapped for another value.
  /// </summary>
  public static unsafe void Read(Stream stream, Region value)
  {
    bfw(stream, ref value);
  }
  public static unsafe void Read(byte[] data, Region value)
  {
    bfw(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, Region value)
  {
    Read(data, value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, Region value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bfw(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, Region value)
  {
    // Reader input goes to bfx, which, like bgt and bgo, receives value by value.
    bfx((BinaryReader*)reader, value);
  }
  /// <summary>
  /// RectificationTransform follows the by-value shape with bfu for Stream, byte-array and IntPtr
  /// input.
  /// </summary>
  public static unsafe void Read(Stream stream, RectificationTransform value)
  {
    bfu(stream, ref value);
  }
  public static unsafe void Read(byte[] data, RectificationTransform value)
  {
    bfu(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, RectificationTransform value)
  {
    Read(data, value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, RectificationTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bfu(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, RectificationTransform value)
  {
    // Reader input pairs with bfv, passing value by value.
    bfv((BinaryReader*)reader, value);
  }
  /// <summary>
  /// RectificationMap uses bfs, with value again a by-value parameter whose reassignment inside bfs
  /// stays local.
  /// </summary>
  public static unsafe void Read(Stream stream, RectificationMap value)
  {
    bfs(stream, ref value);
  }
  public static unsafe void Read(byte[] data, RectificationMap value)
  {
    bfs(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, RectificationMap value)
  {
    Read(data, value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, RectificationMap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bfs(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, RectificationMap value)
  {
    // The reader form calls bft, the by-value partner of bfs.
    bft((BinaryReader*)reader, value);
  }
  /// <summary>
  /// Rectangle2D uses the out pattern; bfr handles all of its input kinds, including the reader
  /// pointer.
  /// </summary>
  public static unsafe void Read(Stream stream, out Rectangle2D value)
  {
    value = default;
    bfr(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out Rectangle2D value)
  {
    value = default;
    bfr(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Rectangle2D value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Rectangle2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfr(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Rectangle2D value)
  {
    value = default;
    bfr((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// ReadCharactersModelId goes by ref to bfp, so the caller's current value is visible as input.
  /// </summary>
  public static unsafe void Read(Stream stream, [In, Out] ref ReadCharactersModelId value)
  {
    bfp(stream, ref value);
  }
  public static unsafe void Read(byte[] data, [In, Out] ref ReadCharactersModelId value)
  {
    bfp(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref ReadCharactersModelId value)
  {
    Read(data, ref value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, [In, Out] ref ReadCharactersModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bfp(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, [In, Out] ref ReadCharactersModelId value)
  {
    // Reader input switches to bfq, still by ref, so partial writes land in the caller's variable.
    bfq((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// Range is reset to default and forwarded to bfo for each input kind.
  /// </summary>
  public static unsafe void Read(Stream stream, out Range value)
  {
    value = default;
    bfo(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out Range value)
  {
    value = default;
    bfo(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Range value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out Range value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfo(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out Range value)
  {
    value = default;
    bfo((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// QuadraticFunction follows the out pattern with bfn.
  /// </summary>
  public static unsafe void Read(Stream stream, out QuadraticFunction value)
  {
    value = default;
    bfn(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out QuadraticFunction value)
  {
    value = default;
    bfn(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out QuadraticFunction value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out QuadraticFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfn(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out QuadraticFunction value)
  {
    value = default;
    bfn((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// QRCode is taken by value and forwarded by ref to bfl, so bfl may write into the parameter but
  /// cannot replace the caller's variable.
  /// </summary>
  public static unsafe void Read(Stream stream, QRCode value)
  {
    bfl(stream, ref value);
  }
  public static unsafe void Read(byte[] data, QRCode value)
  {
    bfl(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, QRCode value)
  {
    Read(data, value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, QRCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    bfl(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, QRCode value)
  {
    // Reader input goes to bfm, the by-value partner of bfl.
    bfm((BinaryReader*)reader, value);
  }
  /// <summary>
  /// ProfileStripe is reset to default, then read by bfk, which serves all of its input kinds.
  /// </summary>
  public static unsafe void Read(Stream stream, out ProfileStripe value)
  {
    value = default;
    bfk(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out ProfileStripe value)
  {
    value = default;
    bfk(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out ProfileStripe value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out ProfileStripe value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfk(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out ProfileStripe value)
  {
    value = default;
    bfk((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// ProfileSection uses bfj in the same reset-then-forward order.
  /// </summary>
  public static unsafe void Read(Stream stream, out ProfileSection value)
  {
    value = default;
    bfj(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out ProfileSection value)
  {
    value = default;
    bfj(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out ProfileSection value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out ProfileSection value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfj(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out ProfileSection value)
  {
    value = default;
    bfj((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// ProfileRidge uses bfi, and on failure the caller's variable keeps default or bfi's partial
  /// writes.
  /// </summary>
  public static unsafe void Read(Stream stream, out ProfileRidge value)
  {
    value = default;
    bfi(stream, ref value);
  }
  public static unsafe void Read(byte[] data, out ProfileRidge value)
  {
    value = default;
    bfi(data, ref value);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out ProfileRidge value)
  {
    Read(data, out value, true);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(IntPtr data, out ProfileRidge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
  {
    value = default;
    bfi(data, ref value, deepCopy);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static unsafe void Read(void* reader, out ProfileRidge value)
  {
    value = default;
    bfi((BinaryReader*)reader, ref value);
  }
  /// <summary>
  /// ProfileEdge is reset to default and read by bfh from the stream.
  /// </summary>
  public static unsafe void Read(Stream stream, out ProfileEdge value)
  {
    value = default;
    bfh(stream, ref value);
  }
  /// <summary>
  /// The byte-array form repeats the reset before calling bfh, since every out overload must assign
  /// value before it can pass it by ref.
  /// </summary>
  public static unsafe void Read(byte[] data, out ProfileEdge value)
  {
    value = default;
    bfh(data, ref value);
  }
}
