/*
 * Holds a raw pointer to a native selriren.OrganicModel, with flags for ownership and disposal, so
 * it gets a managed IDisposable lifetime. The constructors fix whether the wrapper owns the
 * pointer, and SetPtr swaps it in place. ReleaseNative destroys an owned, non-null object with
 * DestructOrganicModel followed by an 8-byte sized delete, then clears the field. Explicit
 * Dispose() sets the disposed flag before releasing and suppresses finalization, while the
 * finalizer releases without setting it.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class NativeOrganicHandleBase : IDisposable
{

	internal unsafe void SetPtr(selriren.OrganicModel* new_ptr, [MarshalAs(UnmanagedType.I1)] bool owner)
	{
		this.AssertDisposed();

		selriren.OrganicModel* oldptr = this.ptr;
		this.ptr = new_ptr;

		// The test reads the previous ownership flag before it is overwritten below, so a borrowed
		// old pointer is never freed. Replacing a pointer with itself frees nothing.
		if (this.isDataOwner && (oldptr != new_ptr) && (oldptr != null))
		{
			Module1.DestructOrganicModel(oldptr);
			Module1.delete(oldptr, 8U);
		}

		this.isDataOwner = owner;
	}

	private unsafe void ReleaseNative()
	{
		selriren.OrganicModel* localptr = this.ptr;

		if ((localptr != null) && this.isDataOwner)
		{
			selriren.OrganicModel* ptrRef = localptr;
			// destructor
			Module1.DestructOrganicModel(ptrRef);
			// operator delete
			Module1.delete(ptrRef, 8U);
		}

		// The field is cleared even when nothing was freed, so a repeated Dispose finds a null
		// pointer and does nothing.
		this.ptr = null;
	}



	protected void AssertDisposed()
	{
		if (this.disposed)
		{
			throw new ObjectDisposedException(this.GetType().Name);
		}
	}

	private unsafe selriren.OrganicModel* ptr;
	private bool disposed;
	private bool isDataOwner;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public unsafe NativeOrganicHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
	{
		this.ptr = (selriren.OrganicModel*)ptr.ToPointer();
		this.disposed = false;
		this.isDataOwner = ownData;
	}

	internal unsafe NativeOrganicHandleBase(selriren.OrganicModel* own)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = true;
	}

	internal unsafe NativeOrganicHandleBase(selriren.OrganicModel* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = isDataOwner;
	}

	internal bool IsDataOwner { [return: MarshalAs(UnmanagedType.I1)] get { return this.isDataOwner; } }
	internal unsafe selriren.OrganicModel* GetNativePtr()
	{
		this.AssertDisposed();
		return this.ptr;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal unsafe selriren.OrganicModel* GetNativeRef()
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

	~NativeOrganicHandleBase()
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
