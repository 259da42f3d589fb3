using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace BravaRex;
/// <summary>
/// Base class for the .NET wrapper of a native edge golden template
/// </summary>
public abstract class NativeObject4 : IDisposable
{
    /// <summary>
    /// A pointer to the native instance represented by the current instance
    /// </summary>
    private unsafe selriren.EdgeGoldenTemplate* ptr;

    /// <summary>
    /// True if the current instance has been disposed; false otherwise.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// True if the current instance owns the heap data represented by the native pointer; false otherwise.
    /// </summary>
    private bool isDataOwner;

    /// <summary>
    /// Releases the resources associated with the current instance
    /// </summary>
    private unsafe void FreeNativeResource()
    {
        // Only an owned, non-null pointer is deleted; a borrowed pointer is left for its real
        // owner.
        selriren.EdgeGoldenTemplate* buffer = ptr;
        if (buffer != null && isDataOwner)
            NativeMethods.DeleteEdgeGoldenTemplate(buffer, 1u);     // Release the native resource

        // Clearing the pointer makes a second release a no-op, so Dispose followed by a finalizer
        // run never deletes twice.
        ptr = null;
    }

    /// <summary>
    /// Throws an exception if the current instance has been disposed
    /// </summary>
    protected void AssertDisposed()
    {
        // Every accessor calls this so no code path hands out a pointer that has already been
        // released.
        if (disposed)
            throw new ObjectDisposedException(GetType().Name);
    }

    /// <summary>
    /// Assigns a pointer to the native instance represented by the current instance
    /// </summary>
    /// <param name="new_ptr">
    /// The pointer to assign
    /// </param>
    /// <param name="owner">
    /// True if the current instance is to own the data represented by the native pointer; false otherwise.
    /// </param>
    internal unsafe void SetPtr(selriren.EdgeGoldenTemplate* new_ptr, bool owner)
    {
        AssertDisposed();

        // The old pointer is kept until the new one is stored so it can be released afterwards.
        selriren.EdgeGoldenTemplate* buffer = ptr;
        ptr = new_ptr;

        // The old object is deleted only if this instance owned it and it is not the pointer being
        // reassigned, so assigning the same pointer again never frees live data.
        if (isDataOwner && buffer != new_ptr && buffer != null)
            NativeMethods.DeleteEdgeGoldenTemplate(buffer, 1u);     // Release previous native ptr

        // Ownership is set after the release so the old object's owner flag decides whether it is
        // deleted.
        isDataOwner = owner;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ptr">
    /// Native pointer
    /// </param>
    /// <param name="ownData">
    /// True if the current instance owns the native object; false otherwise
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativeObject4(IntPtr ptr, bool ownData)
    {
        unsafe
        {
            // The IntPtr is taken as is; a zero handle leaves the wrapper holding a null pointer.
            this.ptr = (selriren.EdgeGoldenTemplate*)ptr.ToPointer();
        }
        disposed = false;
        isDataOwner = ownData;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeObject4(selriren.EdgeGoldenTemplate* own)
    {
        ptr = own;
        disposed = false;
        // This constructor always takes ownership, so the pointer is deleted on disposal.
        isDataOwner = true;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Native pointer
    /// </param>
    /// <param name="isDataOwner">
    /// True if the current instance owns the native object; false otherwise
    /// </param>
    internal unsafe NativeObject4(selriren.EdgeGoldenTemplate* own, bool isDataOwner)
    {
        ptr = own;
        disposed = false;
        this.isDataOwner = isDataOwner;
    }

    /// <summary>
    /// Releases the native resource when the current instance is collected without having been disposed
    /// </summary>
    ~NativeObject4()
    {
        // The finalizer path only releases native memory and leaves the disposed flag unset.
        Dispose(false);
    }

    /// <summary>
    /// True of the current instance owns the data represented by the native pointer; false otherwise.
    /// </summary>
    internal bool IsDataOwner => isDataOwner;

    /// <summary>
    /// Retrieves the native pointer
    /// </summary>
    internal unsafe selriren.EdgeGoldenTemplate* GetNativePtr()
    {
        AssertDisposed();
        return ptr;
    }

    /// <summary>
    /// Retrieves the native pointer
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal unsafe selriren.EdgeGoldenTemplate* GetNativeRef()
    {
        AssertDisposed();
        return ptr;
    }

    /// <summary>
    /// Retrieves the native pointer
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe IntPtr Handle
    {
        get {
            AssertDisposed();
            // The returned handle is not owned by the caller and becomes invalid once this
            // instance is disposed.
            return new IntPtr(ptr);
        }
    }

    /// <summary>
    /// True if the current instance has been disposed; false otherwise.
    /// </summary>
    public bool IsDisposed => disposed;

    /// <summary>
    /// Implements the disposable pattern
    /// </summary>
    /// <param name="disposing">
    /// True if called from the Dispose() method; false if called from a destructor
    /// </param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        // The finalizer path frees native memory without marking the instance disposed, since no
        // caller can use it any more.
        if (!disposing)
        {
            FreeNativeResource();
            return;
        }
        
        // The flag is set before freeing so later calls throw instead of reaching a cleared
        // pointer.
        disposed = true;

        FreeNativeResource();
    }

    /// <summary>
    /// Releases the resources represented by the current instance
    /// </summary>
    public void Dispose()
    {
        Dispose(true);

        // The native memory is already released, so the finalizer is skipped to avoid a second
        // pass.
        GC.SuppressFinalize(this);
    }
}
