using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Base of the managed wrapper over a native selriren.TexemModel; the native object is destroyed
    /// and freed only when this wrapper owns it.
    /// </summary>
    public abstract class TexemModelHandleBase : IDisposable
    {
        private unsafe selriren.TexemModel* ptr;
        private bool disposed;
        private bool isDataOwner;

        private unsafe void FreeNativeResources()
        {
            if (ptr != null && isDataOwner)
            {
                selriren.TexemModel* toDestruct = ptr;
                Module1.DestructTexemModel(toDestruct);
                Module1.delete(toDestruct, 8UL);
            }
            ptr = null;
        }

        protected void AssertDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Stores the new pointer first; the old object is freed only if it was owned, differs
        /// from the new one and is not null.
        /// </summary>
        internal unsafe void SetPtr(selriren.TexemModel* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.TexemModel* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructTexemModel(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe TexemModelHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            this.ptr = (selriren.TexemModel*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }

        internal unsafe TexemModelHandleBase(selriren.TexemModel* own)
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe TexemModelHandleBase(selriren.TexemModel* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isDataOwner; }
        }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return disposed; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                return new IntPtr(ptr);
            }
        }

        internal unsafe selriren.TexemModel* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.TexemModel* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposed = true;
            }
            FreeNativeResources();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~TexemModelHandleBase()
        {
            Dispose(false);
        }
    }

    public class TexemModel : TexemModelHandleBase
    {
        public unsafe TexemModel()
            : base((selriren.TexemModel*)null)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public TexemModel(TexemModel other)
            : this()
        {
            op_Assign(other);
        }

        internal unsafe TexemModel(selriren.TexemModel* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
            : base(own, isDataOwner)
        {
        }

        public static bool Equals(TexemModel lhs, TexemModel rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        /// <summary>
        /// The native library decides equality of the two objects.
        /// </summary>
        public unsafe bool Equals(TexemModel other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }
            bool res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestTexemModelEqual(GetNativeRef(), other.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return res;
        }

        public override bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((TexemModel)obj);
        }

        public override int GetHashCode()
        {
            AssertDisposed();
            return GetType().GetHashCode();
        }

        /// <summary>
        /// An owned source is copied into this object's native data; a non-owning one is shared
        /// by pointer.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(TexemModel rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                Module1.CopyTexemModel(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
