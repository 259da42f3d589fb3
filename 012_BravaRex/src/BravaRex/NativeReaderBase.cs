/*
 * Wraps a native BinaryReader pointer and frees it through Module1.delete when disposed or
 * finalized. The constructor stores the pointer and always marks the wrapper as its owner.
 * DeletePtr frees the pointer only when that owner flag is set, then nulls the field so a second
 * call does nothing. GetNativePtr and Handle check the disposed flag before handing out the
 * pointer. Dispose(false), run by the finalizer, frees the pointer without setting that flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace BravaRex
{
    public abstract class NativeReaderBase : IDisposable
    {
        // !local copy of native object pointer !
        unsafe private atl.BinaryReader* ptr;

        /// <summary>
        /// Frees only an owned pointer, but nulls the field either way, so Dispose followed by the
        /// finalizer cannot free it twice.
        /// </summary>
        unsafe private void DeletePtr()
        {
            if (ptr != null)
            {
                if (isDataOwner)
                {
                    global::Module1.delete(ptr, 24ul);
                }
                ptr = null;
            }
        }

        // !make sure object is not disposed !
        protected void AssertDisposed()
        {
            if (this.disposed)
                throw new ObjectDisposedException(this.GetType().Name);
        }

        bool isDataOwner;
        internal bool IsDataOwner
        {
            get { return isDataOwner; }
        }

        // !get access to native object pointer!
        unsafe internal atl.BinaryReader* GetNativePtr()
        {
            // Throws after Dispose(true) instead of returning a null pointer to native code.
            this.AssertDisposed();
            return this.ptr;
        }

        // !dispose and finalization routines!
        bool disposed;

        private void CleanUp()
        {
            this.disposed = true;
            this.DeletePtr();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        // !exposes native object reference!
        public IntPtr Handle
        {
            get
            {
                this.AssertDisposed();
                unsafe { return new IntPtr(this.ptr); }
            }
        }

        // !tells if object is already disposed !
        public bool IsDisposed
        {
            get { return this.disposed; }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.disposed = true;
                this.DeletePtr();
            }
            else
            {
                this.DeletePtr();
            }
        }
        ~NativeReaderBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The native memory is already released here, so the finalizer would only repeat a
            // no-op.
            GC.SuppressFinalize(this);
        }

        unsafe internal NativeReaderBase(atl.BinaryReader* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }
    }
}
