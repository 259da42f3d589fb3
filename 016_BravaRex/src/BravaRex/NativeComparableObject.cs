using System;

namespace BravaRex;
/// <summary>
/// Base class for the .NET wrapper of a native edge golden template that supports comparison
/// </summary>
public abstract class NativeComparableObject : NativeDataObject2
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="native">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeComparableObject(selriren.EdgeGoldenTemplate* native)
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

        // Any wrapper of this native type can be compared, not only the same managed type.
        NativeObject4? wrapper = other as NativeObject4;
        if (wrapper is null)
            return false;

        // Two wrappers that both hold a null pointer compare equal.
        if (GetNativePtr() == null && wrapper.GetNativePtr() == null)
            return true;

        // Only when both pointers are set does the native library decide; one null and one set
        // compare unequal.
        if (GetNativePtr() != null && wrapper.GetNativePtr() != null)
        {
            bool equal = NativeMethods.TestEdgeGoldenTemplateEqual(GetNativeRef(), wrapper.GetNativeRef());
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
        // All instances of one type share a hash code, which stays consistent with native equality
        // at the cost of many collisions.
        return GetType().GetHashCode();
    }
}
