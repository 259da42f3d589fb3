using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Base of the managed wrapper over a native selriren.TextThresholdingMethod; the native object is destroyed
    /// and freed only when this wrapper owns it.
    /// </summary>
    public abstract class TextThresholdingMethodHandleBase : IDisposable
    {
        private unsafe selriren.TextThresholdingMethod* ptr;
        private bool disposed;
        private bool isDataOwner;

        private unsafe void FreeNativeResources()
        {
            if (ptr != null && isDataOwner)
            {
                selriren.TextThresholdingMethod* toDestruct = ptr;
                Module1.DestructTextThresholdingMethod(toDestruct);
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
        internal unsafe void SetPtr(selriren.TextThresholdingMethod* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.TextThresholdingMethod* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructTextThresholdingMethod(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            isDataOwner = owner;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe TextThresholdingMethodHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            this.ptr = (selriren.TextThresholdingMethod*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }

        internal unsafe TextThresholdingMethodHandleBase(selriren.TextThresholdingMethod* own)
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe TextThresholdingMethodHandleBase(selriren.TextThresholdingMethod* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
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

        internal unsafe selriren.TextThresholdingMethod* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.TextThresholdingMethod* GetNativeRef()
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

        ~TextThresholdingMethodHandleBase()
        {
            Dispose(false);
        }
    }

    public class TextThresholdingMethod : TextThresholdingMethodHandleBase
    {
        // The 8-byte native block points at the settings: Algorithm (int), then MinValue,
        // MaxValue, MinDynamic and MaxDynamic, each a has-value flag (int) and a float, then
        // BlackText (int, nonzero for true).
        private unsafe int* Settings()
        {
            AssertDisposed();
            int* result = *(int**)GetNativePtr();
            GC.KeepAlive(this);
            return result;
        }

        private unsafe float? GetOptional(int index)
        {
            int* field = Settings() + 1 + 2 * index;
            return field[0] != 0 ? *(float*)(field + 1) : null;
        }

        private unsafe void SetOptional(int index, float? value)
        {
            int* field = Settings() + 1 + 2 * index;
            field[0] = value.HasValue ? 1 : 0;
            *(float*)(field + 1) = value.GetValueOrDefault();
        }

        public unsafe ThresholdingAlgorithm Algorithm
        {
            get { return (ThresholdingAlgorithm)Settings()[0]; }
            set { Settings()[0] = (int)value; }
        }

        public float? MinValue { get { return GetOptional(0); } set { SetOptional(0, value); } }
        public float? MaxValue { get { return GetOptional(1); } set { SetOptional(1, value); } }
        public float? MinDynamic { get { return GetOptional(2); } set { SetOptional(2, value); } }
        public float? MaxDynamic { get { return GetOptional(3); } set { SetOptional(3, value); } }

        public unsafe bool BlackText
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Settings()[9] != 0; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { Settings()[9] = value ? 1 : 0; }
        }

        public unsafe TextThresholdingMethod()
            : base((selriren.TextThresholdingMethod*)null)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public TextThresholdingMethod(TextThresholdingMethod other)
            : this()
        {
            op_Assign(other);
        }

        internal unsafe TextThresholdingMethod(selriren.TextThresholdingMethod* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
            : base(own, isDataOwner)
        {
        }

        public static bool Equals(TextThresholdingMethod lhs, TextThresholdingMethod rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        /// <summary>
        /// The native library decides equality of the two objects.
        /// </summary>
        public unsafe bool Equals(TextThresholdingMethod other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }
            bool res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestTextThresholdingMethodEqual(GetNativeRef(), other.GetNativeRef());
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
            return Equals((TextThresholdingMethod)obj);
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
        public unsafe void op_Assign(TextThresholdingMethod rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                Module1.CopyTextThresholdingMethod(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
