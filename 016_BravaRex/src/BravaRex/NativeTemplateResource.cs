/*
 * Adds no behaviour of its own: each constructor passes its golden-template model pointer and
 * ownership flag to NativeResource2, which holds and releases the model.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;

namespace BravaRex {
public abstract class NativeTemplateResource: NativeResource2 {

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativeTemplateResource(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) : base(ptr, ownData) 
    {
    }

    internal unsafe NativeTemplateResource(selriren.GoldenTemplate2Model * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) : base (own, isDataOwner)
    {
    }

    /// <summary>
    /// Pointer-only form: the base marks this wrapper as the owner of the model.
    /// </summary>
    internal unsafe NativeTemplateResource(selriren.GoldenTemplate2Model * own ) : base(own)
    {
    }


#endregion

}

} // end of namespace BravaRex
