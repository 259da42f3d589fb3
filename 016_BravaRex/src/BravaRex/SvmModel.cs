/*
 * Wraps a native model pointer in a disposable handle that either owns the native object or merely
 * borrows it. Only owned pointers are freed, through FreeNative on Dispose or finalization, and
 * SetPtr swaps pointers under the same rule. SvmModelComparable adds equality that defers to
 * native comparison. SvmModel narrows equality to its own type and adds op_Assign, which either
 * copies native contents or starts borrowing another handle's pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace BravaRex
{
	public abstract class SvmModelHandleBase : IDisposable
	{
        unsafe selriren.SvmModel* ptr;
		private bool disposed;
		/// <summary>
		/// When false the pointer is borrowed, and nothing here destroys or deletes it.
		/// </summary>
		private bool isDataOwner;

		/// <summary>
		/// Clears ptr even when nothing was freed, so a repeated call does nothing.
		/// </summary>
		private unsafe void FreeNative()
		{
			selriren.SvmModel *current = ptr;
			if (current != null && isDataOwner)
			{
				Module1.DestructSvmModel(current);
				Module1.delete(current, 8ul);
			}
			ptr = null;
		}
		protected void AssertDisposed() { if (disposed) throw new ObjectDisposedException(base.GetType().Name); }
		/// <summary>
		/// The old object is destroyed only if it was owned, is non-null and differs from the new
		/// one, so passing the current pointer back keeps it alive. Ownership then follows the
		/// owner argument.
		/// </summary>
		internal unsafe void SetPtr(selriren.SvmModel *new_ptr, bool owner)
		{
			AssertDisposed();
			selriren.SvmModel *old_ptr = ptr;
			ptr = new_ptr;
			if (isDataOwner && (IntPtr)old_ptr != (IntPtr)new_ptr && old_ptr != null)
			{
				Module1.DestructSvmModel(old_ptr);
				Module1.delete(old_ptr, 8ul);
			}
			isDataOwner = owner;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe SvmModelHandleBase(IntPtr ptr, bool ownData)
		{
			IntPtr handle = ptr;
			this.ptr = (selriren.SvmModel *)handle.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}
        /// <summary>
        /// Without an owner flag, the handle owns the pointer it is given.
        /// </summary>
        unsafe internal SvmModelHandleBase(selriren.SvmModel *own)
		{
            ptr = own;
 			disposed = false;
			isDataOwner = true;
		}
        unsafe internal SvmModelHandleBase(selriren.SvmModel* own, bool isDataOwner)
		{
            ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}
		internal bool IsDataOwner  { get { return isDataOwner; } }
        internal unsafe selriren.SvmModel* GetNativePtr()  { AssertDisposed();  return ptr; }
		[EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.SvmModel* GetNativeRef()  { AssertDisposed();  return ptr; }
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
		/// <summary>
		/// Explicit disposal also sets disposed, so later accessors throw ObjectDisposedException;
		/// the finalizer path only frees native memory.
		/// </summary>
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
		~SvmModelHandleBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	
	public abstract class SvmModelBase : SvmModelHandleBase
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SvmModelBase(IntPtr ptr, bool ownData)
			: base(ptr, ownData)
		{

		}
		unsafe internal SvmModelBase(selriren.SvmModel *own, bool isDataOwner)
			: base(own, isDataOwner)
		{
		}
        unsafe internal SvmModelBase(selriren.SvmModel *own)
			: base(own)
		{
		}
	}
	public abstract class SvmModelComparable : SvmModelBase
    {
        unsafe internal SvmModelComparable(selriren.SvmModel *native)
			: base(native)
		{
		}
		/// <summary>
		/// Accepts any SvmModelHandleBase, not only the same subclass. Two null pointers are equal,
		/// exactly one null is unequal, and two live pointers go to TestSvmModelEqual. KeepAlive
		/// keeps both wrappers reachable, so neither finalizer frees a native object during the
		/// call.
		/// </summary>
		public override unsafe bool Equals(object other)
		{
            AssertDisposed();
			if (other == null) return false;

			// A safe cast, so a non-handle argument yields null and returns false.
			var casted = other as SvmModelHandleBase;

			if (casted == null) return false;
			if (GetNativePtr() == null && casted.GetNativePtr() == null) return true;
			if (GetNativePtr() != null && casted.GetNativePtr() != null)
			{
                unsafe
                {
                    selriren.SvmModel* _left = GetNativeRef();
                    selriren.SvmModel* _right = casted.GetNativeRef();
                    bool equal = Module1.TestSvmModelEqual(_left, _right);
                    GC.KeepAlive(this);
                    GC.KeepAlive(casted);
                    return equal;
                }
			}
			GC.KeepAlive(this);
			return false;
		}
		/// <summary>
		/// All live instances of one runtime type share a hash, so hashing never reads native
		/// content and lookups within a bucket defer to Equals.
		/// </summary>
		public override int GetHashCode()
		{
            AssertDisposed();
			return base.GetType().GetHashCode();
		}
	}
    public partial class SvmModel : SvmModelComparable
	{
		public static bool Equals(SvmModel lhs, SvmModel rhs)
		{
			if (lhs == null) { if (rhs !=null ) return false; else return true; }
			else return lhs.Equals(rhs);
		}

        /// <summary>
        /// If either pointer is null the raw pointers are compared, so two empty handles match and
        /// an empty one never matches a live one.
        /// </summary>
        public unsafe bool Equals(SvmModel other)
		{
            AssertDisposed();
			if (other == null) return false;
			Boolean result_ = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestSvmModelEqual(GetNativeRef(), other.GetNativeRef());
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

			return Equals((SvmModel)obj);
		}
        /// <summary>
        /// When rhs owns its object, its contents are copied into this handle's object and the two
        /// stay separate. Otherwise this handle borrows rhs's pointer, first freeing its own object
        /// when it owned a different one.
        /// </summary>
        public unsafe void op_Assign(SvmModel rhs)
		{
            AssertDisposed();
			if (rhs.IsDataOwner)
			{
				selriren.SvmModel * source = rhs.GetNativeRef();
				Module1.CopySvmModel(source, GetNativeRef());
				return;
			}
			SetPtr(rhs.GetNativePtr(), false);
		}
	}
}
