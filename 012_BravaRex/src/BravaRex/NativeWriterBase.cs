/*
 * Wraps a native BinaryWriter pointer and releases it on Dispose or finalization, in the same way
 * NativeReaderBase handles its reader. Release happens only when the wrapper owns the pointer,
 * which the constructor always sets. Release first passes the pointer, cast to
 * atl.NativeRecord16*, to Module1.bhg and then frees it with Module1.delete. The field is nulled
 * afterwards, so repeated disposal does nothing further.
 */
using System;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace BravaRex
{
    public abstract class NativeWriterBase : IDisposable
    {
        // !local copy of native object pointer !
        unsafe private atl.BinaryWriter* ptr;

        unsafe private void DeletePtr()
        {
            if (ptr != null)
            {
                if (isDataOwner)
                {
                    // bhg receives the same pointer, so it must run while the memory is still
                    // allocated, before delete.
                    global::Module1.bhg((atl.NativeRecord16*)ptr);
                    global::Module1.delete(ptr, 32ul);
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
        unsafe internal atl.BinaryWriter* GetNativePtr()
        {
            // This is where BinaryWriter.NativeWriter gets its ObjectDisposedException for a
            // disposed writer.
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
                // Setting the flag before freeing makes later Handle and GetNativePtr calls throw
                // instead of returning null.
                this.disposed = true;
                this.DeletePtr();
            }
            else
            {
                this.DeletePtr();
            }
        }
        ~NativeWriterBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe internal NativeWriterBase(atl.BinaryWriter* own)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = true;
        }
    }
}
