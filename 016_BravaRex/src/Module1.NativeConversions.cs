/*
 * Moves data between managed BravaRex objects and native selriren structures through raw pointers,
 * using three kinds of helper. Handle-style types go through a Get...NativeRef helper, which
 * rejects null and returns the pointer exposed by the instance's GetNativeRef. Value-style types
 * get a FromNative... helper, which builds a new managed instance from a native pointer. Most of
 * them also get a ToNative... helper, which has the managed instance write itself into
 * caller-provided native storage through Marshal and then returns that same pointer. None of the
 * helpers keep state or call one another, so they can be used in any order. Any pointer passed in
 * must stay valid for the whole call.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Internal class to help marshal user defined classes back and forth from native
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Returns the native SpatialMap pointer behind the managed wrapper by delegating to its
    /// GetNativeRef, so a native call can receive the object without a separate conversion step.
    /// </summary>
    internal static unsafe global::selriren.SpatialMap* GetSpatialMapNativeRef(global::BravaRex.SpatialMap value)
    {
        // The null check runs before GetNativeRef so that a missing argument shows up as
        // ArgumentNullException with ParamName "value", rather than as a NullReferenceException
        // from the instance call.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // The pointer from GetNativeRef is returned unchanged; this helper neither allocates nor
        // frees native memory.
        return value.GetNativeRef();
    }

    /// <summary>
    /// Creates a new managed ShapeRegionDeprecated by passing the native pointer to the type's
    /// pointer-taking constructor; the bool parameter is declared to marshal as a single byte
    /// (UnmanagedType.U1).
    /// </summary>
    internal static unsafe global::BravaRex.ShapeRegionDeprecated FromNativeShapeRegionDeprecated(global::selriren.ShapeRegionDeprecated* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.ShapeRegionDeprecated(value);
    }

    /// <summary>
    /// Works in the opposite direction: the managed value writes itself into the caller-supplied
    /// native buffer a, and a is returned so the call can sit inline as an argument to a native
    /// function.
    /// </summary>
    internal static unsafe global::selriren.ShapeRegionDeprecated* ToNativeShapeRegionDeprecated(global::selriren.ShapeRegionDeprecated* a, global::BravaRex.ShapeRegionDeprecated value)
    {
        // Rejecting null here means a null value never reaches Marshal, and the memory at a stays
        // untouched when the exception is thrown.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // Marshal does the writing into a and nothing is allocated here, so a must already point
        // at storage for one native ShapeRegionDeprecated and must stay valid for as long as the
        // returned pointer is used.
        value.Marshal(a);
        // The result is the input pointer itself: a caller passing p gets back p, now filled in by
        // Marshal.
        return a;
    }

    /// <summary>
    /// Follows the same guard-then-delegate pattern as the SpatialMap helper and yields the
    /// ShapeRegion's native pointer from GetNativeRef.
    /// </summary>
    internal static unsafe global::selriren.ShapeRegion* GetShapeRegionNativeRef(global::BravaRex.ShapeRegion value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Wraps the native SegmentScanField in a new managed instance through its pointer constructor;
    /// the local variable only holds the result until it is returned.
    /// </summary>
    internal static unsafe global::BravaRex.SegmentScanField FromNativeSegmentScanField(global::selriren.SegmentScanField* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.SegmentScanField a = new global::BravaRex.SegmentScanField(value);
        return a;
    }

    /// <summary>
    /// Fills caller-owned storage a from value through Marshal and returns a. Unlike the
    /// ShapeRegionDeprecated variant, value is not checked first, so any validation rests with
    /// Marshal.
    /// </summary>
    internal static unsafe global::selriren.SegmentScanField* ToNativeSegmentScanField(global::selriren.SegmentScanField* a, global::BravaRex.SegmentScanField value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Each call constructs a new object, so two calls with the same native SegmentInstancesModelId
    /// pointer give two separate managed instances.
    /// </summary>
    internal static unsafe global::BravaRex.SegmentInstancesModelId FromNativeSegmentInstancesModelId(global::selriren.SegmentInstancesModelId* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.SegmentInstancesModelId(value);
    }

    /// <summary>
    /// Reads the native SegmentFittingField into a newly constructed managed SegmentFittingField
    /// through its pointer constructor.
    /// </summary>
    internal static unsafe global::BravaRex.SegmentFittingField FromNativeSegmentFittingField(global::selriren.SegmentFittingField* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.SegmentFittingField a = new global::BravaRex.SegmentFittingField(value);
        return a;
    }

    /// <summary>
    /// Has value write itself into a and hands back the same pointer; no guard comes before the
    /// Marshal call.
    /// </summary>
    internal static unsafe global::selriren.SegmentFittingField* ToNativeSegmentFittingField(global::selriren.SegmentFittingField* a, global::BravaRex.SegmentFittingField value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds the managed Segment3D directly from the native pointer and returns it without a
    /// temporary.
    /// </summary>
    internal static unsafe global::BravaRex.Segment3D FromNativeSegment3D(global::selriren.Segment3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.Segment3D(value);
    }

    /// <summary>
    /// Checks for a null Segment3D, then lets it marshal itself into a; because a is returned, an
    /// expression such as ToNativeSegment3D(&amp;buffer, seg) can be passed straight to a native
    /// call.
    /// </summary>
    internal static unsafe global::selriren.Segment3D* ToNativeSegment3D(global::selriren.Segment3D* a, global::BravaRex.Segment3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds a managed Segment2D from the data at the native pointer through the type's pointer
    /// constructor.
    /// </summary>
    internal static unsafe global::BravaRex.Segment2D FromNativeSegment2D(global::selriren.Segment2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Segment2D a = new global::BravaRex.Segment2D(value);
        return a;
    }

    /// <summary>
    /// Writes the Segment2D into the caller's native storage and returns that storage's address for
    /// inline use.
    /// </summary>
    internal static unsafe global::selriren.Segment2D* ToNativeSegment2D(global::selriren.Segment2D* a, global::BravaRex.Segment2D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Produces a managed SamplingParams from the native one; the pointer is used only during
    /// construction here.
    /// </summary>
    internal static unsafe global::BravaRex.SamplingParams FromNativeSamplingParams(global::selriren.SamplingParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.SamplingParams a = new global::BravaRex.SamplingParams(value);
        return a;
    }

    /// <summary>
    /// The caller owns a and decides its lifetime; for example, a stack local whose address is
    /// passed in stays valid only until the caller's frame ends, and so does the returned pointer.
    /// </summary>
    internal static unsafe global::selriren.SamplingParams* ToNativeSamplingParams(global::selriren.SamplingParams* a, global::BravaRex.SamplingParams value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Converts a native Ring2D into a fresh managed Ring2D.
    /// </summary>
    internal static unsafe global::BravaRex.Ring2D FromNativeRing2D(global::selriren.Ring2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Ring2D a = new global::BravaRex.Ring2D(value);
        return a;
    }

    /// <summary>
    /// Marshals the managed Ring2D into the native buffer a and returns a unchanged.
    /// </summary>
    internal static unsafe global::selriren.Ring2D* ToNativeRing2D(global::selriren.Ring2D* a, global::BravaRex.Ring2D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Creates the managed RidgeScanParams3D from its native counterpart through the pointer
    /// constructor.
    /// </summary>
    internal static unsafe global::BravaRex.RidgeScanParams3D FromNativeRidgeScanParams3D(global::selriren.RidgeScanParams3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.RidgeScanParams3D(value);
    }

    /// <summary>
    /// The 3D ridge-scan parameters are null-checked before Marshal, so passing null throws
    /// ArgumentNullException and leaves a as it was.
    /// </summary>
    internal static unsafe global::selriren.RidgeScanParams3D* ToNativeRidgeScanParams3D(global::selriren.RidgeScanParams3D* a, global::BravaRex.RidgeScanParams3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Creates a managed RidgeScanParams from the native pointer, the same way as the 3D variant
    /// above.
    /// </summary>
    internal static unsafe global::BravaRex.RidgeScanParams FromNativeRidgeScanParams(global::selriren.RidgeScanParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.RidgeScanParams(value);
    }

    /// <summary>
    /// Null-guarded write of RidgeScanParams into a, which is then returned to the caller.
    /// </summary>
    internal static unsafe global::selriren.RidgeScanParams* ToNativeRidgeScanParams(global::selriren.RidgeScanParams* a, global::BravaRex.RidgeScanParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Wraps a native Ridge1D in a new managed Ridge1D.
    /// </summary>
    internal static unsafe global::BravaRex.Ridge1D FromNativeRidge1D(global::selriren.Ridge1D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Ridge1D a = new global::BravaRex.Ridge1D(value);
        return a;
    }

    /// <summary>
    /// Writes the Ridge1D into a through Marshal with no preceding check, then returns a.
    /// </summary>
    internal static unsafe global::selriren.Ridge1D* ToNativeRidge1D(global::selriren.Ridge1D* a, global::BravaRex.Ridge1D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Constructs the managed RegionProcessingParams from the native structure at the given
    /// pointer.
    /// </summary>
    internal static unsafe global::BravaRex.RegionProcessingParams FromNativeRegionProcessingParams(global::selriren.RegionProcessingParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.RegionProcessingParams a = new global::BravaRex.RegionProcessingParams(value);
        return a;
    }

    /// <summary>
    /// Fills the native RegionProcessingParams at a from the managed value and returns a.
    /// </summary>
    internal static unsafe global::selriren.RegionProcessingParams* ToNativeRegionProcessingParams(global::selriren.RegionProcessingParams* a, global::BravaRex.RegionProcessingParams value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Returns the native RectificationTransform pointer held by the wrapper, after throwing
    /// ArgumentNullException for a null argument.
    /// </summary>
    internal static unsafe global::selriren.RectificationTransform* GetRectificationTransformNativeRef(global::BravaRex.RectificationTransform value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Same contract as the transform helper above, but for RectificationMap: null is rejected and
    /// the result comes from GetNativeRef.
    /// </summary>
    internal static unsafe global::selriren.RectificationMap* GetRectificationMapNativeRef(global::BravaRex.RectificationMap value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Produces a managed Rectangle2D from the native rectangle at the pointer.
    /// </summary>
    internal static unsafe global::BravaRex.Rectangle2D FromNativeRectangle2D(global::selriren.Rectangle2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Rectangle2D a = new global::BravaRex.Rectangle2D(value);
        return a;
    }

    /// <summary>
    /// Lets the Rectangle2D write itself into a, then returns a so the call can be nested.
    /// </summary>
    internal static unsafe global::selriren.Rectangle2D* ToNativeRectangle2D(global::selriren.Rectangle2D* a, global::BravaRex.Rectangle2D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds a managed ReadCharactersModelId from the native one.
    /// </summary>
    internal static unsafe global::BravaRex.ReadCharactersModelId FromNativeReadCharactersModelId(global::selriren.ReadCharactersModelId* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.ReadCharactersModelId(value);
    }

    /// <summary>
    /// Creates a managed Range from the native Range at the given address.
    /// </summary>
    internal static unsafe global::BravaRex.Range FromNativeRange(global::selriren.Range* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Range a = new global::BravaRex.Range(value);
        return a;
    }

    /// <summary>
    /// Marshals the Range into the caller's buffer and returns the buffer pointer.
    /// </summary>
    internal static unsafe global::selriren.Range* ToNativeRange(global::selriren.Range* a, global::BravaRex.Range value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Converts the native QuadraticFunction into a new managed QuadraticFunction.
    /// </summary>
    internal static unsafe global::BravaRex.QuadraticFunction FromNativeQuadraticFunction(global::selriren.QuadraticFunction* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.QuadraticFunction a = new global::BravaRex.QuadraticFunction(value);
        return a;
    }

    /// <summary>
    /// Writes the managed QuadraticFunction into a and returns a.
    /// </summary>
    internal static unsafe global::selriren.QuadraticFunction* ToNativeQuadraticFunction(global::selriren.QuadraticFunction* a, global::BravaRex.QuadraticFunction value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Gives the native QRCode pointer behind the managed wrapper, rejecting null first.
    /// </summary>
    internal static unsafe global::selriren.QRCode* GetQRCodeNativeRef(global::BravaRex.QRCode value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Builds a managed ProfileStripe from the native stripe.
    /// </summary>
    internal static unsafe global::BravaRex.ProfileStripe FromNativeProfileStripe(global::selriren.ProfileStripe* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.ProfileStripe a = new global::BravaRex.ProfileStripe(value);
        return a;
    }

    internal static unsafe global::selriren.ProfileStripe* ToNativeProfileStripe(global::selriren.ProfileStripe* a, global::BravaRex.ProfileStripe value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds a managed ProfileSection from the native section at the pointer.
    /// </summary>
    internal static unsafe global::BravaRex.ProfileSection FromNativeProfileSection(global::selriren.ProfileSection* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.ProfileSection a = new global::BravaRex.ProfileSection(value);
        return a;
    }

    internal static unsafe global::selriren.ProfileSection* ToNativeProfileSection(global::selriren.ProfileSection* a, global::BravaRex.ProfileSection value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Constructs a managed ProfileRidge from native data.
    /// </summary>
    internal static unsafe global::BravaRex.ProfileRidge FromNativeProfileRidge(global::selriren.ProfileRidge* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.ProfileRidge a = new global::BravaRex.ProfileRidge(value);
        return a;
    }

    internal static unsafe global::selriren.ProfileRidge* ToNativeProfileRidge(global::selriren.ProfileRidge* a, global::BravaRex.ProfileRidge value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Constructs a managed ProfileEdge from native data; the matching ToNative helper below writes
    /// it back.
    /// </summary>
    internal static unsafe global::BravaRex.ProfileEdge FromNativeProfileEdge(global::selriren.ProfileEdge* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.ProfileEdge a = new global::BravaRex.ProfileEdge(value);
        return a;
    }

    internal static unsafe global::selriren.ProfileEdge* ToNativeProfileEdge(global::selriren.ProfileEdge* a, global::BravaRex.ProfileEdge value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Returns the Profile's native pointer through GetNativeRef once null has been ruled out.
    /// </summary>
    internal static unsafe global::selriren.Profile* GetProfileNativeRef(global::BravaRex.Profile value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Constructs the managed Position3D from the native pointer.
    /// </summary>
    internal static unsafe global::BravaRex.Position3D FromNativePosition3D(global::selriren.Position3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.Position3D(value);
    }

    /// <summary>
    /// Null-checked write of Position3D into a; after the throw nothing else runs, so callers need
    /// no cleanup of a.
    /// </summary>
    internal static unsafe global::selriren.Position3D* ToNativePosition3D(global::selriren.Position3D* a, global::BravaRex.Position3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Exposes the native PointCloudCoordinateTransform pointer of the managed object, rejecting
    /// null first.
    /// </summary>
    internal static unsafe global::selriren.PointCloudCoordinateTransform* GetPointCloudCoordinateTransformNativeRef(global::BravaRex.PointCloudCoordinateTransform value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Exposes the native Point3DGrid pointer after the same null guard.
    /// </summary>
    internal static unsafe global::selriren.Point3DGrid* GetPoint3DGridNativeRef(global::BravaRex.Point3DGrid value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Reads the native Point3D into a new managed Point3D.
    /// </summary>
    internal static unsafe global::BravaRex.Point3D FromNativePoint3D(global::selriren.Point3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Point3D a = new global::BravaRex.Point3D(value);
        return a;
    }

    /// <summary>
    /// Marshals the Point3D into a and returns a for use as an argument.
    /// </summary>
    internal static unsafe global::selriren.Point3D* ToNativePoint3D(global::selriren.Point3D* a, global::BravaRex.Point3D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Reads the native Plane3D into a new managed Plane3D.
    /// </summary>
    internal static unsafe global::BravaRex.Plane3D FromNativePlane3D(global::selriren.Plane3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Plane3D a = new global::BravaRex.Plane3D(value);
        return a;
    }

    internal static unsafe global::selriren.Plane3D* ToNativePlane3D(global::selriren.Plane3D* a, global::BravaRex.Plane3D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Returns the PinholeCameraModel's native pointer; null input throws ArgumentNullException
    /// with ParamName "value".
    /// </summary>
    internal static unsafe global::selriren.PinholeCameraModel* GetPinholeCameraModelNativeRef(global::BravaRex.PinholeCameraModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Builds the managed PinholeCameraBasicParams from its native form.
    /// </summary>
    internal static unsafe global::BravaRex.PinholeCameraBasicParams FromNativePinholeCameraBasicParams(global::selriren.PinholeCameraBasicParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.PinholeCameraBasicParams(value);
    }

    /// <summary>
    /// Rejects a null PinholeCameraBasicParams before Marshal writes it into a.
    /// </summary>
    internal static unsafe global::selriren.PinholeCameraBasicParams* ToNativePinholeCameraBasicParams(global::selriren.PinholeCameraBasicParams* a, global::BravaRex.PinholeCameraBasicParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Creates the managed PDF417DetectionParams from the native pointer.
    /// </summary>
    internal static unsafe global::BravaRex.PDF417DetectionParams FromNativePDF417DetectionParams(global::selriren.PDF417DetectionParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.PDF417DetectionParams(value);
    }

    internal static unsafe global::selriren.PDF417DetectionParams* ToNativePDF417DetectionParams(global::selriren.PDF417DetectionParams* a, global::BravaRex.PDF417DetectionParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Creates the managed PDF417CodeParams from the native pointer.
    /// </summary>
    internal static unsafe global::BravaRex.PDF417CodeParams FromNativePDF417CodeParams(global::selriren.PDF417CodeParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.PDF417CodeParams(value);
    }

    /// <summary>
    /// Null-checked conversion of PDF417CodeParams into the caller's native buffer.
    /// </summary>
    internal static unsafe global::selriren.PDF417CodeParams* ToNativePDF417CodeParams(global::selriren.PDF417CodeParams* a, global::BravaRex.PDF417CodeParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Wraps a native PDF417Code in a newly constructed managed PDF417Code.
    /// </summary>
    internal static unsafe global::BravaRex.PDF417Code FromNativePDF417Code(global::selriren.PDF417Code* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.PDF417Code(value);
    }

    /// <summary>
    /// Returns the native PCAModel pointer through GetNativeRef after the null check.
    /// </summary>
    internal static unsafe global::selriren.PCAModel* GetPCAModelNativeRef(global::BravaRex.PCAModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.PathFittingField* GetPathFittingFieldNativeRef(global::BravaRex.PathFittingField value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Returns the native Path pointer, with the same ArgumentNullException behaviour as the other
    /// handle helpers.
    /// </summary>
    internal static unsafe global::selriren.Path* GetPathNativeRef(global::BravaRex.Path value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Converts a native OutputSurfaceFormat into a managed OutputSurfaceFormat.
    /// </summary>
    internal static unsafe global::BravaRex.OutputSurfaceFormat FromNativeOutputSurfaceFormat(global::selriren.OutputSurfaceFormat* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.OutputSurfaceFormat(value);
    }

    /// <summary>
    /// Writes a non-null OutputSurfaceFormat into a and returns a.
    /// </summary>
    internal static unsafe global::selriren.OutputSurfaceFormat* ToNativeOutputSurfaceFormat(global::selriren.OutputSurfaceFormat* a, global::BravaRex.OutputSurfaceFormat value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    internal static unsafe global::selriren.OrganicModel* GetOrganicModelNativeRef(global::BravaRex.OrganicModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.OcrSvmModel* GetOcrSvmModelNativeRef(global::BravaRex.OcrSvmModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Builds a managed OcrResult from native data at the pointer.
    /// </summary>
    internal static unsafe global::BravaRex.OcrResult FromNativeOcrResult(global::selriren.OcrResult* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.OcrResult(value);
    }

    internal static unsafe global::selriren.OcrModel* GetOcrModelNativeRef(global::BravaRex.OcrModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.OcrMlpModel* GetOcrMlpModelNativeRef(global::BravaRex.OcrMlpModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Builds a managed OcrDeployHint from its native counterpart.
    /// </summary>
    internal static unsafe global::BravaRex.OcrDeployHint FromNativeOcrDeployHint(global::selriren.OcrDeployHint* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.OcrDeployHint a = new global::BravaRex.OcrDeployHint(value);
        return a;
    }

    internal static unsafe global::selriren.OcrDeployHint* ToNativeOcrDeployHint(global::selriren.OcrDeployHint* a, global::BravaRex.OcrDeployHint value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Produces a managed OcrCandidate from the native candidate at the pointer.
    /// </summary>
    internal static unsafe global::BravaRex.OcrCandidate FromNativeOcrCandidate(global::selriren.OcrCandidate* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.OcrCandidate a = new global::BravaRex.OcrCandidate(value);
        return a;
    }

    internal static unsafe global::BravaRex.Object2D FromNativeObject2D(global::selriren.Object2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.Object2D(value);
    }

    /// <summary>
    /// Rejects a null Object2D, then marshals it into a and returns a.
    /// </summary>
    internal static unsafe global::selriren.Object2D* ToNativeObject2D(global::selriren.Object2D* a, global::BravaRex.Object2D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    internal static unsafe global::selriren.MlpModel* GetMlpModelNativeRef(global::BravaRex.MlpModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Creates a managed Location from the native Location.
    /// </summary>
    internal static unsafe global::BravaRex.Location FromNativeLocation(global::selriren.Location* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Location a = new global::BravaRex.Location(value);
        return a;
    }

    internal static unsafe global::selriren.Location* ToNativeLocation(global::selriren.Location* a, global::BravaRex.Location value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Constructs a managed LocatePointsModelId from the native identifier.
    /// </summary>
    internal static unsafe global::BravaRex.LocatePointsModelId FromNativeLocatePointsModelId(global::selriren.LocatePointsModelId* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.LocatePointsModelId(value);
    }

    /// <summary>
    /// Constructs a managed LocateObjectsModelId from the native identifier.
    /// </summary>
    internal static unsafe global::BravaRex.LocateObjectsModelId FromNativeLocateObjectsModelId(global::selriren.LocateObjectsModelId* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.LocateObjectsModelId(value);
    }

    /// <summary>
    /// Wraps a native LocalBlindness in a new managed instance.
    /// </summary>
    internal static unsafe global::BravaRex.LocalBlindness FromNativeLocalBlindness(global::selriren.LocalBlindness* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.LocalBlindness a = new global::BravaRex.LocalBlindness(value);
        return a;
    }

    internal static unsafe global::selriren.LocalBlindness* ToNativeLocalBlindness(global::selriren.LocalBlindness* a, global::BravaRex.LocalBlindness value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Returns the LineScanCameraModel's native pointer after rejecting null.
    /// </summary>
    internal static unsafe global::selriren.LineScanCameraModel* GetLineScanCameraModelNativeRef(global::BravaRex.LineScanCameraModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::BravaRex.LineScanCameraBasicParams FromNativeLineScanCameraBasicParams(global::selriren.LineScanCameraBasicParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.LineScanCameraBasicParams(value);
    }

    /// <summary>
    /// Null-checked write of LineScanCameraBasicParams into the native buffer a.
    /// </summary>
    internal static unsafe global::selriren.LineScanCameraBasicParams* ToNativeLineScanCameraBasicParams(global::selriren.LineScanCameraBasicParams* a, global::BravaRex.LineScanCameraBasicParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Converts a native LinearFunction into a managed one.
    /// </summary>
    internal static unsafe global::BravaRex.LinearFunction FromNativeLinearFunction(global::selriren.LinearFunction* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.LinearFunction a = new global::BravaRex.LinearFunction(value);
        return a;
    }

    internal static unsafe global::selriren.LinearFunction* ToNativeLinearFunction(global::selriren.LinearFunction* a, global::BravaRex.LinearFunction value)
    {
        value.Marshal(a);
        return a;
    }

    internal static unsafe global::BravaRex.Line3D FromNativeLine3D(global::selriren.Line3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.Line3D(value);
    }

    /// <summary>
    /// Guards against a null Line3D before Marshal writes it into a.
    /// </summary>
    internal static unsafe global::selriren.Line3D* ToNativeLine3D(global::selriren.Line3D* a, global::BravaRex.Line3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds a managed Line2D from the native line.
    /// </summary>
    internal static unsafe global::BravaRex.Line2D FromNativeLine2D(global::selriren.Line2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Line2D a = new global::BravaRex.Line2D(value);
        return a;
    }

    internal static unsafe global::selriren.Line2D* ToNativeLine2D(global::selriren.Line2D* a, global::BravaRex.Line2D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Exposes the LensDistortion's native pointer through GetNativeRef, rejecting null.
    /// </summary>
    internal static unsafe global::selriren.LensDistortion* GetLensDistortionNativeRef(global::BravaRex.LensDistortion value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Creates a managed LabeledPoint2D from the native pointer.
    /// </summary>
    internal static unsafe global::BravaRex.LabeledPoint2D FromNativeLabeledPoint2D(global::selriren.LabeledPoint2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.LabeledPoint2D a = new global::BravaRex.LabeledPoint2D(value);
        return a;
    }

    internal static unsafe global::selriren.LabeledPoint2D* ToNativeLabeledPoint2D(global::selriren.LabeledPoint2D* a, global::BravaRex.LabeledPoint2D value)
    {
        value.Marshal(a);
        return a;
    }

    internal static unsafe global::selriren.KNNModel* GetKNNModelNativeRef(global::BravaRex.KNNModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Creates a managed Interval from the native Interval.
    /// </summary>
    internal static unsafe global::BravaRex.Interval FromNativeInterval(global::selriren.Interval* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Interval a = new global::BravaRex.Interval(value);
        return a;
    }

    internal static unsafe global::selriren.Interval* ToNativeInterval(global::selriren.Interval* a, global::BravaRex.Interval value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds the managed IntensityThresholdParams from its native form.
    /// </summary>
    internal static unsafe global::BravaRex.IntensityThresholdParams FromNativeIntensityThresholdParams(global::selriren.IntensityThresholdParams* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.IntensityThresholdParams a = new global::BravaRex.IntensityThresholdParams(value);
        return a;
    }

    internal static unsafe global::selriren.IntensityThresholdParams* ToNativeIntensityThresholdParams(global::selriren.IntensityThresholdParams* a, global::BravaRex.IntensityThresholdParams value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds the managed ImageLocalExtremaVerification from native data.
    /// </summary>
    internal static unsafe global::BravaRex.ImageLocalExtremaVerification FromNativeImageLocalExtremaVerification(global::selriren.ImageLocalExtremaVerification* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.ImageLocalExtremaVerification a = new global::BravaRex.ImageLocalExtremaVerification(value);
        return a;
    }

    internal static unsafe global::selriren.ImageLocalExtremaVerification* ToNativeImageLocalExtremaVerification(global::selriren.ImageLocalExtremaVerification* a, global::BravaRex.ImageLocalExtremaVerification value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Produces a managed ImageFormat from the native format at the pointer.
    /// </summary>
    internal static unsafe global::BravaRex.ImageFormat FromNativeImageFormat(global::selriren.ImageFormat* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.ImageFormat a = new global::BravaRex.ImageFormat(value);
        return a;
    }

    internal static unsafe global::selriren.ImageFormat* ToNativeImageFormat(global::selriren.ImageFormat* a, global::BravaRex.ImageFormat value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Returns the Image's native pointer; a null Image throws before GetNativeRef is reached.
    /// </summary>
    internal static unsafe global::selriren.Image* GetImageNativeRef(global::BravaRex.Image value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::BravaRex.HoughCircle FromNativeHoughCircle(global::selriren.HoughCircle* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.HoughCircle(value);
    }

    /// <summary>
    /// Rejects a null HoughCircle, then writes it into a and returns a.
    /// </summary>
    internal static unsafe global::selriren.HoughCircle* ToNativeHoughCircle(global::selriren.HoughCircle* a, global::BravaRex.HoughCircle value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Creates a managed HistogramExtremum from the native extremum.
    /// </summary>
    internal static unsafe global::BravaRex.HistogramExtremum FromNativeHistogramExtremum(global::selriren.HistogramExtremum* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.HistogramExtremum a = new global::BravaRex.HistogramExtremum(value);
        return a;
    }

    internal static unsafe global::selriren.HistogramExtremum* ToNativeHistogramExtremum(global::selriren.HistogramExtremum* a, global::BravaRex.HistogramExtremum value)
    {
        value.Marshal(a);
        return a;
    }

    internal static unsafe global::selriren.Histogram* GetHistogramNativeRef(global::BravaRex.Histogram value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.Heatmap* GetHeatmapNativeRef(global::BravaRex.Heatmap value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Reads a native Hash into a new managed Hash.
    /// </summary>
    internal static unsafe global::BravaRex.Hash FromNativeHash(global::selriren.Hash* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Hash a = new global::BravaRex.Hash(value);
        return a;
    }

    internal static unsafe global::selriren.Hash* ToNativeHash(global::selriren.Hash* a, global::BravaRex.Hash value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Returns the GrayModel's native pointer after the null check.
    /// </summary>
    internal static unsafe global::selriren.GrayModel* GetGrayModelNativeRef(global::BravaRex.GrayModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.GrayGoldenTemplate* GetGrayGoldenTemplateNativeRef(global::BravaRex.GrayGoldenTemplate value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.GoProfile* GetGoProfileNativeRef(global::BravaRex.GoProfile value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe global::selriren.GoPointPlot* GetGoPointPlotNativeRef(global::BravaRex.GoPointPlot value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Returns the GoldenTemplate2Model's native pointer after the null check.
    /// </summary>
    internal static unsafe global::selriren.GoldenTemplate2Model* GetGoldenTemplate2ModelNativeRef(global::BravaRex.GoldenTemplate2Model value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Wraps the native Gap1D in a managed Gap1D.
    /// </summary>
    internal static unsafe global::BravaRex.Gap1D FromNativeGap1D(global::selriren.Gap1D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Gap1D a = new global::BravaRex.Gap1D(value);
        return a;
    }

    internal static unsafe global::selriren.Gap1D* ToNativeGap1D(global::selriren.Gap1D* a, global::BravaRex.Gap1D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Constructs a managed FeatureClass from the native pointer.
    /// </summary>
    internal static unsafe global::BravaRex.FeatureClass FromNativeFeatureClass(global::selriren.FeatureClass* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        return new global::BravaRex.FeatureClass(value);
    }

    /// <summary>
    /// Reads the native Extremum2D into a new managed instance.
    /// </summary>
    internal static unsafe global::BravaRex.Extremum2D FromNativeExtremum2D(global::selriren.Extremum2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Extremum2D a = new global::BravaRex.Extremum2D(value);
        return a;
    }

    internal static unsafe global::selriren.Extremum2D* ToNativeExtremum2D(global::selriren.Extremum2D* a, global::BravaRex.Extremum2D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Reads the native Extremum1D into a new managed instance.
    /// </summary>
    internal static unsafe global::BravaRex.Extremum1D FromNativeExtremum1D(global::selriren.Extremum1D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Extremum1D a = new global::BravaRex.Extremum1D(value);
        return a;
    }

    internal static unsafe global::selriren.Extremum1D* ToNativeExtremum1D(global::selriren.Extremum1D* a, global::BravaRex.Extremum1D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Converts a native Ellipse2D into a managed Ellipse2D.
    /// </summary>
    internal static unsafe global::BravaRex.Ellipse2D FromNativeEllipse2D(global::selriren.Ellipse2D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.Ellipse2D a = new global::BravaRex.Ellipse2D(value);
        return a;
    }

    internal static unsafe global::selriren.Ellipse2D* ToNativeEllipse2D(global::selriren.Ellipse2D* a, global::BravaRex.Ellipse2D value)
    {
        value.Marshal(a);
        return a;
    }

    /// <summary>
    /// Builds a managed EdgeScanParams3D from native data through its pointer constructor.
    /// </summary>
    internal static unsafe global::BravaRex.EdgeScanParams3D FromNativeEdgeScanParams3D(global::selriren.EdgeScanParams3D* value, [MarshalAs(UnmanagedType.U1)] bool arg2)
    {
        global::BravaRex.EdgeScanParams3D a = new global::BravaRex.EdgeScanParams3D(value);
        return a;
    }
}
