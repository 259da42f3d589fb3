using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex {
	/// <summary>Base class for wrappers of native profiles.</summary>
	public abstract partial class ProfileBase : IDisposable {
		/// <summary>
		/// Native profile pointer; it is released only through the dispose path.
		/// </summary>
		unsafe private selriren.Profile* ptr;
		private bool disposed;
		private bool isDataOwner;

		/// <summary>Asserts that the object has not been disposed, and throws an exception if it has.</summary>
		protected void AssertDisposed() {
			if (disposed) {
				// Reports the runtime type's name, so derived wrappers name themselves.
				throw new ObjectDisposedException(base.GetType().Name);
			}
		}

		/// <summary>Creates a reference to a native object.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public ProfileBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) {
			this.ptr = (selriren.Profile*)ptr.ToPointer();
			disposed = false;
			// Only an owning wrapper is responsible for the native data's lifetime.
			isDataOwner = ownData;
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal ProfileBase(selriren.Profile* own) {
			this.ptr = own;
			disposed = false;
			isDataOwner = true;
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal ProfileBase(selriren.Profile* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) {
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
		internal unsafe selriren.Profile* GetNativePtr() {
			AssertDisposed();
			return this.ptr;
		}

		/// <summary>Gets a native reference to the instance to marshal to other calls.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe internal selriren.Profile* GetNativeRef() {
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
			// Both paths release native data; only an explicit Dispose marks the wrapper disposed.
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
			// Prevents the finalizer from releasing the already released data a second time.
			GC.SuppressFinalize(this);
		}
	}
}
