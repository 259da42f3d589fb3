/*
 * Adds no behaviour of its own: each constructor passes its point-plot pointer and ownership flag
 * to NativePointPlotResource, which holds and releases it.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

using System.ComponentModel;

namespace BravaRex {
public abstract class NativePointPlotHandle: NativePointPlotResource {

#region Public constructors/destructors

    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativePointPlotHandle(IntPtr ptr,[MarshalAs(UnmanagedType.U1)] Boolean ownData) : base(ptr, ownData) 
    {
    }

    internal unsafe NativePointPlotHandle(selriren.GoPointPlot * own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner ) : base (own, isDataOwner)
    {
    }

    /// <summary>
    /// Pointer-only form: the base marks this wrapper as the owner of the native plot.
    /// </summary>
    internal unsafe NativePointPlotHandle(selriren.GoPointPlot * own ) : base(own)
    {
    }


#endregion

}

} // end of namespace BravaRex
