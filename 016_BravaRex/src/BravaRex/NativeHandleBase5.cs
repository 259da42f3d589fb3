using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex {
	/// <summary>Base class for wrappers of native coordinate transforms.</summary>
	public abstract partial class NativeHandleBase5 : IDisposable {
		unsafe private selriren.PointCloudCoordinateTransform* ptr;
		private bool disposed;
		private bool isDataOwner;

		/// <summary>Asserts that the object has not been disposed, and throws an exception if it has.</summary>
		protected void AssertDisposed() {
			// Every native access goes through this check, so use after Dispose throws instead of
			// reading freed memory.
			if (disposed) {
				throw new ObjectDisposedException(GetType().Name);
			}
		}

		/// <summary>Creates a reference to a native object.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeHandleBase5(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) {
			// The pointer is stored as given; a zero handle yields a wrapper over a null native
			// pointer.
			this.ptr = (selriren.PointCloudCoordinateTransform*)ptr.ToPointer();
			disposed = false;
			// Only an owning wrapper is responsible for the native data's lifetime.
			isDataOwner = ownData;
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal NativeHandleBase5(selriren.PointCloudCoordinateTransform* own) {
			this.ptr = own;
			disposed = false;
			isDataOwner = true;
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal NativeHandleBase5(selriren.PointCloudCoordinateTransform* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) {
			this.ptr = own;
			disposed = false;
			this.isDataOwner = isDataOwner;
		}

		/// <summary>Whether the instance owns the internal native data (so the destructor will manage the lifetime of the data).</summary>
		internal bool IsDataOwner {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return this.isDataOwner;
			}
		}

		/// <summary>Gets a native reference to the instance to marshal to other calls.</summary>
		internal unsafe selriren.PointCloudCoordinateTransform* GetNativePtr() {
			AssertDisposed();
			return this.ptr;
		}

		/// <summary>Gets a native reference to the instance to marshal to other calls.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe internal selriren.PointCloudCoordinateTransform* GetNativeRef() {
			AssertDisposed();
			return this.ptr;
		}

		void PerformDispose() {
			// The flag is set before releasing, so any access made during release already throws.
			this.disposed = true;
			DisposeNativeReferencedData();
		}

		/// <summary>The instance's native data.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public IntPtr Handle {
			get {
				AssertDisposed();
				return new IntPtr(ptr);
			}
		}

		/// <summary>Whether the object has been disposed.</summary>
		public bool IsDisposed {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return disposed;
			}
		}

		/// <summary>Disposes the instance.</summary>
		/// <param name="disposing">Whether Dispose() is being invoked.</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// Both paths release the native data; only an explicit Dispose marks the wrapper
			// disposed.
			if (disposing) {
				// Free unmanaged resources
				this.disposed = true;
				DisposeNativeReferencedData();
			} else {
				DisposeNativeReferencedData();
			}
		}

		/// <summary>Disposes resources allocated by this wrapper.</summary>
		public void Dispose() {
			Dispose(true);
			// The native data are already released, so the finalizer must not release them a
			// second time.
			GC.SuppressFinalize(this);
		}
	}
}
