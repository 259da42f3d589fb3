using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Base of the managed wrapper over a native selriren.GrayGoldenTemplate; the native object is destroyed
    /// and freed only when this wrapper owns it.
    /// </summary>
    public abstract class GrayGoldenTemplateHandle : IDisposable
    {
        private unsafe selriren.GrayGoldenTemplate* ptr;
        private bool disposed;
        private bool isDataOwner;

        private unsafe void FreeNativeResources()
        {
            if (ptr != null && isDataOwner)
            {
                selriren.GrayGoldenTemplate* toDestruct = ptr;
                Module1.DestructGrayGoldenTemplate(toDestruct);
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
        internal unsafe void SetPtr(selriren.GrayGoldenTemplate* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.GrayGoldenTemplate* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructGrayGoldenTemplate(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe GrayGoldenTemplateHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            this.ptr = (selriren.GrayGoldenTemplate*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }

        internal unsafe GrayGoldenTemplateHandle(selriren.GrayGoldenTemplate* own)
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe GrayGoldenTemplateHandle(selriren.GrayGoldenTemplate* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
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

        internal unsafe selriren.GrayGoldenTemplate* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.GrayGoldenTemplate* GetNativeRef()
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

        ~GrayGoldenTemplateHandle()
        {
            Dispose(false);
        }
    }

    public class GrayGoldenTemplate : GrayGoldenTemplateHandle
    {
        public unsafe GrayGoldenTemplate()
            : base((selriren.GrayGoldenTemplate*)null)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public GrayGoldenTemplate(GrayGoldenTemplate other)
            : this()
        {
            op_Assign(other);
        }

        internal unsafe GrayGoldenTemplate(selriren.GrayGoldenTemplate* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
            : base(own, isDataOwner)
        {
        }

        public static bool Equals(GrayGoldenTemplate lhs, GrayGoldenTemplate rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        /// <summary>
        /// The native library decides equality of the two objects.
        /// </summary>
        public unsafe bool Equals(GrayGoldenTemplate other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }
            bool res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestGrayGoldenTemplateEqual(GetNativeRef(), other.GetNativeRef());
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
            return Equals((GrayGoldenTemplate)obj);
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
        public unsafe void op_Assign(GrayGoldenTemplate rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                Module1.CopyGrayGoldenTemplate(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
