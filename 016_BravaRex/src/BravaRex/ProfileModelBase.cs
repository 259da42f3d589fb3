/*
 * Base for profile models: it passes the native pointer down as owned and defines equality over
 * any profile resource. Two wrappers are equal when both pointers are null, or when both are
 * non-null and Module1.buw returns true for them. The hash uses only the runtime type.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;


namespace BravaRex {
public abstract class ProfileModelBase: NativeProfileHandle {

#region Constructors

    internal unsafe ProfileModelBase(selriren.GoProfile * native ) : base(native)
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
        // Any NativeProfileResource is accepted, not only the exact same type; other objects give
        // false.
        NativeProfileResource otherProfile = other as NativeProfileResource;
        if( object.ReferenceEquals(otherProfile,null) ) 
        {
            return false;
        }
        // Both pointers null means equal, both non-null goes to Module1.buw, and exactly one null
        // means unequal.
        if( this.GetNativePtr() == (selriren.GoProfile *)0
            && otherProfile.GetNativePtr() == (selriren.GoProfile *)0 )
        {
            return true;
        }
        else if( this.GetNativePtr() != (selriren.GoProfile *)0
            && otherProfile.GetNativePtr() != (selriren.GoProfile *)0 ) 
        {
            selriren.GoProfile * thisPtr = this.GetNativeRef();
            selriren.GoProfile * otherPtr = otherProfile.GetNativeRef();
            Boolean result = Module1.buw(thisPtr, otherPtr);
            GC.KeepAlive(this);
            GC.KeepAlive(otherProfile);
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
    /// The hash depends only on the type, so it stays stable while native contents change, and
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
