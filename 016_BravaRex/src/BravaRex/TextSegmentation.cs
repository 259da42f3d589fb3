using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Base of the managed wrapper over a native selriren.TextSegmentation; the native object is destroyed
    /// and freed only when this wrapper owns it.
    /// </summary>
    public abstract class TextSegmentationHandleBase : IDisposable
    {
        private unsafe selriren.TextSegmentation* ptr;
        private bool disposed;
        private bool isDataOwner;

        private unsafe void FreeNativeResources()
        {
            if (ptr != null && isDataOwner)
            {
                selriren.TextSegmentation* toDestruct = ptr;
                Module1.DestructTextSegmentation(toDestruct);
                Module1.delete(toDestruct, 208UL);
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
        internal unsafe void SetPtr(selriren.TextSegmentation* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.TextSegmentation* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructTextSegmentation(old_ptr);
                Module1.delete(old_ptr, 208UL);
            }
            isDataOwner = owner;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe TextSegmentationHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            this.ptr = (selriren.TextSegmentation*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }

        internal unsafe TextSegmentationHandleBase(selriren.TextSegmentation* own)
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe TextSegmentationHandleBase(selriren.TextSegmentation* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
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

        internal unsafe selriren.TextSegmentation* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.TextSegmentation* GetNativeRef()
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

        ~TextSegmentationHandleBase()
        {
            Dispose(false);
        }
    }

    public class TextSegmentation : TextSegmentationHandleBase
    {
        // The native block starts with the Extraction method and then the Segmentation method,
        // one 8-byte handle each; the wrappers returned share this block and do not own it.
        public unsafe TextThresholdingMethod Extraction
        {
            get
            {
                AssertDisposed();
                TextThresholdingMethod result = new TextThresholdingMethod((selriren.TextThresholdingMethod*)GetNativePtr(), false);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe TextSegmentationMethod Segmentation
        {
            get
            {
                AssertDisposed();
                TextSegmentationMethod result = new TextSegmentationMethod((selriren.TextSegmentationMethod*)((byte*)GetNativePtr() + 8), false);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe TextSegmentation()
            : base((selriren.TextSegmentation*)null)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public TextSegmentation(TextSegmentation other)
            : this()
        {
            op_Assign(other);
        }

        internal unsafe TextSegmentation(selriren.TextSegmentation* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
            : base(own, isDataOwner)
        {
        }

        public static bool Equals(TextSegmentation lhs, TextSegmentation rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        /// <summary>
        /// The native library decides equality of the two objects.
        /// </summary>
        public unsafe bool Equals(TextSegmentation other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }
            bool res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestTextSegmentationEqual(GetNativeRef(), other.GetNativeRef());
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
            return Equals((TextSegmentation)obj);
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
        public unsafe void op_Assign(TextSegmentation rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                Module1.CopyTextSegmentation(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
