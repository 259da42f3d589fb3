/*
 * Forwards values of many geometry, camera, code-reading, model and parameter types to the
 * matching NativeSerialization writer, through one set of static Write overloads per type. Most
 * types get up to three overloads. A public stream overload always asks for a deep copy by passing
 * true. A hidden stream overload lets the caller choose deepCopy. A hidden unsafe overload treats
 * a raw pointer as a NativeAtl.BinaryWriter and passes it straight on. No overload keeps state,
 * checks arguments or changes the value, so each call's output and exceptions are those of the
 * NativeSerialization method it calls.
 */
namespace BravaRex.Serialization {
public partial class Serializer {
/// <summary>
/// Stream overload for StringLabel in which the caller chooses deepCopy and the flag is passed on
/// unchanged. EditorBrowsable(Never) only hides the method from IntelliSense in other assemblies;
/// it stays public and callable. MarshalAs(U1) marks the bool as a one-byte value, and that matters
/// only when the method is reached through interop marshaling, not through ordinary managed calls.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, StringLabel value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
// Nothing is checked here, so a null stream or value reaches WriteStringLabel as it is, and any
// argument validation or exception comes from that method.
NativeSerialization.WriteStringLabel(
stream, value, deepCopy);
}

/// <summary>
/// Pointer overload for callers that already hold a native writer. writer must point at a live
/// NativeAtl.BinaryWriter for the whole call. This overload takes no deepCopy argument, so whatever
/// that flag controls is left to WriteStringLabel's pointer form.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, StringLabel value) {
// The cast only changes the static pointer type and checks nothing, so a pointer to any other
// object is passed on unnoticed.
NativeSerialization.WriteStringLabel((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Public default for strings: Write(stream, "abc") becomes WriteString(stream, "abc", true), so
/// this path always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, string value) {
// The literal true here is the only difference from the hidden overload below, which lets the
// caller pass the flag.
NativeSerialization.WriteString(stream, value, true);
}

/// <summary>
/// Calls the same target as the public string overload, but with the caller's flag, so
/// Write(stream, s, true) makes exactly the same call as Write(stream, s).
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, string value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteString(
stream, value, deepCopy);
}

/// <summary>
/// The string stream overloads call WriteString, but this pointer overload calls WriteNativeString.
/// A change to how one of those methods writes strings does not carry over to the other path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, string value) {
// writer must refer to a NativeAtl.BinaryWriter, because the conversion from void* is unchecked.
NativeSerialization.WriteNativeString((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// For Sphere3D, Write(stream, s) becomes WriteSphere3D(stream, s, true), and every type below
/// follows the same pattern.
/// </summary>
public static void Write(System.IO.Stream stream, Sphere3D value) {
NativeSerialization.WriteSphere3D(stream, value, true);
}

/// <summary>
/// Hidden Sphere3D overload that lets a caller pass deepCopy = false. The flag is passed on
/// untouched, so its effect is defined only by WriteSphere3D.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Sphere3D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSphere3D(
stream, value, deepCopy);
}

/// <summary>
/// Sphere3D pointer path. Like every pointer overload here it passes no deepCopy, and it needs a
/// pointer to a live NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Sphere3D value) {
NativeSerialization.WriteSphere3D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// SpatialMap default: deepCopy is fixed to true before WriteSpatialMap is called.
/// </summary>
public static void Write(System.IO.Stream stream, SpatialMap value) {
NativeSerialization.WriteSpatialMap(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for SpatialMap, for example Write(stream, map, false) becomes
/// WriteSpatialMap(stream, map, false).
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, SpatialMap value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSpatialMap(
stream, value, deepCopy);
}

/// <summary>
/// Passes the SpatialMap to the native writer's overload of WriteSpatialMap, with the pointer
/// reinterpreted as it is.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, SpatialMap value) {
NativeSerialization.WriteSpatialMap((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Size overload, chosen at compile time from the argument's declared type, not its runtime type.
/// </summary>
public static void Write(System.IO.Stream stream, Size value) {
NativeSerialization.WriteSize(stream, value, true);
}

/// <summary>
/// Hidden Size variant with a caller-chosen copy flag, passed to WriteSize as it is.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Size value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSize(
stream, value, deepCopy);
}

/// <summary>
/// Size pointer path, which assumes the pointer addresses a NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Size value) {
NativeSerialization.WriteSize((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ShapeRegionDeprecated has its own overloads and its own NativeSerialization target, separate
/// from ShapeRegion below, so a value of one type is never written by the other's method.
/// </summary>
public static void Write(System.IO.Stream stream, ShapeRegionDeprecated value) {
NativeSerialization.WriteShapeRegionDeprecated(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for ShapeRegionDeprecated, passed on untouched.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ShapeRegionDeprecated value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteShapeRegionDeprecated(
stream, value, deepCopy);
}

/// <summary>
/// Pointer path for ShapeRegionDeprecated. No flag is passed, and the pointer is reinterpreted
/// without a check.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ShapeRegionDeprecated value) {
NativeSerialization.WriteShapeRegionDeprecated((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ShapeRegion default: Write(stream, r) becomes WriteShapeRegion(stream, r, true).
/// </summary>
public static void Write(System.IO.Stream stream, ShapeRegion value) {
NativeSerialization.WriteShapeRegion(stream, value, true);
}

/// <summary>
/// Hidden ShapeRegion overload that passes the caller's flag instead of the fixed true.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ShapeRegion value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteShapeRegion(
stream, value, deepCopy);
}

/// <summary>
/// ShapeRegion pointer path, calling WriteShapeRegion with the cast writer.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ShapeRegion value) {
NativeSerialization.WriteShapeRegion((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// SegmentScanField default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, SegmentScanField value) {
NativeSerialization.WriteSegmentScanField(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for SegmentScanField; with true the call is the same as the default
/// overload above.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, SegmentScanField value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSegmentScanField(
stream, value, deepCopy);
}

/// <summary>
/// SegmentScanField pointer path. writer must be a NativeAtl.BinaryWriter pointer that stays valid
/// during the call.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, SegmentScanField value) {
NativeSerialization.WriteSegmentScanField((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// SegmentInstancesModelId default, which always passes true to WriteSegmentInstancesModelId.
/// </summary>
public static void Write(System.IO.Stream stream, SegmentInstancesModelId value) {
NativeSerialization.WriteSegmentInstancesModelId(stream, value, true);
}

/// <summary>
/// Hidden SegmentInstancesModelId variant that passes the caller's flag unchanged.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, SegmentInstancesModelId value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSegmentInstancesModelId(
stream, value, deepCopy);
}

/// <summary>
/// SegmentInstancesModelId pointer path, with an unchecked cast from void*.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, SegmentInstancesModelId value) {
NativeSerialization.WriteSegmentInstancesModelId((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// SegmentFittingField default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, SegmentFittingField value) {
NativeSerialization.WriteSegmentFittingField(stream, value, true);
}

/// <summary>
/// Caller-chosen flag for SegmentFittingField, for example false gives
/// WriteSegmentFittingField(stream, value, false).
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, SegmentFittingField value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSegmentFittingField(
stream, value, deepCopy);
}

/// <summary>
/// SegmentFittingField pointer path, which passes the writer pointer and value only.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, SegmentFittingField value) {
NativeSerialization.WriteSegmentFittingField((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Segment3D and Segment2D each have their own set of overloads, so the argument's declared type
/// decides whether WriteSegment3D or WriteSegment2D runs.
/// </summary>
public static void Write(System.IO.Stream stream, Segment3D value) {
NativeSerialization.WriteSegment3D(stream, value, true);
}

/// <summary>
/// Hidden Segment3D overload that passes the caller's deepCopy.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Segment3D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSegment3D(
stream, value, deepCopy);
}

/// <summary>
/// Segment3D pointer path, calling WriteSegment3D on the cast writer.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Segment3D value) {
NativeSerialization.WriteSegment3D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Segment2D default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, Segment2D value) {
NativeSerialization.WriteSegment2D(stream, value, true);
}

/// <summary>
/// Hidden Segment2D overload that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Segment2D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSegment2D(
stream, value, deepCopy);
}

/// <summary>
/// Segment2D pointer path; the writer pointer must be a NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Segment2D value) {
NativeSerialization.WriteSegment2D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// SamplingParams default: deepCopy is fixed to true.
/// </summary>
public static void Write(System.IO.Stream stream, SamplingParams value) {
NativeSerialization.WriteSamplingParams(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for SamplingParams, passed on untouched.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, SamplingParams value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteSamplingParams(
stream, value, deepCopy);
}

/// <summary>
/// SamplingParams pointer path with an unchecked pointer cast.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, SamplingParams value) {
NativeSerialization.WriteSamplingParams((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Ring2D default, so Write(stream, ring) becomes WriteRing2D(stream, ring, true).
/// </summary>
public static void Write(System.IO.Stream stream, Ring2D value) {
NativeSerialization.WriteRing2D(stream, value, true);
}

/// <summary>
/// Hidden Ring2D overload that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Ring2D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRing2D(
stream, value, deepCopy);
}

/// <summary>
/// Ring2D pointer path that reuses the caller's native writer.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Ring2D value) {
NativeSerialization.WriteRing2D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// RidgeScanParams3D and RidgeScanParams each have their own overloads and writers; the declared
/// argument type decides which one is called.
/// </summary>
public static void Write(System.IO.Stream stream, RidgeScanParams3D value) {
NativeSerialization.WriteRidgeScanParams3D(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for RidgeScanParams3D.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, RidgeScanParams3D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRidgeScanParams3D(
stream, value, deepCopy);
}

/// <summary>
/// RidgeScanParams3D pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, RidgeScanParams3D value) {
NativeSerialization.WriteRidgeScanParams3D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// RidgeScanParams default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, RidgeScanParams value) {
NativeSerialization.WriteRidgeScanParams(stream, value, true);
}

/// <summary>
/// Hidden RidgeScanParams variant that passes the flag unchanged.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, RidgeScanParams value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRidgeScanParams(
stream, value, deepCopy);
}

/// <summary>
/// RidgeScanParams pointer path, with an unchecked cast from void*.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, RidgeScanParams value) {
NativeSerialization.WriteRidgeScanParams((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Ridge1D default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, Ridge1D value) {
NativeSerialization.WriteRidge1D(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for Ridge1D.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Ridge1D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRidge1D(
stream, value, deepCopy);
}

/// <summary>
/// Ridge1D pointer path, calling WriteRidge1D with the cast writer.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Ridge1D value) {
NativeSerialization.WriteRidge1D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// RegionProcessingParams default: true is passed to WriteRegionProcessingParams.
/// </summary>
public static void Write(System.IO.Stream stream, RegionProcessingParams value) {
NativeSerialization.WriteRegionProcessingParams(stream, value, true);
}

/// <summary>
/// Hidden RegionProcessingParams variant that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, RegionProcessingParams value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRegionProcessingParams(
stream, value, deepCopy);
}

/// <summary>
/// RegionProcessingParams pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, RegionProcessingParams value) {
NativeSerialization.WriteRegionProcessingParams((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Region default, so Write(stream, region) becomes WriteRegion(stream, region, true).
/// </summary>
public static void Write(System.IO.Stream stream, Region value) {
NativeSerialization.WriteRegion(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for Region, passed on unchanged.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Region value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRegion(
stream, value, deepCopy);
}

/// <summary>
/// Region pointer path; writer must address a NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Region value) {
NativeSerialization.WriteRegion((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// RectificationTransform default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, RectificationTransform value) {
NativeSerialization.WriteRectificationTransform(stream, value, true);
}

/// <summary>
/// Hidden RectificationTransform overload that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, RectificationTransform value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRectificationTransform(
stream, value, deepCopy);
}

/// <summary>
/// RectificationTransform pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, RectificationTransform value) {
NativeSerialization.WriteRectificationTransform((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// RectificationMap default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, RectificationMap value) {
NativeSerialization.WriteRectificationMap(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for RectificationMap.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, RectificationMap value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRectificationMap(
stream, value, deepCopy);
}

/// <summary>
/// RectificationMap pointer path, with an unchecked pointer cast.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, RectificationMap value) {
NativeSerialization.WriteRectificationMap((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Rectangle2D default: true is passed to WriteRectangle2D.
/// </summary>
public static void Write(System.IO.Stream stream, Rectangle2D value) {
NativeSerialization.WriteRectangle2D(stream, value, true);
}

/// <summary>
/// Hidden Rectangle2D variant that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Rectangle2D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRectangle2D(
stream, value, deepCopy);
}

/// <summary>
/// Rectangle2D pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Rectangle2D value) {
NativeSerialization.WriteRectangle2D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ReadCharactersModelId default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, ReadCharactersModelId value) {
NativeSerialization.WriteReadCharactersModelId(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for ReadCharactersModelId.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ReadCharactersModelId value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteReadCharactersModelId(
stream, value, deepCopy);
}

/// <summary>
/// ReadCharactersModelId pointer path, calling WriteReadCharactersModelId with the cast writer.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ReadCharactersModelId value) {
NativeSerialization.WriteReadCharactersModelId((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Overload for the Range type in this code, chosen only when the argument's declared type resolves
/// to it. Write(stream, range) becomes WriteRange(stream, range, true).
/// </summary>
public static void Write(System.IO.Stream stream, Range value) {
NativeSerialization.WriteRange(stream, value, true);
}

/// <summary>
/// Hidden Range overload, for example Write(stream, range, false) becomes WriteRange(stream, range,
/// false).
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Range value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteRange(
stream, value, deepCopy);
}

/// <summary>
/// Range pointer path; the pointer must address a NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Range value) {
NativeSerialization.WriteRange((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// QuadraticFunction default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, QuadraticFunction value) {
NativeSerialization.WriteQuadraticFunction(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for QuadraticFunction.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, QuadraticFunction value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteQuadraticFunction(
stream, value, deepCopy);
}

/// <summary>
/// QuadraticFunction pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, QuadraticFunction value) {
NativeSerialization.WriteQuadraticFunction((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// QRCode default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, QRCode value) {
NativeSerialization.WriteQRCode(stream, value, true);
}

/// <summary>
/// Hidden QRCode overload that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, QRCode value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteQRCode(
stream, value, deepCopy);
}

/// <summary>
/// QRCode pointer path, with an unchecked cast from void*.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, QRCode value) {
NativeSerialization.WriteQRCode((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ProfileStripe, ProfileSection, ProfileRidge, ProfileEdge and Profile each have their own set of
/// overloads, and each set calls its own Write method of the same name in NativeSerialization.
/// </summary>
public static void Write(System.IO.Stream stream, ProfileStripe value) {
NativeSerialization.WriteProfileStripe(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for ProfileStripe.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ProfileStripe value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteProfileStripe(
stream, value, deepCopy);
}

/// <summary>
/// ProfileStripe pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ProfileStripe value) {
NativeSerialization.WriteProfileStripe((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ProfileSection default, which always passes true.
/// </summary>
public static void Write(System.IO.Stream stream, ProfileSection value) {
NativeSerialization.WriteProfileSection(stream, value, true);
}

/// <summary>
/// Hidden ProfileSection variant that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ProfileSection value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteProfileSection(
stream, value, deepCopy);
}

/// <summary>
/// ProfileSection pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ProfileSection value) {
NativeSerialization.WriteProfileSection((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ProfileRidge default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, ProfileRidge value) {
NativeSerialization.WriteProfileRidge(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for ProfileRidge.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ProfileRidge value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteProfileRidge(
stream, value, deepCopy);
}

/// <summary>
/// ProfileRidge pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ProfileRidge value) {
NativeSerialization.WriteProfileRidge((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// ProfileEdge default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, ProfileEdge value) {
NativeSerialization.WriteProfileEdge(stream, value, true);
}

/// <summary>
/// Hidden ProfileEdge variant that passes the flag unchanged.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, ProfileEdge value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteProfileEdge(
stream, value, deepCopy);
}

/// <summary>
/// ProfileEdge pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, ProfileEdge value) {
NativeSerialization.WriteProfileEdge((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Profile default: Write(stream, profile) becomes WriteProfile(stream, profile, true).
/// </summary>
public static void Write(System.IO.Stream stream, Profile value) {
NativeSerialization.WriteProfile(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for Profile.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Profile value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WriteProfile(
stream, value, deepCopy);
}

/// <summary>
/// Profile pointer path; writer must address a NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Profile value) {
NativeSerialization.WriteProfile((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Position3D default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, Position3D value) {
NativeSerialization.WritePosition3D(stream, value, true);
}

/// <summary>
/// Hidden Position3D variant that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Position3D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePosition3D(
stream, value, deepCopy);
}

/// <summary>
/// Position3D pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Position3D value) {
NativeSerialization.WritePosition3D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PointCloudCoordinateTransform default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, PointCloudCoordinateTransform value) {
NativeSerialization.WritePointCloudCoordinateTransform(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for PointCloudCoordinateTransform.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PointCloudCoordinateTransform value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePointCloudCoordinateTransform(
stream, value, deepCopy);
}

/// <summary>
/// PointCloudCoordinateTransform pointer path, with an unchecked cast.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PointCloudCoordinateTransform value) {
NativeSerialization.WritePointCloudCoordinateTransform((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Point3DGrid, Point3D and Point2D each have their own overloads, and a value is written by the
/// method for its declared type.
/// </summary>
public static void Write(System.IO.Stream stream, Point3DGrid value) {
NativeSerialization.WritePoint3DGrid(stream, value, true);
}

/// <summary>
/// Hidden Point3DGrid overload that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Point3DGrid value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePoint3DGrid(
stream, value, deepCopy);
}

/// <summary>
/// Point3DGrid pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Point3DGrid value) {
NativeSerialization.WritePoint3DGrid((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Point3D default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, Point3D value) {
NativeSerialization.WritePoint3D(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for Point3D.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Point3D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePoint3D(
stream, value, deepCopy);
}

/// <summary>
/// Point3D pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Point3D value) {
NativeSerialization.WritePoint3D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Point2D default, so Write(stream, p) becomes WritePoint2D(stream, p, true).
/// </summary>
public static void Write(System.IO.Stream stream, Point2D value) {
NativeSerialization.WritePoint2D(stream, value, true);
}

/// <summary>
/// Hidden Point2D variant that passes the flag unchanged.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Point2D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePoint2D(
stream, value, deepCopy);
}

/// <summary>
/// Point2D pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Point2D value) {
NativeSerialization.WritePoint2D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Plane3D default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, Plane3D value) {
NativeSerialization.WritePlane3D(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for Plane3D.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Plane3D value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePlane3D(
stream, value, deepCopy);
}

/// <summary>
/// Plane3D pointer path, with an unchecked cast from void*.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Plane3D value) {
NativeSerialization.WritePlane3D((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// Pixel default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, Pixel value) {
NativeSerialization.WritePixel(stream, value, true);
}

/// <summary>
/// Hidden Pixel overload that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, Pixel value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePixel(
stream, value, deepCopy);
}

/// <summary>
/// Pixel pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, Pixel value) {
NativeSerialization.WritePixel((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PinholeCameraModel and PinholeCameraBasicParams each have their own overloads and writers.
/// </summary>
public static void Write(System.IO.Stream stream, PinholeCameraModel value) {
NativeSerialization.WritePinholeCameraModel(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for PinholeCameraModel.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PinholeCameraModel value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePinholeCameraModel(
stream, value, deepCopy);
}

/// <summary>
/// PinholeCameraModel pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PinholeCameraModel value) {
NativeSerialization.WritePinholeCameraModel((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PinholeCameraBasicParams default, which always passes true.
/// </summary>
public static void Write(System.IO.Stream stream, PinholeCameraBasicParams value) {
NativeSerialization.WritePinholeCameraBasicParams(stream, value, true);
}

/// <summary>
/// Hidden PinholeCameraBasicParams variant that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PinholeCameraBasicParams value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePinholeCameraBasicParams(
stream, value, deepCopy);
}

/// <summary>
/// PinholeCameraBasicParams pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PinholeCameraBasicParams value) {
NativeSerialization.WritePinholeCameraBasicParams((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PDF417DetectionParams, PDF417CodeParams and PDF417Code each have their own overloads, so the
/// argument's declared type decides which PDF417 writer runs.
/// </summary>
public static void Write(System.IO.Stream stream, PDF417DetectionParams value) {
NativeSerialization.WritePDF417DetectionParams(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for PDF417DetectionParams.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PDF417DetectionParams value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePDF417DetectionParams(
stream, value, deepCopy);
}

/// <summary>
/// PDF417DetectionParams pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PDF417DetectionParams value) {
NativeSerialization.WritePDF417DetectionParams((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PDF417CodeParams default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, PDF417CodeParams value) {
NativeSerialization.WritePDF417CodeParams(stream, value, true);
}

/// <summary>
/// Hidden PDF417CodeParams variant that passes the caller's flag.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PDF417CodeParams value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePDF417CodeParams(
stream, value, deepCopy);
}

/// <summary>
/// PDF417CodeParams pointer path.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PDF417CodeParams value) {
NativeSerialization.WritePDF417CodeParams((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PDF417Code default, which always requests a deep copy.
/// </summary>
public static void Write(System.IO.Stream stream, PDF417Code value) {
NativeSerialization.WritePDF417Code(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for PDF417Code.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PDF417Code value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePDF417Code(
stream, value, deepCopy);
}

/// <summary>
/// PDF417Code pointer path, with an unchecked cast.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PDF417Code value) {
NativeSerialization.WritePDF417Code((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PCAModel default: Write(stream, model) becomes WritePCAModel(stream, model, true).
/// </summary>
public static void Write(System.IO.Stream stream, PCAModel value) {
NativeSerialization.WritePCAModel(stream, value, true);
}

/// <summary>
/// Hidden PCAModel variant that passes the flag unchanged.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PCAModel value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePCAModel(
stream, value, deepCopy);
}

/// <summary>
/// PCAModel pointer path; writer must address a NativeAtl.BinaryWriter.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static unsafe void Write(void* writer, PCAModel value) {
NativeSerialization.WritePCAModel((NativeAtl.BinaryWriter*)writer, value);
}

/// <summary>
/// PathFittingField default with deepCopy = true.
/// </summary>
public static void Write(System.IO.Stream stream, PathFittingField value) {
NativeSerialization.WritePathFittingField(stream, value, true);
}

/// <summary>
/// Caller-chosen deepCopy for PathFittingField; Write(stream, f, true) makes the same call as the
/// default overload above.
/// </summary>
[
System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public static void Write(System.IO.Stream stream, PathFittingField value,
[
System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy) {
NativeSerialization.WritePathFittingField(
stream, value, deepCopy);
}
}
}
