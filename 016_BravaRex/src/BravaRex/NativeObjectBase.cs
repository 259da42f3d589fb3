/*
 * Owning or borrowing holder for a native fitting map pointer. When this wrapper owns the data,
 * releasing or replacing the pointer calls the native destructor and then deletes the memory.
 * Borrowed pointers are only dropped. The disposed flag is set only by Dispose(true), and after
 * that every guarded accessor and SetPtr throw. Dispose is repeatable because release nulls the
 * pointer. Derived wrappers reach the native object only through GetNativePtr or GetNativeRef, so
 * those calls fail once the wrapper is disposed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public abstract class NativeObjectBase : IDisposable
	{
		/// <summary>
		/// The pointer is nulled whether or not it was owned, so a second release has nothing to
		/// free.
		/// </summary>
		unsafe private void ReleaseNativeData()
		{
			selriren.FittingMap* ptr;
			selriren.FittingMap* ptr1 = this.ptr;
			if (ptr1 != null)
			{
				if (this.isDataOwner)
				{
					ptr = ptr1;
					// Destructs first, then deletes the memory, and only for owned data.
					Module1.DestructFittingMap(ptr);
					Module1.delete(ptr, 8);
				}
			}
			this.ptr = null;
		}

		protected void AssertDisposed()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(base.GetType().Name);
			}
		}

		/// <summary>
		/// Example: an owner holding p that is given q frees p and adopts q. Given p again, it
		/// frees nothing, and only the ownership flag changes.
		/// </summary>
		internal unsafe void SetPtr(selriren.FittingMap* new_ptr, [MarshalAs(UnmanagedType.U1)] Boolean owner)
		{
			AssertDisposed();
			selriren.FittingMap* ptr = this.ptr;
			this.ptr = new_ptr;
			if (isDataOwner)
			{
				if ((IntPtr)ptr != (IntPtr)new_ptr && ptr != null)
				{
					Module1.DestructFittingMap(ptr);
					Module1.delete(ptr, 8);
				}
			}
			// Set last so the previous ownership decides the cleanup above.
			isDataOwner = owner;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeObjectBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] Boolean ownData)
		{
			this.ptr = (selriren.FittingMap*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		internal unsafe NativeObjectBase(selriren.FittingMap* own)
		{
			this.ptr = own;
			disposed = false;
			// The single-pointer constructor always claims ownership.
			isDataOwner = true;
		}

		internal unsafe NativeObjectBase(selriren.FittingMap* own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner)
		{
			this.ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		/// <summary>
		/// Whether this instance "owns" the native data.
		/// If so, it is responsible for explicitly deleting/destructing this data.
		/// </summary>
		internal bool IsDataOwner
		{
			get { return this.isDataOwner; }
		}

		internal unsafe selriren.FittingMap* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal unsafe selriren.FittingMap* GetNativeRef()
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
				// Exposes the raw pointer; this wrapper keeps ownership.
				return new IntPtr(ptr);
			}
		}

		public Boolean IsDisposed
		{
			get { return disposed; }
		}

		unsafe private selriren.FittingMap* ptr;
		private bool disposed;
		private bool isDataOwner;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				// The flag is set before the release, so the wrapper reports disposed even if the
				// release throws.
				disposed = true;
				ReleaseNativeData();
			}
			else
			{
				// The finalizer path releases native data without marking the wrapper disposed.
				ReleaseNativeData();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
