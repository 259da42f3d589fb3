/*
 * Owns or borrows a raw pointer to a native arc fitting map and tracks whether the wrapper is
 * disposed. When it owns the data, both releasing and replacing the pointer run the native
 * destructor and then free the memory. Dispose(true) marks the wrapper disposed, which makes every
 * later guarded member throw. Dispose(false) only frees native data. A second Dispose finds a null
 * pointer and frees nothing. Callers that borrow the pointer through GetNativePtr or Handle must
 * stop using it once this wrapper releases it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public abstract class NativeArcFittingMapBase : IDisposable
	{
		/// <summary>
		/// Frees the data only when this wrapper owns a non-null pointer, and nulls the pointer in
		/// every case so a repeated call does nothing.
		/// </summary>
		unsafe private void ReleaseNativeData()
		{
			selriren.ArcFittingMap* ptr;
			selriren.ArcFittingMap* ptr1 = this.ptr;
			if (ptr1 != null)
			{
				if (this.isDataOwner)
				{
					ptr = ptr1;
					// The arc map pointer goes to the fitting-map destructor before its memory is
					// deleted.
					Module1.DestructFittingMap((selriren.FittingMap*)ptr);
					Module1.delete(ptr, 32);
				}
			}
			this.ptr = null;
		}

		protected void AssertDisposed()
		{
			if (disposed)
			{
				// GetType returns the runtime type, so the message names the concrete subclass.
				throw new ObjectDisposedException(base.GetType().Name);
			}
		}

		/// <summary>
		/// Replaces the held pointer. The old data is freed only if this wrapper owned it, it
		/// differs from new_ptr, and it is non-null. Example: SetPtr(p, false) on the owner of p
		/// frees nothing, but ownership of p is dropped.
		/// </summary>
		internal unsafe void SetPtr(selriren.ArcFittingMap* new_ptr, [MarshalAs(UnmanagedType.U1)] Boolean owner)
		{
			AssertDisposed();
			selriren.ArcFittingMap* ptr = this.ptr;
			this.ptr = new_ptr;
			if (isDataOwner)
			{
				if ((IntPtr)ptr != (IntPtr)new_ptr)
				{
					if (ptr != null)
					{
						Module1.DestructFittingMap((selriren.FittingMap*)ptr);
						Module1.delete(ptr, 32);
					}
				}
			}
			// Ownership is updated after the old pointer is handled, so the old flag decides
			// whether the old data is freed.
			isDataOwner = owner;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeArcFittingMapBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] Boolean ownData)
		{
			this.ptr = (selriren.ArcFittingMap*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		internal unsafe NativeArcFittingMapBase(selriren.ArcFittingMap* own)
		{
			this.ptr = own;
			disposed = false;
			// A bare pointer is taken as owned, so this wrapper will free it.
			isDataOwner = true;
		}

		internal unsafe NativeArcFittingMapBase(selriren.ArcFittingMap* own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner)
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

		internal unsafe selriren.ArcFittingMap* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal unsafe selriren.ArcFittingMap* GetNativeRef()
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
				// Wraps the raw pointer without transferring ownership; a null pointer gives
				// IntPtr.Zero.
				return new IntPtr(ptr);
			}
		}

		public Boolean IsDisposed
		{
			get { return disposed; }
		}

		unsafe private selriren.ArcFittingMap* ptr;
		private bool disposed;
		private bool isDataOwner;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				// Set before releasing, so guarded members throw from now on.
				disposed = true;
				ReleaseNativeData();
			}
			else
			{
				// Frees the native data but leaves the disposed flag false.
				ReleaseNativeData();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Native data is already released, so finalization is skipped.
			GC.SuppressFinalize(this);
		}
	}
}
