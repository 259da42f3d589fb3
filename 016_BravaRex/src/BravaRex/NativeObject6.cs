/*
 * Holds one native ShapeRegion pointer and frees it only if this wrapper owns it, by destroying
 * the block and then deleting it with size 32. Explicit Dispose marks the object disposed and then
 * releases; the finalizer releases without marking. Every pointer accessor throws
 * ObjectDisposedException once the object is disposed.
 */
using System;
using System.ComponentModel;

namespace BravaRex
{
	public abstract class NativeObject6 : IDisposable
	{
		private unsafe selriren.ShapeRegion* ptr;
		private bool disposed;
		private bool isDataOwner;

		private unsafe void Release()
		{
			selriren.ShapeRegion* native = ptr;
			if (native != null && isDataOwner)
			{
				Module1.ShapeRegion_Destroy(native);
				Module1.delete(native, 32ul);
			}
			// Nulling the pointer makes a repeated Release a no-op; a borrowed pointer is just
			// dropped.
			ptr = null;
		}

		protected void AssertDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().Name);
		}

		internal unsafe void SetPtr(selriren.ShapeRegion* new_ptr, bool owner)
		{
			AssertDisposed();
			selriren.ShapeRegion* old = ptr;
			ptr = new_ptr;
			// The old block is freed only if it was owned, is non-null and is not the new pointer,
			// so setting the same pointer again keeps it alive; ownership changes only afterwards.
			if (isDataOwner && old != new_ptr && old != null)
			{
				Module1.ShapeRegion_Destroy(old);
				Module1.delete(old, 32ul);
			}
			isDataOwner = owner;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe NativeObject6(IntPtr ptr, bool ownData)
		{
			this.ptr = (selriren.ShapeRegion*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		internal unsafe NativeObject6(selriren.ShapeRegion* own)
		{
			ptr = own;
			disposed = false;
			// The pointer-only constructor always takes ownership.
			isDataOwner = true;
		}

		internal unsafe NativeObject6(selriren.ShapeRegion* own, bool isDataOwner)
		{
			ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		~NativeObject6()
		{
			Dispose(false);
		}

		internal bool IsDataOwner
		{
			get { return isDataOwner; }
		}

		internal unsafe selriren.ShapeRegion* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal unsafe selriren.ShapeRegion* GetNativeRef()
		{
			AssertDisposed();
			return ptr;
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

		public bool IsDisposed
		{
			get { return disposed; }
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				disposed = true;
				Release();
			}
			else
			{
				Release();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
