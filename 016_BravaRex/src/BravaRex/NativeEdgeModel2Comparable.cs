using System;

namespace BravaRex;
/// <summary>
/// Base class for the .NET wrapper of a native edge model (version 2) that supports comparison
/// </summary>
public abstract class NativeEdgeModel2Comparable : NativeEdgeModel2Wrapper
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="native">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeEdgeModel2Comparable(selriren.EdgeModel2* native)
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

        // Any wrapper of the native type can be compared, not only the same managed type.
        NativeEdgeModel2Handle? wrapper = other as NativeEdgeModel2Handle;
        if (wrapper is null)
            return false;

        // Two null pointers compare equal.
        if (GetNativePtr() == null && wrapper.GetNativePtr() == null)
            return true;

        // Only two set pointers reach the native comparison; one null and one set compare unequal.
        if (GetNativePtr() != null && wrapper.GetNativePtr() != null)
        {
            bool equal = NativeMethods.TestEdgeModel2Equal(GetNativeRef(), wrapper.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(wrapper);
            return equal;
        }

        // Keeps this instance reachable until after the pointer reads above.
        GC.KeepAlive(this);
        return false;
    }

    /// <summary>
    /// Returns the hash code of the current instance's type
    /// </summary>
    public override int GetHashCode()
    {
        AssertDisposed();
        // All instances of a type share one hash code, consistent with native equality but with
        // many collisions.
        return GetType().GetHashCode();
    }
}
