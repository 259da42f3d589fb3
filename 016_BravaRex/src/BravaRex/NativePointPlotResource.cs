/*
 * Holds one native point-plot pointer plus a flag saying whether this wrapper owns it, and ties
 * its release to IDisposable and a finalizer. Both Dispose paths call ccp. After Dispose(true),
 * the pointer accessors and Handle throw ObjectDisposedException. Derived classes reach the
 * pointer through GetNativePtr or GetNativeRef, which return the same value.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;

namespace BravaRex {
public abstract partial class NativePointPlotResource: IDisposable {

#region Private fields and methods

    private unsafe selriren.GoPointPlot * ptr;
    private Boolean disposed;
    private Boolean isDataOwner;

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

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe NativePointPlotResource(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) 
    {
        // The IntPtr is reinterpreted as a point-plot pointer without any check; ownData records
        // whether this wrapper owns it.
        this.ptr = (selriren.GoPointPlot *)ptr.ToPointer();
        this.disposed = false;
        this.isDataOwner = ownData;
    }

    /// <summary>
    /// Pointer-only constructor assumes ownership.
    /// </summary>
    internal unsafe NativePointPlotResource(selriren.GoPointPlot * own ) 
    {
        this.ptr = own;
        this.disposed = false;
        this.isDataOwner = true;
    }

    internal unsafe NativePointPlotResource(selriren.GoPointPlot * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) 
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
    /// Both accessors return the stored pointer unchanged after checking disposal.
    /// </summary>
    internal unsafe selriren.GoPointPlot * GetNativePtr()
    {
        AssertDisposed();
        return ptr;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal unsafe selriren.GoPointPlot * GetNativeRef()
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
            // Throws once disposed, so a raw pointer cannot be taken from a disposed wrapper.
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
        // Only the disposing path sets disposed; both paths call ccp.
        if (disposing)
        {
            this.disposed = true;
            ccp();
        }
        else
        {
            ccp();
        }
    }

    public void Dispose() 
    {
        Dispose(true);
        // The finalizer is suppressed because release has already been done.
        GC.SuppressFinalize(this);
    }

    ~NativePointPlotResource() 
    {
        Dispose(false);
    }

#endregion

}

} // end of namespace BravaRex
