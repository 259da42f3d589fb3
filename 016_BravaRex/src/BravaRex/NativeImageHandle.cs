/*
 * Adds no behaviour of its own: each constructor passes its pointer and ownership flag to
 * NativeImageResource, which holds and releases the native image.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;
using System.Drawing;

namespace BravaRex {

public abstract class NativeImageHandle: NativeImageResource {

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativeImageHandle(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) : base(ptr, ownData) 
    {
    }

    internal unsafe NativeImageHandle(selriren.Image * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) : base (own, isDataOwner)
    {
    }

    /// <summary>
    /// Pointer-only form: the base marks this wrapper as the owner, so the image is destroyed when
    /// the wrapper is released.
    /// </summary>
    internal unsafe NativeImageHandle(selriren.Image * own ) : base(own)
    {
    }


#endregion

}

} // end of namespace BravaRex
