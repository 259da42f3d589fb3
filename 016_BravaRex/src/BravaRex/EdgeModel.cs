using System;
using System.Runtime.CompilerServices;

namespace BravaRex;
/// <summary>
/// Defines a measured edge relative to a region of interest.
/// </summary>
public partial class EdgeModel : NativeEdgeModelComparable
{
    /// <summary>
    /// Compares two instances of <see cref="EdgeModel" /> for equality
    /// </summary>
    /// <param name="lhs">
    /// The value to the left of the equals sign
    /// </param>
    /// <param name="rhs">
    /// The value to the right of the equals sign
    /// </param>
    public static bool Equals(EdgeModel? lhs, EdgeModel? rhs)
    {
        // A null left side equals only a null right side.
        if (lhs is null)
            return rhs is null;

        return lhs.Equals(rhs);
    }

    /// <summary>
    /// Compares an instance of <see cref="EdgeModel" /> to another for equality
    /// </summary>
    /// <param name="other">
    /// The value to compare the current instance to
    /// </param>
    public bool Equals(EdgeModel? other)
    {
        AssertDisposed();

        if (other is null)
            return false;

        bool res;
        unsafe
        {
            // The native library decides equality of the two edge models.
            res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : NativeMethods.TestEdgeModelEqual(GetNativeRef(), other.GetNativeRef());
        }

        // Both wrappers stay reachable until the native comparison has returned, so neither can be
        // finalized during it.
        GC.KeepAlive(this);
        GC.KeepAlive(other);

        return res;
    }

    /// <summary>
    /// Compares an instance of <see cref="Object" /> to another for equality
    /// </summary>
    /// <param name="obj">
    /// The object to compare the current instance to
    /// </param>
    public override bool Equals(object? obj)
    {
        AssertDisposed();

        if (obj is null)
            return false;

        Type tObj = obj.GetType();
        // Only an exact type match can compare equal.
        if (GetType() != tObj)
            return false;

        return Equals((EdgeModel)obj);
    }

    /// <summary>
    /// Defines the <c>copy assignment</c> operator
    /// </summary>
    /// <param name="rhs">
    /// The value to the right of the assignment operator
    /// </param>
    [SpecialName]
    public void op_Assign(EdgeModel rhs)
    {
        AssertDisposed();

        unsafe
        {
            // An owned source has its native contents copied into this instance's native object;
            // the two remain independent afterwards.
            if (rhs.IsDataOwner)
            {
                NativeMethods.CopyEdgeModel(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                // A non-owning source is shared by pointer without taking ownership; a previously
                // owned object is released by SetPtr.
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
