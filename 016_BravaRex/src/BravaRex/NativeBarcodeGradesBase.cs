/*
 * Holds a raw pointer to native barcode grades, a flag for whether this wrapper owns it, and a
 * disposed flag. Guarded accessors throw ObjectDisposedException once Dispose(true) has run.
 * Dispose(true) sets the flag before calling ReleaseNativeData. Dispose(false) calls only
 * ReleaseNativeData and leaves the flag unchanged. The IntPtr constructor lets the caller choose
 * ownership; the single-pointer constructor always claims it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public abstract partial class NativeBarcodeGradesBase : IDisposable
	{
		protected void AssertDisposed()
		{
			if (disposed)
			{
				// The exception message carries the runtime subclass name.
				throw new ObjectDisposedException(base.GetType().Name);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeBarcodeGradesBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] Boolean ownData)
		{
			this.ptr = (selriren.BarcodeGrades*)ptr.ToPointer();
			disposed = false;
			isDataOwner = ownData;
		}

		internal unsafe NativeBarcodeGradesBase(selriren.BarcodeGrades* own)
		{
			this.ptr = own;
			disposed = false;
			// A bare pointer is treated as owned by this wrapper.
			isDataOwner = true;
		}

		internal unsafe NativeBarcodeGradesBase(selriren.BarcodeGrades* own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner)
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

		internal unsafe selriren.BarcodeGrades* GetNativePtr()
		{
			AssertDisposed();
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal unsafe selriren.BarcodeGrades* GetNativeRef()
		{
			AssertDisposed();
			// Same pointer and same disposed check as GetNativePtr.
			return ptr;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe IntPtr Handle
		{
			get
			{
				AssertDisposed();
				// Returns the pointer as an IntPtr without giving up ownership.
				return new IntPtr(ptr);
			}
		}

		public Boolean IsDisposed
		{
			get { return disposed; }
		}

		unsafe private selriren.BarcodeGrades* ptr;
		private bool disposed;
		private bool isDataOwner;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				// Marked disposed first, so later guarded calls throw.
				disposed = true;
				ReleaseNativeData();
			}
			else
			{
				ReleaseNativeData();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Skips finalization once native data has been handled.
			GC.SuppressFinalize(this);
		}
	}
}
