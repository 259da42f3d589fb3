using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
namespace BravaRex
{
    // A common base class for objects holding a native spatial map.
    public abstract class NativeSpatialMapHandle : System.IDisposable
    {
        // Dispose(true) is called manually, Dispose(false) is called ONLY by the finalizer
        [HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Only the explicit path sets disposed. The finalizer frees the native map but leaves
            // the flag alone.
            if (disposing) {
                // Unmanaged code cannot be accessed after .NET object is finalized, because unmanaged code may keep a reference
                // to the managed object and use it later (e.g. as a C# delegate from C++).
                // On the other hand unmanaged object is not able to hold strong references to managed objects (as opposed to
                // two-way strong references in managed-managed scenarios), so once it's .NET representation is finalized, it's
                // practically unusable.
                // Therefore we can free the unmanaged resources when disposing.
                // Note however this causes C# objects that manage the same unmanaged resources to be obsolete because of
                // locking the resources as soon as the first object has been disposed. In our case this never happens.
                // We always use direct unmanaged-to-managed references (so when the unmanaged objects is freed, managed code
                // is no longer able to do *ANYTHING*. Not even accessing the IsDisposed flag.) and managed-to-managed
                // references. Since managed objects are only finalized when nothing has been referencing them for a long
                // time, unmanaged code operating on them has long been thrown away. Instead of implementing "mutual exclusion"
                // between multiple managed objects referencing a single unmanaged object, we *always* initialize the unmanaged
                // object (local objects) or require an unmanaged object (args).
                disposed = true;
                // Dispose unmanaged objects
                FreeNativeResources();
            } else {
                // In this scenario we *don't* free any resources held by other managed objects. Nor do we take them out of
                // finalization queue. Just the unmanaged representation for us.
                FreeNativeResources();
            }
        }

        unsafe public void Dispose()
        {
            // Release first, then suppress finalization, so the map is never destroyed twice.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public unsafe NativeSpatialMapHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            // The caller chooses ownership. With ownData false, the native map must outlive this
            // object and be freed by its owner.
            this.ptr = (selriren.SpatialMap*)(ptr.ToPointer());
            disposed = false;
            isDataOwner = ownData;
        }
        /// <summary>
        /// This constructor always owns the map, so nothing else may free it.
        /// </summary>
        internal unsafe NativeSpatialMapHandle(selriren.SpatialMap *own)
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }
        internal unsafe NativeSpatialMapHandle(selriren.SpatialMap *own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        private unsafe void FreeNativeResources()
        {
            // Only an owner destroys the map, and a null pointer is skipped. Running the
            // destructor before delete keeps the map's inner data from leaking.
            if (ptr != null && isDataOwner) {
                selriren.SpatialMap *toDestruct = ptr;
                Module1.DestructSpatialMap(toDestruct);
                Module1.delete(toDestruct, 8UL);
            }
            // The pointer is cleared even when not owned. A second call then does nothing, and
            // later accessors see null instead of freed memory.
            ptr = null;
        }
        /// <summary>
        /// Every accessor calls this, so any use after Dispose throws ObjectDisposedException.
        /// </summary>
        protected void AssertDisposed()
        {
            if (disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
        internal bool IsDataOwner { [return: MarshalAsAttribute(UnmanagedType.U1)] get { return isDataOwner; } }
        internal unsafe selriren.SpatialMap *GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.SpatialMap *GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
        /// <summary>
        /// The new pointer is stored before the old one is freed. The ownership flag is updated
        /// last because the old flag decides whether to free.
        /// </summary>
        internal unsafe void SetPtr(selriren.SpatialMap *new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.SpatialMap *old_ptr;
            old_ptr = ptr;
            ptr = new_ptr;
            // The old map is freed only if it was owned, differs from the new one and is not null.
            // Assigning the same pointer again therefore never destroys it.
            if (isDataOwner && (old_ptr != new_ptr) && (old_ptr != null)) {
                Module1.DestructSpatialMap(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }
        /// <summary>
        /// The flag is set before freeing, so accessors reject the object even if freeing throws.
        /// </summary>
        void MarkDisposedAndFree()
        {
            disposed = true;
            FreeNativeResources();
        }
        // Direct access to the underlying native pointer (for the C# binding involved
        // code or interop with other native functions).
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                // An empty map yields IntPtr.Zero.
                return new IntPtr(ptr);
            }
        }
        // Use this to check whether the underlying native resources are not freed.
        public Boolean IsDisposed { [return: MarshalAsAttribute(UnmanagedType.U1)] get { return disposed; } }
        private unsafe selriren.SpatialMap *ptr;
        private bool disposed;
        private bool isDataOwner;
    }
    // A common base class for wrappers of a native spatial map.
    public abstract class NativeSpatialMapWrapper : NativeSpatialMapHandle
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeSpatialMapWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) : base(ptr, ownData)
        {
        }
        internal unsafe NativeSpatialMapWrapper(selriren.SpatialMap *own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner)
        {
        }
        internal unsafe NativeSpatialMapWrapper(selriren.SpatialMap *own) : base(own)
        {
        }
    }
}
