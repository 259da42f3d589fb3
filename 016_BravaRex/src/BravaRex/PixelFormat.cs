/*
 * Value type pairing a PlainType with an integer depth, laid out sequentially with a fixed size of
 * 8 bytes. Equals, the == and != operators and GetHashCode all use both fields. In this code the
 * two values can be set through properties but are read back only by ToString and the comparisons.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Diagnostics;

using System.Drawing;

namespace BravaRex {
#region Type: PixelFormat

/// <summary>
///Pixel format.</summary>
///
///<remarks>Encapsulation of pixel format, i.e. type and depth of pixel.</remarks>
[StructLayout(LayoutKind.Sequential, Size=8), DebuggerDisplay("Depth={Depth}")]
public partial struct PixelFormat {

#region Member fields

    private PlainType m_type ;
    private int m_depth ;

#endregion

#region Constructors

    /// <summary>
    /// No range check: any depth, including zero or a negative value, is stored as given.
    /// </summary>
    public PixelFormat(PlainType type, int depth) 
    {
        m_type = type;
        m_depth = depth;
    }

#endregion

#region Public operators/methods

    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean Equals(PixelFormat lhs, PixelFormat rhs)
    {
        return lhs.Equals(rhs);
    }

    /// <summary>
    /// The types are compared first, and the depths are compared only when the types match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public Boolean Equals(PixelFormat other)
    {
        Boolean result ;
        if( m_type.Equals(other.m_type) ) 
        {
            result = this.m_depth.Equals(other.m_depth);
        }
        else 
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Null, or a boxed value of any other type, is unequal; a boxed PixelFormat is unboxed and
    /// compared field by field.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override Boolean Equals(object obj)
    {
        if( obj == null ) 
        {
            return false;
        }
        Type objType = obj.GetType();
        if( GetType() != objType ) 
        {
            return false;
        }
        return Equals((PixelFormat)obj);
    }

    public override int GetHashCode()
    {
        // XOR of the two field hashes: equal formats always hash alike, though different pairs can
        // share a hash.
        return m_type.GetHashCode() ^ this.m_depth.GetHashCode();
    }

    public override string ToString()
    {
        // Both fields are boxed and formatted as type then depth, separated by a comma and a
        // space; a depth of 8 gives text ending in ", 8".
        ValueType typeValue ;
        ValueType depthValue =  this.m_depth;
        typeValue = this.m_type;
        return String.Format("{0}, {1}",typeValue,depthValue);
    }

    /// <summary>
    ///Depth set only
    ///</summary>
    public int Depth {
        // As this is a struct, setting Depth on a copy leaves the original value unchanged.
        set 
        {
            this.m_depth = value;
        }
    }

    /// <summary>
    ///Type set only
    ///</summary>
    public PlainType Type {
        set 
        {
            m_type = value;
        }
    }


    /// <summary>
    ///Returns true if the objects are equal.
    ///</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean operator==(PixelFormat lhs,  PixelFormat rhs)
    {
        Boolean result ;
        // Same test as Equals, written with the field operators directly.
        if( lhs.m_type == rhs.m_type && lhs.m_depth == rhs.m_depth ) 
        {
            result = true;
        }
        else 
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    ///Returns true if the objects are not equal.
    ///</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean operator!=(PixelFormat lhs,  PixelFormat rhs)
    {
        return !(lhs == rhs);
    }

#endregion

} // end of 'PixelFormat' struct type


#endregion
} // end of namespace BravaRex
