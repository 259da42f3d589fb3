using System;
using System.ComponentModel;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
    /// <summary> Base class wrapping a native selriren.Heatmap instance. </summary>
    public abstract class NativeHandleBase2 : IDisposable
    {
        // pointer to the wrapped native object
        unsafe private selriren.Heatmap* ptr;
        /// <summary>
        /// Set before the native memory is released, so later calls fail fast with
        /// ObjectDisposedException.
        /// </summary>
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
        /// Frees the native object only when this wrapper owns it; a shared pointer is just
        /// forgotten. The pointer is nulled in both cases, so a second call does nothing.
        /// </summary>
        unsafe private void CleanUpPtr()
        {
            selriren.Heatmap* temp;
            if((null != ptr) && isDataOwner)
            {
                temp = this.ptr;
                // The destructor runs before the raw delete of 72 bytes; reversing the order would
                // run it on freed memory.
                UnsafeMethods.ImageDestructor((selriren.Image*) temp);
                UnsafeMethods.delete(temp, 72UL);
            }
            ptr = (null);
        }
        #endregion
        
        #region Framework methods
        /// <summary> Replaces the wrapped native pointer and deletes the previous one if it was owned.
        /// <p>Used by the framework.</p></summary>
        unsafe internal void SetPtr(selriren.Heatmap* new_ptr,
            [MarshalAs(UnmanagedType.I1)] bool owner)
        {
            // Replacing the pointer of a disposed wrapper throws instead of leaking or freeing
            // twice.
            AssertDisposed();
            
            selriren.Heatmap* temp = this.ptr;
            
            // The new pointer is stored before the old one is freed. The old one is freed only if
            // it was owned and differs from the new one, so passing the current pointer again
            // never frees it.
            this.ptr = new_ptr;
            
            if(isDataOwner && (IntPtr)temp != (IntPtr)new_ptr)
            {
                if((null != temp))
                {
                    UnsafeMethods.ImageDestructor((selriren.Image*) temp);
                    UnsafeMethods.delete(temp, 72UL);
                }
            }
            
            // Ownership changes only after the old pointer was handled under the previous
            // ownership flag.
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
        unsafe public NativeHandleBase2(IntPtr ptr,
            [MarshalAs(UnmanagedType.I1)] bool ownData)
        {
            // No null check: a zero IntPtr gives a wrapper with a null pointer, which cleanup
            // skips.
            this.ptr = ((selriren.Heatmap*) ptr.ToPointer());
            this.disposed = false;
            this.isDataOwner = ownData;
        }
        /// <summary> This constructor is not visible to the API. 
        /// Used in the implementation when native selriren.* instances are wrapped.
        /// <p>Wraps the native instance and takes its ownership.</p></summary>
        unsafe internal NativeHandleBase2(selriren.Heatmap *own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }
        
        /// <summary> This constructor is not visible to the API. 
        /// Used in the implementation when native selriren.* instances are wrapped.
        /// </summary>
        unsafe internal NativeHandleBase2(selriren.Heatmap *own,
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
        /// <summary> Returns a pointer to the wrapped native selriren.Heatmap if not disposed. </summary>
        unsafe internal selriren.Heatmap *GetNativePtr()
        {
            AssertDisposed();
            return(this.ptr);
        }
        
        /// <summary> Returns a pointer to the wrapped native selriren.Heatmap instance,
        /// and asserts that the object has not been disposed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe internal selriren.Heatmap *GetNativeRef()
        {
            AssertDisposed();
            return(this.ptr);
        }
        #endregion

        #region IDisposable members
        /// <summary> Frees the native instance if it is owned. </summary>
        ~NativeHandleBase2()
        {
            // Finalizer path: releases owned native memory without marking the wrapper disposed.
            Dispose(false);
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public IntPtr Handle
        {
            get {
                AssertDisposed();
                IntPtr result;
                // Returns the raw address, owned or shared; it is freed when an owning wrapper is
                // disposed.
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
            // Both branches free owned memory; only the explicit path marks the wrapper disposed.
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
            // Native memory is already released, so the finalizer would have nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    
    /// <summary> Intermediate base class of the selriren.Heatmap wrappers. </summary>
    public abstract class NativeObjectBase3 : NativeHandleBase2
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeObjectBase3(IntPtr ptr,
            [MarshalAs(UnmanagedType.I1)] bool ownData) : base(ptr, ownData)
        {
        }
        unsafe internal NativeObjectBase3(selriren.Heatmap *own,
            [MarshalAs(UnmanagedType.I1)] bool isDataOwner) : base(own, isDataOwner)
        {
        }
        /// <summary> This constructor is not visible to the API. 
        /// Used in the implementation when native selriren.* instances are wrapped.
        /// <p>Wraps the native instance and takes its ownership.</p></summary>
        unsafe internal NativeObjectBase3(selriren.Heatmap *own) : base(own)
        {
        }
    }
    
    /// <summary> Base class of the selriren.Heatmap wrappers comparing native instances. </summary>
    public abstract class NativeValueBase : NativeObjectBase3
    {
        #region Constructors
        unsafe internal NativeValueBase(selriren.Heatmap *native) : base(native)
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
            
            // Safe cast, so an object of another type yields null and returns false.
            BravaRex.NativeHandleBase2 t = (other as BravaRex.NativeHandleBase2);
            if(null == (t))
                return(false);
            
            // Two wrappers around null pointers count as equal; one null and one non-null are
            // unequal.
            if((null == GetNativePtr()) && (null == t.GetNativePtr()))
            {
                return(true);
            }
            if((null != GetNativePtr()) && (null != t.GetNativePtr()))
            {
                selriren.Heatmap *n;
                selriren.Heatmap *nOther;
                
                n = GetNativeRef();
                nOther = t.GetNativeRef();
                bool result = UnsafeMethods.HeatmapEquals(n, nOther);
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
            // All instances of one type hash alike, keeping equal native contents in the same
            // bucket at the cost of many collisions.
            return(GetType().GetHashCode());
        }
        #endregion
    }
    
}
