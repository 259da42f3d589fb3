using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
namespace BravaRex
{
    // A common base class for objects holding a native QR code.
    public abstract partial class NativeResource3 : System.IDisposable
    {
        /// <summary>
        /// Native QR code this object points at. It may be null, which stands for an empty result.
        /// </summary>
        private unsafe selriren.QRCode *ptr;
        private bool disposed;
        /// <summary>
        /// When true, this object releases the native QR code on dispose. When false it only
        /// borrows memory that someone else frees.
        /// </summary>
        private bool isDataOwner;

        // Dispose(true) is called by the user, Dispose(false) is called by the finalizer
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the explicit path sets the disposed flag. The finalizer path frees native
            // memory but leaves the flag as it is.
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

        public void Dispose()
        {
            // Free first, then suppress finalization, so the finalizer never runs a second release
            // on memory that is already freed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public unsafe NativeResource3(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            // The caller decides ownership. With ownData false, the caller must keep the native
            // object alive and release it itself.
            this.ptr = ((selriren.QRCode *)(ptr.ToPointer()));
            disposed = false;
            isDataOwner = ownData;
        }

        /// <summary>
        /// This constructor always takes ownership, so the pointer must not be freed anywhere else.
        /// </summary>
        internal unsafe NativeResource3(selriren.QRCode *own)
        {
            this.ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        /// <summary>
        /// Ownership is explicit here. Pass false for memory that another object owns.
        /// </summary>
        internal unsafe NativeResource3(selriren.QRCode *own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }

        /// <summary>
        /// Every native accessor goes through this check, so any use after Dispose throws
        /// ObjectDisposedException naming the runtime type.
        /// </summary>
        protected void AssertDisposed()
        {
            if (disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Copy logic reads this to choose between a deep copy and sharing the pointer.
        /// </summary>
        internal bool IsDataOwner
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return (isDataOwner);
            }

        }

        /// <summary>
        /// This returns the same pointer as GetNativeRef, and null for an empty object.
        /// </summary>
        internal unsafe selriren.QRCode *GetNativePtr()
        {
            AssertDisposed();
            return (ptr);
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        internal unsafe selriren.QRCode *GetNativeRef()
        {
            AssertDisposed();
            return (ptr);
        }

        /// <summary>
        /// The flag is set before freeing, so accessors reject this object even if the release
        /// throws.
        /// </summary>
        private void MarkDisposedAndFree()
        {
            disposed = true;
            FreeNativeResources();
        }

        // Direct access to the underlying native pointer (for the C# binding involved code or interop 
        // with other native functions).
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                // An empty object yields IntPtr.Zero rather than throwing.
                return new IntPtr(ptr);
            }

        }

        // Use this to check whether the underlying native resources are not freed.
        public bool IsDisposed
        {
            // There is no disposed check here, so the flag stays readable after Dispose.
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return (disposed);
            }

        }
    }
    // A common base class for wrappers of a native QR code.
    public abstract class NativeResourceWrapper : NativeResource3
    {
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public NativeResourceWrapper(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) : 
                base(ptr, ownData)
        {
        }

        internal unsafe NativeResourceWrapper(selriren.QRCode *own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) : 
                base(own, isDataOwner)
        {
        }

        internal unsafe NativeResourceWrapper(selriren.QRCode *own) : 
                base(own)
        {
        }
    }
}
