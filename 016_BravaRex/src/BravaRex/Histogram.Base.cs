using System;
using System.ComponentModel;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
    /// <summary> Base class wrapping a native selriren.Histogram instance. </summary>
    public abstract class HistogramHandleBase : IDisposable
    {
        // pointer to the wrapped native object
        unsafe private selriren.Histogram* ptr;
        private bool disposed;
        
        // whether the instance is owner of the native object or not
        private bool isDataOwner;
        
        #region Utility functions
        /// <summary> Raises ObjectDisposedException if the instance is already disposed. </summary>
        protected void AssertDisposed()
        {
            if(disposed)
                throw new ObjectDisposedException(GetType().Name);
        }
        
        /// <summary>
        /// Same ownership rule as the heatmap base: frees only an owned pointer and always nulls
        /// it, so repeated calls are harmless.
        /// </summary>
        unsafe private void CleanUpPtr()
        {
            selriren.Histogram* temp;
            if((null != ptr) && isDataOwner)
            {
                temp = this.ptr;
                // The record destructor runs before the raw delete of 24 bytes; the native
                // histogram is treated as a record for destruction.
                UnsafeMethods.RecordFDestructor((NativeAtl.NativeRecordF*) temp);
                UnsafeMethods.delete(temp, 24UL);
            }
            ptr = (null);
        }
        #endregion
        
        #region Framework methods
        /// <summary> Replaces the wrapped native pointer and deletes the previous one if it was owned.
        /// <p>Used by the framework.</p></summary>
        unsafe internal void SetPtr(selriren.Histogram* new_ptr,
            [MarshalAs(UnmanagedType.I1)] bool owner)
        {
            // Throws on a disposed wrapper so a freed pointer is never replaced or freed again.
            AssertDisposed();
            
            selriren.Histogram* temp = this.ptr;
            
            // Stored first; the old pointer is freed only if owned and different, so reassigning
            // the current pointer keeps it alive.
            this.ptr = new_ptr;
            
            if(isDataOwner && (IntPtr)temp != (IntPtr)new_ptr)
            {
                if((null != temp))
                {
                    UnsafeMethods.RecordFDestructor((NativeAtl.NativeRecordF*) temp);
                    UnsafeMethods.delete(temp, 24UL);
                }
            }
            
            // The new ownership flag applies only after the old pointer was released under the old
            // flag.
            this.isDataOwner = owner;
        }
        #endregion

        #region Constructors and destructors
        /// <summary>
        /// This method constructs an instance of this wrapper type and assigns a pointer to a native 
        /// SELRIREN object. Normally, only the constructor used by the BravaRex framework are visible to the API.
        /// </summary>
        /// <param name="ptr">A pointer to a native SELRIREN object</param>
        /// <param name="ownData">Flag determining whether this instance owns the SELRIREN object or not.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public HistogramHandleBase(IntPtr ptr,
            [MarshalAs(UnmanagedType.I1)] bool ownData)
        {
            // A zero IntPtr is accepted and yields a wrapper holding a null pointer.
            this.ptr = ((selriren.Histogram*) ptr.ToPointer());
            this.disposed = false;
            this.isDataOwner = ownData;
        }
        /// <summary> This constructor is not visible to the API. 
        /// Used in the implementation when native selriren.* instances are wrapped.
        /// <p>Wraps the native instance and takes its ownership.</p></summary>
        unsafe internal HistogramHandleBase(selriren.Histogram *own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }
        
        /// <summary> This constructor is not visible to the API. 
        /// Used in the implementation when native selriren.* instances are wrapped.
        /// </summary>
        unsafe internal HistogramHandleBase(selriren.Histogram *own,
            [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }
        #endregion

        #region Generic Properties
        internal bool IsDataOwner
        {
            [return:MarshalAs(UnmanagedType.I1)]
            get { return(isDataOwner); }
        }
        #endregion

        #region Convenience methods
        /// <summary> Returns a pointer to the wrapped native selriren.Histogram if not disposed. </summary>
        unsafe internal selriren.Histogram *GetNativePtr()
        {
            AssertDisposed();
            return(this.ptr);
        }
        
        /// <summary> Returns a pointer to the wrapped native selriren.Histogram instance,
        /// and asserts that the object has not been disposed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe internal selriren.Histogram *GetNativeRef()
        {
            AssertDisposed();
            return(this.ptr);
        }
        #endregion

        #region IDisposable members
        /// <summary> Frees the native instance if it is owned. </summary>
        ~HistogramHandleBase()
        {
            // Called by the finalizer: frees owned memory but leaves the disposed flag unset.
            Dispose(false);
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public IntPtr Handle
        {
            get {
                AssertDisposed();
                IntPtr result;
                // The raw address is returned without ownership; it becomes invalid once an owning
                // wrapper is disposed.
                result = new IntPtr(this.ptr);
                return(result);
            }
        }
        /// <summary> Whether the object is already disposed or not. </summary>
        public bool IsDisposed
        {
            [return:MarshalAs(UnmanagedType.I1)]
            get { return(disposed); }
        }
        
        private void DisposeImplNoGC()
        {
            disposed = true;
            CleanUpPtr();
        }
        
        /// <summary> Marks the wrapper as disposed when called from user code and
        /// deletes the native storage if this instance owns it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            // Both branches release owned memory; only the user path sets the disposed flag.
            if(disposing)
            {
                // from user program
                disposed = true;
                CleanUpPtr();
            }
            else
            {
                CleanUpPtr();
            }
        }
        
        /// <summary>
        /// Deletes both the C#-wrapper object and the instance within the SELRIREN framework.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because native cleanup has already happened.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    
    /// <summary> Intermediate base class of the selriren.Histogram wrappers. </summary>
    public abstract class HistogramObjectBase : HistogramHandleBase
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public HistogramObjectBase(IntPtr ptr,
            [MarshalAs(UnmanagedType.I1)] bool ownData) : base(ptr, ownData)
        {
        }
        unsafe internal HistogramObjectBase(selriren.Histogram *own,
            [MarshalAs(UnmanagedType.I1)] bool isDataOwner) : base(own, isDataOwner)
        {
        }
        /// <summary> This constructor is not visible to the API. 
        /// Used in the implementation when native selriren.* instances are wrapped.
        /// <p>Wraps the native instance and takes its ownership.</p></summary>
        unsafe internal HistogramObjectBase(selriren.Histogram *own) : base(own)
        {
        }
    }
    
    /// <summary> Base class of the selriren.Histogram wrappers comparing native instances. </summary>
    public abstract class HistogramValueBase : HistogramObjectBase
    {
        #region Constructors
        unsafe internal HistogramValueBase(selriren.Histogram *native) : base(native)
        {
        }
        #endregion
        
        #region Equality methods
        /// <summary> Comparing the native instances. Null-safe. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        unsafe public override bool Equals(object other)
        {
            AssertDisposed();
            
            if(null == (other))
                return(false);
            
            // Safe cast, so a non-histogram argument yields null and returns false.
            BravaRex.HistogramHandleBase t = (other as BravaRex.HistogramHandleBase);
            if(null == (t))
                return(false);
            
            // Two null native pointers compare equal; a single null one never does.
            if((null == GetNativePtr()) && (null == t.GetNativePtr()))
            {
                return(true);
            }
            if((null != GetNativePtr()) && (null != t.GetNativePtr()))
            {
                selriren.Histogram *n;
                selriren.Histogram *nOther;
                
                n = GetNativeRef();
                nOther = t.GetNativeRef();
                // Equality needs both the histogram fields and the underlying record contents to
                // match; the record check is skipped once the first fails.
                bool result = (UnsafeMethods.HistogramEquals(n, nOther) &&
                        UnsafeMethods.RecordFEquals((NativeAtl.NativeRecordF*) n, (NativeAtl.NativeRecordF*) nOther));
                GC.KeepAlive(this);
                GC.KeepAlive(t);
                return(result);
            }
            
            GC.KeepAlive(this);
            
            return(false);
        }
        #endregion
        
        #region Hash and String
        /// <summary>
        /// Returns the hash code of the wrapper type.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            // Per-type hash keeps equal instances consistent with Equals, though every histogram
            // lands in the same bucket.
            return(GetType().GetHashCode());
        }
        #endregion
    }
    
}
