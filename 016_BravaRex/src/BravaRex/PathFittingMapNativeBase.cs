/*
 * Manages a raw selriren.PathFittingMap pointer with ownership and disposal flags behind
 * IDisposable. The constructors set the pointer and whether it is owned. The accessors and Handle
 * check disposal first and throw ObjectDisposedException once the object is disposed. Dispose()
 * marks the object disposed, calls ReleaseNative and suppresses finalization. The finalizer calls
 * ReleaseNative alone and leaves IsDisposed false.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract partial class PathFittingMapNativeBase : IDisposable
{

	protected void AssertDisposed()
	{
		if (this.disposed)
		{
			throw new ObjectDisposedException(this.GetType().Name);
		}
	}

	private unsafe selriren.PathFittingMap* ptr;
	private bool disposed;
	private bool isDataOwner;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public unsafe PathFittingMapNativeBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
	{
		this.ptr = (selriren.PathFittingMap*)ptr.ToPointer();
		this.disposed = false;
		this.isDataOwner = ownData;
	}

	internal unsafe PathFittingMapNativeBase(selriren.PathFittingMap* own)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = true;
	}

	internal unsafe PathFittingMapNativeBase(selriren.PathFittingMap* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = isDataOwner;
	}

	internal bool IsDataOwner { [return: MarshalAs(UnmanagedType.I1)] get { return this.isDataOwner; } }
	internal unsafe selriren.PathFittingMap* GetNativePtr()
	{
		this.AssertDisposed();
		return this.ptr;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal unsafe selriren.PathFittingMap* GetNativeRef()
	{
		this.AssertDisposed();
		return this.ptr;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public unsafe IntPtr Handle
	{
		get
		{
			this.AssertDisposed();

			// Wraps the stored pointer as an IntPtr without changing ownership, so the native
			// object stays tied to this wrapper.
			return new IntPtr(this.ptr);
		}
	}

	public bool IsDisposed { [return: MarshalAs(UnmanagedType.I1)] get { return this.disposed; } }

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
	{
		// The flag is set before the release, so every accessor fails from then on. The finalizer
		// path skips it.
		if(disposing)
		{
			this.disposed = true;
			this.ReleaseNative();
			return;
		}

		this.ReleaseNative();
	}

	~PathFittingMapNativeBase()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
};

} // namespace BravaRex
