using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex
{
    /// <summary>
    /// This is base class to all wrappers that hold a pointer to native license data.
    /// </summary>
    public abstract class NativeObjectBase5
        : System.IDisposable
    {
        private unsafe selriren.License* ptr;

        private bool disposed;

        private bool isDataOwner;

        /// <summary> Release owned data.
        /// </summary>
        private unsafe void ReleaseData()
        {
            // Borrowed data is never freed here; the pointer is only cleared.
            if (ptr != null && isDataOwner)
            {
                selriren.License* pData = ptr;
                Module1.DestroyLicense(pData);
                // The 224-byte size must match the native license allocation.
                Module1.delete((void*)pData, 224ul);
            }
            ptr = null;
        }

        /// <summary>
        /// Asserts whether this instance was not disposed before. Otherwise, throws
        /// <see cref="System.ObjectDisposedException"/> exception.
        /// </summary>
        protected void AssertDisposed()
        {
            if (disposed)
            {
                throw new System.ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Helper method to set native handle to existing object.
        /// </summary>
        internal unsafe void SetPtr(selriren.License* new_ptr,
            [MarshalAsAttribute(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            // The old pointer is kept until the new one is stored so it can be freed after the
            // swap.
            selriren.License* pKeep = ptr;
            ptr = new_ptr;
            // Reassigning the same pointer must not free it, or the object would hold freed
            // memory.
            if (isDataOwner && (System.IntPtr)pKeep != (System.IntPtr)new_ptr && pKeep != null)
            {
                selriren.License* pKeepTemp = pKeep;
                Module1.DestroyLicense(pKeepTemp);
                Module1.delete((void*)pKeepTemp, 224ul);
            }
            // Ownership is updated last, because the free test above must use the old ownership
            // flag.
            isDataOwner = owner;
        }

        /// <summary>
        /// Constructs object with native handle taken from a given pointer. Optionally
        /// takes over ownership of attached data as well.
        /// </summary>
        [EditorBrowsable
            (EditorBrowsableState.Never)]
        public unsafe NativeObjectBase5(System.IntPtr ptr,
            [MarshalAsAttribute(UnmanagedType.U1)] bool ownData)
        {
            this.ptr = (selriren.License*)ptr.ToPointer();
            disposed = false;
            // With ownData true, this wrapper frees the native data on dispose, so a caller must
            // not free it too.
            isDataOwner = ownData;
        }

        internal unsafe NativeObjectBase5(selriren.License* own)
        {
            ptr = own;
            disposed = false;
            // This constructor always takes ownership of the pointer.
            isDataOwner = true;
        }

        internal unsafe NativeObjectBase5(selriren.License* own,
            [MarshalAsAttribute(UnmanagedType.U1)] bool isDataOwner)
        {
            ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }

        /// <summary>
        /// Returns whether or not this instance is data owner.
        /// </summary>
        internal bool IsDataOwner
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return isDataOwner;
            }
        }

        /// <summary>
        /// Returns native pointer of this object. This will be used during interop call
        /// when this object is being used as an argument.
        /// </summary>
        internal unsafe selriren.License* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>
        /// Returns reference to native data of this object. This will be used during
        /// interop call when calling methods or property setters on this object.
        /// </summary>
        [EditorBrowsable
            (EditorBrowsableState.Never)]
        internal unsafe selriren.License* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>Release resources of an instance of this class.</summary>
        private void ManagedDispose()
        {
            disposed = true;
            ReleaseData();
        }

        /// <summary>Native pointer of this object as IntPtr.</summary>
        [EditorBrowsable
            (EditorBrowsableState.Never)]
        public unsafe System.IntPtr Handle
        {
            get
            {
                AssertDisposed();
                // The pointer is returned as is; it is not valid after the owner frees it.
                return new System.IntPtr(ptr);
            }
        }

        /// <summary>
        /// Returns whether this instance has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return disposed;
            }
        }

        /// <summary>
        /// Releases the native data of this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing)
        {

            // The disposed flag is set only on the disposing path; the finalizer path frees data
            // without marking the object disposed.
            if (disposing)
            {
                // Mark this instance as disposed and release owned native data.
                this.disposed = true;
                // ManagedDispose sets the flag again and calls ReleaseData, which clears ptr, so a
                // repeated Dispose frees nothing.
                this.ManagedDispose();
            }
            else
            {
                // Release native resources only; other managed objects may already have
                // been released.
                this.ReleaseData();
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Dispose does not check disposed; it is safe to repeat because ReleaseData clears
            // ptr.
            Dispose(true);
            // Take yourself off the Finalization queue to prevent finalization code for
            // this object from executing a second time.
            System.GC.SuppressFinalize(this);
        }
    }
}
