/*
 * Wraps a native point-plot object in a managed class that compares and assigns it and exposes
 * four float transform values, and supplies the view the debugger shows for it. Each member of
 * GoPointPlot first calls AssertDisposed, then reads or writes through the native pointer held by
 * the base classes, then calls GC.KeepAlive. The KeepAlive calls keep the wrapper reachable, so
 * its finalizer (which runs Dispose(false)) cannot run before the native call returns. Equality
 * and copying go through Module1 functions, and the debugger view only forwards reads to the
 * wrapped instance.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Diagnostics;

using System.Drawing;

namespace BravaRex {
[DebuggerTypeProxy(typeof(GoPointPlotDebugView))]
[DebuggerDisplay("XOffset={XOffset}, XScale={XScale}, YOffset={YOffset}, YScale={YScale}, Size={Size}")]
public unsafe partial class GoPointPlot: PointPlotModelBase 
{
    /// <summary>
    /// Null-tolerant comparison: two nulls are equal, a null and a non-null are not, and otherwise
    /// the instance Equals decides; e.g. Equals(null, null) is true and Equals(null, p) is false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean Equals(GoPointPlot lhs,  GoPointPlot rhs)
    {
        Boolean result ;
        if( lhs == null ) 
        {
            result = (rhs == null);
        }
        else 
        {
            result = lhs.Equals(rhs);
        }
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public Boolean Equals(GoPointPlot other)
    {
        AssertDisposed();
        if( other == null ) 
        {
            return false;
        }
        // The answer is whatever Module1.bul returns for the two native pointers; both wrappers
        // are kept alive until that call has returned, so neither can be finalized while its
        // pointer is in use.
        selriren.GoPointPlot * thisPtr = this.GetNativeRef();
        selriren.GoPointPlot * otherPtr = other.GetNativeRef();
        Boolean result ;
        result = Module1.bul(thisPtr, otherPtr);
        GC.KeepAlive(this);
        GC.KeepAlive(other);
        return result;
    }
    /// <summary>
    /// Only an object whose runtime type is exactly GoPointPlot is compared further, so an instance
    /// of a derived type is unequal here even when its native data would match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override Boolean Equals(object obj)
    {
        AssertDisposed();
        if( obj == null ) 
        {
            return false;
        }
        Type objType = obj.GetType();
        if( GetType() != objType ) 
        {
            return false;
        }
        return Equals((GoPointPlot)obj);
    }

    /// <summary>
    ///XOffset
    ///</summary>
    public float XOffset {
        // The getter reads through Module1.GetGoPointPlotXOffset and the setter writes through
        // Module1.buf; the value lives only in the native object, so nothing is cached in the
        // wrapper and a write is seen by every wrapper sharing that pointer.
        get
        {
            AssertDisposed();
            float res = Module1.GetGoPointPlotXOffset(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
        set 
        {
            AssertDisposed();
            Module1.buf(this.GetNativePtr(),value);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    ///XScale
    ///</summary>
    public float XScale {
        // Same pattern as XOffset, with Module1.bug as the writer.
        get
        {
            AssertDisposed();
            float res = Module1.GetGoPointPlotXScale(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
        set 
        {
            AssertDisposed();
            Module1.bug(this.GetNativePtr(),value);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    ///YOffset
    ///</summary>
    public float YOffset {
        // Same pattern as XOffset, with Module1.bui as the writer.
        get
        {
            AssertDisposed();
            float res = Module1.GetGoPointPlotYOffset(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
        set 
        {
            AssertDisposed();
            Module1.bui(this.GetNativePtr(),value);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    ///YScale
    ///</summary>
    public float YScale {
        // Same pattern as XOffset, with Module1.buj as the writer.
        get
        {
            AssertDisposed();
            float res = Module1.GetGoPointPlotYScale(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
        set 
        {
            AssertDisposed();
            Module1.buj(this.GetNativePtr(),value);
            GC.KeepAlive(this);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public unsafe void op_Assign(GoPointPlot rhs)
    {
        // rhs must not be null, because its IsDataOwner is read without a check.
        AssertDisposed();
        // When rhs owns its native object, Module1.aer receives this object's pointer and rhs's
        // pointer, and this wrapper keeps its own pointer; otherwise SetPtr points this wrapper at
        // rhs's native object with ownership false, so the two wrappers share one object.
        if (rhs.IsDataOwner) {
            selriren.GoPointPlot* rhsPtr = rhs.GetNativeRef();
            Module1.aer(GetNativeRef(), rhsPtr);
        }
        else {
            SetPtr(rhs.GetNativePtr(), false);
        }
    }
}


/// <summary>
/// Debugger proxy named by DebuggerTypeProxy: the debugger shows these read-only properties instead
/// of the raw fields, each forwarding to the wrapped plot.
/// </summary>
internal class GoPointPlotDebugView { 
    private GoPointPlot m_viewable;

    public GoPointPlotDebugView(GoPointPlot viewable) 
    {
        m_viewable = viewable;
    }

    public int Capacity {
        get 
        {
            return m_viewable.Capacity;
        }
    }

    public IntPtr Data {
        get 
        {
            return m_viewable.Data;
        }
    }

    public Boolean Empty {
        [return: MarshalAs(UnmanagedType.U1)]
        get 
        {
            return m_viewable.Empty;
        }
    }

    public object[] Items {
        get 
        {
            // Boxes each Point2D from ToArray into an object array so the debugger lists the
            // points one by one; an empty plot gives an empty array.
            Point2D[] temp_array = m_viewable.ToArray();
            object[] result = new object[temp_array.Length];
            for (int idx = 0; idx < temp_array.Length; idx++)
            {
                result[idx] = temp_array[idx];
            }
            return result;
        }
    }

    public int MaxSize {
        get 
        {
            // MaxSize is read from the type, not from the instance.
            return GoPointPlot.MaxSize;
        }
    }

    public int Size {
        get 
        {
            return m_viewable.Size;
        }
    }

    public float XOffset {
        get 
        {
            return m_viewable.XOffset;
        }
    }

    public float XScale {
        get 
        {
            return m_viewable.XScale;
        }
    }

    public float YOffset {
        get 
        {
            return m_viewable.YOffset;
        }
    }

    public float YScale {
        get 
        {
            return m_viewable.YScale;
        }
    }
} // end of GoPointPlot debug view

} // end of namespace BravaRex
