using System;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using System.ComponentModel;
using System.Security;
using selriren;
namespace BravaRex
{
    public abstract class NativeResource : IDisposable
    {
        unsafe selriren.DataMatrixCodeParams* ptr = null;
        bool disposed = false, isDataOwner = false;
        /// <summary>
        /// Deletes the native buffer only when this wrapper owns it; a borrowed pointer is just
        /// dropped. The pointer is always cleared, so a second call never deletes twice.
        /// </summary>
        unsafe void Free()
        {
            selriren.DataMatrixCodeParams* n = ptr;
            if (n != null)
            {
                if (isDataOwner)
                {
                    NativeMethods.Delete(n, 80);
                }
            }
            ptr = null;
        }
        protected void AssertDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(base.GetType().Name);
        }
        /// <summary>
        /// Replaces the wrapped pointer. The old buffer is deleted only if this wrapper owned it
        /// and the new pointer differs, so setting the same pointer again never frees live memory.
        /// Ownership is updated last, so the delete decision uses the previous owner flag.
        /// </summary>
        internal unsafe void SetPtr(selriren.DataMatrixCodeParams* new_ptr, bool owner)
        {
            AssertDisposed();
            selriren.DataMatrixCodeParams* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr)
            {
                NativeMethods.Delete(old_ptr, 80);
            }
            isDataOwner = owner;
        }
        /// <summary>
        /// ownData decides whether Dispose and the finalizer delete the buffer behind ptr. Pass
        /// false when the memory belongs to someone else.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe NativeResource(IntPtr ptr, bool ownData)
        {
            var tmp = ptr;
            this.ptr = (selriren.DataMatrixCodeParams*)tmp.ToPointer();
            this.disposed = false;
            this.isDataOwner = ownData;
        }
        /// <summary>
        /// A wrapper built this way owns the buffer and deletes it on release.
        /// </summary>
        internal unsafe NativeResource(selriren.DataMatrixCodeParams* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }
        internal unsafe NativeResource(selriren.DataMatrixCodeParams* own, bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }

        internal bool IsDataOwner
        {
            get
            {
                return isDataOwner;
            }
        }
        internal unsafe selriren.DataMatrixCodeParams* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>Get the native reference.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.DataMatrixCodeParams* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
        private void SELRIREN_ImageTS_DataMatrixCodeParams_Dispose()
        {
            this.disposed = true;
            Free();
        }
        /// <summary>
        /// Returns the raw native address. It stays valid only while this wrapper is alive and not
        /// disposed, and while the buffer's owner has not released it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                return new IntPtr(ptr);
            }
        }

        public bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }

        /// <summary>
        /// On the explicit path the object is marked disposed, so later member access throws. The
        /// finalizer path only releases the buffer and leaves the flag unchanged.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.disposed = true;
                Free();
            }
            else
            {
                Free();
            }
        }
        ~NativeResource()
        {
            Dispose(false);
        }
        /// <summary>
        /// Suppressing finalization after the explicit release keeps the finalizer from running
        /// Dispose(false) on an object that was already released.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
	
    public abstract class NativeParamsBase : NativeResource
    {
        /// <summary>Creates an instance from a native reference.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeParamsBase(IntPtr ptr, bool ownData)
            : base(ptr, ownData)
        {
        }
        /// <summary>Wraps a native instance.</summary>
        internal unsafe NativeParamsBase(selriren.DataMatrixCodeParams* own, bool isDataOwner)
            : base(own, isDataOwner)
        {
        }
        /// <summary>Wraps a native instance.</summary>
        internal unsafe NativeParamsBase(selriren.DataMatrixCodeParams* own)
            : base(own)
        {
        }
    }

    public abstract class NativeParamsEquatable : NativeParamsBase
    {
        internal unsafe NativeParamsEquatable(selriren.DataMatrixCodeParams* native)
            : base(native)
        {
        }
        /// <summary>
        /// Any NativeResource is accepted here, not only this exact type. Two wrappers with no
        /// native pointer count as equal, and a wrapper with a pointer never equals one without.
        /// </summary>
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if (other == null)
                return false;
            var obj = other as NativeResource;
            if (obj == null)
                return false;
            if (GetNativePtr() == null && obj.GetNativePtr() == null)
                return true;
            if (GetNativePtr() != null && obj.GetNativePtr() != null)
            {
                selriren.DataMatrixCodeParams* lhs_native = GetNativeRef();
                selriren.DataMatrixCodeParams* rhs_native = obj.GetNativeRef();
                // Equality is decided by the native comparison of the two structures' contents,
                // not by pointer identity, so two separate buffers with the same settings compare
                // equal.
                bool result = NativeMethods.DataMatrixCodeParamsEquals(lhs_native, rhs_native);
                GC.KeepAlive(this);
                GC.KeepAlive(obj);
                return result;
            }
            else
            {
                // Keeps this wrapper reachable until the pointer checks above finish, so its
                // finalizer cannot free the native buffer while it is still being read.
                GC.KeepAlive(this);
                return false;
            }
        }

        /// <summary>
        /// The hash depends only on the runtime type, so every instance of one type shares one hash
        /// code. This keeps the hash stable when a setter changes the native fields, at the cost of
        /// all instances landing in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return base.GetType().GetHashCode();
        }
    }

    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DataMatrixCodeParams </b>.
    /// </summary>
    /// 
    [DebuggerDisplay(@"MinRowCount={MinRowCount}, MaxRowCount={MaxRowCount}, MinColumnCount={MinColumnCount}, MaxColumnCount={MaxColumnCount}, MinModuleSize={MinModuleSize}")]
    public partial class DataMatrixCodeParams : NativeParamsEquatable
    {

        /// <summary>
        /// Compares two <see cref="DataMatrixCodeParams" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DataMatrixCodeParams lhs, DataMatrixCodeParams rhs)
        {
            // Two null references are equal; a null and a non-null reference are not.
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// A disposed rhs throws from its GetNativeRef rather than comparing false.
        /// </summary>
        public unsafe bool Equals(DataMatrixCodeParams other)
        {
            AssertDisposed();
            if (other == null)
                return false;
            var lhs_native = GetNativeRef();
            var rhs_native = other.GetNativeRef();
            bool result = (lhs_native == null || rhs_native == null) ? lhs_native == rhs_native : NativeMethods.DataMatrixCodeParamsEquals(lhs_native, rhs_native);
            // Both wrappers are kept reachable until the native comparison returns, so neither
            // buffer can be finalized during the call.
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return result;
        }

        /// <summary>
        /// Only the exact same runtime type can be equal; a derived instance never equals a base
        /// instance, even with identical settings.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (base.GetType() != other_type)
                return false;
            return this.Equals((DataMatrixCodeParams)obj);
        }
		
        /// <summary>
        /// Writes the value as a 32-bit integer into the first field of the native structure. The
        /// enum's underlying values must match the native layout.
        /// </summary>
        public unsafe Polarity Polarity
        {
            set
            {
                AssertDisposed();
                selriren.DataMatrixCodeParams* native = GetNativePtr();
                Int32* nativesmemberref = (Int32*)native;
                *nativesmemberref = (Int32)value;
                // Prevents the finalizer from freeing the buffer before the write above completes.
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Copy semantics depend on whether rhs owns its buffer. If it owns it, the native contents
        /// are copied into this wrapper's own buffer and both stay independent. Otherwise this
        /// wrapper starts aliasing rhs's pointer without owning it.
        /// </summary>
        public unsafe void op_Assign(DataMatrixCodeParams rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                selriren.DataMatrixCodeParams* native = rhs.GetNativeRef();
                NativeMethods.DataMatrixCodeParamsCopy(GetNativeRef(), native);
            }
            else
            {
                // SetPtr frees any buffer this wrapper owned before switching, and marks the new
                // pointer as not owned so it is never deleted from here.
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }

    /// <summary>
    /// Mirrors NativeResource for the detection parameters structure, with the same ownership,
    /// disposal and release rules.
    /// </summary>
    public abstract class DetectionNativeResource : IDisposable
    {
        unsafe selriren.DataMatrixDetectionParams* ptr = null;
        bool disposed = false, isDataOwner = false;
        unsafe void Free()
        {
            selriren.DataMatrixDetectionParams* n = ptr;
            if (n != null)
            {
                if (isDataOwner)
                {
                    NativeMethods.Delete(n, 64);
                }
            }
            ptr = null;
        }
        protected void AssertDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(base.GetType().Name);
        }
        /// <summary>
        /// Same rules as the other SetPtr: the old buffer is freed only when owned and different,
        /// and ownership is taken from the argument afterwards.
        /// </summary>
        internal unsafe void SetPtr(selriren.DataMatrixDetectionParams* new_ptr, bool owner)
        {
            AssertDisposed();
            selriren.DataMatrixDetectionParams* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr)
            {
                NativeMethods.Delete(old_ptr, 64);
            }
            isDataOwner = owner;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe DetectionNativeResource(IntPtr ptr, bool ownData)
        {
            var tmp = ptr;
            this.ptr = (selriren.DataMatrixDetectionParams*)tmp.ToPointer();
            this.disposed = false;
            this.isDataOwner = ownData;
        }
        internal unsafe DetectionNativeResource(selriren.DataMatrixDetectionParams* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }
        internal unsafe DetectionNativeResource(selriren.DataMatrixDetectionParams* own, bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }

        internal bool IsDataOwner
        {
            get
            {
                return isDataOwner;
            }
        }
        internal unsafe selriren.DataMatrixDetectionParams* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>Get the native reference.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.DataMatrixDetectionParams* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
        private void SELRIREN_ImageTS_DataMatrixDetectionParams_Dispose()
        {
            this.disposed = true;
            Free();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                return new IntPtr(ptr);
            }
        }

        public bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.disposed = true;
                Free();
            }
            else
            {
                Free();
            }
        }
        /// <summary>
        /// The finalizer only releases an owned buffer; it never marks the object disposed.
        /// </summary>
        ~DetectionNativeResource()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
	
    public abstract class DetectionParamsBase : DetectionNativeResource
    {
        /// <summary>Creates an instance from a native reference.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DetectionParamsBase(IntPtr ptr, bool ownData)
            : base(ptr, ownData)
        {
        }
        /// <summary>Wraps a native instance.</summary>
        internal unsafe DetectionParamsBase(selriren.DataMatrixDetectionParams* own, bool isDataOwner)
            : base(own, isDataOwner)
        {
        }
        /// <summary>Wraps a native instance.</summary>
        internal unsafe DetectionParamsBase(selriren.DataMatrixDetectionParams* own)
            : base(own)
        {
        }
    }

    public abstract class DetectionParamsEquatable : DetectionParamsBase
    {
        internal unsafe DetectionParamsEquatable(selriren.DataMatrixDetectionParams* native)
            : base(native)
        {
        }
        /// <summary>
        /// Both null pointers compare equal; a single null pointer makes the result false.
        /// </summary>
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if (other == null)
                return false;
            var obj = other as DetectionNativeResource;
            if (obj == null)
                return false;
            if (GetNativePtr() == null && obj.GetNativePtr() == null)
                return true;
            if (GetNativePtr() != null && obj.GetNativePtr() != null)
            {
                selriren.DataMatrixDetectionParams* lhs_native = GetNativeRef();
                selriren.DataMatrixDetectionParams* rhs_native = obj.GetNativeRef();
                bool result = NativeMethods.DataMatrixDetectionParamsEquals(lhs_native, rhs_native);
                GC.KeepAlive(this);
                GC.KeepAlive(obj);
                return result;
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }
        }

        /// <summary>
        /// Hash depends only on the type, so it stays stable when native fields change through the
        /// setters.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return base.GetType().GetHashCode();
        }
    }

    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DataMatrixDetectionParams </b>.
    /// </summary>
    /// 
    [DebuggerDisplay(@"ContrastThreshold={ContrastThreshold}, ContrastHysteresis={ContrastHysteresis}, ContrastPerturbations={ContrastPerturbations}, DynamicSNRatio={DynamicSNRatio}, NonBinarySegmentation={NonBinarySegmentation}")]
    public partial class DataMatrixDetectionParams : DetectionParamsEquatable
    {

        /// <summary>
        /// Compares two <see cref="DataMatrixDetectionParams" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DataMatrixDetectionParams lhs, DataMatrixDetectionParams rhs)
        {
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// A disposed rhs throws from its GetNativeRef rather than comparing false.
        /// </summary>
        public unsafe bool Equals(DataMatrixDetectionParams other)
        {
            AssertDisposed();
            if (other == null)
                return false;
            var lhs_native = GetNativeRef();
            var rhs_native = other.GetNativeRef();
            bool result = (lhs_native == null || rhs_native == null) ? lhs_native == rhs_native : NativeMethods.DataMatrixDetectionParamsEquals(lhs_native, rhs_native);
            // Both wrappers are kept reachable until the native comparison returns.
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return result;
        }

        /// <summary>
        /// Only an object of exactly the same runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (base.GetType() != other_type)
                return false;
            return this.Equals((DataMatrixDetectionParams)obj);
        }
		
        /// <summary>
        /// Stores the value as a 32-bit integer at the start of the native structure.
        /// </summary>
        public unsafe int ContrastThreshold
        {
            set
            {
                AssertDisposed();
                selriren.DataMatrixDetectionParams* native = GetNativePtr();
                Int32* nativesmemberref = (Int32*)native;
                *nativesmemberref = value;
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// If rhs owns its buffer, its contents are copied. Otherwise this wrapper aliases rhs's
        /// pointer without taking ownership.
        /// </summary>
        public unsafe void op_Assign(DataMatrixDetectionParams rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                selriren.DataMatrixDetectionParams* native = rhs.GetNativeRef();
                NativeMethods.DataMatrixDetectionParamsCopy(GetNativeRef(), native);
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DetectAnomalies1ModelId </b>. This class is a managed object (not a native object), therefore it does not inherit from <see cref="INativeRef" />.
    /// </summary>
    /// 
    [DebuggerDisplay(@"ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
    public partial class DetectAnomalies1ModelId
    {
        string m_modelDirectory;
        DeviceType? m_targetDevice;

        /// <summary>
        /// Constructs an instance with the supplied member values.
        /// </summary>
        public DetectAnomalies1ModelId(string modelDirectory, DeviceType? targetDevice)
        {
            m_modelDirectory = modelDirectory;
            m_targetDevice = targetDevice;
        }

        /// <summary>
        /// Compares two <see cref="DetectAnomalies1ModelId" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DetectAnomalies1ModelId lhs, DetectAnomalies1ModelId rhs)
        {
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// Nullable Equals treats two unset devices as equal and an unset device as unequal to any
        /// set one.
        /// </summary>
        public bool Equals(DetectAnomalies1ModelId other)
        {
            if (other == null)
                return false;
            return 
                 (string.Equals(m_modelDirectory, other.m_modelDirectory))
                 && 
                 (m_targetDevice.Equals(other.m_targetDevice))
                 ? (true)
                 : (false)
            ;
        }
	
        /// <summary>
        /// Only an object of exactly the same runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (GetType() != other_type)
                return false;
            return this.Equals((DetectAnomalies1ModelId)obj);
        }
		
        /// <summary>
        /// XOR of the two member hashes; an unset device contributes the hash of an empty nullable.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode())
                ^
                m_targetDevice.GetHashCode()
            ;
        }
        /// <summary>
        /// Sets the <see cref="m_modelDirectory" /> member of the instance.
        /// </summary>
        /// 
        public string ModelDirectory
        {
            get
            {
            	return m_modelDirectory;
            }
            set
            {
                m_modelDirectory = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_targetDevice" /> member of the instance.
        /// </summary>
        /// 
        public DeviceType? TargetDevice
        {
            get
            {
            	return m_targetDevice;
            }
            set
            {
                m_targetDevice = value;
            }
        }
        /// <summary>
        /// Sets the members of the instance from those of the rhs parameter.
        /// </summary>
        /// <param name="rhs">Right-hand side instance.</param>
        /// 
        public void op_Assign(DetectAnomalies1ModelId rhs)
        {
            m_modelDirectory = rhs.m_modelDirectory;
            m_targetDevice = rhs.m_targetDevice;
        }
    }

    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DetectAnomalies2ModelId </b>. This class is a managed object (not a native object), therefore it does not inherit from <see cref="INativeRef" />.
    /// </summary>
    /// 
    [DebuggerDisplay(@"ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
    public partial class DetectAnomalies2ModelId
    {
        string m_modelDirectory;
        DeviceType? m_targetDevice;

        /// <summary>
        /// Constructs an instance with the supplied member values.
        /// </summary>
        public DetectAnomalies2ModelId(string modelDirectory, DeviceType? targetDevice)
        {
            m_modelDirectory = modelDirectory;
            m_targetDevice = targetDevice;
        }

        /// <summary>
        /// Compares two <see cref="DetectAnomalies2ModelId" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DetectAnomalies2ModelId lhs, DetectAnomalies2ModelId rhs)
        {
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// Two unset target devices compare equal; one unset and one set do not.
        /// </summary>
        public bool Equals(DetectAnomalies2ModelId other)
        {
            if (other == null)
                return false;
            return 
                 (string.Equals(m_modelDirectory, other.m_modelDirectory))
                 && 
                 (m_targetDevice.Equals(other.m_targetDevice))
                 ? (true)
                 : (false)
            ;
        }
	
        /// <summary>
        /// Only an object of exactly the same runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (GetType() != other_type)
                return false;
            return this.Equals((DetectAnomalies2ModelId)obj);
        }
		
        public override int GetHashCode()
        {
            return
                (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode())
                ^
                m_targetDevice.GetHashCode()
            ;
        }
        /// <summary>
        /// Sets the <see cref="m_modelDirectory" /> member of the instance.
        /// </summary>
        /// 
        public string ModelDirectory
        {
            get
            {
            	return m_modelDirectory;
            }
            set
            {
                m_modelDirectory = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_targetDevice" /> member of the instance.
        /// </summary>
        /// 
        public DeviceType? TargetDevice
        {
            get
            {
            	return m_targetDevice;
            }
            set
            {
                m_targetDevice = value;
            }
        }
        /// <summary>
        /// Sets the members of the instance from those of the rhs parameter.
        /// </summary>
        /// <param name="rhs">Right-hand side instance.</param>
        /// 
        public void op_Assign(DetectAnomalies2ModelId rhs)
        {
            m_modelDirectory = rhs.m_modelDirectory;
            m_targetDevice = rhs.m_targetDevice;
        }
    }

    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DetectFeaturesModelId </b>. This class is a managed object (not a native object), therefore it does not inherit from <see cref="INativeRef" />.
    /// </summary>
    /// 
    [DebuggerDisplay(@"ModelDirectory={ModelDirectory}, TargetDevice={TargetDevice}")]
    public partial class DetectFeaturesModelId
    {
        string m_modelDirectory;
        DeviceType? m_targetDevice;

        /// <summary>
        /// Constructs an instance with the supplied member values.
        /// </summary>
        public DetectFeaturesModelId(string modelDirectory, DeviceType? targetDevice)
        {
            m_modelDirectory = modelDirectory;
            m_targetDevice = targetDevice;
        }

        /// <summary>
        /// Compares two <see cref="DetectFeaturesModelId" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DetectFeaturesModelId lhs, DetectFeaturesModelId rhs)
        {
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// Two unset target devices compare equal; one unset and one set do not.
        /// </summary>
        public bool Equals(DetectFeaturesModelId other)
        {
            if (other == null)
                return false;
            return 
                 (string.Equals(m_modelDirectory, other.m_modelDirectory))
                 && 
                 (m_targetDevice.Equals(other.m_targetDevice))
                 ? (true)
                 : (false)
            ;
        }
	
        /// <summary>
        /// Only an object of exactly the same runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (GetType() != other_type)
                return false;
            return this.Equals((DetectFeaturesModelId)obj);
        }
		
        public override int GetHashCode()
        {
            return
                (m_modelDirectory == null ? 0 : m_modelDirectory.GetHashCode())
                ^
                m_targetDevice.GetHashCode()
            ;
        }
        /// <summary>
        /// Sets the <see cref="m_modelDirectory" /> member of the instance.
        /// </summary>
        /// 
        public string ModelDirectory
        {
            get
            {
            	return m_modelDirectory;
            }
            set
            {
                m_modelDirectory = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_targetDevice" /> member of the instance.
        /// </summary>
        /// 
        public DeviceType? TargetDevice
        {
            get
            {
            	return m_targetDevice;
            }
            set
            {
                m_targetDevice = value;
            }
        }
        /// <summary>
        /// Sets the members of the instance from those of the rhs parameter.
        /// </summary>
        /// <param name="rhs">Right-hand side instance.</param>
        /// 
        public void op_Assign(DetectFeaturesModelId rhs)
        {
            m_modelDirectory = rhs.m_modelDirectory;
            m_targetDevice = rhs.m_targetDevice;
        }
    }

    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DrawingStyle </b>. This class is a managed object (not a native object), therefore it does not inherit from <see cref="INativeRef" />.
    /// </summary>
    /// 
    [DebuggerDisplay(@"Opacity={Opacity}, Thickness={Thickness}, Filled={Filled}, PointShape={PointShape}, PointSize={PointSize}")]
    public partial class DrawingStyle
    {
        DrawingMode m_drawingMode;
        float m_opacity, m_thickness;
        bool m_filled;
        PointShape? m_pointShape;
        float m_pointSize;

        /// <summary>
        /// Constructs an instance with the supplied member values.
        /// </summary>
        public DrawingStyle(DrawingMode drawingMode, float opacity, float thickness, bool filled, PointShape? pointShape, float pointSize)
        {
            m_drawingMode = drawingMode;
            m_opacity = opacity;
            m_thickness = thickness;
            m_filled = filled;
            m_pointShape = pointShape;
            m_pointSize = pointSize;
        }

        /// <summary>
        /// Compares two <see cref="DrawingStyle" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DrawingStyle lhs, DrawingStyle rhs)
        {
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// Floats are compared with Equals, so two NaN values count as equal, unlike the ==
        /// operator.
        /// </summary>
        public bool Equals(DrawingStyle other)
        {
            if (other == null)
                return false;
            return 
                 (m_drawingMode.Equals(other.m_drawingMode))
                 && 
                 (m_opacity.Equals(other.m_opacity))
                 && 
                 (m_thickness.Equals(other.m_thickness))
                 && 
                 (m_filled.Equals(other.m_filled))
                 && 
                 (m_pointShape.Equals(other.m_pointShape))
                 && 
                 (m_pointSize.Equals(other.m_pointSize))
                 ? (true)
                 : (false)
            ;
        }
	
        /// <summary>
        /// Only an object of exactly the same runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (GetType() != other_type)
                return false;
            return this.Equals((DrawingStyle)obj);
        }
		
        /// <summary>
        /// XOR combination. Equal-valued members cancel: with opacity 0.5 and thickness 0.5 their
        /// hashes XOR to 0, so those two fields add nothing to the result.
        /// </summary>
        public override int GetHashCode()
        {
            return
                m_opacity.GetHashCode()
                ^
                m_thickness.GetHashCode()
                ^
                m_filled.GetHashCode()
                ^
                m_pointSize.GetHashCode()
                ^
                m_drawingMode.GetHashCode()
                ^
                m_pointShape.GetHashCode()
            ;
        }
        /// <summary>
        /// Sets the <see cref="m_drawingMode" /> member of the instance.
        /// </summary>
        /// 
        public DrawingMode DrawingMode
        {
            get
            {
            	return m_drawingMode;
            }
            set
            {
                m_drawingMode = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_filled" /> member of the instance.
        /// </summary>
        /// 
        public bool Filled
        {
            get
            {
            	return m_filled;
            }
            set
            {
                m_filled = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_opacity" /> member of the instance.
        /// </summary>
        /// 
        public float Opacity
        {
            get
            {
            	return m_opacity;
            }
            set
            {
                m_opacity = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_pointShape" /> member of the instance.
        /// </summary>
        /// 
        public PointShape? PointShape
        {
            get
            {
            	return m_pointShape;
            }
            set
            {
                m_pointShape = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_pointSize" /> member of the instance.
        /// </summary>
        /// 
        public float PointSize
        {
            get
            {
            	return m_pointSize;
            }
            set
            {
                m_pointSize = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_thickness" /> member of the instance.
        /// </summary>
        /// 
        public float Thickness
        {
            get
            {
            	return m_thickness;
            }
            set
            {
                m_thickness = value;
            }
        }
        /// <summary>
        /// Sets the members of the instance from those of the rhs parameter.
        /// </summary>
        /// <param name="rhs">Right-hand side instance.</param>
        /// 
        public void op_Assign(DrawingStyle rhs)
        {
            m_drawingMode = rhs.m_drawingMode;
            m_opacity = rhs.m_opacity;
            m_thickness = rhs.m_thickness;
            m_filled = rhs.m_filled;
            m_pointShape = rhs.m_pointShape;
            m_pointSize = rhs.m_pointSize;
        }
    }

    /// <summary>
    /// Represents an instance of type <b> Selriren::ImageTS::DynamicThresholdParams </b>. This class is a managed object (not a native object), therefore it does not inherit from <see cref="INativeRef" />.
    /// </summary>
    /// 
    [DebuggerDisplay(@"Radius={Radius}, MinRelativeValue={MinRelativeValue}, MaxRelativeValue={MaxRelativeValue}, Hysteresis={Hysteresis}")]
    public partial class DynamicThresholdParams
    {
        int m_radius;
        float? m_minRelativeValue, m_maxRelativeValue;
        float m_hysteresis;

        /// <summary>
        /// Constructs an instance with the supplied member values.
        /// </summary>
        public DynamicThresholdParams(int radius, float? minRelativeValue, float? maxRelativeValue, float hysteresis)
        {
            m_radius = radius;
            m_minRelativeValue = minRelativeValue;
            m_maxRelativeValue = maxRelativeValue;
            m_hysteresis = hysteresis;
        }

        /// <summary>
        /// Compares two <see cref="DynamicThresholdParams" /> instances for equality.
        /// </summary>
        /// <param name="lhs">Left-hand side instance.</param>
        /// <param name="rhs">Right-hand side instance.</param>
        /// <returns><b>True</b> if all members are equal, otherwise <b>False</b>.</returns>
        public static bool Equals(DynamicThresholdParams lhs, DynamicThresholdParams rhs)
        {
            return (((((lhs == null) ? (rhs == null) : lhs.Equals(rhs))) ? (true) : (false)));
        }
        /// <summary>
        /// Nullable comparison treats two unset bounds as equal and an unset bound as unequal to
        /// any value.
        /// </summary>
        public bool Equals(DynamicThresholdParams other)
        {
            if (other == null)
                return false;
            return 
                 (m_radius.Equals(other.m_radius))
                 && 
                 (m_minRelativeValue.Equals(other.m_minRelativeValue))
                 && 
                 (m_maxRelativeValue.Equals(other.m_maxRelativeValue))
                 && 
                 (m_hysteresis.Equals(other.m_hysteresis))
                 ? (true)
                 : (false)
            ;
        }
	
        /// <summary>
        /// Only an object of exactly the same runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Type other_type = obj.GetType();
            if (GetType() != other_type)
                return false;
            return this.Equals((DynamicThresholdParams)obj);
        }
		
        /// <summary>
        /// Order in the XOR does not matter. Identical min and max bounds cancel: with both set to
        /// 0.5 they contribute 0 together, as do two unset bounds.
        /// </summary>
        public override int GetHashCode()
        {
            return
                m_radius.GetHashCode()
                ^
                m_hysteresis.GetHashCode()
                ^
                m_maxRelativeValue.GetHashCode()
                ^
                m_minRelativeValue.GetHashCode()
            ;
        }
        /// <summary>
        /// Sets the <see cref="m_hysteresis" /> member of the instance.
        /// </summary>
        /// 
        public float Hysteresis
        {
            get
            {
            	return m_hysteresis;
            }
            set
            {
                m_hysteresis = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_maxRelativeValue" /> member of the instance.
        /// </summary>
        /// 
        public float? MaxRelativeValue
        {
            get
            {
            	return m_maxRelativeValue;
            }
            set
            {
                m_maxRelativeValue = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_minRelativeValue" /> member of the instance.
        /// </summary>
        /// 
        public float? MinRelativeValue
        {
            get
            {
            	return m_minRelativeValue;
            }
            set
            {
                m_minRelativeValue = value;
            }
        }

        /// <summary>
        /// Sets the <see cref="m_radius" /> member of the instance.
        /// </summary>
        /// 
        public int Radius
        {
            get
            {
            	return m_radius;
            }
            set
            {
                m_radius = value;
            }
        }
        /// <summary>
        /// Sets the members of the instance from those of the rhs parameter.
        /// </summary>
        /// <param name="rhs">Right-hand side instance.</param>
        /// 
        public void op_Assign(DynamicThresholdParams rhs)
        {
            m_radius = rhs.m_radius;
            m_minRelativeValue = rhs.m_minRelativeValue;
            m_maxRelativeValue = rhs.m_maxRelativeValue;
            m_hysteresis = rhs.m_hysteresis;
        }
    }
}
