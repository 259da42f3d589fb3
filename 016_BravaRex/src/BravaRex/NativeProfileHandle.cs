/*
 * Adds no behaviour of its own: each constructor passes its profile pointer and ownership flag to
 * NativeProfileResource, which holds and releases it.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;

namespace BravaRex {
public abstract class NativeProfileHandle: NativeProfileResource {

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativeProfileHandle(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) : base(ptr, ownData) 
    {
    }

    internal unsafe NativeProfileHandle(selriren.GoProfile * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) : base (own, isDataOwner)
    {
    }

    /// <summary>
    /// Pointer-only form: the base marks this wrapper as the owner of the native profile.
    /// </summary>
    internal unsafe NativeProfileHandle(selriren.GoProfile * own ) : base(own)
    {
    }


#endregion

}

} // end of namespace BravaRex
