using System;
using System.Runtime.CompilerServices;

namespace BravaRex;
/// <summary>
/// Defines a measured edge relative to a region of interest.
/// </summary>
public partial class EdgeModel2 : NativeEdgeModel2Comparable
{
    /// <summary>
    /// Compares two instances of <see cref="EdgeModel2" /> for equality
    /// </summary>
    /// <param name="lhs">
    /// The value to the left of the equals sign
    /// </param>
    /// <param name="rhs">
    /// The value to the right of the equals sign
    /// </param>
    public static bool Equals(EdgeModel2? lhs, EdgeModel2? rhs)
    {
        // A null left side equals only a null right side.
        if (lhs is null)
            return rhs is null;

        return lhs.Equals(rhs);
    }

    /// <summary>
    /// Compares an instance of <see cref="EdgeModel2" /> to another for equality
    /// </summary>
    /// <param name="other">
    /// The value to compare the current instance to
    /// </param>
    public bool Equals(EdgeModel2? other)
    {
        AssertDisposed();

        if (other is null)
            return false;

        bool res;
        unsafe
        {
            // The native library decides equality of the two edge models.
            res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : NativeMethods.TestEdgeModel2Equal(GetNativeRef(), other.GetNativeRef());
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

        return Equals((EdgeModel2)obj);
    }

    /// <summary>
    /// Defines the <c>copy assignment</c> operator
    /// </summary>
    /// <param name="rhs">
    /// The value to the right of the assignment operator
    /// </param>
    [SpecialName]
    public void op_Assign(EdgeModel2 rhs)
    {
        AssertDisposed();

        unsafe
        {
            // An owned source has its native contents copied into this instance's own native
            // object, so the two stay independent.
            if (rhs.IsDataOwner)
            {
                NativeMethods.CopyEdgeModel2(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                // A non-owning source is shared instead: this instance points at the same native
                // object without owning it, and any object it owned before is released inside
                // SetPtr.
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
