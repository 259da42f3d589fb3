/*
 * Wraps a raw pointer to a native selriren.OcrSvmModel in a disposable managed object that records
 * whether it owns the native memory. A constructor sets ownership, and SetPtr can change it. Only
 * an owned, non-null pointer is destroyed, by DestructOcrSvmModel followed by an 8-byte sized
 * delete. Dispose() and the finalizer both reach Dispose(bool), which calls ReleaseNative. Only
 * the Dispose() path marks the object disposed, after which AssertDisposed makes the pointer
 * accessors throw.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class NativeHandleBase3 : IDisposable
{

	/// <summary>
	/// The new pointer is stored before the old one is freed. The old object is destroyed only if
	/// it was owned, non-null and different from the new one, so passing the current pointer back
	/// only updates ownership. For example, SetPtr(p, false) on an owner of p leaves p alive and
	/// stops any later release of it.
	/// </summary>
	internal unsafe void SetPtr(selriren.OcrSvmModel* new_ptr, [MarshalAs(UnmanagedType.I1)] bool owner)
	{
		this.AssertDisposed();

		selriren.OcrSvmModel* oldptr = this.ptr;
		this.ptr = new_ptr;

		if (this.isDataOwner && (oldptr != new_ptr) && (oldptr != null))
		{
			Module1.DestructOcrSvmModel(oldptr);
			Module1.delete(oldptr, 8U);
		}

		this.isDataOwner = owner;
	}

	private unsafe void ReleaseNative()
	{
		void* localptr = this.ptr;

		if ((localptr != null) && this.isDataOwner)
		{
			selriren.OcrSvmModel* ptrRef = (selriren.OcrSvmModel*)localptr;
			// destructor
			Module1.DestructOcrSvmModel(ptrRef);
			// operator delete
			Module1.delete(ptrRef, 8U);
		}

		this.ptr = null;
	}



	protected void AssertDisposed()
	{
		if (this.disposed)
		{
			throw new ObjectDisposedException(this.GetType().Name);
		}
	}

	private unsafe selriren.OcrSvmModel* ptr;
	private bool disposed;
	private bool isDataOwner;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public unsafe NativeHandleBase3(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
	{
		this.ptr = (selriren.OcrSvmModel*)ptr.ToPointer();
		this.disposed = false;
		this.isDataOwner = ownData;
	}

	internal unsafe NativeHandleBase3(selriren.OcrSvmModel* own)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = true;
	}

	internal unsafe NativeHandleBase3(selriren.OcrSvmModel* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
	{
		this.ptr = own;
		this.disposed = false;
		this.isDataOwner = isDataOwner;
	}

	internal bool IsDataOwner { [return: MarshalAs(UnmanagedType.I1)] get { return this.isDataOwner; } }
	internal unsafe selriren.OcrSvmModel* GetNativePtr()
	{
		this.AssertDisposed();
		return this.ptr;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal unsafe selriren.OcrSvmModel* GetNativeRef()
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

	~NativeHandleBase3()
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
