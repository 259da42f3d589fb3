/*
 * Wraps a raw selriren.PathFittingField pointer in an IDisposable that tracks ownership and
 * disposal. An owned, non-null pointer is released by treating it as NativeAtl.NativeRecordD,
 * passing it to Module1.aci, then to Module1.delete with size 32. SetPtr does this for a replaced
 * pointer, and ReleaseNative does it at disposal or finalization. Explicit Dispose() marks the
 * wrapper disposed, so later accessor calls throw ObjectDisposedException.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class PathFittingNativeBase : IDisposable
{

	internal unsafe void SetPtr(selriren.PathFittingField* new_ptr, [MarshalAs(UnmanagedType.I1)] bool owner)
	{
		this.AssertDisposed();

		selriren.PathFittingField* oldptr = this.ptr;
		// The new pointer is stored first, so the field never refers to the object being freed,
		// even if the release below throws.
		this.ptr = new_ptr;

		if (this.isDataOwner && (oldptr != new_ptr) && (oldptr != null))
		{
			NativeAtl.NativeRecordD* tp_ptr = (NativeAtl.NativeRecordD*)oldptr;
			Module1.aci(tp_ptr);
			Module1.delete(tp_ptr, 32U);
		}

		// The ownership flag changes only after the release decision, which used the old flag.
		this.isDataOwner = owner;
	}

	private unsafe void ReleaseNative()
	{
		selriren.PathFittingField* localptr = this.ptr;

		if ((localptr != null) && this.isDataOwner)
		{
			NativeAtl.NativeRecordD* tp_ptr = (NativeAtl.NativeRecordD*)localptr;
			Module1.aci(tp_ptr);
			Module1.delete(tp_ptr, 32U);
		}

		// Nulling the field means a repeated Dispose call finds nothing to free.
		this.ptr = null;
	}



	protected void AssertDisposed()
	{
		if (this.disposed)
		{
			throw new ObjectDisposedException(this.GetType().Name);
		}
	}

	private unsafe selriren.PathFittingField* ptr;
	private bool disposed;
	private bool isDataOwner;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public unsafe PathFittingNativeBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
	{
		this.ptr = (selriren.PathFittingField*)ptr.ToPointer();
		this.disposed = false;
		this.isDataOwner = ownData;
	}

	/// <summary>
	/// A lone typed pointer is always taken as owned, so this wrapper will free it.
	/// </summary>
	internal unsafe PathFittingNativeBase(selriren.PathFittingField* own)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = true;
	}

	internal unsafe PathFittingNativeBase(selriren.PathFittingField* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = isDataOwner;
	}

	internal bool IsDataOwner { [return: MarshalAs(UnmanagedType.I1)] get { return this.isDataOwner; } }
	internal unsafe selriren.PathFittingField* GetNativePtr()
	{
		this.AssertDisposed();
		return this.ptr;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal unsafe selriren.PathFittingField* GetNativeRef()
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

			return new IntPtr(this.ptr);
		}
	}

	public bool IsDisposed { [return: MarshalAs(UnmanagedType.I1)] get { return this.disposed; } }

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
	{
		if(disposing)
		{
			this.disposed = true;
			this.ReleaseNative();
			return;
		}

		this.ReleaseNative();
	}

	~PathFittingNativeBase()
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
