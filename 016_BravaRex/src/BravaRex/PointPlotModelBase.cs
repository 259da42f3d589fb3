/*
 * Base for point-plot models: it passes the native pointer down as owned and defines equality over
 * any point-plot resource. Two wrappers are equal when both pointers are null, or when both are
 * non-null and Module1.bul returns true for them. The hash uses only the runtime type.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;


namespace BravaRex {
public abstract class PointPlotModelBase: NativePointPlotHandle {

#region Constructors

    internal unsafe PointPlotModelBase(selriren.GoPointPlot * native ) : base(native)
    {
    }
#endregion

#region Public methods

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe Boolean Equals(object other)
    {
        AssertDisposed();
        if( other == null ) 
        {
            return false;
        }
        // Any NativePointPlotResource is accepted here, not only the exact same type; anything
        // else gives false.
        NativePointPlotResource otherPlot = other as NativePointPlotResource;
        if( object.ReferenceEquals(otherPlot,null) ) 
        {
            return false;
        }
        // Three cases: both pointers null means equal, both non-null goes to the native
        // comparison, and exactly one null means unequal.
        if( this.GetNativePtr() == (selriren.GoPointPlot *)0
            && otherPlot.GetNativePtr() == (selriren.GoPointPlot *)0 )
        {
            return true;
        }
        else if( this.GetNativePtr() != (selriren.GoPointPlot *)0
            && otherPlot.GetNativePtr() != (selriren.GoPointPlot *)0 ) 
        {
            selriren.GoPointPlot * thisPtr = this.GetNativeRef();
            selriren.GoPointPlot * otherPtr = otherPlot.GetNativeRef();
            Boolean result = Module1.bul(thisPtr, otherPtr);
            GC.KeepAlive(this);
            GC.KeepAlive(otherPlot);
            return result;
        }
        else 
        {
            GC.KeepAlive(this);
            return false;
        }
    }

#endregion

#region IDisposable support

    /// <summary>
    /// The hash depends only on the type, so it stays the same when native contents change, and
    /// every instance of one type shares it.
    /// </summary>
    public override int GetHashCode()
    {
        AssertDisposed();
        return GetType().GetHashCode();
    }

#endregion

}

} // end of namespace BravaRex
