/*
 * Reads values of many types from a Stream, a byte array, a raw native address or a native reader
 * pointer, and each Read overload only forwards its arguments to a static helper on Module1. Most
 * types get the same five entry points: Stream, byte[], IntPtr with and without a deepCopy flag,
 * and an untyped void* reader. The IntPtr, IntPtr-with-flag and void* forms are hidden from
 * IntelliSense with EditorBrowsable, while the Stream and byte[] forms stay visible. Results reach
 * the caller through out, through ref, or, for types taken by value, only through the object the
 * caller passed in. The overloads keep no state of their own, so calls need no particular order.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using BinaryReader = NativeAtl.BinaryReader;

namespace BravaRex.Serialization {
  public partial class Serializer {
    /// <summary>
    /// GoPointPlot is taken by value but handed on with ref, so the helper can only replace this
    /// method's own copy of the argument. The caller's variable is never reassigned by this call,
    /// and any result has to come through the passed object itself. The U1 marshaling makes
    /// deepCopy a one-byte boolean when this method is reached through interop.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  GoPointPlot value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbr(data, ref value, deepCopy);
    }

    /// <summary>
    /// The void* is cast to BinaryReader* with no check, so the caller must pass a pointer to a
    /// live NativeAtl BinaryReader. This form uses bbs, a different helper from the one behind the
    /// IntPtr form, and passes value without ref.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  GoPointPlot value) {
      Module1.bbs((BinaryReader*)reader, value);
    }

    /// <summary>
    /// Stream entry point for GoldenTemplate2Model. Like every by-value type in this file, the
    /// caller's variable keeps pointing at the same instance after the call, because only this
    /// method's parameter is passed by ref.
    /// </summary>
    public static void Read(Stream stream,  GoldenTemplate2Model value) {
      Module1.bbp(stream, ref value);
    }

    /// <summary>
    /// Same as the Stream form but starts from an in-memory byte array, and uses the same helper
    /// name, bbp, chosen by overload resolution on the first argument's type.
    /// </summary>
    public static void Read(byte[] data,  GoldenTemplate2Model value) {
      Module1.bbp(data, ref value);
    }

    /// <summary>
    /// The two-argument IntPtr form fixes deepCopy to true, so Read(ptr, model) does exactly what
    /// Read(ptr, model, true) does.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  GoldenTemplate2Model value) {
      Module1.bbp(data, ref value, true);
    }

    /// <summary>
    /// Lets the caller choose deepCopy explicitly. What false changes is decided inside bbp, not
    /// here.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  GoldenTemplate2Model value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbp(data, ref value, deepCopy);
    }

    /// <summary>
    /// As with GoPointPlot, the reader pointer path goes to a separate helper, bbq, and receives
    /// the object directly rather than by ref.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  GoldenTemplate2Model value) {
      Module1.bbq((BinaryReader*)reader, value);
    }

    /// <summary>
    /// Because value is out, whatever the caller held before is not passed in, and the helper must
    /// assign it before returning. After a normal return the variable is always definitely
    /// assigned.
    /// </summary>
    public static void Read(Stream stream, out Gap1D value) {
      Module1.bbo(stream, out value);
    }

    public static void Read(byte[] data, out Gap1D value) {
      Module1.bbo(data, out value);
    }

    /// <summary>
    /// Passes true for deepCopy, matching the other two-argument IntPtr overloads.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Gap1D value) {
      Module1.bbo(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Gap1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbo(data, out value, deepCopy);
    }

    /// <summary>
    /// For out types, the reader form reuses the same helper name, bbo, and overload resolution on
    /// the BinaryReader* argument picks it. Types passed by value or by ref use a separate helper
    /// for this form instead.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out Gap1D value) {
      Module1.bbo((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// A plain float goes through the same five entry points as the structured types, through
    /// helper bbn.
    /// </summary>
    public static void Read(Stream stream, out float value) {
      Module1.bbn(stream, out value);
    }

    public static void Read(byte[] data, out float value) {
      Module1.bbn(data, out value);
    }

    /// <summary>
    /// Read(ptr, out f) is the same call as Read(ptr, out f, true).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out float value) {
      Module1.bbn(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out float value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbn(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out float value) {
      Module1.bbn((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// With ref, the caller's current FeatureClass goes in and the helper may read it as well as
    /// replace it. The In and Out attributes only affect interop marshaling; a managed call treats
    /// this as an ordinary ref.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref FeatureClass value) {
      Module1.bbl(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref FeatureClass value) {
      Module1.bbl(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref FeatureClass value) {
      Module1.bbl(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref FeatureClass value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbl(data, ref value, deepCopy);
    }

    /// <summary>
    /// The ref types switch helpers for the reader form: here bbm rather than bbl, and still
    /// passing value by ref.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref FeatureClass value) {
      Module1.bbm((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// Extremum2D follows the out pattern: the previous contents are ignored and the helper
    /// supplies a new value.
    /// </summary>
    public static void Read(Stream stream, out Extremum2D value) {
      Module1.bbk(stream, out value);
    }

    public static void Read(byte[] data, out Extremum2D value) {
      Module1.bbk(data, out value);
    }

    /// <summary>
    /// deepCopy defaults to true here as elsewhere.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Extremum2D value) {
      Module1.bbk(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Extremum2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbk(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out Extremum2D value) {
      Module1.bbk((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// Extremum1D uses helper bbj for all five of its forms, including the reader pointer.
    /// </summary>
    public static void Read(Stream stream, out Extremum1D value) {
      Module1.bbj(stream, out value);
    }

    public static void Read(byte[] data, out Extremum1D value) {
      Module1.bbj(data, out value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Extremum1D value) {
      Module1.bbj(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Extremum1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbj(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out Extremum1D value) {
      Module1.bbj((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// Ellipse2D follows the same out pattern through bbi; the caller does not need to initialise
    /// the variable first.
    /// </summary>
    public static void Read(Stream stream, out Ellipse2D value) {
      Module1.bbi(stream, out value);
    }

    public static void Read(byte[] data, out Ellipse2D value) {
      Module1.bbi(data, out value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Ellipse2D value) {
      Module1.bbi(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Ellipse2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbi(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out Ellipse2D value) {
      Module1.bbi((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// EdgeScanParams3D is read through bbh on every path.
    /// </summary>
    public static void Read(Stream stream, out EdgeScanParams3D value) {
      Module1.bbh(stream, out value);
    }

    public static void Read(byte[] data, out EdgeScanParams3D value) {
      Module1.bbh(data, out value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out EdgeScanParams3D value) {
      Module1.bbh(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out EdgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbh(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out EdgeScanParams3D value) {
      Module1.bbh((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// EdgeScanParams uses bbg on every path, including the void* form, because it is an out type.
    /// </summary>
    public static void Read(Stream stream, out EdgeScanParams value) {
      Module1.bbg(stream, out value);
    }

    public static void Read(byte[] data, out EdgeScanParams value) {
      Module1.bbg(data, out value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out EdgeScanParams value) {
      Module1.bbg(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out EdgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbg(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out EdgeScanParams value) {
      Module1.bbg((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// EdgeModel2 is taken by value. The Stream, byte[] and IntPtr forms pass it by ref to bbe, and
    /// the reader form passes it directly to bbf.
    /// </summary>
    public static void Read(Stream stream,  EdgeModel2 value) {
      Module1.bbe(stream, ref value);
    }

    public static void Read(byte[] data,  EdgeModel2 value) {
      Module1.bbe(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  EdgeModel2 value) {
      Module1.bbe(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  EdgeModel2 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbe(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  EdgeModel2 value) {
      Module1.bbf((BinaryReader*)reader, value);
    }

    /// <summary>
    /// EdgeModel follows the by-value pattern with helpers bbc and bbd, so the caller must supply
    /// an existing instance to be filled.
    /// </summary>
    public static void Read(Stream stream,  EdgeModel value) {
      Module1.bbc(stream, ref value);
    }

    public static void Read(byte[] data,  EdgeModel value) {
      Module1.bbc(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  EdgeModel value) {
      Module1.bbc(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  EdgeModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bbc(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  EdgeModel value) {
      Module1.bbd((BinaryReader*)reader, value);
    }

    /// <summary>
    /// EdgeGoldenTemplate pairs bba for the Stream, byte[] and IntPtr forms with bbb for the reader
    /// pointer.
    /// </summary>
    public static void Read(Stream stream,  EdgeGoldenTemplate value) {
      Module1.bba(stream, ref value);
    }

    public static void Read(byte[] data,  EdgeGoldenTemplate value) {
      Module1.bba(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  EdgeGoldenTemplate value) {
      Module1.bba(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  EdgeGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bba(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  EdgeGoldenTemplate value) {
      Module1.bbb((BinaryReader*)reader, value);
    }

    /// <summary>
    /// Edge1D is an out type, so a single helper name, baz, covers all five forms.
    /// </summary>
    public static void Read(Stream stream, out Edge1D value) {
      Module1.baz(stream, out value);
    }

    public static void Read(byte[] data, out Edge1D value) {
      Module1.baz(data, out value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Edge1D value) {
      Module1.baz(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out Edge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.baz(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out Edge1D value) {
      Module1.baz((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// DynamicThresholdParams is passed by ref, so the caller's existing value is visible to the
    /// helper and may be overwritten in place.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref DynamicThresholdParams value) {
      Module1.bax(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref DynamicThresholdParams value) {
      Module1.bax(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DynamicThresholdParams value) {
      Module1.bax(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DynamicThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bax(data, ref value, deepCopy);
    }

    /// <summary>
    /// The reader form for this ref type calls bay rather than bax.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref DynamicThresholdParams value) {
      Module1.bay((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// DrawingStyle uses the ref pattern with bav, and baw for the reader pointer.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref DrawingStyle value) {
      Module1.bav(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref DrawingStyle value) {
      Module1.bav(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DrawingStyle value) {
      Module1.bav(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DrawingStyle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bav(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref DrawingStyle value) {
      Module1.baw((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// Reads a double through bau on every path. The parameter is out, so any starting value is
    /// irrelevant.
    /// </summary>
    public static void Read(Stream stream, out double value) {
      Module1.bau(stream, out value);
    }

    public static void Read(byte[] data, out double value) {
      Module1.bau(data, out value);
    }

    /// <summary>
    /// Read(ptr, out d) is the same call as Read(ptr, out d, true).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out double value) {
      Module1.bau(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out double value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bau(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out double value) {
      Module1.bau((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// DetectFeaturesModelId is passed by ref through bas, and through bat for the reader pointer.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref DetectFeaturesModelId value) {
      Module1.bas(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref DetectFeaturesModelId value) {
      Module1.bas(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DetectFeaturesModelId value) {
      Module1.bas(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DetectFeaturesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bas(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref DetectFeaturesModelId value) {
      Module1.bat((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// DetectAnomalies2ModelId uses the ref pattern with baq and bar.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref DetectAnomalies2ModelId value) {
      Module1.baq(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref DetectAnomalies2ModelId value) {
      Module1.baq(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DetectAnomalies2ModelId value) {
      Module1.baq(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DetectAnomalies2ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.baq(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref DetectAnomalies2ModelId value) {
      Module1.bar((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// DetectAnomalies1ModelId uses the ref pattern with bao and bap.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref DetectAnomalies1ModelId value) {
      Module1.bao(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref DetectAnomalies1ModelId value) {
      Module1.bao(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DetectAnomalies1ModelId value) {
      Module1.bao(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DetectAnomalies1ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bao(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref DetectAnomalies1ModelId value) {
      Module1.bap((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// DataMatrixDetectionParams is taken by value, so results reach the caller only through the
    /// instance it passed; bam handles the Stream, byte[] and IntPtr forms and ban the reader
    /// pointer.
    /// </summary>
    public static void Read(Stream stream,  DataMatrixDetectionParams value) {
      Module1.bam(stream, ref value);
    }

    public static void Read(byte[] data,  DataMatrixDetectionParams value) {
      Module1.bam(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  DataMatrixDetectionParams value) {
      Module1.bam(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  DataMatrixDetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bam(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  DataMatrixDetectionParams value) {
      Module1.ban((BinaryReader*)reader, value);
    }

    /// <summary>
    /// DataMatrixCodeParams follows the same by-value pattern with bak and bal.
    /// </summary>
    public static void Read(Stream stream,  DataMatrixCodeParams value) {
      Module1.bak(stream, ref value);
    }

    public static void Read(byte[] data,  DataMatrixCodeParams value) {
      Module1.bak(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  DataMatrixCodeParams value) {
      Module1.bak(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  DataMatrixCodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bak(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  DataMatrixCodeParams value) {
      Module1.bal((BinaryReader*)reader, value);
    }

    /// <summary>
    /// DataMatrix is passed by ref, via bai and, for the reader pointer, baj.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref DataMatrix value) {
      Module1.bai(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref DataMatrix value) {
      Module1.bai(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DataMatrix value) {
      Module1.bai(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, [In, Out] ref DataMatrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bai(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, [In, Out] ref DataMatrix value) {
      Module1.baj((BinaryReader*)reader, ref value);
    }

    /// <summary>
    /// DataCode is taken by value and goes through bag, with bah for the reader pointer.
    /// </summary>
    public static void Read(Stream stream,  DataCode value) {
      Module1.bag(stream, ref value);
    }

    public static void Read(byte[] data,  DataCode value) {
      Module1.bag(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  DataCode value) {
      Module1.bag(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  DataCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bag(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  DataCode value) {
      Module1.bah((BinaryReader*)reader, value);
    }

    /// <summary>
    /// CoordinateSystem2D is an out type, read through baf on all five paths.
    /// </summary>
    public static void Read(Stream stream, out CoordinateSystem2D value) {
      Module1.baf(stream, out value);
    }

    public static void Read(byte[] data, out CoordinateSystem2D value) {
      Module1.baf(data, out value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out CoordinateSystem2D value) {
      Module1.baf(data, out value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data, out CoordinateSystem2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.baf(data, out value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader, out CoordinateSystem2D value) {
      Module1.baf((BinaryReader*)reader, out value);
    }

    /// <summary>
    /// ConfusionTable is taken by value, through bad and bae; reassigning value inside the helper
    /// would not change the caller's reference.
    /// </summary>
    public static void Read(Stream stream,  ConfusionTable value) {
      Module1.bad(stream, ref value);
    }

    public static void Read(byte[] data,  ConfusionTable value) {
      Module1.bad(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  ConfusionTable value) {
      Module1.bad(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  ConfusionTable value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bad(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  ConfusionTable value) {
      Module1.bae((BinaryReader*)reader, value);
    }

    /// <summary>
    /// COMModelFull uses bab and bac in the by-value pattern.
    /// </summary>
    public static void Read(Stream stream,  COMModelFull value) {
      Module1.bab(stream, ref value);
    }

    public static void Read(byte[] data,  COMModelFull value) {
      Module1.bab(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  COMModelFull value) {
      Module1.bab(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  COMModelFull value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.bab(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  COMModelFull value) {
      Module1.bac((BinaryReader*)reader, value);
    }

    /// <summary>
    /// COMModel uses azz and baa in the by-value pattern.
    /// </summary>
    public static void Read(Stream stream,  COMModel value) {
      Module1.azz(stream, ref value);
    }

    public static void Read(byte[] data,  COMModel value) {
      Module1.azz(data, ref value);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  COMModel value) {
      Module1.azz(data, ref value, true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Read(IntPtr data,  COMModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      Module1.azz(data, ref value, deepCopy);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static unsafe void Read(void* reader,  COMModel value) {
      Module1.baa((BinaryReader*)reader, value);
    }

    /// <summary>
    /// ColorThresholdParams is passed by ref, so the helper receives the caller's current value and
    /// may replace it. The Stream and byte[] forms both use azx.
    /// </summary>
    public static void Read(Stream stream, [In, Out] ref ColorThresholdParams value) {
      Module1.azx(stream, ref value);
    }

    public static void Read(byte[] data, [In, Out] ref ColorThresholdParams value) {
      Module1.azx(data, ref value);
    }
  }
}
