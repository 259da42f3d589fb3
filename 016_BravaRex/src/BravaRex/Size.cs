using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Diagnostics;

using System.Drawing;

namespace BravaRex {
#region Type: Size

/// <summary>
///Image size descriptor.</summary>
///
///<remarks>Encapsulation of size of image, i.e. count of pixels in horizontal 
///         and vertical direction.</remarks>
[StructLayout(LayoutKind.Sequential, Size=8), DebuggerDisplay("Width={Width}, Height={Height}, IsDefault={IsDefault}")]
public partial struct Size {

#region Member fields

    private int m_width ;
    private int m_height ;

#endregion

#region Constructors

    /// <summary>
    /// Values are stored unchecked; zero or negative sizes are accepted.
    /// </summary>
    public Size(int width, int height) 
    {
        m_width = width;
        m_height = height;
    }

#endregion

#region Public operators/methods

    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean Equals(Size lhs, Size rhs)
    {
        return lhs.Equals(rhs);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public Boolean Equals(Size other)
    {
        Boolean result ;
        if( this.m_width.Equals(other.m_width) ) 
        {
            result = this.m_height.Equals(other.m_height);
        }
        else 
        {
            result = false;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override Boolean Equals(object obj)
    {
        if( obj == null ) 
        {
            return false;
        }
        Type objType = obj.GetType();
        // Requires the exact Size type, so a boxed value of any other type is never equal.
        if( GetType() != objType ) 
        {
            return false;
        }
        return Equals((Size)obj);
    }

    /// <summary>
    /// XOR of both fields means swapped sizes collide; for example 3x5 and 5x3 both hash to 6.
    /// </summary>
    public override int GetHashCode()
    {
        return this.m_width.GetHashCode() ^ this.m_height.GetHashCode();
    }

    /// <summary>
    /// Formats as "width, height"; for example 640x480 gives "640, 480".
    /// </summary>
    public override string ToString()
    {
        ValueType widthValue ;
        ValueType heightValue =  this.m_height;
        widthValue = this.m_width;
        return String.Format("{0}, {1}",widthValue,heightValue);
    }

    /// <summary>
    ///Height
    ///</summary>
    public int Height {
        get
        {
            return this.m_height;
        }
        set 
        {
            this.m_height = value;
        }
    }

    /// <summary>
    ///Returns true if the object has the default value.
    ///</summary>
    public Boolean IsDefault {
        // Compares against Default, so the result depends on that value rather than on zero
        // fields.
        [return: MarshalAs(UnmanagedType.U1)]
        get 
        {
            Size temp ;
            temp = Default;
            return Equals(temp);
        }
    }

    /// <summary>
    ///Width
    ///</summary>
    public int Width {
        get
        {
            return this.m_width;
        }
        set 
        {
            this.m_width = value;
        }
    }


    /// <summary>
    ///Returns true if the objects are equal.
    ///</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean operator==(Size lhs,  Size size)
    {
        Boolean result ;
        if( lhs.m_width == size.m_width && lhs.m_height == size.m_height ) 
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
    public static Boolean operator!=(Size lhs,  Size size)
    {
        return !(lhs == size);
    }

#endregion

} // end of 'Size' struct type


#endregion
} // end of namespace BravaRex
