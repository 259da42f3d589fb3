/*
 * Holds one native golden-template model pointer, either owned or borrowed, and ties its release
 * to IDisposable and a finalizer. isDataOwner decides whether releasing the wrapper destroys the
 * model. ReleaseNative and SetPtr both destroy an owned model with
 * Module1.GoldenTemplate2Model_Destroy followed by Module1.delete. After Dispose(true), SetPtr,
 * the pointer accessors and Handle throw ObjectDisposedException.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;

namespace BravaRex {
public abstract class NativeResource2: IDisposable {

#region Private fields and methods

    private unsafe selriren.GoldenTemplate2Model * ptr;
    private Boolean disposed;
    private Boolean isDataOwner;

    /// <summary>
    /// ptr is cleared even when it was borrowed, so calling Dispose twice reaches the native
    /// destroy at most once.
    /// </summary>
    private unsafe void ReleaseNative() 
    {
        selriren.GoldenTemplate2Model * p = ptr ;
        if (p != (selriren.GoldenTemplate2Model *)0 && isDataOwner ) 
        {
            selriren.GoldenTemplate2Model * toDelete = p ;
            Module1.GoldenTemplate2Model_Destroy(toDelete);
            Module1.delete(toDelete, 8);
        }
        ptr = (selriren.GoldenTemplate2Model *)0;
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
        selriren.GoldenTemplate2Model * new_ptr,
        [MarshalAs(UnmanagedType.U1)] Boolean owner)
    {
        AssertDisposed();

        // The new pointer is stored first, and the old one is destroyed only when it was owned,
        // non-null and different from new_ptr. Re-setting the pointer already held therefore keeps
        // the model alive; e.g. SetPtr(ptr, false) only drops ownership, and a later release
        // leaves the model untouched.
        selriren.GoldenTemplate2Model * old_ptr = ptr;
        ptr = new_ptr;
        if( isDataOwner
            && old_ptr != new_ptr
            && old_ptr != (selriren.GoldenTemplate2Model *)0 )
        {
            Module1.GoldenTemplate2Model_Destroy(old_ptr);
            Module1.delete(old_ptr, 8);
        }
        isDataOwner = owner;
    }

#endregion

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe NativeResource2(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) 
    {
        // The IntPtr is reinterpreted as a model pointer without any check; ownData decides
        // whether disposal destroys it.
        this.ptr = (selriren.GoldenTemplate2Model *)ptr.ToPointer();
        this.disposed = false;
        this.isDataOwner = ownData;
    }

    /// <summary>
    /// Pointer-only constructor assumes ownership.
    /// </summary>
    internal unsafe NativeResource2(selriren.GoldenTemplate2Model * own ) 
    {
        this.ptr = own;
        this.disposed = false;
        this.isDataOwner = true;
    }

    internal unsafe NativeResource2(selriren.GoldenTemplate2Model * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) 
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
    /// GetNativePtr and GetNativeRef return the same pointer and both throw once disposed.
    /// </summary>
    internal unsafe selriren.GoldenTemplate2Model * GetNativePtr()
    {
        AssertDisposed();
        return ptr;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal unsafe selriren.GoldenTemplate2Model * GetNativeRef()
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
        // path releases without setting it.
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
        // The finalizer is suppressed because the model has already been released.
        GC.SuppressFinalize(this);
    }

    ~NativeResource2() 
    {
        Dispose(false);
    }

#endregion

}

} // end of namespace BravaRex
