/*
 * Wraps three kinds of native objects, PCAModel, PixelLut and Point3DGrid pointers, in disposable
 * managed handles, and defines three plain PDF417 data classes that are compared field by field.
 * Each handle family repeats one pattern: a base holding the raw pointer, a disposed flag and an
 * ownership flag, then a pass-through base that only adds constructors. For PCAModel and
 * Point3DGrid a further value base makes Equals defer to a native comparison. A handle frees its
 * native object only when it owns it, either in Dispose or when SetPtr installs a different
 * pointer. The op_Assign methods either pass both native objects to a native routine when the
 * source owns its data, or make the target a non-owning alias of the source's pointer, so the
 * source must stay alive while the target uses it.
 */
namespace BravaRex {

/// <summary>
/// Abstract owner of a single native PCAModel pointer; subclasses reach the pointer only through
/// the disposed-checked accessors below.
/// </summary>
public abstract class NativeHandle4:System.IDisposable {
	/// <summary>
	/// ptr may be null; isDataOwner decides whether ReleaseNative and SetPtr free it; disposed is
	/// set only by Dispose(true).
	/// </summary>
	unsafe selriren.PCAModel *ptr; bool disposed; bool isDataOwner;

	/// <summary>
	/// Frees the native PCAModel only when this handle owns it: the pointer goes to Module1.ajw and
	/// then to Module1.delete with a size of 48. The pointer is cleared whether or not it was
	/// owned, so a second call finds null and does nothing, and a borrowed pointer is simply
	/// forgotten.
	/// </summary>
	unsafe void ReleaseNative () { selriren.PCAModel *oldPtr = this.ptr; if ((oldPtr != null) && this.isDataOwner) { selriren.PCAModel *ptrp = oldPtr; global::Module1.ajw (ptrp); global::Module1.delete (ptrp, 48ul); } this.ptr = null; }

	/// <summary>
	/// Guard that every pointer accessor calls first; once Dispose(true) has run, they throw
	/// ObjectDisposedException carrying the runtime type name, e.g. PCAModel, instead of returning
	/// a released pointer.
	/// </summary>
	protected void AssertDisposed () { if (this.disposed) { throw new System.ObjectDisposedException (this.GetType ().Name); } }

	/// <summary>
	/// Replaces the held pointer, then takes owner as the new ownership flag. The old object is
	/// released only if this handle owned it, it is non-null and it differs from new_ptr; passing
	/// the same pointer back keeps it alive but still rewrites the flag. Example: while owning A,
	/// SetPtr(B, false) frees A and leaves B borrowed, so a later Dispose frees nothing. Throws
	/// ObjectDisposedException on a disposed handle.
	/// </summary>
	internal unsafe void SetPtr (selriren.PCAModel *new_ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool owner) { this.AssertDisposed (); selriren.PCAModel *oldPtr = this.ptr; this.ptr = new_ptr; if ((this.isDataOwner && (unchecked ((nint) oldPtr) != unchecked ((nint) new_ptr))) && (oldPtr != null)) { global::Module1.ajw (oldPtr); global::Module1.delete (oldPtr, 48ul); } this.isDataOwner = owner; }

	/// <summary>
	/// Adopts a raw address from managed callers; ownData decides whether Dispose or SetPtr will
	/// later free it, so true suits only an object nothing else will release.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public unsafe NativeHandle4 (System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) { System.IntPtr intPtr = ptr; this.ptr = (selriren.PCAModel *) intPtr.ToPointer (); this.disposed = false; this.isDataOwner = ownData; }

	/// <summary>
	/// Takes ownership unconditionally, so the pointer is released by Dispose or by a later SetPtr
	/// to a different pointer.
	/// </summary>
	internal unsafe NativeHandle4 (selriren.PCAModel *own) { this.ptr = own; this.disposed = false; this.isDataOwner = true; }

	/// <summary>
	/// Lets the caller choose ownership, e.g. false to wrap a native object owned elsewhere without
	/// ever freeing it.
	/// </summary>
	internal unsafe NativeHandle4 (selriren.PCAModel *own, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) { this.ptr = own; this.disposed = false; this.isDataOwner = isDataOwner; }

	/// <summary>
	/// Read by the derived op_Assign methods to choose between a native call and pointer sharing.
	/// </summary>
	internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] get { return isDataOwner; } }

	/// <summary>
	/// Returns the raw pointer, possibly null, after the disposed check; the handle has to stay
	/// reachable while the pointer is used, which is why Equals(PCAModel) pairs it with
	/// GC.KeepAlive.
	/// </summary>
	internal unsafe selriren.PCAModel *GetNativePtr () { this.AssertDisposed (); return this.ptr; }

	/// <summary>
	/// Same result as GetNativePtr: the disposed check, then the stored pointer.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	internal unsafe selriren.PCAModel *GetNativeRef () { this.AssertDisposed (); return this.ptr; }

	/// <summary>
	/// Exposes the pointer as an IntPtr, zero when the handle holds null; the address may be
	/// released by this handle's own Dispose, so it should not be kept past that.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public unsafe System.IntPtr Handle { get { this.AssertDisposed (); System.IntPtr intPtr = new System.IntPtr (this.ptr); return intPtr; } }

	/// <summary>
	/// True only after Dispose(true); Dispose(false) releases the native object but leaves this
	/// false.
	/// </summary>
	public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] get { return disposed; } }

	/// <summary>
	/// With disposing true the handle is marked disposed before the release, so the accessors fail
	/// afterwards; with false it only releases. Repeat calls are harmless here because
	/// ReleaseNative then finds a null pointer.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute ()]
	protected virtual void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) { if (disposing) { this.disposed = true; this.ReleaseNative (); } else { this.ReleaseNative (); } }

	/// <summary>
	/// Public entry point: runs the disposing path and tells the GC that no finalization is needed
	/// for this object.
	/// </summary>
	public void Dispose () { this.Dispose (true); System.GC.SuppressFinalize (this); }

}



/// <summary>
/// Adds no members; it only forwards each constructor shape to NativeHandle4.
/// </summary>
public abstract class NativeHandleBase4:NativeHandle4 {
	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public NativeHandleBase4 (System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) {}

	internal unsafe NativeHandleBase4 (selriren.PCAModel *own, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) {}

	internal unsafe NativeHandleBase4 (selriren.PCAModel *own) : base(own) {}

}



/// <summary>
/// Gives PCAModel handles value equality decided by native code instead of reference equality; its
/// only constructor takes ownership of the pointer.
/// </summary>
public abstract class NativeValueBase2:NativeHandleBase4 {
	internal unsafe NativeValueBase2 (selriren.PCAModel *native) : base(native) {}

	/// <summary>
	/// Accepts any NativeHandle4. Two null pointers count as equal, exactly one null gives false,
	/// and two non-null pointers are compared by Module1.aka. Both handles pass the disposed check,
	/// so a disposed other throws ObjectDisposedException instead of returning false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public override unsafe bool Equals (object other) { this.AssertDisposed (); if (other == null) { return false; } BravaRex.NativeHandle4 otherHandle = other as BravaRex.NativeHandle4; if (otherHandle == null) { return false; } if ((this.GetNativePtr() == null) && (otherHandle.GetNativePtr() == null)) { return true; } if ((this.GetNativePtr() != null) && (otherHandle.GetNativePtr() != null)) { selriren.PCAModel *n = this.GetNativeRef(); selriren.PCAModel *o2 = otherHandle.GetNativeRef(); return global::Module1.aka (n, o2); } System.GC.KeepAlive (this); return false; }

	/// <summary>
	/// Returns the same hash for every instance of one runtime type, so same-type instances that
	/// Equals accepts share a hash, and hashed collections fall back to Equals for every entry of
	/// that type.
	/// </summary>
	public override int GetHashCode () { this.AssertDisposed (); return this.GetType ().GetHashCode (); }

}



public partial class PCAModel:NativeValueBase2 {

	/// <summary>
	/// Disposed last in Dispose(true), after the native model and the other two matrices.
	/// </summary>
	readonly BravaRex.Matrix m_featureVector;

	/// <summary>
	/// Disposed second among the matrices, between the standard deviation and feature vectors.
	/// </summary>
	readonly BravaRex.Matrix m_meansVector;

	/// <summary>
	/// First matrix disposed in Dispose(true), right after the native model is released.
	/// </summary>
	readonly BravaRex.Matrix m_standardDeviationVector;

	/// <summary>
	/// Null-tolerant comparison: two nulls are equal, a null lhs with a non-null rhs is not, and
	/// otherwise the typed Equals(PCAModel) overload decides, which returns false for a null rhs.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool Equals (BravaRex.PCAModel lhs, BravaRex.PCAModel rhs) { return (lhs == null) ? (rhs == null) : lhs.Equals (rhs); }

	/// <summary>
	/// Compares the two native models with Module1.aka, passing both pointers as they are, without
	/// the null-pointer cases of the base Equals. Both objects are kept alive until the native call
	/// returns, so neither can be collected mid-comparison. Either side being disposed throws
	/// ObjectDisposedException.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public unsafe bool Equals (BravaRex.PCAModel other) { this.AssertDisposed (); if (other == null) { return false; } bool result; selriren.PCAModel *n = this.GetNativeRef(); bool o2 = global::Module1.aka (n, other.GetNativeRef()); System.GC.KeepAlive (this); System.GC.KeepAlive (other); result = o2; return result; }

	/// <summary>
	/// Requires the exact same runtime type, so unlike the base override a PCAModel never equals
	/// another NativeHandle4 subclass or a subclass of PCAModel; matching objects go on to
	/// Equals(PCAModel).
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public override bool Equals (object obj) { this.AssertDisposed (); if (obj == null) { return false; } if (this.GetType () != obj.GetType ()) { return false; } return this.Equals ((PCAModel) obj); }

	/// <summary>
	/// When rhs owns its native model, both pointers go to Module1.ajx, this one first, and this
	/// handle keeps its own pointer and ownership. When rhs only borrows, SetPtr makes this handle
	/// another non-owning alias of the same pointer and releases whatever it owned before. Throws
	/// ObjectDisposedException if either side is disposed and NullReferenceException for a null
	/// rhs.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialNameAttribute ()]
	public unsafe void op_Assign (BravaRex.PCAModel rhs) { this.AssertDisposed (); if (rhs.IsDataOwner) { selriren.PCAModel *o2 = rhs.GetNativeRef(); global::Module1.ajx (this.GetNativeRef(), o2); } else { this.SetPtr (rhs.GetNativePtr(), false); } }

	public void ReservedNoOp () {}

	/// <summary>
	/// On the disposing path the native model is released first, then the three matrices; the
	/// nested finally blocks make each later Dispose run even if an earlier one throws.
	/// Dispose(false) releases only the native model and leaves the managed matrices alone.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute ()]
	protected override void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) { if (disposing) { try { base.Dispose (true); } finally { try { this.m_standardDeviationVector.Dispose (); } finally { try { this.m_meansVector.Dispose (); } finally { this.m_featureVector.Dispose (); } } } } else { base.Dispose (false); } }

}



// The debugger summary shows the text and the three counts; Outline and Center are left out.
[System.Diagnostics.DebuggerDisplayAttribute ("Text={Text}, RowCount={RowCount}, DataColumnCount={DataColumnCount}, ErrorCorrectionLevel={Err" +
    "orCorrectionLevel}")]

#pragma warning disable CS1591
public partial class PDF417Code
#pragma warning restore CS1591

{

	/// <summary>
	/// Backing fields for the public properties, held without validation; each of them takes part
	/// in Equals, GetHashCode and op_Assign.
	/// </summary>
	BravaRex.Rectangle2D m_outline;

	string m_text;

	int m_rowCount;

	int m_dataColumnCount;

	int m_errorCorrectionLevel;

	BravaRex.Point2D m_center;

	/// <summary>
	/// Stores each argument as given. The text may be null here, but Equals and GetHashCode on this
	/// instance then throw NullReferenceException because they call methods on it.
	/// </summary>
	public PDF417Code (BravaRex.Rectangle2D outline, string text, int rowCount, int dataColumnCount, int errorCorrectionLevel, BravaRex.Point2D center) { this.m_outline = outline; this.m_text = text; this.m_rowCount = rowCount; this.m_dataColumnCount = dataColumnCount; this.m_errorCorrectionLevel = errorCorrectionLevel; this.m_center = center; }

	/// <summary>
	/// Both null gives true, exactly one null gives false, and two non-null values are compared
	/// field by field. Example: Equals(null, code) evaluates true == false, takes the false branch
	/// and returns false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool Equals (BravaRex.PDF417Code lhs, BravaRex.PDF417Code rhs) { return (((lhs == null) == (rhs == null)) ? ((lhs == null) || (lhs.Equals (rhs))) : false); }

	/// <summary>
	/// Stops at the first differing field; the text is compared with string.Equals, which is
	/// ordinal and case-sensitive.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool Equals (BravaRex.PDF417Code other) { if (other == null) { return false; } return (((this.m_outline.Equals (other.m_outline) && this.m_text.Equals (other.m_text)) && this.m_rowCount.Equals (other.m_rowCount)) && this.m_dataColumnCount.Equals (other.m_dataColumnCount)) && this.m_errorCorrectionLevel.Equals (other.m_errorCorrectionLevel) && this.m_center.Equals (other.m_center); }

	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public override bool Equals (object obj) { if (obj == null) { return false; } if (this.GetType () != obj.GetType ()) { return false; } return this.Equals ((PDF417Code) obj); }

	/// <summary>
	/// Combines the six field hashes with XOR. Since int.GetHashCode returns the value itself,
	/// equal counts cancel: RowCount 5 and DataColumnCount 5 give 5 ^ 5 = 0, leaving the result to
	/// the other four fields. Equal objects still hash equally.
	/// </summary>
	public override int GetHashCode () { return this.m_rowCount.GetHashCode () ^ (this.m_dataColumnCount.GetHashCode () ^ (this.m_errorCorrectionLevel.GetHashCode () ^ (this.m_outline.GetHashCode () ^ (this.m_text.GetHashCode () ^ this.m_center.GetHashCode ())))); }

	/// <summary>
	/// Overwrites all six fields of this instance, so every existing reference to it sees the new
	/// values; a null rhs throws NullReferenceException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialNameAttribute ()]
	public void op_Assign (BravaRex.PDF417Code rhs) { this.m_outline = rhs.m_outline; this.m_text = rhs.m_text; this.m_rowCount = rhs.m_rowCount; this.m_dataColumnCount = rhs.m_dataColumnCount; this.m_errorCorrectionLevel = rhs.m_errorCorrectionLevel; this.m_center = rhs.m_center; }

#pragma warning disable CS1591
	public BravaRex.Rectangle2D Outline { get { return m_outline; } set { m_outline = value; } }

	/// <summary>
	/// No null check on set; a null value makes Equals and GetHashCode throw, as noted at the
	/// constructor.
	/// </summary>
	public string Text { get { return m_text; } set { m_text = value; } }

	public int RowCount { get { return m_rowCount; } set { m_rowCount = value; } }

	public int DataColumnCount { get { return m_dataColumnCount; } set { m_dataColumnCount = value; } }

	public int ErrorCorrectionLevel { get { return m_errorCorrectionLevel; } set { m_errorCorrectionLevel = value; } }

	public BravaRex.Point2D Center { get { return m_center; } set { m_center = value; } }

#pragma warning restore CS1591
}



// The debugger summary covers the row and column bounds and the minimum module size; the maximum
// module size and both aspect-ratio bounds are not shown.
[System.Diagnostics.DebuggerDisplayAttribute ("MinRowCount={MinRowCount}, MaxRowCount={MaxRowCount}, MinDataColumnCount={MinDataCo" +
    "lumnCount}, MaxDataColumnCount={MaxDataColumnCount}, MinModuleSize={MinModuleSiz" +
    "e}")]

#pragma warning disable CS1591
public partial class PDF417CodeParams
#pragma warning restore CS1591

{

	int m_minRowCount;

	int m_maxRowCount;

	int m_minDataColumnCount;

	int m_maxDataColumnCount;

	float m_minModuleSize;

	float m_maxModuleSize;

	float m_minAspectRatio;

	/// <summary>
	/// The only optional field; a null is stored as null and compares equal only to another null.
	/// </summary>
	float? m_maxAspectRatio;

	/// <summary>
	/// Stores the eight arguments unchecked: nothing enforces that a minimum is at most its maximum
	/// or that sizes are positive.
	/// </summary>
	public PDF417CodeParams (int minRowCount, int maxRowCount, int minDataColumnCount, int maxDataColumnCount, float minModuleSize, float maxModuleSize, float minAspectRatio, float? maxAspectRatio) { this.m_minRowCount = minRowCount; this.m_maxRowCount = maxRowCount; this.m_minDataColumnCount = minDataColumnCount; this.m_maxDataColumnCount = maxDataColumnCount; this.m_minModuleSize = minModuleSize; this.m_maxModuleSize = maxModuleSize; this.m_minAspectRatio = minAspectRatio; this.m_maxAspectRatio = maxAspectRatio; }

	/// <summary>
	/// Both null gives true, exactly one null gives false, otherwise the typed overload compares
	/// the fields.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool Equals (BravaRex.PDF417CodeParams lhs, BravaRex.PDF417CodeParams rhs) { return (((lhs == null) == (rhs == null)) ? ((lhs == null) || (lhs.Equals (rhs))) : false); }

	/// <summary>
	/// Floats are compared with float.Equals, which, unlike ==, treats NaN as equal to NaN, so two
	/// objects built with NaN sizes still compare equal. The nullable maximum aspect ratio matches
	/// when both are null or both hold the same value.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool Equals (BravaRex.PDF417CodeParams other) { if (other == null) { return false; } return (((((this.m_minRowCount.Equals (other.m_minRowCount) && this.m_maxRowCount.Equals (other.m_maxRowCount)) && this.m_minDataColumnCount.Equals (other.m_minDataColumnCount)) && this.m_maxDataColumnCount.Equals (other.m_maxDataColumnCount)) && this.m_minModuleSize.Equals (other.m_minModuleSize)) && this.m_maxModuleSize.Equals (other.m_maxModuleSize)) && this.m_minAspectRatio.Equals (other.m_minAspectRatio) && this.m_maxAspectRatio.Equals (other.m_maxAspectRatio); }

	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public override bool Equals (object obj) { if (obj == null) { return false; } if (this.GetType () != obj.GetType ()) { return false; } return this.Equals ((PDF417CodeParams) obj); }

	/// <summary>
	/// XOR of all eight field hashes; a null MaxAspectRatio contributes 0, which is what
	/// Nullable&lt;float&gt;.GetHashCode returns when no value is present.
	/// </summary>
	public override int GetHashCode () { return this.m_minRowCount.GetHashCode () ^ (this.m_maxRowCount.GetHashCode () ^ (this.m_minDataColumnCount.GetHashCode () ^ (this.m_maxDataColumnCount.GetHashCode () ^ (this.m_minModuleSize.GetHashCode () ^ (this.m_maxModuleSize.GetHashCode () ^ (this.m_minAspectRatio.GetHashCode () ^ this.m_maxAspectRatio.GetHashCode ())))))); }

	/// <summary>
	/// Copies all eight fields from rhs into this instance; rhs must not be null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialNameAttribute ()]
	public void op_Assign (BravaRex.PDF417CodeParams rhs) { this.m_minRowCount = rhs.m_minRowCount; this.m_maxRowCount = rhs.m_maxRowCount; this.m_minDataColumnCount = rhs.m_minDataColumnCount; this.m_maxDataColumnCount = rhs.m_maxDataColumnCount; this.m_minModuleSize = rhs.m_minModuleSize; this.m_maxModuleSize = rhs.m_maxModuleSize; this.m_minAspectRatio = rhs.m_minAspectRatio; this.m_maxAspectRatio = rhs.m_maxAspectRatio; }

#pragma warning disable CS1591
	public int MinRowCount { get { return m_minRowCount; } set { m_minRowCount = value; } }

	public int MaxRowCount { get { return m_maxRowCount; } set { m_maxRowCount = value; } }

	public int MinDataColumnCount { get { return m_minDataColumnCount; } set { m_minDataColumnCount = value; } }

	public int MaxDataColumnCount { get { return m_maxDataColumnCount; } set { m_maxDataColumnCount = value; } }

	public float MinModuleSize { get { return m_minModuleSize; } set { m_minModuleSize = value; } }

	public float MaxModuleSize { get { return m_maxModuleSize; } set { m_maxModuleSize = value; } }

	public float MinAspectRatio { get { return m_minAspectRatio; } set { m_minAspectRatio = value; } }

	public float? MaxAspectRatio { get { return m_maxAspectRatio; } set { m_maxAspectRatio = value; } }

#pragma warning restore CS1591
}



// The debugger summary lists five of the six settings; MinEdgeMagnitude is omitted.
[System.Diagnostics.DebuggerDisplayAttribute ("ContrastThreshold={ContrastThreshold}, ContrastHysteresis={ContrastHysteresis}, D" +
    "etectionScanCount={DetectionScanCount}, ScanWidth={ScanWidth}, SmoothingStdDev={" +
    "SmoothingStdDev}")]

#pragma warning disable CS1591
public partial class PDF417DetectionParams
#pragma warning restore CS1591

{

	float m_contrastThreshold;

	float m_contrastHysteresis;

	int m_detectionScanCount;

	int m_scanWidth;

	float m_smoothingStdDev;

	float m_minEdgeMagnitude;

	/// <summary>
	/// Stores the six detection settings without range checks, so negative counts or widths pass
	/// through unchanged.
	/// </summary>
	public PDF417DetectionParams (float contrastThreshold, float contrastHysteresis, int detectionScanCount, int scanWidth, float smoothingStdDev, float minEdgeMagnitude) { this.m_contrastThreshold = contrastThreshold; this.m_contrastHysteresis = contrastHysteresis; this.m_detectionScanCount = detectionScanCount; this.m_scanWidth = scanWidth; this.m_smoothingStdDev = smoothingStdDev; this.m_minEdgeMagnitude = minEdgeMagnitude; }

	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool Equals (BravaRex.PDF417DetectionParams lhs, BravaRex.PDF417DetectionParams rhs) { return (((lhs == null) == (rhs == null)) ? ((lhs == null) || (lhs.Equals (rhs))) : false); }

	/// <summary>
	/// Field-by-field comparison with float.Equals and int.Equals that stops at the first
	/// difference; a null other gives false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool Equals (BravaRex.PDF417DetectionParams other) { if (other == null) { return false; } return (((this.m_contrastThreshold.Equals (other.m_contrastThreshold) && this.m_contrastHysteresis.Equals (other.m_contrastHysteresis)) && this.m_detectionScanCount.Equals (other.m_detectionScanCount)) && this.m_scanWidth.Equals (other.m_scanWidth)) && this.m_smoothingStdDev.Equals (other.m_smoothingStdDev) && this.m_minEdgeMagnitude.Equals (other.m_minEdgeMagnitude); }

	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public override bool Equals (object obj) { if (obj == null) { return false; } if (this.GetType () != obj.GetType ()) { return false; } return this.Equals ((PDF417DetectionParams) obj); }

	/// <summary>
	/// XOR of the six field hashes, so objects that Equals accepts always produce the same hash.
	/// </summary>
	public override int GetHashCode () { return this.m_contrastThreshold.GetHashCode () ^ (this.m_contrastHysteresis.GetHashCode () ^ (this.m_detectionScanCount.GetHashCode () ^ (this.m_scanWidth.GetHashCode () ^ (this.m_smoothingStdDev.GetHashCode () ^ this.m_minEdgeMagnitude.GetHashCode ())))); }

	/// <summary>
	/// Copies the six settings from rhs into this instance; a null rhs throws
	/// NullReferenceException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialNameAttribute ()]
	public void op_Assign (BravaRex.PDF417DetectionParams rhs) { this.m_contrastThreshold = rhs.m_contrastThreshold; this.m_contrastHysteresis = rhs.m_contrastHysteresis; this.m_detectionScanCount = rhs.m_detectionScanCount; this.m_scanWidth = rhs.m_scanWidth; this.m_smoothingStdDev = rhs.m_smoothingStdDev; this.m_minEdgeMagnitude = rhs.m_minEdgeMagnitude; }

#pragma warning disable CS1591
	public float ContrastThreshold { get { return m_contrastThreshold; } set { m_contrastThreshold = value; } }

	public float ContrastHysteresis { get { return m_contrastHysteresis; } set { m_contrastHysteresis = value; } }

	public int DetectionScanCount { get { return m_detectionScanCount; } set { m_detectionScanCount = value; } }

	public int ScanWidth { get { return m_scanWidth; } set { m_scanWidth = value; } }

	public float SmoothingStdDev { get { return m_smoothingStdDev; } set { m_smoothingStdDev = value; } }

	public float MinEdgeMagnitude { get { return m_minEdgeMagnitude; } set { m_minEdgeMagnitude = value; } }

#pragma warning restore CS1591
}



/// <summary>
/// Same ownership pattern as NativeHandle4 but for a native PixelLut; the SetPtr and Dispose rules
/// match, and only the release calls differ.
/// </summary>
public abstract class NativePixelLutHandle:System.IDisposable {
	unsafe selriren.PixelLut *ptr; bool disposed; bool isDataOwner;

	/// <summary>
	/// Release for an owned PixelLut: Module1.DestructPixelLut, then Module1.delete with a size of
	/// 8. The pointer is cleared whether or not it was owned.
	/// </summary>
	unsafe void ReleaseNative () { selriren.PixelLut *oldPtr = this.ptr; if ((oldPtr != null) && this.isDataOwner) { selriren.PixelLut *ptrp = oldPtr; global::Module1.DestructPixelLut (ptrp); global::Module1.delete (ptrp, 8ul); } this.ptr = null; }

	protected void AssertDisposed () { if (this.disposed) { throw new System.ObjectDisposedException (this.GetType ().Name); } }

	/// <summary>
	/// Frees the previous PixelLut only when it was owned, non-null and different from new_ptr,
	/// then adopts owner as the new flag.
	/// </summary>
	internal unsafe void SetPtr (selriren.PixelLut *new_ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool owner) { this.AssertDisposed (); selriren.PixelLut *oldPtr = this.ptr; this.ptr = new_ptr; if ((this.isDataOwner && (unchecked ((nint) oldPtr) != unchecked ((nint) new_ptr))) && (oldPtr != null)) { global::Module1.DestructPixelLut (oldPtr); global::Module1.delete (oldPtr, 8ul); } this.isDataOwner = owner; }

	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public unsafe NativePixelLutHandle (System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) { System.IntPtr intPtr = ptr; this.ptr = (selriren.PixelLut *) intPtr.ToPointer (); this.disposed = false; this.isDataOwner = ownData; }

	internal unsafe NativePixelLutHandle (selriren.PixelLut *own) { this.ptr = own; this.disposed = false; this.isDataOwner = true; }

	internal unsafe NativePixelLutHandle (selriren.PixelLut *own, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) { this.ptr = own; this.disposed = false; this.isDataOwner = isDataOwner; }

	internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] get { return isDataOwner; } }

	/// <summary>
	/// Throws ObjectDisposedException after Dispose(true); otherwise returns the pointer, which may
	/// be null.
	/// </summary>
	internal unsafe selriren.PixelLut *GetNativePtr () { this.AssertDisposed (); return this.ptr; }

	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	internal unsafe selriren.PixelLut *GetNativeRef () { this.AssertDisposed (); return this.ptr; }

	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public unsafe System.IntPtr Handle { get { this.AssertDisposed (); System.IntPtr intPtr = new System.IntPtr (this.ptr); return intPtr; } }

	public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] get { return disposed; } }

	/// <summary>
	/// Marks the handle disposed before the release only on the disposing path; repeat calls find a
	/// null pointer and release nothing.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute ()]
	protected virtual void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) { if (disposing) { this.disposed = true; this.ReleaseNative (); } else { this.ReleaseNative (); } }

	public void Dispose () { this.Dispose (true); System.GC.SuppressFinalize (this); }

}



/// <summary>
/// Forwards the three constructor shapes to NativePixelLutHandle.
/// </summary>
public abstract class NativePixelLutBase:NativePixelLutHandle {
	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public NativePixelLutBase (System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) {}

	internal unsafe NativePixelLutBase (selriren.PixelLut *own, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) {}

	internal unsafe NativePixelLutBase (selriren.PixelLut *own) : base(own) {}

}



public partial class PixelLut:NativePixelLutBase {
	/// <summary>
	/// If rhs owns its table, Module1.CopyPixelLut receives rhs's pointer first and this one
	/// second, the reverse of the argument order in PCAModel.op_Assign, and this handle keeps its
	/// pointer and ownership. Otherwise this handle becomes a non-owning alias of rhs's pointer and
	/// frees any table it owned first. Both sides must be undisposed.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialNameAttribute ()]
	public unsafe void op_Assign (BravaRex.PixelLut rhs) { this.AssertDisposed (); if (rhs.IsDataOwner) { selriren.PixelLut *o2 = rhs.GetNativeRef(); selriren.PixelLut *p = this.GetNativeRef(); global::Module1.CopyPixelLut (o2, p); } else { this.SetPtr (rhs.GetNativePtr(), false); } }

}



/// <summary>
/// Ownership wrapper for a native Point3DGrid; unlike the other two families, release is the single
/// call Module1.akk(pointer, 1u) instead of a separate call followed by delete.
/// </summary>
public abstract class NativeGridHandle:System.IDisposable {
	unsafe selriren.Point3DGrid *ptr; bool disposed; bool isDataOwner;

	/// <summary>
	/// Releases through akk only when owned; the pointer is nulled either way, so a second release
	/// does nothing.
	/// </summary>
	unsafe void ReleaseNative () { selriren.Point3DGrid *oldPtr = this.ptr; if ((oldPtr != null) && this.isDataOwner) { global::Module1.akk (oldPtr, 1u); } this.ptr = null; }

	protected void AssertDisposed () { if (this.disposed) { throw new System.ObjectDisposedException (this.GetType ().Name); } }

	/// <summary>
	/// Same swap rule as the other handles: the old grid goes to akk only if it was owned, non-null
	/// and not the pointer being installed; owner then becomes the flag.
	/// </summary>
	internal unsafe void SetPtr (selriren.Point3DGrid *new_ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool owner) { this.AssertDisposed (); selriren.Point3DGrid *oldPtr = this.ptr; this.ptr = new_ptr; if ((this.isDataOwner && (unchecked ((nint) oldPtr) != unchecked ((nint) new_ptr))) && (oldPtr != null)) { global::Module1.akk (oldPtr, 1u); } this.isDataOwner = owner; }

	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public unsafe NativeGridHandle (System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) { System.IntPtr intPtr = ptr; this.ptr = (selriren.Point3DGrid *) intPtr.ToPointer (); this.disposed = false; this.isDataOwner = ownData; }

	internal unsafe NativeGridHandle (selriren.Point3DGrid *own) { this.ptr = own; this.disposed = false; this.isDataOwner = true; }

	internal unsafe NativeGridHandle (selriren.Point3DGrid *own, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) { this.ptr = own; this.disposed = false; this.isDataOwner = isDataOwner; }

	internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] get { return isDataOwner; } }

	internal unsafe selriren.Point3DGrid *GetNativePtr () { this.AssertDisposed (); return this.ptr; }

	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	internal unsafe selriren.Point3DGrid *GetNativeRef () { this.AssertDisposed (); return this.ptr; }

	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public unsafe System.IntPtr Handle { get { this.AssertDisposed (); System.IntPtr intPtr = new System.IntPtr (this.ptr); return intPtr; } }

	public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] get { return disposed; } }

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute ()]
	protected virtual void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) { if (disposing) { this.disposed = true; this.ReleaseNative (); } else { this.ReleaseNative (); } }

	/// <summary>
	/// Runs Dispose(true) and suppresses finalization for this object.
	/// </summary>
	public void Dispose () { this.Dispose (true); System.GC.SuppressFinalize (this); }

}



/// <summary>
/// Constructor forwarding only.
/// </summary>
public abstract class NativeGridBase:NativeGridHandle {
	[System.ComponentModel.EditorBrowsableAttribute (System.ComponentModel.EditorBrowsableState.Never)]
	public NativeGridBase (System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) {}

	internal unsafe NativeGridBase (selriren.Point3DGrid *own, [System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) {}

	internal unsafe NativeGridBase (selriren.Point3DGrid *own) : base(own) {}

}



/// <summary>
/// Adds native value equality to grid handles; its only constructor takes ownership of the pointer.
/// </summary>
public abstract class NativeGridValueBase:NativeGridBase {
	internal unsafe NativeGridValueBase (selriren.Point3DGrid *native) : base(native) {}

	/// <summary>
	/// Same decision table as NativeValueBase2.Equals, with Module1.ako comparing two non-null
	/// grids; a disposed other handle throws instead of returning false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
	public override unsafe bool Equals (object other) { this.AssertDisposed (); if (other == null) { return false; } BravaRex.NativeGridHandle otherHandle = other as BravaRex.NativeGridHandle; if (otherHandle == null) { return false; } if ((this.GetNativePtr() == null) && (otherHandle.GetNativePtr() == null)) { return true; } if ((this.GetNativePtr() != null) && (otherHandle.GetNativePtr() != null)) { selriren.Point3DGrid *n = this.GetNativeRef(); selriren.Point3DGrid *o2 = otherHandle.GetNativeRef(); return global::Module1.ako (n, o2); } System.GC.KeepAlive (this); return false; }

	/// <summary>
	/// One hash per runtime type, consistent with Equals for same-type instances, because the hash
	/// is not derived from the native grid.
	/// </summary>
	public override int GetHashCode () { this.AssertDisposed (); return this.GetType ().GetHashCode (); }

}


}
