using System;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
    /// <summary>
    /// Base class for library object types.
    /// Implements @link IDisposable @endlink and forms the @link Dispose(bool) Dispose @endlink
    /// pattern.
    /// </summary>
    public abstract class NativeHandleBase6 : IDisposable
    {
        /// <summary>
        /// Pointer to the native instance.
        /// </summary>
        private unsafe selriren.Surface* ptr;

        /// <summary>
        /// True once the instance has been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// True if the instance is responsible for releasing native data.
        /// </summary>
        private bool isDataOwner;

        #region [Methods] Shared between derived types.

        /// <summary>
        /// Sets the native pointer to a new value, releasing the previous data if owned and taking ownership or not.
        /// </summary>
        /// <param name="new_ptr">New native object pointer.</param>
        /// <param name="owner">True if the object will destroy the data on destruction, false otherwise.</param>
        internal unsafe void SetPtr(selriren.Surface* new_ptr, bool owner)
        {
            // Refuses to retarget a disposed handle, so a released wrapper is never revived.
            AssertDisposed();

            // The old pointer is saved before the swap so it can still be released after ptr has
            // the new value.
            selriren.Surface* old_ptr = ptr;
            ptr = new_ptr;
            // The old data is released only if this wrapper owned it, the pointer actually
            // changed, and it was not null. Setting the same pointer again therefore never drops
            // the reference this wrapper holds.
            if(isDataOwner && ptr != old_ptr && old_ptr != null) { NativeCore.Surface_releaseRef(old_ptr, 1u); }
            // Ownership is updated only after the release, so the old data is judged by the
            // previous ownership flag, not the new one.
            isDataOwner = owner;
        }

        /// <summary>
        /// Base constructor. Will set disposed to @c false.
        /// </summary>
        /// <param name="ptr">Pointer to the native instance.</param>
        /// <param name="ownData">True if the instance is responsible for releasing native data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe NativeHandleBase6(IntPtr ptr, bool ownData)
        {
            // A zero IntPtr becomes a null pointer; every later release step skips null.
            this.ptr = (selriren.Surface*)ptr.ToPointer();
            disposed = false;
            this.isDataOwner = ownData;
        }

        /// <summary>
        /// Assertion check for derived types.
        /// </summary>
        protected void AssertDisposed()
        {
            if(disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Destructs the resources allocated to the native object referenced in ptr.
        /// </summary>
        private unsafe void DestroyResources()
        {
            selriren.Surface* ptr = this.ptr;
            // Only an owning wrapper drops its one reference; a non-owning wrapper leaves the
            // native object alive for its owner.
            if(ptr != null && isDataOwner) { NativeCore.Surface_releaseRef(ptr, 1u); }
            // Clearing ptr makes a second call a no-op, so disposing explicitly and then
            // finalizing never releases twice.
            this.ptr = null;
        }

        #endregion

        #region [.ctors]
        /// <summary>
        /// Constructor is available internally.
        /// </summary>
        /// <param name="own">Pointer to the native instance.</param>
        internal unsafe NativeHandleBase6(selriren.Surface* own)
        {
            this.ptr = own;
            this.disposed = false;
            // This overload always takes ownership, so the pointer's reference is dropped when the
            // wrapper is disposed.
            this.isDataOwner = true;
        }

        /// <summary>
        /// Constructor is available internally.
        /// </summary>
        /// <param name="own">Pointer to the native instance.</param>
        /// <param name="isDataOwner">Instance will own the data. False for read-only object not to destoy the native instance.</param>
        internal unsafe NativeHandleBase6(selriren.Surface* own, bool isDataOwner)
        {
            this.ptr = own;
            this.disposed = false;
            this.isDataOwner = isDataOwner;
        }
        #endregion

        #region [Properties]
        internal bool IsDataOwner { get { return isDataOwner; } }
        #endregion

        #region [Methods]
        /// <summary>
        /// Returns the ptr in a safe manner. Intended to derived types.
        /// The function asserts that the instance is not disposed.
        /// </summary>
        /// <returns>Pointer to the native instance.</returns>
        internal unsafe selriren.Surface* GetNativePtr()
        {
            AssertDisposed();
            return this.ptr;
        }

        /// <summary>
        /// Returns the ptr in a safe manner. Intended to derived types.
        /// The function asserts that the instance is not disposed.
        /// </summary>
        /// <returns>Pointer to the native instance at the location of the ptr member.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.Surface* GetNativeRef()
        {
            AssertDisposed();
            return this.ptr;
        }
        #endregion

        #region [Disposal]
        /// <summary>
        /// Handle for the object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                // After disposal this throws instead of returning a stale or zero handle.
                return new IntPtr(this.ptr);
            }
        }

        /// <summary>
        /// Tests the object disposed state.
        /// </summary>
        public bool IsDisposed { get { return disposed; } }

        /// <summary>
        /// Frees unmanaged resources allocated to the object.
        /// </summary>
        /// <param name="disposing">When true, the function is explicitly called by the user, when false, the function is invoked by the finalizer.</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if(disposing) /* User called => disposing */
            {
                // Only an explicit Dispose marks the object disposed; the finalizer path frees
                // resources without setting the flag.
                this.disposed = true;
                DestroyResources();
            }
            else /* Terminator called => freeing */
            {
                DestroyResources();
            }
        }

        /// <summary>
        /// Finalizer. Releases native resources of an instance that was not disposed explicitly.
        /// </summary>
        ~NativeHandleBase6()
        {
            Dispose(false);
        }
        #endregion

        #region IDisposable overrides
        /// <summary>
        /// IDisposable method implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after the explicit release because the resources are
            // already gone.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
