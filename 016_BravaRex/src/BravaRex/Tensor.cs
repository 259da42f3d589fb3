/*
 * Wraps a native tensor pointer in a disposable handle that may own or borrow it. Only owned
 * pointers are destroyed and deleted: by FreeNative on Dispose or finalization, and by SetPtr when
 * the pointer is replaced. TensorComparable compares through native TestTensorEqual. Tensor
 * restricts equality to its own type, adds op_Assign, and also disposes its m_format object on
 * explicit disposal.
 */
using System;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace BravaRex
{
	public abstract class TensorHandleBase : IDisposable
	{
        /// <summary>
        /// Null once freed or when wrapping nothing; equality treats two null pointers as equal.
        /// </summary>
        unsafe selriren.Tensor* ptr;
		private bool disposed;
		private bool isDataOwner;

		private unsafe void FreeNative()
		{
			selriren.Tensor *current = ptr;
			if (current != null && isDataOwner)
			{
				Module1.DestructTensor(current);
				Module1.delete(current, 64ul);
			}
			ptr = null;
		}
		/// <summary>
		/// Dispose(true) sets the flag and finalization does not, so only explicitly disposed
		/// handles make accessors throw.
		/// </summary>
		protected void AssertDisposed() { if (disposed) throw new ObjectDisposedException(base.GetType().Name); }
		internal unsafe void SetPtr(selriren.Tensor *new_ptr, bool owner)
		{
			AssertDisposed();
			selriren.Tensor *old_ptr = ptr;
			ptr = new_ptr;
			// Example: with an owned pointer A, SetPtr(A, false) leaves A alive but marks it
			// borrowed, so this handle never frees it afterwards.
			if (isDataOwner && (IntPtr)old_ptr != (IntPtr)new_ptr && old_ptr != null)
			{
				Module1.DestructTensor(old_ptr);
				Module1.delete(old_ptr, 64ul);
			}
			isDataOwner = owner;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe TensorHandleBase(IntPtr ptr, bool ownData)
		{
			IntPtr handle = ptr;
			this.ptr = (selriren.Tensor *)handle.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}
        unsafe internal TensorHandleBase(selriren.Tensor *own)
		{
            ptr = own;
 			disposed = false;
			isDataOwner = true;
		}
        /// <summary>
        /// The flag decides whether FreeNative will ever free this pointer.
        /// </summary>
        unsafe internal TensorHandleBase(selriren.Tensor* own, bool isDataOwner)
		{
            ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}
		internal bool IsDataOwner  { get { return isDataOwner; } }
        internal unsafe selriren.Tensor* GetNativePtr()  { AssertDisposed();  return ptr; }
		[EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.Tensor* GetNativeRef()  { AssertDisposed();  return ptr; }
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
		~TensorHandleBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	
	public abstract class TensorBase : TensorHandleBase
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TensorBase(IntPtr ptr, bool ownData)
			: base(ptr, ownData)
		{

		}
		unsafe internal TensorBase(selriren.Tensor *own, bool isDataOwner)
			: base(own, isDataOwner)
		{
		}
        unsafe internal TensorBase(selriren.Tensor *own)
			: base(own)
		{
		}
	}
	public abstract class TensorComparable : TensorBase
    {
        unsafe internal TensorComparable(selriren.Tensor *native)
			: base(native)
		{
		}
		/// <summary>
		/// A null argument, or one that isn't a tensor handle, is unequal. The GC.KeepAlive calls
		/// stop finalizers from freeing either native tensor while TestTensorEqual runs.
		/// </summary>
		public override unsafe bool Equals(object other)
		{
            AssertDisposed();
			if (other == null) return false;

			// A safe cast, so a non-handle argument yields null and returns false.
			var casted = other as TensorHandleBase;

			if (casted == null) return false;
			if (GetNativePtr() == null && casted.GetNativePtr() == null) return true;
			if (GetNativePtr() != null && casted.GetNativePtr() != null)
			{
                unsafe
                {
                    selriren.Tensor* _left = GetNativeRef();
                    selriren.Tensor* _right = casted.GetNativeRef();
                    bool equal = Module1.TestTensorEqual(_left, _right);
                    GC.KeepAlive(this);
                    GC.KeepAlive(casted);
                    return equal;
                }
			}
			GC.KeepAlive(this);
			return false;
		}
		/// <summary>
		/// A type-based hash keeps equal tensors of one type in one bucket without touching native
		/// data.
		/// </summary>
		public override int GetHashCode()
		{
            AssertDisposed();
			return base.GetType().GetHashCode();
		}
	}
	
    public partial class Tensor : TensorComparable
	{
		/// <summary>
		/// Released together with the native tensor when the tensor is explicitly disposed.
		/// </summary>
		private readonly TensorFormat m_format;

		public static bool Equals(Tensor lhs, Tensor rhs)
		{
			if (lhs == null) { if (rhs !=null ) return false; else return true; }
			else return lhs.Equals(rhs);
		}

        public unsafe bool Equals(Tensor other)
		{
            AssertDisposed();
			if (other == null) return false;
			Boolean result_ = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestTensorEqual(GetNativeRef(), other.GetNativeRef());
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

			return Equals((Tensor)obj);
		}
        /// <summary>
        /// If rhs owns its tensor, its data is copied into this handle's tensor. If rhs only
        /// borrows, this handle borrows the same pointer and stops owning any tensor.
        /// </summary>
        public unsafe void op_Assign(Tensor rhs)
		{
            AssertDisposed();
			if (rhs.IsDataOwner)
			{
				selriren.Tensor * source = rhs.GetNativeRef();
				Module1.CopyTensor(source, GetNativeRef());
				return;
			}
			SetPtr(rhs.GetNativePtr(), false);
		}

		/// <summary>
		/// The finally block disposes m_format even if freeing the tensor throws. Finalization
		/// skips it, since m_format has its own finalizer and the order in which finalizers run
		/// across objects is not guaranteed.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try { base.Dispose(true); }
				finally { ((IDisposable)m_format).Dispose(); }
				return;
			}
			base.Dispose(false);
		}
	}
}
