/*
 * Base for golden-template models: it passes the native pointer down as owned and defines equality
 * over any NativeResource2. Two wrappers are equal when both pointers are null, or when both are
 * non-null and Module1.GoldenTemplate2Model_TestEqual returns true for them. The hash uses only
 * the runtime type.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;


namespace BravaRex {
public abstract class TemplateModelBase: NativeTemplateResource {

#region Constructors

    internal unsafe TemplateModelBase(selriren.GoldenTemplate2Model * native ) : base(native)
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
        // Any NativeResource2 is accepted, not only the exact same type; other objects give false.
        NativeResource2 otherModel = other as NativeResource2;
        if( object.ReferenceEquals(otherModel,null) ) 
        {
            return false;
        }
        // Both pointers null means equal, both non-null goes to the native comparison, and exactly
        // one null means unequal, e.g. a wrapper holding a model compared with one holding null.
        if( this.GetNativePtr() == (selriren.GoldenTemplate2Model *)0
            && otherModel.GetNativePtr() == (selriren.GoldenTemplate2Model *)0 )
        {
            return true;
        }
        else if( this.GetNativePtr() != (selriren.GoldenTemplate2Model *)0
            && otherModel.GetNativePtr() != (selriren.GoldenTemplate2Model *)0 ) 
        {
            selriren.GoldenTemplate2Model * thisPtr = this.GetNativeRef();
            selriren.GoldenTemplate2Model * otherPtr = otherModel.GetNativeRef();
            Boolean result = Module1.GoldenTemplate2Model_TestEqual(thisPtr, otherPtr);
            GC.KeepAlive(this);
            GC.KeepAlive(otherModel);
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
    /// The hash depends only on the type, so it does not change when the model's native contents
    /// change, and every instance of one type shares it.
    /// </summary>
    public override int GetHashCode()
    {
        AssertDisposed();
        return GetType().GetHashCode();
    }

#endregion

}

} // end of namespace BravaRex
