/*
 * Wraps a raw selriren.LensDistortion pointer together with an ownership flag and a disposed flag.
 * The pointer is freed through NativeModule.delete only when this wrapper owns it, either on
 * Dispose, on finalization, or when SetPtr swaps in another pointer. After Dispose, every accessor
 * of the pointer throws ObjectDisposedException, while the finalizer path frees native data
 * without marking the object disposed.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

using BravaRex;
namespace BravaRex
{
    /// <summary>
    /// Base class for lens distortion models.
    /// </summary>
    public abstract class NativeObject : IDisposable
    {
        #region Data Members
        private unsafe selriren.LensDistortion* ptr;

        bool disposed;
        bool isDataOwner;

        #endregion
        #region Methods
        /// <summary>
        /// Nulls the pointer after freeing it, so a second call, such as a repeated Dispose, finds
        /// null and deletes nothing.
        /// </summary>
        private unsafe void ReleaseNativeData()
        {
            if (ptr != null && isDataOwner)
            {
                NativeModule.delete(ptr, 48);
            }
            ptr = null;
        }

        protected void AssertDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        internal unsafe void SetPtr(selriren.LensDistortion* new_ptr, bool owner)
        {
            this.AssertDisposed();
            selriren.LensDistortion* tmp_ptr = this.ptr;
            this.ptr = new_ptr;

            // The old pointer is freed before isDataOwner is overwritten, because the flag still
            // describes the old pointer; passing in the current pointer again frees nothing.
            if (isDataOwner && tmp_ptr != new_ptr)
            {
                NativeModule.delete(tmp_ptr, 48);
            }

            this.isDataOwner = owner;
        }
        #endregion
        #region Construction/Destruction

        /* This method is for internal use only. User must not use it.*/
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public NativeObject(IntPtr ptr, bool ownData)
        {
            this.ptr = (selriren.LensDistortion*)ptr.ToPointer();

            disposed = false;
            isDataOwner = ownData;
        }
        /// <summary>
        /// This overload always takes ownership, so the pointer is freed on disposal.
        /// </summary>
        internal unsafe NativeObject(selriren.LensDistortion* own)
        {
            ptr = own;

            disposed = false;
            isDataOwner = true;
        }
        internal unsafe NativeObject(selriren.LensDistortion* own, bool isDataOwner)
        {
            ptr = own;
            
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        #endregion

        #region Access
        internal bool IsDataOwner
        {
            get
            {
                return isDataOwner;
            }
        } 
        /// <summary>
        /// Throws once disposed; otherwise it returns the stored pointer, which may be null.
        /// </summary>
        internal unsafe selriren.LensDistortion* GetNativePtr()
        {
            AssertDisposed();

            return ptr;
        }

        /* This method is for internal use only. User must not use it.*/
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.LensDistortion* GetNativeRef()
        {
            AssertDisposed();

            return ptr;
        }
        #endregion
        #region IDisposable Members
        void DoDispose()
        {
            this.disposed = true;
            ReleaseNativeData();
        }
        /* This method is for internal use only. User must not use it.*/
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public IntPtr Handle
        {
            get
            {
                AssertDisposed();

                return new IntPtr(this.ptr);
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
            // Explicit disposal marks the object as disposed before releasing, so later accessors
            // throw instead of returning the nulled pointer.
            if (disposing)
            {
                this.disposed = true;

                ReleaseNativeData();               
            }
            else
            {
                ReleaseNativeData();
            }
        }

        ~NativeObject()
        {
            Dispose(false);
        }

        /// <summary>
        /// SuppressFinalize keeps the finalizer from running Dispose(false) once native data has
        /// already been released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
