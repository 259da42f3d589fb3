/*
 * Gives a native golden-template model managed equality and assignment on top of the template base
 * classes. Comparison settles null native pointers itself before calling
 * Module1.GoldenTemplate2Model_TestEqual. Assignment either copies native contents or shares the
 * other wrapper's pointer.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;


namespace BravaRex {
public unsafe partial class GoldenTemplate2Model: TemplateModelBase 
{
    /// <summary>
    /// Two nulls are equal, a null and a non-null are not, and otherwise the instance Equals
    /// decides.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean Equals(GoldenTemplate2Model lhs,  GoldenTemplate2Model rhs)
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
    public Boolean Equals(GoldenTemplate2Model other)
    {
        AssertDisposed();
        if( other == null ) 
        {
            return false;
        }
        selriren.GoldenTemplate2Model * thisPtr = this.GetNativeRef();
        selriren.GoldenTemplate2Model * otherPtr = other.GetNativeRef();
        Boolean result ;
        // If either pointer is null, the result is true only when both are; the native comparison
        // is reached only with two non-null pointers.
        result = (thisPtr == null || otherPtr == null) ? thisPtr == otherPtr : Module1.GoldenTemplate2Model_TestEqual(thisPtr, otherPtr);
        GC.KeepAlive(this);
        GC.KeepAlive(other);
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override Boolean Equals(object obj)
    {
        AssertDisposed();
        if( obj == null ) 
        {
            return false;
        }
        // Requires the exact runtime type, so a derived instance is never equal here.
        Type objType = obj.GetType();
        if( GetType() != objType ) 
        {
            return false;
        }
        return Equals((GoldenTemplate2Model)obj);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public unsafe void op_Assign(GoldenTemplate2Model rhs)
    {
        AssertDisposed();
        // A data-owning rhs is copied into this object's own model through
        // GoldenTemplate2Model_Copy. Otherwise SetPtr makes this wrapper share rhs's pointer
        // without owning it, first destroying this wrapper's previous model if it owned a
        // different, non-null one.
        if (rhs.IsDataOwner) {
            selriren.GoldenTemplate2Model* rhsPtr = rhs.GetNativeRef();
            Module1.GoldenTemplate2Model_Copy(GetNativeRef(), rhsPtr);
        }
        else {
            SetPtr(rhs.GetNativePtr(), false);
        }
    }
}


} // end of namespace BravaRex
