/*
 * Wraps a native tensor format pointer in a disposable handle that records whether it owns the
 * native object. Dispose and the finalizer both release through FreeNative, and only explicit
 * Dispose marks the handle disposed. TensorFormatComparable compares any two format handles
 * through native TestTensorFormatEqual. TensorFormat limits equality to its exact type and adds
 * op_Assign, which copies from an owning source or borrows a non-owning source's pointer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
	public abstract partial class TensorFormatHandleBase : IDisposable
	{
        unsafe selriren.TensorFormat *ptr;
		private bool disposed;
		private bool isDataOwner;

		/// <summary>
		/// Called at the top of each pointer accessor, so a disposed handle fails with
		/// ObjectDisposedException naming its runtime type.
		/// </summary>
		protected void AssertDisposed(){ if (disposed) throw new ObjectDisposedException(base.GetType().Name); }
		[EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe TensorFormatHandleBase(IntPtr ptr, bool ownData)
		{
			IntPtr handle = ptr;
            this.ptr = (selriren.TensorFormat *)handle.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}
        unsafe internal TensorFormatHandleBase(selriren.TensorFormat *own)
		{
            ptr = own;
			disposed = false;
			isDataOwner = true;
		}
        unsafe internal TensorFormatHandleBase(selriren.TensorFormat* own, bool isDataOwner)
		{
            ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}
		/// <summary>
		/// Read by op_Assign to choose between copying native contents and sharing the pointer.
		/// </summary>
		internal bool IsDataOwner  { get { return isDataOwner; } }
        internal unsafe selriren.TensorFormat* GetNativePtr()  { AssertDisposed();  return ptr; }
		[EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.TensorFormat* GetNativeRef(){ AssertDisposed();  return ptr; }
		private void Destroy()
		{
			disposed = true;
			FreeNative();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
		{
			get {
			AssertDisposed();
			return new IntPtr(ptr);
			}
		}
		public bool IsDisposed { get { return disposed; } }
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				disposed = true;
				FreeNative();
				return;
			}
			FreeNative();
		}
		~TensorFormatHandleBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// Suppressing finalization after Dispose(true) keeps the finalizer from running
		/// Dispose(false) a second time.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	
	public abstract class TensorFormatBase : TensorFormatHandleBase
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TensorFormatBase(IntPtr ptr, bool ownData)
			: base(ptr, ownData)
		{

		}
        unsafe internal TensorFormatBase(selriren.TensorFormat* own, bool isDataOwner)
			: base(own, isDataOwner)
		{
		}
        unsafe internal TensorFormatBase(selriren.TensorFormat* own)
			: base(own)
		{
		}
	}
	public abstract class TensorFormatComparable : TensorFormatBase
    {
        unsafe internal TensorFormatComparable(selriren.TensorFormat *native)
			: base(native)
		{
		}
		/// <summary>
		/// Pointers are compared first: both null means equal and one null means unequal, so
		/// TestTensorFormatEqual only ever sees two live pointers.
		/// </summary>
		public override unsafe bool Equals(Object other)
		{
            AssertDisposed();
			if (other == null) return false;

			// A safe cast, so a non-handle argument yields null and returns false.
			var casted = other as TensorFormatHandleBase;

			if (casted == null) return false;
			if (GetNativePtr() == null && casted.GetNativePtr() == null) return true;
			if (GetNativePtr() != null && casted.GetNativePtr() != null)
			{
                unsafe
                {
                    selriren.TensorFormat* _left = GetNativeRef();
                    selriren.TensorFormat* _right = casted.GetNativeRef();
                    bool equal = Module1.TestTensorFormatEqual(_left, _right);
                    GC.KeepAlive(this);
                    GC.KeepAlive(casted);
                    return equal;
                }
			}
			GC.KeepAlive(this);
			return false;
		}
		/// <summary>
		/// Uses only the runtime type, which every live instance of that type shares, so the hash
		/// stays consistent with native equality.
		/// </summary>
		public override int GetHashCode()
		{
            AssertDisposed();
			return base.GetType().GetHashCode();
		}
	}
	
	[DebuggerDisplay("Count={Count}, ByteSize={ByteSize}")]
    public partial class TensorFormat : TensorFormatComparable
    {
		/// <summary>
		/// Neither list takes part in equality, which compares only the native objects.
		/// </summary>
		private IReadOnlyList<int> m_dimensions;
        private IReadOnlyList<int> m_padding;

        public static bool Equals(TensorFormat lhs, TensorFormat rhs)
		{
			if (lhs == null) { if (rhs !=null ) return false; else return true; }
			else return lhs.Equals(rhs);
		}

        /// <summary>
        /// Example: two handles that both wrap null are equal, while a null-wrapping handle and a
        /// live one compare unequal without any native call.
        /// </summary>
        public unsafe bool Equals(TensorFormat other)
		{
            AssertDisposed();
			if (other == null) return false;
			Boolean result_ = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestTensorFormatEqual(GetNativeRef(), other.GetNativeRef());
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return result_;
		}
		public override bool Equals(object obj)
		{
			AssertDisposed();
			if (obj == null) return false;

			var lhsType = GetType();
			var rhsType = obj.GetType();

			if (lhsType != rhsType) return false;

			return Equals((TensorFormat)obj);
		}
        /// <summary>
        /// The copy branch keeps both native objects separate. The borrowing branch leaves this
        /// handle pointing at rhs's object, so whichever handle owns that object must outlive this
        /// one.
        /// </summary>
        public unsafe void op_Assign(TensorFormat rhs)
		{
            AssertDisposed();
			if (rhs.IsDataOwner)
			{
				selriren.TensorFormat * source = rhs.GetNativeRef();
				Module1.CopyTensorFormat(source, GetNativeRef());
				return;
			}
			SetPtr(rhs.GetNativePtr(), false);
		}
    }
}
