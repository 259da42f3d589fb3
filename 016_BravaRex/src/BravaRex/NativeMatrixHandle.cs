using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex
{
    /// <summary>
    /// This is base class to all wrappers that hold a pointer to native matrix data.
    /// </summary>
    public abstract class NativeMatrixHandle
        : System.IDisposable
    {
        private unsafe selriren.Matrix* ptr;

        private bool disposed;

        private bool isDataOwner;

        /// <summary> Release owned data.
        /// </summary>
        private unsafe void ReleaseData()
        {
            // Borrowed matrices are left alone; only owned ones are destroyed and freed.
            if (ptr != null && isDataOwner)
            {
                selriren.Matrix* pData = ptr;
                Module1.DestroyMatrixData((NativeAtl.NativeRecordA2*)pData);
                // The 16-byte size matches the fixed layout of the native matrix struct.
                Module1.delete(pData, 16ul);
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
        internal unsafe void SetPtr(selriren.Matrix* new_ptr,
            [MarshalAsAttribute(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.Matrix* pKeep = ptr;
            // The new pointer is stored before the old one is freed, so a throwing free still
            // leaves the new pointer in place.
            ptr = new_ptr;
            // Assigning a pointer to itself keeps the data, or the object would point to freed
            // memory.
            if (isDataOwner && (System.IntPtr)pKeep != (System.IntPtr)new_ptr && pKeep != null)
            {
                Module1.DestroyMatrixData((NativeAtl.NativeRecordA2*)pKeep);
                Module1.delete(pKeep, 16ul);
            }
            // The ownership flag must change after the free check, which depends on the previous
            // ownership.
            isDataOwner = owner;
        }

        /// <summary>
        /// Constructs object with native handle taken from a given pointer. Optionally
        /// takes over ownership of attached data as well.
        /// </summary>
        [EditorBrowsable
            (EditorBrowsableState.Never)]
        public unsafe NativeMatrixHandle(System.IntPtr ptr,
            [MarshalAsAttribute(UnmanagedType.U1)] bool ownData)
        {
            this.ptr = (selriren.Matrix*)ptr.ToPointer();
            disposed = false;
            // A true ownData makes this wrapper responsible for destroying and freeing the matrix.
            isDataOwner = ownData;
        }

        internal unsafe NativeMatrixHandle(selriren.Matrix* own)
        {
            ptr = own;
            disposed = false;
            // This constructor always takes ownership of the pointer.
            isDataOwner = true;
        }

        internal unsafe NativeMatrixHandle(selriren.Matrix* own,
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
        /// Returns native pointer of this object.
        /// </summary>
        internal unsafe selriren.Matrix* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>
        /// Returns reference to native data of this object.
        /// </summary>
        [EditorBrowsable
            (EditorBrowsableState.Never)]
        internal unsafe selriren.Matrix* GetNativeRef()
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
            // Only the disposing path marks the object disposed; the finalizer path just releases
            // owned native data.
            if (disposing)
            {
                // Mark this instance as disposed and release owned native data.
                this.disposed = true;
                // ReleaseData clears ptr, so a repeated Dispose cannot free the matrix twice.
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
            Dispose(true);
            // The finalizer is suppressed only after native data is released, so it cannot run the
            // release again.
            System.GC.SuppressFinalize(this);
        }
    }
}
