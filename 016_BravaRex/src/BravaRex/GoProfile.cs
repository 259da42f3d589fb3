/*
 * Wraps a native profile object with comparison and two float properties, and supplies the view
 * the debugger shows for it. Each member checks disposal, acts on the native pointer held by the
 * base classes, then calls GC.KeepAlive so the finalizer cannot run before the native call
 * returns. Equality is decided by Module1.buw, and the debugger view forwards every read to the
 * wrapped profile.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Diagnostics;

using System.Drawing;

namespace BravaRex {
[DebuggerTypeProxy(typeof(GoProfileDebugView))]
[DebuggerDisplay("XOffset={XOffset}, XScale={XScale}, YOffset={YOffset}, YScale={YScale}, Size={Size}")]
public unsafe partial class GoProfile: ProfileModelBase 
{
    /// <summary>
    /// Two nulls are equal, a null and a non-null are not, and otherwise the instance Equals
    /// decides.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean Equals(GoProfile lhs,  GoProfile rhs)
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
    public Boolean Equals(GoProfile other)
    {
        AssertDisposed();
        if( other == null ) 
        {
            return false;
        }
        // Module1.buw decides equality; both wrappers are kept alive until it returns.
        selriren.GoProfile * thisPtr = this.GetNativeRef();
        selriren.GoProfile * otherPtr = other.GetNativeRef();
        Boolean result ;
        result = Module1.buw(thisPtr, otherPtr);
        GC.KeepAlive(this);
        GC.KeepAlive(other);
        return result;
    }
    /// <summary>
    /// Requires the exact runtime type GoProfile, so a derived instance never compares equal here.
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
        return Equals((GoProfile)obj);
    }

    /// <summary>
    ///YOffset
    ///</summary>
    public float YOffset {
        // The getter reads through Module1.GetGoProfileYOffset and the setter writes through
        // Module1.but, so the value is held only natively and is shared by any wrapper on the same
        // pointer.
        get
        {
            AssertDisposed();
            float res = Module1.GetGoProfileYOffset(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
        set 
        {
            AssertDisposed();
            Module1.but(this.GetNativePtr(),value);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    ///YScale
    ///</summary>
    public float YScale {
        // Same pattern as YOffset, with Module1.buu as the writer.
        get
        {
            AssertDisposed();
            float res = Module1.GetGoProfileYScale(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
        set 
        {
            AssertDisposed();
            Module1.buu(this.GetNativePtr(),value);
            GC.KeepAlive(this);
        }
    }

}


/// <summary>
/// Debugger proxy named by DebuggerTypeProxy; each property forwards a read to the wrapped profile.
/// </summary>
internal class GoProfileDebugView { 
    private GoProfile m_viewable;

    public GoProfileDebugView(GoProfile viewable) 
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
            // Boxes each float sample from ToArray so the debugger lists them as separate items.
            float[] temp_array = m_viewable.ToArray();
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
            return GoProfile.MaxSize;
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
} // end of GoProfile debug view

} // end of namespace BravaRex
