/*
 * Holds one native image pointer, either owned or borrowed, and ties its release to IDisposable
 * and a finalizer. The isDataOwner flag decides whether releasing the wrapper destroys the image.
 * ReleaseNative and SetPtr both destroy an owned image by calling Module1.agh and then
 * Module1.delete. After Dispose(true), SetPtr, the pointer accessors and Handle throw
 * ObjectDisposedException.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;
using System.Drawing;

namespace BravaRex {

public abstract class NativeImageResource: IDisposable {

#region Private fields and methods

    private unsafe selriren.Image * ptr;
    private Boolean disposed;
    private Boolean isDataOwner;

    /// <summary>
    /// ptr is cleared whether or not it was owned, so a second release finds null and does nothing;
    /// a borrowed image is only forgotten, never destroyed.
    /// </summary>
    private unsafe void ReleaseNative() 
    {
        selriren.Image * p = ptr ;
        if (p != (selriren.Image *)0 && isDataOwner ) 
        {
            selriren.Image * toDelete = p ;
            Module1.agh(toDelete);
            Module1.delete(toDelete, 56);
        }
        ptr = (selriren.Image *)0;
    }

#endregion

#region Protected methods/properties

    protected void AssertDisposed() 
    {
        if (disposed) 
        {
            throw new ObjectDisposedException(this.GetType().Name);
        }
    }

#endregion

#region "Friend" fields and methods

    internal unsafe void SetPtr(
        selriren.Image * new_ptr,
        [MarshalAs(UnmanagedType.U1)] Boolean owner)
    {
        AssertDisposed();

        // The new pointer is stored before the old one is destroyed. The old one is destroyed only
        // if it was owned, non-null and different from new_ptr, so passing the pointer already
        // held keeps the image alive and changes only the flag; e.g. SetPtr(ptr, false) turns an
        // owner into a borrower.
        selriren.Image * old_ptr = ptr;
        ptr = new_ptr;
        if( isDataOwner
            && old_ptr != new_ptr
            && old_ptr != (selriren.Image *)0 )
        {
            Module1.agh(old_ptr);
            Module1.delete(old_ptr, 56);
        }
        isDataOwner = owner;
    }

#endregion

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe NativeImageResource(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) 
    {
        // The IntPtr is reinterpreted as an image pointer without any check; ownData decides
        // whether disposal destroys it.
        this.ptr = (selriren.Image *)ptr.ToPointer();
        this.disposed = false;
        this.isDataOwner = ownData;
    }

    /// <summary>
    /// Pointer-only constructor assumes ownership.
    /// </summary>
    internal unsafe NativeImageResource(selriren.Image * own ) 
    {
        this.ptr = own;
        this.disposed = false;
        this.isDataOwner = true;
    }

    internal unsafe NativeImageResource(selriren.Image * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) 
    {
        this.ptr = own;
        this.disposed = false;
        this.isDataOwner = isDataOwner;
    }


#endregion

#region Public properties

    internal Boolean IsDataOwner {
        [return: MarshalAs(UnmanagedType.U1)]
        get 
        {
            return isDataOwner;
        }
    }


#endregion

#region Public methods

    /// <summary>
    /// GetNativePtr and GetNativeRef return the same pointer and both refuse to work once disposed.
    /// </summary>
    internal unsafe selriren.Image * GetNativePtr()
    {
        AssertDisposed();
        return ptr;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal unsafe selriren.Image * GetNativeRef()
    {
        AssertDisposed();
        return ptr;
    }

#endregion

#region IDispoable support

    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe IntPtr Handle {
        get
        {
            AssertDisposed();
            return new IntPtr(ptr);
        }
    }

    public Boolean IsDisposed {
        [return: MarshalAs(UnmanagedType.U1)]
        get 
        {
            return disposed;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing) 
    {
        // Only the disposing path sets disposed, so AssertDisposed starts throwing; the finalizer
        // path releases the image without setting the flag.
        if (disposing)
        {
            this.disposed = true;
            ReleaseNative();
        }
        else
        {
            ReleaseNative();
        }
    }

    public void Dispose() 
    {
        Dispose(true);
        // The finalizer is suppressed because the image has already been released.
        GC.SuppressFinalize(this);
    }

    ~NativeImageResource() 
    {
        Dispose(false);
    }

#endregion

}

} // end of namespace BravaRex
