/*
 * Declares, in one partial class, a large set of native entry points whose parameters are mostly
 * pointers to structures such as selriren.Image, Region and Histogram, along with small managed
 * helpers around them. Most helpers reinterpret a typed pointer as another pointer type and
 * forward it to one routine, so several wrapper names lead to the same call. Three converters
 * write a nullable managed reference into an eight-byte native slot, two swap a managed edge
 * model's native handle with a caller's value, and two compute the address of a 56-byte element in
 * a native array. A license gate compares assembly public key tokens and caches a passed check in
 * a static flag, so after the first successful AssertCalleeLicense every later check passes
 * without comparing tokens. The remaining methods read or write static progress, cancellation and
 * diagnostic fields, or ignore their OpenCL arguments, with zi only zeroing a lock slot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{

	/// <summary>
	/// Extern with MethodImplOptions.Unmanaged and no DllImport, so the runtime binds it to native
	/// code rather than to a library named here. PreserveSig keeps the signature exactly as
	/// written, and SuppressUnmanagedCodeSecurity skips the unmanaged-code permission stack walk
	/// where code access security is enforced. Like most declarations here it returns void, so
	/// anything it produces can reach the caller only through the pointers it receives or through
	/// native state.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abk(atl.dx* p0, selriren.RectificationTransform* p1, atl.dx* p2);

	/// <summary>
	/// Both arguments are raw pointers, so the marshaller neither copies nor pins them; the caller
	/// must keep the pointed-to memory fixed and alive until the call returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abl(selriren.SpatialMap* p0, selriren.Image* p1);

	/// <summary>
	/// MarshalAs U1 sends the bool as a single byte to match a one-byte native bool; without it the
	/// default would be a four-byte Win32 BOOL. The palette type goes by pointer here, whereas ahq
	/// takes it by value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abm(selriren.Heatmap* p0, selriren.ColorPalette.Type* p1, atl.ea* p2, [MarshalAs(UnmanagedType.U1)] bool p3, float p4, selriren.Image* p5, selriren.Image* p6);

	/// <summary>
	/// Two adjacent U1 bools: a swap between them still compiles, so callers must keep the declared
	/// order.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abn(atl.aq* p0, selriren.Heatmap* p1, selriren.ColorPalette.Type* p2, atl.ea* p3, [MarshalAs(UnmanagedType.U1)] bool p4, [MarshalAs(UnmanagedType.U1)] bool p5, selriren.Image* p6, selriren.Image* p7);

	/// <summary>
	/// Four floats in a row are purely positional, so a reordered call compiles and runs with the
	/// wrong values; the size and transform travel by pointer, the floats by value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abo(selriren.Size* p0, float p1, float p2, float p3, float p4, selriren.RectificationTransform* p5, atl.dg* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abp(selriren.Size* p0, selriren.RectificationTransform* p1, selriren.Point2D* p2, atl.ea* p3, atl.dg* p4);

	/// <summary>
	/// A Box pointer and two ints by value between two Region pointers; abr takes the same middle
	/// arguments with Image pointers at both ends.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abq(selriren.Region* p0, selriren.Box* p1, int p2, int p3, selriren.Region* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abr(selriren.Image* p0, selriren.Box* p1, int p2, int p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abs(selriren.Line2D* p0, selriren.Box* p1, atl.cv* p2);

	/// <summary>
	/// Only the bool needs explicit marshalling here; the ints and pointers are blittable and pass
	/// unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abt(selriren.Region* p0, int p1, int p2, [MarshalAs(UnmanagedType.U1)] bool p3, atl.ct* p4, atl.ct* p5, selriren.Region* p6);

	/// <summary>
	/// Thirteen parameters, including two adjacent floats and one U1 bool. The float* gives native
	/// code direct access to one caller-owned float, which must stay at a fixed address for the
	/// whole call, such as a local or a pinned field.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abu(atl.cp* p0, selriren.Size* p1, atl.ea* p2, atl.ea* p3, float p4, float p5, [MarshalAs(UnmanagedType.U1)] bool p6, atl.bx* p7, atl.ct* p8, selriren.CharacterFeatures* p9, selriren.OcrModel* p10, float* p11, atl.eb* p12);

	/// <summary>
	/// Shares the leading atl.cp and Size pointers and the trailing OcrModel, float* and atl.eb
	/// pointers with abu, but in a different order, so the two are not interchangeable by renaming
	/// a call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abv(atl.cp* p0, selriren.Size* p1, atl.co* p2, atl.ct* p3, selriren.CharacterFeatures* p4, float p5, float p6, int p7, atl.bx* p8, selriren.OcrModel* p9, float* p10, selriren.Profile* p11, atl.eb* p12);

	/// <summary>
	/// The three floats after the Pixel pointer pass by value, so any change the native side makes
	/// to them never returns to the caller.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abw(selriren.Image* p0, atl.av* p1, selriren.Pixel* p2, float p3, float p4, float p5, selriren.Region* p6);

	/// <summary>
	/// Same argument list as aby up to the last pointer, which here is a Region instead of an
	/// Image.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abx(selriren.Image* p0, atl.av* p1, atl.ea* p2, atl.ea* p3, float p4, selriren.Region* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aby(selriren.Image* p0, atl.av* p1, atl.ea* p2, atl.ea* p3, float p4, selriren.Image* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void abz(selriren.Point2D* p0, selriren.Region* p1, bool* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aca(selriren.Point2D* p0, selriren.Rectangle2D* p1, bool* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acb(selriren.TelecentricCameraModel* p0, selriren.AnyCameraModel* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acc(selriren.Image* p0, selriren.Image* p1, int p2, long* p3, long* p4, long* p5, long* p6, selriren.ConfusionTable* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acd(selriren.Histogram* p0, selriren.Histogram* p1, float p2, selriren.ConfusionTable* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ace(long p0, long p1, long p2, long p3, selriren.ConfusionTable* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acf(selriren.Surface* p0, atl.av* p1, selriren.Region* p2, selriren.Region* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acg(selriren.Surface* p0, selriren.Image* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ach(selriren.Region* p0, selriren.RegionConnectivity.Type p1, int p2, atl.ct* p3, [MarshalAs(UnmanagedType.U1)] bool p4, atl.dq* p5, atl.dd* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aci(selriren.Image* p0, atl.cn* p1, atl.cn* p2, atl.cn* p3, atl.cn* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acj(selriren.Image* p0, atl.av* p1, float p2, atl.ea* p3, float p4, selriren.Image* p5, int* p6, int* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ack(selriren.ShapeRegion* p0, selriren.Region* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acl(selriren.Region* p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void SetParallelComputing([MarshalAs(UnmanagedType.U1)] bool doEnableParallelComputing, int maximumThreadsCount);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acm(selriren.Image* p0, atl.av* p1, int p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acn(selriren.Segment2D* p0, selriren.AngleRange.Type p1, float* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aco(selriren.Image* p0, selriren.ScanMap* p1, selriren.StripeScanParams* p2, float p3, atl.ea* p4, atl.cm* p5, atl.cr* p6, atl.cq* p7, selriren.Profile* p8, selriren.Profile* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acp(selriren.Region* p0, atl.String* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acq(selriren.Image* p0, atl.String* p1, atl.ct* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acr(selriren.Image* p0, atl.String* p1, atl.ct* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acs(selriren.Image* p0, selriren.ImageFileFormat.Type p1, selriren.ByteBuffer* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void act(selriren.Image* p0, selriren.ImageFileFormat.Type p1, atl.cw* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acu(selriren.Image* p0, atl.cl* p1, atl.String* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acv(selriren.Point3D* p0, selriren.Line3D* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3, selriren.Point3D* p4, atl.ck* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acw(selriren.Region* p0, atl.ct* p1, atl.ct* p2, selriren.Region* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acx(selriren.Image* p0, float p1, float p2, selriren.ResizeMethod.Type p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acy(selriren.Image* p0, atl.ct* p1, atl.ct* p2, selriren.ResizeMethod.Type p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void acz(selriren.Rectangle2D* p0, atl.cj* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3, selriren.Rectangle2D* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ada(selriren.Point3D* p0, selriren.Point3D* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3, selriren.Point3D* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adb(selriren.Image* p0, atl.av* p1, float p2, float p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adc(selriren.Image* p0, atl.av* p1, float p2, float p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ade(selriren.Image* p0, selriren.SpatialMap* p1, atl.av* p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adf(selriren.RegionCombinators_OfLoopState* p0, selriren.Region* p1, selriren.Region* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adg(atl.dq* p0, selriren.Region* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adh(selriren.Region* p0, selriren.Region* p1, selriren.Region* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adi(selriren.Region* p0, selriren.Image* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adj(atl.dq* p0, selriren.Region* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adk(selriren.Region* p0, selriren.Region* p1, double* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adl(selriren.Size* p0, selriren.Region* p1, selriren.Region* p2, float* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adm(selriren.Region* p0, selriren.Point2D* p1, atl.ci* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adn(selriren.Region* p0, selriren.Region* p1, selriren.Region* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ado(selriren.Region* p0, selriren.RegionConnectivity.Type p1, int p2, atl.ct* p3, atl.dq* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adp(selriren.Region* p0, selriren.Region* p1, selriren.Region* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adq(selriren.Region* p0, selriren.RegionContourMode.Type p1, selriren.RegionConnectivity.Type p2, atl.dg* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adr(selriren.Region* p0, selriren.Region* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ads(selriren.Region* p0, selriren.Box* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adt(selriren.Region* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adu(selriren.Path* p0, float p1, selriren.Path* p2, atl.dg* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adv(selriren.Rectangle2D* p0, selriren.Point2D* p1, selriren.Point2D* p2, selriren.Point2D* p3, selriren.Point2D* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adw(selriren.Rectangle2D* p0, atl.bu* p1, atl.bu* p2, atl.bu* p3, atl.bu* p4, atl.bu* p5, atl.bu* p6, atl.bu* p7, atl.bu* p8, atl.bu* p9, atl.ch* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adx(selriren.Rectangle2D* p0, selriren.Anchor2D.Type p1, selriren.Point2D* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ady(selriren.Rectangle2D* p0, selriren.Box* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void adz(atl.dq* p0, selriren.OcrModel* p1, float p2, atl.String* p3, atl.cu* p4, atl.dz* p5, bool* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aea(selriren.Point2D* p0, selriren.Rectangle2D* p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3, float* p4, atl.cv* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aeb(selriren.PinholeCameraModel* p0, selriren.AnyCameraModel* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aec(selriren.Path* p0, selriren.BoundingRectangleFeature.Type p1, float p2, selriren.RectangleOrientation.Type p3, selriren.Rectangle2D* p4, atl.bu* p5, atl.aw* p6, atl.aw* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aed(selriren.Path* p0, selriren.Box* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aee(selriren.Region* p0, selriren.KernelShape.Type p1, int p2, atl.ct* p3, selriren.Region* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aef(selriren.Image* p0, atl.av* p1, float p2, float p3, float p4, float p5, atl.ea* p6, atl.ea* p7, selriren.Image* p8, float* p9, float* p10, selriren.Region* p11);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aeg(selriren.Image* p0, atl.av* p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aeh(selriren.Image* p0, atl.av* p1, float p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aei(selriren.Region* p0, selriren.MirrorDirection.Type p1, selriren.Region* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aej(selriren.Image* p0, selriren.Image* p1, atl.aq* p2, atl.aq* p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aek(atl.String* p0, selriren.Region* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ael(atl.cw* p0, [MarshalAs(UnmanagedType.U1)] bool p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aem(atl.String* p0, [MarshalAs(UnmanagedType.U1)] bool p1, selriren.ImageFormat* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aen(atl.String* p0, [MarshalAs(UnmanagedType.U1)] bool p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aeo(selriren.Point2D* p0, selriren.Point2D* p1, selriren.Line2D* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aep(selriren.Image* p0, selriren.Image* p1, atl.av* p2, selriren.Image* p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aeq(selriren.Image* p0, atl.av* p1, atl.cf* p2, atl.aw* p3, atl.cf* p4, atl.aw* p5, atl.cg* p6, atl.aw* p7, atl.cg* p8, atl.aw* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aer(selriren.ScanMapState* p0, selriren.Image* p1, selriren.Path* p2, atl.bs* p3, int p4, selriren.SamplingParams* p5, float p6, selriren.AccumulationMode.Type p7, atl.ce* p8, selriren.Profile* p9, selriren.Path* p10, atl.bz* p11, atl.dg* p12, float* p13);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aes(atl.dx* p0, selriren.RectificationTransform* p1, atl.dx* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aet(selriren.Image* p0, atl.av* p1, int p2, float p3, float p4, int p5, selriren.Histogram* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aeu(selriren.Histogram* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aev(selriren.Histogram* p0, atl.cd* p1, selriren.HistogramInterpolationMethod.Type p2, int* p3, float* p4, double* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aew(selriren.Histogram* p0, atl.cd* p1, selriren.HistogramInterpolationMethod.Type p2, int* p3, float* p4, double* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aex(selriren.Histogram* p0, float p1, float* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aey(selriren.GrayModel* p0, long* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int GetParallelComputingThreadsCount();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aez(atl.dq* p0, atl.dd* p1, atl.dq* p2, atl.dd* p3, double p4, atl.db* p5, atl.da* p6, atl.cz* p7, atl.cz* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afa(selriren.Image* p0, float p1, float p2, float p3, atl.dg* p4, selriren.Image* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afb(atl.dx* p0, atl.dx* p1, atl.dx* p2, atl.dd* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afc(selriren.Image* p0, int p1, selriren.Point2D* p2, selriren.Point2D* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afd(selriren.Region* p0, selriren.RegionConnectivity.Type p1, int p2, atl.ct* p3, selriren.Region* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afe(selriren.Image* p0, selriren.Rectangle2D* p1, selriren.CoordinateSystem2D* p2, selriren.TextSegmentation* p3, atl.dq* p4, selriren.Region* p5, atl.dq* p6, selriren.Rectangle2D* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aff(selriren.Region* p0, selriren.KernelShape.Type p1, int p2, atl.ct* p3, selriren.Region* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afg(int p0, int p1, selriren.Pixel* p2, int p3, selriren.PlainType.Type* p4, selriren.Image* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afh(selriren.Ellipse2D* p0, float p1, selriren.Rectangle2D* p2, atl.bu* p3, atl.aw* p4, atl.aw* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afi(selriren.EdgeModel* p0, long* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afj(selriren.EdgeModel2* p0, long* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afk(selriren.Image* p0, selriren.Region* p1, atl.bs* p2, selriren.Pixel* p3, float p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afl(selriren.Image* p0, selriren.Rectangle2D* p1, atl.bs* p2, selriren.Pixel* p3, selriren.DrawingStyle* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afm(selriren.Image* p0, selriren.Path* p1, atl.bs* p2, selriren.Pixel* p3, selriren.DrawingStyle* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afn(selriren.Image* p0, int p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afo(selriren.Histogram* p0, [MarshalAs(UnmanagedType.U1)] bool p1, float p2, float p3, float p4, float* p5, float* p6, float* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afp(selriren.Image* p0, atl.av* p1, atl.ea* p2, atl.ea* p3, float* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afq(selriren.Image* p0, atl.av* p1, float* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afr(selriren.Image* p0, atl.av* p1, int p2, float* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afs(atl.eb* p0, float p1, atl.dq* p2, atl.av* p3, int p4, selriren.ConfusionTable* p5, selriren.Histogram* p6, selriren.Histogram* p7, atl.ed* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aft(selriren.Image* p0, selriren.Image* p1, selriren.Region* p2, float p3, atl.ea* p4, [MarshalAs(UnmanagedType.U1)] bool p5, [MarshalAs(UnmanagedType.U1)] bool p6, float p7, float p8, float p9, selriren.Image* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afu(atl.String* p0, float* p1, float* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afv(selriren.Image* p0, [MarshalAs(UnmanagedType.U1)] bool p1, int p2, float p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afw(selriren.Image* p0, int p1, int p2, selriren.Rectangle2D* p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afx(selriren.Image* p0, atl.av* p1, atl.String* p2, selriren.Image* p3, int p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afy(selriren.Image* p0, atl.String* p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void afz(selriren.Image* p0, atl.av* p1, float* p2, float* p3, float* p4, int* p5, selriren.Histogram* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aga(selriren.Image* p0, selriren.Image* p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3, atl.ea* p4, selriren.Image* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agb(float p0, float p1, float p2, int* p3, int* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agc(selriren.Image* p0, selriren.Region* p1, selriren.Pixel* p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agd(atl.String* p0, atl.dc* p1, atl.dz* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void age(int p0, int p1, int p2, atl.dd* p3, int p4, int p5, float* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agf(selriren.Image* p0, atl.av* p1, float p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void DischargeSELRIRENImageMemoryPools();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agg(selriren.Region* p0, selriren.KernelShape.Type p1, int p2, atl.ct* p3, selriren.Region* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agh(selriren.Image* p0, atl.av* p1, selriren.EdgeFilter.Type p2, float p3, atl.ea* p4, float p5, float p6, atl.ea* p7, float p8, float p9, atl.ea* p10, float p11, atl.dg* p12, selriren.Image* p13, selriren.Region* p14);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agi(selriren.Image* p0, atl.av* p1, float p2, float p3, selriren.Polarity.Type p4, atl.dr* p5, selriren.Region* p6, atl.dx* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agj(selriren.Image* p0, atl.av* p1, selriren.Size* p2, [MarshalAs(UnmanagedType.U1)] bool p3, atl.dr* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agk(selriren.Region* p0, selriren.Box* p1, selriren.Region* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agl(selriren.Image* p0, selriren.Rectangle2D* p1, atl.bs* p2, selriren.CropScaleMode.Type p3, selriren.InterpolationMethod.Type p4, float p5, selriren.Pixel* p6, selriren.Image* p7, atl.bt* p8, atl.cc* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agm(selriren.Image* p0, selriren.Box* p1, selriren.Pixel* p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agn(selriren.Histogram* p0, int p1, int p2, selriren.Histogram* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ago(selriren.ShapeRegion* p0, atl.bs* p1, int p2, int p3, selriren.Region* p4, atl.cb* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agp(selriren.Segment2D* p0, atl.bs* p1, float p2, int p3, int p4, [MarshalAs(UnmanagedType.U1)] bool p5, selriren.Region* p6, atl.ca* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agq(selriren.ImageFormat* p0, selriren.Path* p1, atl.bs* p2, int p3, selriren.SamplingParams* p4, selriren.ScanMap* p5, atl.bz* p6, atl.dg* p7, float* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agr(selriren.ImageFormat* p0, float p1, float p2, float p3, float p4, atl.ea* p5, [MarshalAs(UnmanagedType.U1)] bool p6, selriren.InterpolationMethod.Type p7, selriren.RectificationTransform* p8, selriren.RectificationMap* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ags(selriren.ImageFormat* p0, atl.dk* p1, atl.ct* p2, atl.ct* p3, atl.ea* p4, [MarshalAs(UnmanagedType.U1)] bool p5, selriren.InterpolationMethod.Type p6, selriren.RectificationTransform* p7, selriren.RectificationMap* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agt(selriren.Rectangle2D* p0, atl.bs* p1, int p2, int p3, selriren.Region* p4, atl.bt* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agu(selriren.Path* p0, atl.bs* p1, int p2, int p3, selriren.Region* p4, atl.bz* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agv(selriren.Path* p0, atl.bs* p1, int p2, int p3, selriren.Region* p4, atl.bz* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agw(atl.dx* p0, int p1, float p2, atl.ea* p3, atl.ea* p4, atl.di* p5, atl.dh* p6, atl.dw* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agx(selriren.ImageFormat* p0, float p1, atl.dk* p2, selriren.InterpolationMethod.Type p3, selriren.SpatialMap* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agy(selriren.ImageFormat* p0, atl.av* p1, atl.dx* p2, atl.bw* p3, atl.bx* p4, selriren.InterpolationMethod.Type p5, selriren.SpatialMap* p6, selriren.Matrix* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void agz(atl.dz* p0, atl.bv* p1, atl.ea* p2, float p3, atl.ct* p4, [MarshalAs(UnmanagedType.U1)] bool p5, selriren.Histogram* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aha(selriren.Image* p0, atl.av* p1, atl.bn* p2, int p3, atl.ct* p4, float p5, float p6, float p7, float p8, float p9, float p10, selriren.GrayModel* p11, atl.bu* p12, atl.eb* p13);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahb(atl.eb* p0, atl.av* p1, int p2, int p3, int p4, int p5, int p6, float p7, selriren.GoldenTemplate2Model* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahc(selriren.Image* p0, atl.bn* p1, atl.av* p2, atl.bs* p3, float p4, int p5, selriren.GrayGoldenTemplate* p6, selriren.Image* p7, selriren.Region* p8, selriren.Region* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahd(void* p0, ulong p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahe(selriren.Image* p0, atl.bn* p1, atl.av* p2, atl.bs* p3, float p4, atl.ea* p5, float p6, float p7, selriren.EdgeGoldenTemplate* p8, selriren.Image* p9, selriren.Region* p10, selriren.Region* p11);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahf(selriren.Rectangle2D* p0, atl.bs* p1, int p2, int p3, selriren.Region* p4, atl.bt* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestructEdgeModel2(selriren.EdgeModel2* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahg(selriren.Image* p0, atl.av* p1, atl.bn* p2, int p3, atl.ct* p4, float p5, float p6, float p7, float p8, float p9, float p10, float p11, float p12, float p13, float p14, atl.br* p15, atl.bo* p16, atl.bp* p17, atl.dn* p18);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestructEdgeModel(selriren.EdgeModel* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahh(selriren.Image* p0, atl.av* p1, atl.bn* p2, int p3, atl.ct* p4, float p5, float p6, float p7, float p8, float p9, float p10, float p11, float p12, float p13, float p14, atl.bl* p15, atl.bo* p16, atl.bp* p17, atl.dn* p18);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahi(selriren.Rectangle2D* p0, selriren.Anchor2D.Type p1, float p2, float p3, float p4, selriren.CoordinateSystem2D* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahj(selriren.Region* p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3, [MarshalAs(UnmanagedType.U1)] bool p4, [MarshalAs(UnmanagedType.U1)] bool p5, [MarshalAs(UnmanagedType.U1)] bool p6, [MarshalAs(UnmanagedType.U1)] bool p7, atl.dq* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahk(selriren.Box* p0, int p1, int p2, selriren.Region* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahl(selriren.Image* p0, atl.av* p1, float p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahm(selriren.Image* p0, atl.av* p1, int p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahn(selriren.Image* p0, atl.av* p1, selriren.PlainType.Type p2, int p3, selriren.Image* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aho(atl.ct* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahp(selriren.SpatialMap* p0, selriren.SpatialMap* p1, selriren.SpatialMap* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahq(selriren.ColorizeImageState* p0, selriren.Image* p1, atl.av* p2, selriren.ColorPalette.Type p3, [MarshalAs(UnmanagedType.U1)] bool p4, atl.ct* p5, atl.ct* p6, selriren.Image* p7, selriren.Image* p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahr(atl.dr* p0, atl.au* p1, float p2, float p3, atl.dk* p4, atl.dk* p5, selriren.RectificationTransform* p6, atl.aw* p7, atl.aw* p8, atl.bf* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahs(atl.du* p0, atl.du* p1, atl.au* p2, atl.ea* p3, float p4, [MarshalAs(UnmanagedType.U1)] bool p5, selriren.RectificationTransform* p6, atl.bi* p7, atl.bj* p8, atl.aw* p9, atl.aw* p10, atl.bb* p11, atl.bc* p12, atl.bb* p13, atl.bk* p14);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aht(atl.dx* p0, atl.dx* p1, atl.au* p2, float p3, selriren.RectificationTransform* p4, atl.aw* p5, atl.aw* p6, atl.bf* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahu(atl.du* p0, float p1, int p2, int p3, selriren.LensDistortionModelType.Type p4, float p5, selriren.TelecentricCameraModel* p6, atl.bd* p7, atl.aw* p8, atl.bb* p9, atl.bc* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahv(atl.du* p0, int p1, int p2, selriren.LensDistortionModelType.Type p3, float p4, atl.ea* p5, selriren.PinholeCameraModel* p6, atl.ba* p7, atl.aw* p8, atl.bb* p9, atl.bc* p10);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahw(selriren.Image* p0, selriren.Location* p1, int p2, selriren.Region* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahx(selriren.Image* p0, selriren.Image* p1, atl.av* p2, float p3, float p4, selriren.Image* p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahy(atl.eb* p0, atl.av* p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ahz(selriren.Image* p0, atl.av* p1, selriren.Image* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aia(selriren.Point2D* p0, selriren.Point2D* p1, selriren.Point2D* p2, selriren.RotationDirection.Type p3, atl.aw* p4, atl.aw* p5, atl.ax* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aib(selriren.Segment2D* p0, selriren.Segment2D* p1, selriren.AngleMetric.Type p2, [MarshalAs(UnmanagedType.U1)] bool p3, atl.aw* p4, atl.aw* p5, atl.ax* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aic(selriren.Rectangle2D* p0, selriren.CoordinateSystem2D* p1, [MarshalAs(UnmanagedType.U1)] bool p2, selriren.Rectangle2D* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aid(selriren.Path* p0, selriren.CoordinateSystem2D* p1, [MarshalAs(UnmanagedType.U1)] bool p2, selriren.Path* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aie(selriren.Image* p0, atl.av* p1, float p2, selriren.Image* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aif(atl.ed* p0, selriren.Histogram* p1);

	/// <summary>
	/// Unlike the entries above, this one names a C runtime library in DllImport and uses the Cdecl
	/// convention. SetLastError makes the marshaller save the thread's last Win32 error after the
	/// call so Marshal.GetLastWin32Error can read it.
	/// </summary>
	[DllImport("msvcr100.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

	/// <summary>
	/// Same library and convention as __ExceptionPtrDestroy; both arguments are untyped pointers,
	/// so a swapped pair would not be caught at compile time.
	/// </summary>
	[DllImport("msvcr100.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	/// <summary>
	/// Reinterprets the atl.ay pointer as atl.dz and forwards the same address to ys; the cast
	/// neither copies nor converts anything. yt reaches ys with an atl.dz pointer directly.
	/// </summary>
	internal static unsafe void lp(atl.ay* native)
	{
		ys((atl.dz*)native);
	}

	/// <summary>
	/// Same address forwarded to yp after a cast; yq is the route without a cast.
	/// </summary>
	internal static unsafe void lq(atl.az* native)
	{
		yp((atl.dy*)native);
	}

	/// <summary>
	/// lr, wr and yo all end in yn, starting from atl.be, atl.en and atl.dw pointers respectively.
	/// </summary>
	internal static unsafe void lr(atl.be* native)
	{
		yn((atl.dw*)native);
	}

	/// <summary>
	/// Casts to atl.du and calls rv, the routine qe also calls without a cast.
	/// </summary>
	internal static unsafe void ls(atl.bg* native)
	{
		rv((atl.du*)native);
	}

	/// <summary>
	/// Pairs with yi: both reach yh, this one after casting from atl.bh.
	/// </summary>
	internal static unsafe void lt(atl.bh* native)
	{
		yh((atl.ds*)native);
	}

	/// <summary>
	/// Casts an atl.bl pointer to an EdgeModel pointer; since the cast performs no conversion, the
	/// address must already point at data DestructEdgeModel can take.
	/// </summary>
	internal static unsafe void lu(atl.bl* native)
	{
		DestructEdgeModel((selriren.EdgeModel*)native);
	}

	/// <summary>
	/// lv, lw, wq and xv all end in xu, each starting from a different pointer type.
	/// </summary>
	internal static unsafe void lv(atl.bm* native)
	{
		xu((atl.dg*)native);
	}

	internal static unsafe void lw(atl.bq* native)
	{
		xu((atl.dg*)native);
	}

	/// <summary>
	/// Counterpart of lu for the second edge model type, reaching DestructEdgeModel2.
	/// </summary>
	internal static unsafe void lx(atl.br* native)
	{
		DestructEdgeModel2((selriren.EdgeModel2*)native);
	}

	/// <summary>
	/// Shares wv with ww, which takes atl.eu directly.
	/// </summary>
	internal static unsafe void ly(atl.at* native)
	{
		wv((atl.eu*)native);
	}

	/// <summary>
	/// One of three routes to yl, with wp and ym.
	/// </summary>
	internal static unsafe void lz(atl.ar* native)
	{
		yl((atl.dx*)native);
	}

	/// <summary>
	/// ma, vx and wo all lead to wn.
	/// </summary>
	internal static unsafe void ma(atl.ap* native)
	{
		wn((atl.dd*)native);
	}

	/// <summary>
	/// Writes one 64-bit value into native and returns native, so a caller can build the argument
	/// inline. A null value or one without a value writes 0. If the exact runtime type is
	/// NullableImage, the first eight bytes at its NativeNullable are copied. Otherwise Value must
	/// yield a non-null image, whose GetNativeRef address is stored; a null image throws
	/// ArgumentNullException.
	/// </summary>
	internal static unsafe atl.aq* ml(atl.aq* native, BravaRex.NullableRef<BravaRex.Image> value)
	{
		// Both a null holder and HasValue false fall through to the zero write at the end.
		if (value != null && value.HasValue)
		{
			// GetType equality rather than an is test, so only exactly NullableImage copies from
			// its native slot; a derived type takes the Value path.
			if (value.GetType() == typeof(BravaRex.NullableImage))
			{
				atl.aq* nullable = ((object)value as BravaRex.NullableImage).NativeNullable;
				*(long*)native = *(long*)nullable;
				return native;
			}
			BravaRex.Image image = value.Value;
			// HasValue was true, yet Value can still be null; that case throws instead of writing
			// 0, so a zero handle is written only when there is no value.
			if (image == null)
			{
				throw new ArgumentNullException("value");
			}
			*(long*)native = (long)image.GetNativeRef();
			return native;
		}
		*(long*)native = 0L;
		return native;
	}

	/// <summary>
	/// Same three-way rule as ml for camera models: no value writes 0, an exact
	/// NullableAnyCameraModel copies its native eight bytes, and any other holder must yield a
	/// non-null model whose GetNativeRef address is stored.
	/// </summary>
	internal static unsafe atl.au* of(atl.au* native, BravaRex.NullableRef<BravaRex.AnyCameraModel> value)
	{
		if (value != null && value.HasValue)
		{
			if (value.GetType() == typeof(BravaRex.NullableAnyCameraModel))
			{
				atl.au* nullable = ((object)value as BravaRex.NullableAnyCameraModel).NativeNullable;
				*(long*)native = *(long*)nullable;
				return native;
			}
			BravaRex.AnyCameraModel cameraModel = value.Value;
			if (cameraModel == null)
			{
				throw new ArgumentNullException("value");
			}
			*(long*)native = (long)cameraModel.GetNativeRef();
			return native;
		}
		*(long*)native = 0L;
		return native;
	}

	/// <summary>
	/// Region version of ml; the cast on NativeNullable only sets the pointer's static type before
	/// its eight bytes are copied.
	/// </summary>
	internal static unsafe atl.av* ov(atl.av* native, BravaRex.NullableRef<BravaRex.Region> value)
	{
		if (value != null && value.HasValue)
		{
			if (value.GetType() == typeof(BravaRex.NullableRegion))
			{
				atl.av* nullable = (atl.av*)((object)value as BravaRex.NullableRegion).NativeNullable;
				*(long*)native = *(long*)nullable;
				return native;
			}
			BravaRex.Region region = value.Value;
			// A holder that reports a value but yields a null region throws rather than writing a
			// zero handle.
			if (region == null)
			{
				throw new ArgumentNullException("value");
			}
			*(long*)native = (long)region.GetNativeRef();
			return native;
		}
		*(long*)native = 0L;
		return native;
	}

	/// <summary>
	/// pw, py, pz, qc, qe, qi, qk, ql, qn, qo and qp each pass their pointer unchanged to one
	/// routine, with no cast.
	/// </summary>
	internal static unsafe void pw(atl.dc* native)
	{
		ro(native);
	}

	internal static unsafe void py(atl.cq* native)
	{
		rp(native);
	}

	internal static unsafe void pz(atl.cr* native)
	{
		rq(native);
	}

	internal static unsafe void qc(atl.dr* native)
	{
		rt(native);
	}

	/// <summary>
	/// Reaches the same rv that ls calls after a cast.
	/// </summary>
	internal static unsafe void qe(atl.du* native)
	{
		rv(native);
	}

	internal static unsafe void qi(atl.cp* native)
	{
		rz(native);
	}

	internal static unsafe void qk(atl.cu* native)
	{
		sa(native);
	}

	internal static unsafe void ql(atl.ed* native)
	{
		sc(native);
	}

	internal static unsafe void qn(atl.db* native)
	{
		sd(native);
	}

	internal static unsafe void qo(atl.da* native)
	{
		se(native);
	}

	internal static unsafe void qp(atl.di* native)
	{
		sf(native);
	}

	/// <summary>
	/// Swaps the first eight bytes of value with those at the managed model's native reference. For
	/// example, if the managed slot holds H1 and value holds H2, afterwards the managed slot holds
	/// H2 and value holds H1. A null managed model throws before either slot is touched.
	/// </summary>
	internal static unsafe void qx(selriren.EdgeModel2* value, BravaRex.EdgeModel2 @managed)
	{
		if (@managed == null)
		{
			throw new ArgumentNullException("managed");
		}
		selriren.EdgeModel2* ptr = @managed.GetNativeRef();
		// The managed slot is read before it is overwritten; doing the writes first would lose the
		// original handle.
		selriren.EdgeModel2Impl* impl = (selriren.EdgeModel2Impl*)*(long*)ptr;
		*(long*)ptr = *(long*)value;
		*(long*)value = (long)impl;
	}

	/// <summary>
	/// Same eight-byte swap as qx, for the first edge model type.
	/// </summary>
	internal static unsafe void rb(selriren.EdgeModel* value, BravaRex.EdgeModel @managed)
	{
		if (@managed == null)
		{
			throw new ArgumentNullException("managed");
		}
		selriren.EdgeModel* ptr = @managed.GetNativeRef();
		selriren.EdgeModelImpl* impl = (selriren.EdgeModelImpl*)*(long*)ptr;
		*(long*)ptr = *(long*)value;
		*(long*)value = (long)impl;
	}

	/// <summary>
	/// Reads the base address stored in value's first eight bytes and adds index times 56, so
	/// element 3 lies at base + 168; that address and the image's native reference go to tz. The
	/// list lookup runs first, so a bad index throws from the list before any address is formed,
	/// and a null entry throws ArgumentNullException before tz is called.
	/// </summary>
	internal static unsafe void rh(int index, atl.eb* value, IList<BravaRex.Image> list)
	{
		BravaRex.Image image = list[index];
		// Multiplying by 56L widens index to long, so the offset is computed in 64-bit arithmetic
		// and cannot overflow an int.
		long num = index * 56L + *(long*)value;
		if (image == null)
		{
			throw new ArgumentNullException("managed");
		}
		tz(image.GetNativeRef(), num);
	}

	/// <summary>
	/// Same addressing as rh, reading the image from a SafeList rather than an IList.
	/// </summary>
	internal static unsafe void ri(int index, atl.eb* value, BravaRex.SafeList<BravaRex.Image> list)
	{
		BravaRex.Image image = list[index];
		long num = index * 56L + *(long*)value;
		if (image == null)
		{
			throw new ArgumentNullException("managed");
		}
		tz(image.GetNativeRef(), num);
	}

	/// <summary>
	/// Empty body, so first and last are neither read nor written and the call has no effect.
	/// </summary>
	internal static unsafe void si(selriren.AnnotatedPoint2D* first, selriren.AnnotatedPoint2D* last)
	{
	}

	/// <summary>
	/// sx and the other one-line wrappers below that call delete differ only in the pointer type
	/// they accept.
	/// </summary>
	internal static unsafe void sx(bool* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void tc(selriren.AnnotatedPoint2D* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void tf(atl.dr* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void tk(selriren.CharacterSample* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void tn(selriren.Histogram* ptr)
	{
		delete(ptr);
	}

	/// <summary>
	/// Casts atl.el to atl.dd for wn, the routine wo reaches without a cast.
	/// </summary>
	internal static unsafe void vx(atl.el* native)
	{
		wn((atl.dd*)native);
	}

	internal static unsafe void wa(byte* ptr)
	{
		delete(ptr);
	}

	/// <summary>
	/// Forwards to wb unchanged.
	/// </summary>
	internal static unsafe void wc(atl.cw* native)
	{
		wb(native);
	}

	/// <summary>
	/// we casts from atl.eg while wg passes atl.cz directly; both end in wf.
	/// </summary>
	internal static unsafe void we(atl.eg* native)
	{
		wf((atl.cz*)native);
	}

	internal static unsafe void wg(atl.cz* native)
	{
		wf(native);
	}

	/// <summary>
	/// wh and ye both reach yd, this one after casting from atl.ej.
	/// </summary>
	internal static unsafe void wh(atl.ej* native)
	{
		yd((atl.dq*)native);
	}

	internal static unsafe void wm(int* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void wo(atl.dd* native)
	{
		wn(native);
	}

	/// <summary>
	/// Route to yl from atl.em.
	/// </summary>
	internal static unsafe void wp(atl.em* native)
	{
		yl((atl.dx*)native);
	}

	internal static unsafe void wq(atl.es* native)
	{
		xu((atl.dg*)native);
	}

	internal static unsafe void wr(atl.en* native)
	{
		yn((atl.dw*)native);
	}

	/// <summary>
	/// Forwards to ws unchanged.
	/// </summary>
	internal static unsafe void wt(atl.dh* native)
	{
		ws(native);
	}

	internal static unsafe void wu(double* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void ww(atl.eu* native)
	{
		wv(native);
	}

	/// <summary>
	/// wx, xt, xx and yz all end in yy; the first three cast from atl.ek, atl.eh and atl.dn.
	/// </summary>
	internal static unsafe void wx(atl.ek* native)
	{
		yy((atl.eb*)native);
	}

	/// <summary>
	/// Runs xc on target before xh with str, so xh always sees target after xc has acted on it.
	/// Returns target so the result can be used directly as an argument.
	/// </summary>
	internal static unsafe atl.String* xi(atl.String* target, sbyte* str)
	{
		xc(target);
		xh(target, str);
		return target;
	}

	/// <summary>
	/// Direct route to DestructEdgeModel2, with no cast.
	/// </summary>
	internal static unsafe void xs(selriren.EdgeModel2* native)
	{
		DestructEdgeModel2(native);
	}

	internal static unsafe void xt(atl.eh* native)
	{
		yy((atl.eb*)native);
	}

	internal static unsafe void xv(atl.dg* native)
	{
		xu(native);
	}

	/// <summary>
	/// Direct route to DestructEdgeModel, with no cast.
	/// </summary>
	internal static unsafe void xw(selriren.EdgeModel* native)
	{
		DestructEdgeModel(native);
	}

	internal static unsafe void xx(atl.dn* native)
	{
		yy((atl.eb*)native);
	}

	internal static unsafe void xy(selriren.PointRun* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void yc(selriren.Region* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void ye(atl.dq* native)
	{
		yd(native);
	}

	/// <summary>
	/// Casts atl.eq to an Image pointer and calls yv with the same address.
	/// </summary>
	internal static unsafe void yf(atl.eq* native)
	{
		yv((selriren.Image*)native);
	}

	internal static unsafe void yi(atl.ds* native)
	{
		yh(native);
	}

	/// <summary>
	/// Empty body like si: the Point2D range is ignored.
	/// </summary>
	internal static unsafe void yj(selriren.Point2D* first, selriren.Point2D* last)
	{
	}

	internal static unsafe void yk(selriren.Point2D* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void ym(atl.dx* native)
	{
		yl(native);
	}

	internal static unsafe void yo(atl.dw* native)
	{
		yn(native);
	}

	internal static unsafe void yq(atl.dy* native)
	{
		yp(native);
	}

	internal static unsafe void yr(float* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void yt(atl.dz* native)
	{
		ys(native);
	}

	internal static unsafe void yx(selriren.Image* ptr)
	{
		delete(ptr);
	}

	internal static unsafe void yz(atl.eb* native)
	{
		yy(native);
	}

	/// <summary>
	/// Calls several BravaRexKit members with null, zero or false arguments, and has side effects:
	/// it sets Settings.IsDiagnosticModeEnabled to false and runs ResetIsCurrentWorkCancelled.
	/// </summary>
	internal static void dummyFunction()
	{
		BravaRexKit.AVL.AddToImage(null, 0f, null);
		BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
		BravaRexKit.Settings.IsDiagnosticModeEnabled = false;
		// The using block disposes the blob even if Reset throws.
		using (BravaRexKit.Blob blob = new BravaRexKit.Blob())
		{
			blob.Reset(null);
		}
	}

	/// <summary>
	/// Returns true only when the given assembly's public key token equals the calling assembly's
	/// token byte for byte. A null argument throws ArgumentNullException, and an argument equal to
	/// the calling assembly throws ApplicationException, which the FileNotFoundException handler
	/// does not catch. Tokens of different lengths return false at once, while two zero-length
	/// tokens skip the loop and return true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CheckToken(Assembly assembly)
	{
		if (assembly == null)
		{
			throw new ArgumentNullException("assembly");
		}
		try
		{
			// GetCallingAssembly reports the assembly of the method that called CheckToken; that
			// assembly's token is the reference the argument is measured against.
			Assembly callingAssembly = Assembly.GetCallingAssembly();
			if (assembly == callingAssembly)
			{
				throw new ApplicationException("Checking if current assembly is able to call it's methods does not make much sense.");
			}
			byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();
			byte[] callingPublicKeyToken = callingAssembly.GetName().GetPublicKeyToken();
			// Checking the lengths first keeps the loop index inside both arrays.
			int length = publicKeyToken.Length;
			if (length != callingPublicKeyToken.Length)
			{
				return false;
			}
			// Returns false at the first differing byte, so tokens equal in all but their last
			// byte still fail.
			for (int i = 0; i < length; i++)
			{
				if (publicKeyToken[i] != callingPublicKeyToken[i])
				{
					return false;
				}
			}
			return true;
		}
		catch (FileNotFoundException)
		{
			// Only FileNotFoundException is turned into false; any other exception propagates.
			return false;
		}
	}

	/// <summary>
	/// Returns true at once when hasValidLicense is set, before the null test, so once the flag is
	/// set even a null assembly passes. Without the flag, null returns false rather than throwing,
	/// and any other assembly goes through CheckToken, which can still throw ApplicationException.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CheckCaleeLicense(Assembly assembly)
	{
		if (hasValidLicense)
		{
			return true;
		}
		if (assembly == null)
		{
			return false;
		}
		return CheckToken(assembly);
	}

	/// <summary>
	/// Throws ApplicationException when the check fails; on success it sets hasValidLicense, so
	/// every later CheckCaleeLicense call returns true without inspecting its argument.
	/// </summary>
	internal static void AssertCalleeLicense(Assembly assembly)
	{
		if (!CheckCaleeLicense(assembly))
		{
			throw new ApplicationException("Couldn't execute a SELRIREN function due to missing licence");
		}
		// Set only after the check, so a failed check leaves the flag unchanged.
		hasValidLicense = true;
	}

	/// <summary>
	/// Returns isWorkCancelled as stored; this method only reads it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWorkCancelled()
	{
		return isWorkCancelled;
	}

	/// <summary>
	/// Reads currentFunctionProgress, the field SetProgressValue writes.
	/// </summary>
	internal static float GetProgressValue()
	{
		return currentFunctionProgress;
	}

	/// <summary>
	/// Stores newValue with no range check, so any float, including negatives or NaN, is kept as
	/// given.
	/// </summary>
	internal static void SetProgressValue(float newValue)
	{
		currentFunctionProgress = newValue;
	}

	/// <summary>
	/// Returns isDiagnosticModeEnabled as stored.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDiagnosticMode()
	{
		return isDiagnosticModeEnabled;
	}

	/// <summary>
	/// Empty body: the kernel, program and functionName pointers are not read.
	/// </summary>
	internal static unsafe void zf(selriren.OpenClKernel* kernel, selriren.OpenClProgram* program, sbyte* functionName)
	{
	}

	/// <summary>
	/// Empty; the kernel pointer is ignored.
	/// </summary>
	internal static unsafe void zg(selriren.OpenClKernel* kernel)
	{
	}

	/// <summary>
	/// Empty; index, size and value are ignored.
	/// </summary>
	internal static unsafe void zh(selriren.OpenClKernel* kernel, uint index, ulong size, void* value)
	{
	}

	/// <summary>
	/// Zeroes the first eight bytes of managerLock and returns the same pointer, doing nothing
	/// else.
	/// </summary>
	internal static unsafe selriren.OpenClManagerLock* zi(selriren.OpenClManagerLock* managerLock)
	{
		*(long*)managerLock = 0L;
		return managerLock;
	}

	/// <summary>
	/// Empty: the managerLock pointer is not read.
	/// </summary>
	internal static unsafe void zj(selriren.OpenClManagerLock* managerLock)
	{
	}

	/// <summary>
	/// Returns false on every call, regardless of any state.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool zk()
	{
		return false;
	}

}
