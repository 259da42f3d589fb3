using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace BravaRex;
/// <summary>
/// Base class for the .NET wrapper of a native edge model (version 2)
/// </summary>
public abstract class NativeEdgeModel2Handle : IDisposable
{
    /// <summary>
    /// A pointer to the native instance represented by the current instance
    /// </summary>
    private unsafe selriren.EdgeModel2* ptr;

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
        // Only an owned, non-null pointer is destructed and freed; a borrowed pointer belongs to
        // someone else.
        selriren.EdgeModel2* buffer = ptr;
        if (buffer != null && isDataOwner)
        {
            // The native destructor runs before the memory is freed, so the object's own resources
            // go first.
            NativeMethods.DestructEdgeModel2(buffer);
            NativeMethods.delete(buffer, 8ul);
        }

        // Clearing the pointer makes a repeated release a no-op and prevents a double free.
        ptr = null;
    }

    /// <summary>
    /// Throws an exception if the current instance has been disposed
    /// </summary>
    protected void AssertDisposed()
    {
        // Every accessor checks this so no released pointer escapes.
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
    internal unsafe void SetPtr(selriren.EdgeModel2* new_ptr, bool owner)
    {
        AssertDisposed();

        // The old pointer is kept so it can be released after the new one is stored.
        selriren.EdgeModel2* buffer = ptr;
        ptr = new_ptr;

        // The old object is destroyed only if owned and different from the new pointer, so
        // self-assignment keeps the data alive.
        if (isDataOwner && buffer != new_ptr && buffer != null)
        {
            NativeMethods.DestructEdgeModel2(buffer);
            NativeMethods.delete(buffer, 8ul);
        }

        // Ownership is set after the release so the old flag governs the old object.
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
    public NativeEdgeModel2Handle(IntPtr ptr, bool ownData)
    {
        unsafe
        {
            // The IntPtr is taken as is; a zero handle gives a null pointer.
            this.ptr = (selriren.EdgeModel2*)ptr.ToPointer();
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
    internal unsafe NativeEdgeModel2Handle(selriren.EdgeModel2* own)
    {
        ptr = own;
        disposed = false;
        // This constructor always takes ownership, so disposal destroys the object.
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
    internal unsafe NativeEdgeModel2Handle(selriren.EdgeModel2* own, bool isDataOwner)
    {
        ptr = own;
        disposed = false;
        this.isDataOwner = isDataOwner;
    }

    /// <summary>
    /// Releases the native resource when the current instance is collected without having been disposed
    /// </summary>
    ~NativeEdgeModel2Handle()
    {
        // The finalizer path only releases native memory.
        Dispose(false);
    }

    /// <summary>
    /// True of the current instance owns the data represented by the native pointer; false otherwise.
    /// </summary>
    internal bool IsDataOwner => isDataOwner;

    /// <summary>
    /// Retrieves the native pointer
    /// </summary>
    internal unsafe selriren.EdgeModel2* GetNativePtr()
    {
        AssertDisposed();
        return ptr;
    }

    /// <summary>
    /// Retrieves the native pointer
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal unsafe selriren.EdgeModel2* GetNativeRef()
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
            // The caller does not own this handle; it becomes invalid once this instance is
            // disposed.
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
        // The finalizer path frees native memory without setting the disposed flag.
        if (!disposing)
        {
            FreeNativeResource();
            return;
        }

        // The flag is set before freeing so later use throws instead of reaching a cleared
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

        // Native memory is already released, so finalization is skipped.
        GC.SuppressFinalize(this);
    }
}
