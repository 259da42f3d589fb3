/*
 * Defines analysis parameter and geometry value types, plus disposable handles that own or borrow
 * native scan-map, scan-map-state and segment-fitting-map objects. Most value types compare in
 * three layers. A null-safe static Equals calls the typed instance Equals, which compares field by
 * field. The object overload first requires an exact runtime-type match. Each handle holds a raw
 * pointer, an ownership flag and a disposed flag. Dispose or the finalizer destroys the native
 * object only when the handle owns it, and SetPtr swaps pointers while freeing an owned
 * predecessor. ScanMap equality defers to a native comparison, with GC.KeepAlive keeping both
 * wrappers reachable until it returns.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    [DebuggerDisplay("SmoothingStdDev={SmoothingStdDev}, RidgeWidth={RidgeWidth}, RidgeMargin={RidgeMargin}, MinMagnitude={MinMagnitude}")]
    public partial class RidgeScanParams3D
    {
        #region Constructors

        /// <summary>
        /// Stores all seven settings exactly as given, with no range checks. A zero or negative
        /// width, margin or standard deviation is accepted and kept unchanged.
        /// </summary>
        public RidgeScanParams3D(ProfileInterpolationMethod profileInterpolation, float smoothingStdDev, float ridgeWidth, float ridgeMargin, RidgeOperator ridgeOperator, float minMagnitude, SurfaceRidgePolarity ridgePolarity)
        {
            m_profileInterpolation = profileInterpolation;
            m_smoothingStdDev = smoothingStdDev;
            m_ridgeWidth = ridgeWidth;
            m_ridgeMargin = ridgeMargin;
            m_ridgeOperator = ridgeOperator;
            m_minMagnitude = minMagnitude;
            m_ridgePolarity = ridgePolarity;
        }

        /// <summary>
        /// Handles nulls before delegating: two nulls are equal, and a null lhs against a non-null
        /// rhs is unequal. Otherwise the instance Equals runs, and it rejects a null rhs itself.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(RidgeScanParams3D lhs, RidgeScanParams3D rhs)
        {
            bool reto;
            if (lhs == null)
                reto = (rhs == null);
            else
                reto = (lhs.Equals(rhs));
            return reto;
        }
        #endregion
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(RidgeScanParams3D other)
        {
            // A null argument is never equal, which also keeps the field reads below from
            // throwing.
            if (other == null)
                return false;
            bool reto;
            // float.Equals, unlike ==, treats NaN as equal to NaN. Two parameter sets that both
            // hold NaN in, say, MinMagnitude therefore compare equal here.
            if (m_profileInterpolation.Equals(other.m_profileInterpolation)
                && m_smoothingStdDev.Equals(other.m_smoothingStdDev)
                && m_ridgeWidth.Equals(other.m_ridgeWidth)
                && m_ridgeMargin.Equals(other.m_ridgeMargin)
                && m_ridgeOperator.Equals(other.m_ridgeOperator)
                && m_minMagnitude.Equals(other.m_minMagnitude)
                && m_ridgePolarity.Equals(other.m_ridgePolarity))
                reto = (true);
            else
                reto = (false);
            return reto;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as RidgeScanParams3D)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            // The runtime types must match exactly, so an instance of a derived class never equals
            // a base-class instance with the same fields. That check is also what makes the cast
            // below succeed.
            if (obj == null)
                return false;
            Type t = obj.GetType();
            if (this.GetType() != t)
                return false;
            return this.Equals((RidgeScanParams3D)obj);
        }

        public override int GetHashCode()
        {
            // XORs the hashes of the same seven fields that Equals compares, so equal instances
            // always hash equally. XOR ignores order, so the sequence of terms does not matter.
            return m_smoothingStdDev.GetHashCode() ^ m_ridgeWidth.GetHashCode() ^ m_ridgeMargin.GetHashCode() ^ m_minMagnitude.GetHashCode() ^ m_profileInterpolation.GetHashCode() ^ m_ridgePolarity.GetHashCode() ^ m_ridgeOperator.GetHashCode();
        }

        #endregion
        #region Properties

        public float MinMagnitude
        {
            get { return m_minMagnitude; }
            set { m_minMagnitude = value; }
        }

        /// <summary>
        /// Equivalent to <c>this = rhs</c>
        /// </summary>
        public void op_Assign(RidgeScanParams3D rhs)
        {
            // Overwrites every field with rhs's value, after which Equals(rhs) is true while the
            // two remain separate objects. A null rhs throws NullReferenceException on the first
            // read, before any field changes.
            m_profileInterpolation = rhs.m_profileInterpolation;
            m_smoothingStdDev = rhs.m_smoothingStdDev;
            m_ridgeWidth = rhs.m_ridgeWidth;
            m_ridgeMargin = rhs.m_ridgeMargin;
            m_ridgeOperator = rhs.m_ridgeOperator;
            m_minMagnitude = rhs.m_minMagnitude;
            m_ridgePolarity = rhs.m_ridgePolarity;
            return;
        }

        public ProfileInterpolationMethod ProfileInterpolation
        {
            get { return m_profileInterpolation; }
            set { m_profileInterpolation = value; }
        }

        public float RidgeMargin
        {
            get { return m_ridgeMargin; }
            set { m_ridgeMargin = value; }
        }

        public RidgeOperator RidgeOperator
        {
            get { return m_ridgeOperator; }
            set { m_ridgeOperator = value; }
        }

        public SurfaceRidgePolarity RidgePolarity
        {
            get { return m_ridgePolarity; }
            set { m_ridgePolarity = value; }
        }

        public float RidgeWidth
        {
            get { return m_ridgeWidth; }
            set { m_ridgeWidth = value; }
        }

        public float SmoothingStdDev
        {
            get { return m_smoothingStdDev; }
            set { m_smoothingStdDev = value; }
        }
        #endregion
        #region Fields

        /// <summary>
        /// These seven fields are the whole state. The constructor, Equals, GetHashCode and
        /// op_Assign each touch all seven, so a new field has to be added to all four.
        /// </summary>
        ProfileInterpolationMethod m_profileInterpolation;
        float m_smoothingStdDev;
        float m_ridgeWidth;
        float m_ridgeMargin;
        RidgeOperator m_ridgeOperator;
        float m_minMagnitude;
        SurfaceRidgePolarity m_ridgePolarity;
        #endregion
    }

    [DebuggerDisplay("Radius1={Radius1}, Radius2={Radius2}, X={X}, Y={Y}, InnerRadius={InnerRadius}")]
    public partial struct Ring2D
    {
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(Ring2D lhs, Ring2D rhs)
        {
            // A struct cannot be null, so this is a plain pass-through to the instance Equals.
            return lhs.Equals(rhs);
        }
        #endregion
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Ring2D other)
        {
            // Compares the radii in stored order, not as a min/max pair. A ring with radii (3, 5)
            // is therefore unequal to one with (5, 3), even though both report InnerRadius 3 and
            // OuterRadius 5.
            if (m_center.Equals(other.m_center) && m_radius1.Equals(other.m_radius1) && m_radius2.Equals(other.m_radius2))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as Ring2D)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type t = obj.GetType();
            if (this.GetType() != t)
                return false;
            return this.Equals((Ring2D)obj);
        }

        public override int GetHashCode()
        {
            // XOR is symmetric in the two radii, so (3, 5) and (5, 3) hash identically while
            // Equals reports them unequal. That is a permitted collision, not a contradiction.
            return m_radius1.GetHashCode() ^ m_center.GetHashCode() ^ m_radius2.GetHashCode();
        }

        public override string ToString()
        {
            // Yields five comma-separated parts: the center as Point2D formats itself, Radius1,
            // Radius2, and then the center's X and Y again as separate numbers.
            return string.Format("{0}, {1}, {2}, {3}, {4}", Center, Radius1, Radius2, m_center.X, m_center.Y);
        }
        #endregion
        #region Properties

        public Point2D Center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        public float Radius1
        {
            get { return m_radius1; }
            set { m_radius1 = value; }
        }

        public float Radius2
        {
            get { return m_radius2; }
            set { m_radius2 = value; }
        }

        /// <summary>
        /// X and Y are read-only shortcuts into the center; to move the ring, assign a new Center.
        /// </summary>
        public float X
        {
            get { return m_center.X; }
        }

        public float Y
        {
            get { return m_center.Y; }
        }

        public float InnerRadius
        {
            // The radii may be stored in either order, so the inner and outer radii are derived on
            // each read. With Radius1 = 5 and Radius2 = 3, InnerRadius is 3 and OuterRadius is 5.
            get { return Math.Min(m_radius1, m_radius2); }
        }

        public float OuterRadius
        {
            get { return Math.Max(m_radius1, m_radius2); }
        }
        #endregion
        #region Fields

        Point2D m_center;
        float m_radius1;
        float m_radius2;
        #endregion
        #region Operators
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(Ring2D lhs, Ring2D rhs)
        {
            // Uses float == on the radii, where Equals uses float.Equals. A NaN radius makes this
            // operator return false for two otherwise identical rings, while Equals returns true.
            return lhs.m_center == rhs.m_center && lhs.m_radius1 == rhs.m_radius1 && lhs.m_radius2 == rhs.m_radius2;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(Ring2D lhs, Ring2D rhs)
        {
            // Defined as the exact negation of ==, so the two operators can never disagree.
            return !(lhs == rhs);
        }
        #endregion

    }

    [DebuggerDisplay("SamplingStep={SamplingStep}, SampleCount={SampleCount}, IsDefault={IsDefault}")]
    public partial struct SamplingParams
    {
        #region Constructors

        /// <summary>
        /// The nullable count is stored as given. A null count stays null and later compares equal
        /// only to another null count.
        /// </summary>
        public SamplingParams(InterpolationMethod interpolation, float samplingStep, int? sampleCount)
        {
            m_interpolation = interpolation;
            m_samplingStep = samplingStep;
            m_sampleCount = sampleCount;
            return;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(SamplingParams lhs, SamplingParams rhs)
        {
            return lhs.Equals(rhs);
        }
        #endregion
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(SamplingParams other)
        {
            // Nullable Equals makes two null counts equal and a null count unequal to any value.
            // Count 5 against 5 matches; null against 5 does not.
            if (m_interpolation.Equals(other.m_interpolation) && m_samplingStep.Equals(other.m_samplingStep) && m_sampleCount.Equals(other.m_sampleCount))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as SamplingParams)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type t = obj.GetType();
            if (this.GetType() != t)
                return false;
            return this.Equals((SamplingParams)obj);
        }

        public override int GetHashCode()
        {
            // A null Nullable hashes to 0, so a missing count adds nothing to the XOR. The hash
            // then depends only on the step and the interpolation method.
            return m_samplingStep.GetHashCode() ^ m_interpolation.GetHashCode() ^ m_sampleCount.GetHashCode();
        }

        public override string ToString()
        {
            // A null SampleCount boxes to null, and string.Format renders null as an empty string.
            // With no count, the text therefore ends in a trailing ", " and nothing after it.
            return string.Format("{0}, {1}, {2}", Interpolation, SamplingStep, SampleCount);
        }
        #endregion
        #region Properties

        public InterpolationMethod Interpolation
        {
            get
            {
                return m_interpolation;
            }
            set
            {
                m_interpolation = value;
            }
        }

        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Compares against Default through field-wise Equals, so the step must match
                // exactly. A step that differs only by float rounding does not count as default.
                SamplingParams dft = Default;
                return this.Equals(dft);
            }
        }

        public int? SampleCount
        {
            get
            {
                return m_sampleCount;
            }
            set
            {
                m_sampleCount = value;
            }
        }

        public float SamplingStep
        {
            get
            {
                return m_samplingStep;
            }
            set
            {
                m_samplingStep = value;
            }
        }
        #endregion
        #region Fields
        InterpolationMethod m_interpolation;
        float m_samplingStep;
        int? m_sampleCount;
        #endregion
        #region Operators
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SamplingParams lhs, SamplingParams rhs)
        {
            // The step is compared with float ==, unlike Equals, so a NaN step makes this false
            // while Equals is true. The count goes through Nullable.Equals exactly as in Equals.
            return lhs.m_interpolation == rhs.m_interpolation && lhs.m_samplingStep == rhs.m_samplingStep && lhs.m_sampleCount.Equals(rhs.m_sampleCount);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SamplingParams lhs, SamplingParams rhs)
        {
            return !(lhs == rhs);
        }
        #endregion

    }

    /// <summary>
    /// Wraps a native <c>selriren::ScanMap</c>.
    /// </summary>
    public abstract unsafe class NativeScanMapHandle : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Adopts a raw address. With ownData true, this object destroys the native map when
        /// disposed or finalized; with false it only borrows the map, and the caller keeps
        /// responsibility for it. IntPtr.Zero yields a null pointer, which disposal skips.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeScanMapHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
        {
            this.ptr = (selriren.ScanMap*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }
        /// <summary>
        /// The single-pointer form always takes ownership, so the map is destroyed with this
        /// wrapper.
        /// </summary>
        internal NativeScanMapHandle(selriren.ScanMap* own)
        {
            this.ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal NativeScanMapHandle(selriren.ScanMap* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Every pointer accessor calls this first. After Dispose(true) they throw
        /// ObjectDisposedException carrying the runtime type name, for example ScanMap.
        /// </summary>
        protected void AssertDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(this.GetType().Name);
        }

        private unsafe void FreeNativePtr()
        {

            // Destroys the map only when the pointer is non-null and owned; a borrowed pointer is
            // simply forgotten. The pointer is cleared in both cases, so a second call finds null
            // and does nothing.
            selriren.ScanMap* native_ptr = ptr;
            if (native_ptr != null && isDataOwner)
            {
                selriren.ScanMap* iter0 = (native_ptr);
                // The native destructor runs first, and only then is the storage released.
                // Reversing the two steps would destruct memory that has already been freed.
                Module1.DestructScanMap(iter0);
                Module1.delete(iter0, 8);
            }
            ptr = (selriren.ScanMap*)0;
        }

        internal unsafe void SetPtr(selriren.ScanMap* new_ptr, [MarshalAs(UnmanagedType.U1)]bool owner)
        {
            // Swaps in a new pointer and ownership flag. The old map is destroyed only if it was
            // owned, non-null and different from new_ptr. For example, an owner of A that calls
            // SetPtr(B, false) destroys A and then borrows B, while SetPtr(A, true) on A frees
            // nothing.
            AssertDisposed();
            selriren.ScanMap* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && (IntPtr)old_ptr != (IntPtr)new_ptr && old_ptr != null)
            {
                selriren.ScanMap* iter0 = old_ptr;
                Module1.DestructScanMap(iter0);
                Module1.delete(iter0, 8);
            }
            // Ownership is updated only after the free check, so the old flag decides whether the
            // old map dies and the new flag governs the new one.
            isDataOwner = owner;
        }

        private unsafe void DisposeNative()
        {
            disposed = true;
            FreeNativePtr();

        }

        internal unsafe selriren.ScanMap* GetNativePtr()
        {
            // Asserts the handle is live, then returns the raw pointer, which may be null. Callers
            // using the pointer across a native call must keep this wrapper reachable, or the
            // finalizer could free an owned map mid-call.
            AssertDisposed();
            return ptr;
        }
        #region Internal Methods

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        internal unsafe selriren.ScanMap* GetNativeRef()
        {
            // Behaves identically to GetNativePtr: the same disposal check and the same raw
            // pointer.
            AssertDisposed();
            return ptr;
        }
        #endregion
        #endregion
        #region Properties

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                // Exposes the address as an IntPtr without transferring ownership. Once an owning
                // handle is disposed or finalized, the value no longer refers to a live map.
                AssertDisposed();
                return new System.IntPtr(ptr);
            }
        }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Unlike Handle and the pointer getters, this does not assert, so it stays
                // readable after disposal.
                return disposed;
            }
        }
        #region Internal Properties

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return isDataOwner;
            }
        }
        #endregion
        #endregion
        #region Fields

        /// <summary>
        /// Null after any release. disposed is set only on the explicit Dispose path, and
        /// isDataOwner decides whether release destroys the native map.
        /// </summary>
        private unsafe selriren.ScanMap* ptr;
        private bool disposed;
        private bool isDataOwner;
        #endregion
        #region Dispose & Deconstructors

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool _disposing)
        {
            // On the explicit path the object is marked disposed first, so later accessor calls
            // throw. On the finalizer path only the native map is released, because nothing can
            // reach the object any more.
            if (_disposing)
            {
                disposed = true;
                FreeNativePtr();
            }
            else
            {
                FreeNativePtr();
            }
        }

        public void Dispose()
        {
            // Suppressing finalization is correct because the native map is already released. A
            // repeated Dispose finds a null pointer and frees nothing.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NativeScanMapHandle()
        {
            // Runs only when Dispose was never called, and frees an owned map that would otherwise
            // leak.
            Dispose(false);
        }
        #endregion

    }

    /// <summary>
    /// Scan map wrapper over a native <c>selriren::ScanMap</c>.
    /// </summary>
    public abstract unsafe class NativeScanMapWrapper : NativeScanMapHandle
    {
        #region Constructors

        /// <summary>
        /// Adds no state; all three constructors forward unchanged to the handle base, preserving
        /// its ownership rules.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeScanMapWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
            : base(ptr, ownData)
        { ; }

        internal NativeScanMapWrapper(selriren.ScanMap* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner)
            : base(own, isDataOwner)
        { ; }
        internal NativeScanMapWrapper(selriren.ScanMap* own)
            : base(own)
        { ; }

        #endregion
    }

    /// <summary>
    /// Scan map base class comparing the native maps for equality.
    /// </summary>
    public abstract unsafe class ScanMapBase : NativeScanMapWrapper
    {
        /// <summary>
        /// Always takes ownership of the supplied native map through the single-pointer base
        /// constructor.
        /// </summary>
        internal ScanMapBase(selriren.ScanMap* native) : base(native) { }
        #region Methods

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Equals(object other)
        {
            // Accepts any NativeScanMapHandle, not only the same concrete type. Two null pointers
            // are equal, one null pointer is unequal, and two live maps go to the native
            // comparison. A disposed rhs throws ObjectDisposedException from GetNativePtr.
            AssertDisposed();
            if (other == null) return false;
            var rhs = other as NativeScanMapHandle;
            if (rhs == null) return false;
            if (GetNativePtr() == null && rhs.GetNativePtr() == null)
                return true;
            else if (GetNativePtr() != null && rhs.GetNativePtr() != null)
            {
                selriren.ScanMap* iter2 = GetNativeRef();
                selriren.ScanMap* iter3 = rhs.GetNativeRef();
                bool iter0 = Module1.TestScanMapEqual(iter2, iter3);
                bool iter1 = iter0;
                // Keeps both wrappers reachable until the native comparison has returned, so
                // neither finalizer can destroy a map while it is being read.
                GC.KeepAlive(this); // Protect from gc during P/Invoke calls
                GC.KeepAlive(rhs); // Protect from gc during P/Invoke calls
                return iter1;
            }
            else
            {
                GC.KeepAlive(this); // Protect from gc during P/Invoke calls
                return false;
            }
        }

        public override int GetHashCode()
        {
            AssertDisposed();
            // The hash comes from the runtime type alone. It never changes as the native contents
            // change, and every instance of one type falls into the same hash bucket.
            return this.GetType().GetHashCode();
        }

        #endregion

    }

    /// <summary>
    /// Wraps a native <c>selriren::ScanMap</c>.
    /// </summary>
    public partial class ScanMap : ScanMapBase
    {
        #region Methods

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(ScanMap lhs, ScanMap rhs)
        {
            bool reto;
            // Two nulls are equal and a null lhs is unequal to a live map. Otherwise the typed
            // overload below decides.
            if (lhs == null)
                reto = (rhs == null);
            else
                reto = lhs.Equals(rhs);
            return reto;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Equals(ScanMap other)
        {
            AssertDisposed();
            if (other == null) return false;
            selriren.ScanMap* iter2 = GetNativeRef();
            selriren.ScanMap* iter3 = other.GetNativeRef();
            // If either pointer is null, the maps are equal only when both are null. Otherwise the
            // native comparison decides. A disposed other throws ObjectDisposedException from
            // GetNativeRef.
            bool iter0 = (iter2 == null || iter3 == null) ? iter2 == iter3 : Module1.TestScanMapEqual(iter2, iter3);
            bool iter1 = iter0;
            GC.KeepAlive(this); // Protect from gc during P/Invoke calls
            GC.KeepAlive(other); // Protect from gc during P/Invoke calls
            return iter1;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as ScanMap)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            // The assert comes before the null check, so calling this on a disposed map throws
            // even when obj is null. The exact-type test keeps a ScanMap from equalling a sibling
            // subclass.
            AssertDisposed();
            if (obj == null)
                return false;
            Type t = obj.GetType();
            if (this.GetType() != t)
                return false;
            return Equals((ScanMap)obj);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Equivalent to <c>this = rhs</c>
        /// </summary>
        public unsafe void op_Assign(ScanMap rhs)
        {
            AssertDisposed();
            
            // For an owned rhs, the native copy writes rhs's contents into this object's existing
            // map, leaving this pointer and ownership unchanged. For a borrowed rhs, this object
            // instead becomes a borrowed view of the same map. A null rhs throws
            // NullReferenceException.
            if (rhs.IsDataOwner)
            {
                selriren.ScanMap* iter0 = rhs.GetNativeRef();
                selriren.ScanMap* iter1 = GetNativeRef();
                Module1.CopyScanMap(iter0, iter1);
            }
            else
            {
                // SetPtr destroys this object's previous map if it owned one, then marks the
                // shared pointer as not owned, so only rhs's owner will ever destroy it.
                this.SetPtr(rhs.GetNativePtr(), false);
            }
            return;
        }
        #endregion
    }

    public abstract unsafe partial class NativeScanMapStateHandle : IDisposable
    {
        #region Methods
        /// <summary>
        /// The scan-map-state handle follows the same live check, constructor and dispose pattern
        /// as the scan-map handle, applied to a native ScanMapState pointer.
        /// </summary>
        protected void AssertDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(this.GetType().Name);
        }
        #endregion
        #region Constructors

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeScanMapStateHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
        {
            // With ownData true the wrapper destroys the state on release; with false it only
            // borrows it.
            this.ptr = (selriren.ScanMapState*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }
        /// <summary>
        /// The single-pointer form always takes ownership of the native state.
        /// </summary>
        internal NativeScanMapStateHandle(selriren.ScanMapState* own)
        {
            this.ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal NativeScanMapStateHandle(selriren.ScanMapState* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        #endregion
        #region Methods
        internal unsafe selriren.ScanMapState* GetNativePtr()
        {
            // Returns the raw pointer, possibly null, after the live check. The wrapper must stay
            // reachable while the pointer is used in native code.
            AssertDisposed();
            return ptr;
        }
        #region Internal Methods

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        internal unsafe selriren.ScanMapState* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }

        private void DisposeNative()
        {
            disposed = true;
            FreeNativePtr();
        }
        #endregion
        #endregion
        #region Properties

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                // Exposes the address without transferring ownership.
                return new System.IntPtr(ptr);
            }
        }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return disposed;
            }
        }
        #region Internal Properties

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return isDataOwner;
            }
        }
        #endregion
        #endregion
        #region Fields

        private unsafe selriren.ScanMapState* ptr;
        private bool disposed;
        private bool isDataOwner;
        #endregion
        #region Dispose & Deconstructors

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool _disposing)
        {
            // The explicit path marks the handle disposed before releasing; the finalizer path
            // only releases.
            if (_disposing)
            {
                disposed = true;
                FreeNativePtr();
            }
            else
            {
                FreeNativePtr();
            }
        }

        public void Dispose()
        {
            // Suppresses finalization because the native state has already been released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NativeScanMapStateHandle()
        {
            Dispose(false);
        }
        #endregion

    }

    /// <summary>
    /// Adds no state; it forwards every constructor to the state handle unchanged.
    /// </summary>
    public abstract unsafe class NativeScanMapStateWrapper : NativeScanMapStateHandle
    {
        #region Constructors

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeScanMapStateWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
            : base(ptr, ownData)
        { ; }

        internal NativeScanMapStateWrapper(selriren.ScanMapState* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner)
            : base(own, isDataOwner)
        { ; }
        internal NativeScanMapStateWrapper(selriren.ScanMapState* own)
            : base(own)
        { ; }

        #endregion

    }

    public partial class ScanMapState : NativeScanMapStateWrapper
    {
        /// <summary>
        /// Held for the object's whole life and disposed together with the state on explicit
        /// disposal.
        /// </summary>
        readonly ScanMap m_scanMap;
        public void Refresh()
        {
        }
        #region Dispose & Deconstructors

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool _disposing)
        {
            // The base release runs inside try, so the finally block disposes m_scanMap even if
            // releasing the state throws. The finalizer path leaves m_scanMap alone, because
            // during finalization that object may already have been finalized itself.
            if (_disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                    ((IDisposable)m_scanMap).Dispose();
                }
            }
            else
                base.Dispose(false);
        }
        #endregion

    }

    [DebuggerDisplay("X1={X1}, Y1={Y1}, Z1={Z1}, X2={X2}, Y2={Y2}")]
    public partial class Segment3D
    {
        #region Constructors

        /// <summary>
        /// Stores both endpoints in the given order; the order matters to Equals.
        /// </summary>
        public Segment3D(Point3D point1, Point3D point2)
        {
            m_point1 = point1;
            m_point2 = point2;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(Segment3D lhs, Segment3D rhs)
        {
            bool reto;
            // Two nulls are equal and a null lhs is unequal to any segment; otherwise the typed
            // Equals decides.
            if (lhs == null)
                reto = (rhs == null);
            else
                reto = (lhs.Equals(rhs));
            return reto;
        }
        #endregion
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Segment3D other)
        {
            if (other == null)
                return false;
            bool reto;
            // Direction counts: a segment from A to B does not equal one from B to A.
            if (m_point1.Equals(other.m_point1) && m_point2.Equals(other.m_point2))
                reto = (true);
            else
                reto = (false);
            return reto;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as Segment3D)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type t = obj.GetType();
            // Requires an exact runtime-type match, so a derived segment with the same endpoints
            // is unequal.
            if (this.GetType() != t)
                return false;
            return this.Equals((Segment3D)obj);
        }

        public override int GetHashCode()
        {
            // XOR ignores order, so a segment and its reverse hash identically even though Equals
            // rejects them, which is a permitted collision.
            return m_point2.GetHashCode() ^ m_point1.GetHashCode();
        }
        #endregion
        #region Properties

        public Point3D Point1
        {
            get { return m_point1; }
            set { m_point1 = value; }
        }

        public Point3D Point2
        {
            get { return m_point2; }
            set { m_point2 = value; }
        }

        /// <summary>
        /// The six coordinate properties are read-only; endpoints change only through Point1,
        /// Point2 or op_Assign.
        /// </summary>
        public float X1
        {
            get { return m_point1.X; }
        }

        public float X2
        {
            get { return m_point2.X; }
        }

        public float Y1
        {
            get { return m_point1.Y; }
        }

        public float Y2
        {
            get { return m_point2.Y; }
        }

        public float Z1
        {
            get { return m_point1.Z; }
        }

        public float Z2
        {
            get { return m_point2.Z; }
        }
        #endregion
        #region Fields

        Point3D m_point1;
        Point3D m_point2;
        #endregion
        #region Methods

        /// <summary>
        /// Equivalent to <c>this = rhs</c>
        /// </summary>
        public void op_Assign(Segment3D rhs)
        {
            // Replaces both endpoints with rhs's; a null rhs throws NullReferenceException before
            // either field changes.
            m_point1 = rhs.m_point1; m_point2 = rhs.m_point2;
            return;
        }
        #endregion

    }

    [DebuggerDisplay("Width={Width}, IsDefault={IsDefault}")]
    public partial struct SegmentFittingField
    {
        #region Constructors

        /// <summary>
        /// Stores the axis and width unchanged; a zero or negative width is accepted.
        /// </summary>
        public SegmentFittingField(Segment2D axis, float width)
        {
            m_axis = axis;
            m_width = width;
            return;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(SegmentFittingField lhs, SegmentFittingField rhs)
        {
            // A struct cannot be null, so this forwards directly to the instance Equals.
            return lhs.Equals(rhs);
        }
        #endregion
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(SegmentFittingField other)
        {
            // The width is compared with float.Equals, so two fields with NaN width are equal here
            // but unequal under ==.
            if (m_axis.Equals(other.m_axis) && m_width.Equals(other.m_width))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as SegmentFittingField)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type t = obj.GetType();
            if (this.GetType() != t)
                return false;
            return this.Equals((SegmentFittingField)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes, matching the two fields Equals compares.
            return m_axis.GetHashCode() ^ m_width.GetHashCode();
        }

        public override string ToString()
        {
            // Formats as the axis followed by the width, separated by a comma.
            return string.Format("{0}, {1}", Axis, Width);
        }
        #endregion
        #region Properties

        public Segment2D Axis
        {
            get { return m_axis; }
            set { m_axis = value; }
        }

        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Equal to Default only on an exact match of both axis and width.
                SegmentFittingField dft = Default;
                return this.Equals(dft);
            }
        }

        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
        #endregion
        #region Fields
        Segment2D m_axis;
        float m_width;
        #endregion
        #region Operators
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SegmentFittingField lhs, SegmentFittingField rhs)
        {
            // Uses float == for the width, so a NaN width makes this false where Equals returns
            // true.
            return lhs.m_axis == rhs.m_axis && lhs.m_width == rhs.m_width;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SegmentFittingField lhs, SegmentFittingField rhs)
        {
            return !(lhs == rhs);
        }
        #endregion

    }

    /// <summary>
    /// Owns or borrows a native SegmentFittingMap under the same ownership and disposal rules as
    /// the scan-map handle.
    /// </summary>
    public abstract unsafe class NativeSegmentFittingHandle : IDisposable
    {
        #region Methods
        protected void AssertDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(this.GetType().Name);
        }
        #endregion
        #region Constructors

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeSegmentFittingHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
        {
            // With ownData true this wrapper destroys the map on release; with false the caller
            // keeps its lifetime.
            this.ptr = (selriren.SegmentFittingMap*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }
        /// <summary>
        /// The single-pointer form always takes ownership.
        /// </summary>
        internal NativeSegmentFittingHandle(selriren.SegmentFittingMap* own)
        {
            this.ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal NativeSegmentFittingHandle(selriren.SegmentFittingMap* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        #endregion
        #region Methods

        private unsafe void FreeNativePtr()
        {

            // Destroys the map only when the pointer is non-null and owned, then clears the
            // pointer so repeat calls are no-ops.
            selriren.SegmentFittingMap* native_ptr = ptr;
            if (native_ptr != null && isDataOwner)
            {
                selriren.SegmentFittingMap* iter0 = (native_ptr);
                // Destruction goes through the FittingMap entry point on the same address; storage
                // is released only afterwards.
                Module1.DestructFittingMap((selriren.FittingMap*)iter0);
                Module1.delete(iter0, 24);
            }
            ptr = (selriren.SegmentFittingMap*)0;
        }

        internal unsafe void SetPtr(selriren.SegmentFittingMap* new_ptr, [MarshalAs(UnmanagedType.U1)]bool owner)
        {
            AssertDisposed();
            selriren.SegmentFittingMap* old_ptr = ptr;
            ptr = new_ptr;
            // Frees the old map only when it was owned and differs from new_ptr; re-setting the
            // same pointer leaves it intact.
            if (isDataOwner && (IntPtr)old_ptr != (IntPtr)new_ptr)
            {
                selriren.SegmentFittingMap* iter0 = old_ptr;
                if (old_ptr != null)
                {
                    Module1.DestructFittingMap((selriren.FittingMap*)iter0);
                    Module1.delete(iter0, 24);
                }
            }
            // The ownership flag changes only after the old map has been dealt with, so the
            // previous flag decides whether it is destroyed.
            isDataOwner = owner;
        }

        private unsafe void DisposeNative()
        {
            disposed = true;
            FreeNativePtr();

        }

        internal unsafe selriren.SegmentFittingMap* GetNativePtr()
        {
            // Returns the possibly-null raw pointer after the live check; keep the wrapper
            // reachable while native code uses it.
            AssertDisposed();
            return ptr;
        }
        #region Internal Methods

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        internal unsafe selriren.SegmentFittingMap* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
        #endregion
        #endregion
        #region Properties

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                // Returns the address without transferring ownership; it becomes invalid once an
                // owning handle releases the map.
                return new System.IntPtr(ptr);
            }
        }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return disposed;
            }
        }
        #region Internal Properties

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return isDataOwner;
            }
        }
        #endregion
        #endregion
        #region Fields

        private unsafe selriren.SegmentFittingMap* ptr;
        private bool disposed;
        private bool isDataOwner;
        #endregion
        #region Dispose & Deconstructors

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool _disposing)
        {
            // The explicit path marks the handle disposed so accessors throw afterwards; the
            // finalizer path only releases the native map.
            if (_disposing)
            {
                disposed = true;
                FreeNativePtr();
            }
            else
            {
                FreeNativePtr();
            }
        }

        public void Dispose()
        {
            // Finalization is suppressed because the native map has already been released; a
            // second call frees nothing.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NativeSegmentFittingHandle()
        {
            // Releases an owned map only if Dispose was never called.
            Dispose(false);
        }
        #endregion

    }

    /// <summary>
    /// Adds no state; it forwards each constructor to the fitting handle unchanged.
    /// </summary>
    public abstract unsafe class NativeSegmentFittingWrapper : NativeSegmentFittingHandle
    {
        #region Constructors

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeSegmentFittingWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool ownData)
            : base(ptr, ownData)
        { ; }

        internal NativeSegmentFittingWrapper(selriren.SegmentFittingMap* own, [MarshalAs(UnmanagedType.U1)]bool isDataOwner)
            : base(own, isDataOwner)
        { ; }
        internal NativeSegmentFittingWrapper(selriren.SegmentFittingMap* own)
            : base(own)
        { ; }

        #endregion
    }
}
