using System;

namespace BravaRex;
/// <summary>
/// Base class for the .NET wrapper of a native edge model that supports comparison
/// </summary>
public abstract class NativeEdgeModelComparable : NativeEdgeModelWrapper
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="native">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeEdgeModelComparable(selriren.EdgeModel* native)
        : base(native)
    {
    }

    /// <summary>
    /// Compares the current instance to another object for equality
    /// </summary>
    /// <param name="other">
    /// The object to compare the current instance to
    /// </param>
    public override unsafe bool Equals(object? other)
    {
        // Disposed instances throw rather than compare.
        AssertDisposed();

        if (other is null)
            return false;

        // Any wrapper of the native edge model can be compared, not only the same managed type.
        NativeEdgeModelHandle? wrapper = other as NativeEdgeModelHandle;
        if (wrapper is null)
            return false;

        // Two null pointers compare equal.
        if (GetNativePtr() == null && wrapper.GetNativePtr() == null)
            return true;

        // Only two set pointers reach the native comparison; one null and one set compare unequal.
        if (GetNativePtr() != null && wrapper.GetNativePtr() != null)
        {
            bool equal = NativeMethods.TestEdgeModelEqual(GetNativeRef(), wrapper.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(wrapper);
            return equal;
        }

        // Keeps this instance reachable until after the pointer reads above.
        GC.KeepAlive(this);
        return false;
    }

    /// <summary>
    /// Returns a hash code shared by all comparable edge model wrappers
    /// </summary>
    public override int GetHashCode()
    {
        AssertDisposed();
        // All comparable instances share one hash code, consistent with native equality across
        // types but with many collisions.
        return typeof(NativeEdgeModelComparable).GetHashCode();
    }
}
