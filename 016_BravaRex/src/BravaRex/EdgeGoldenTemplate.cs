using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace BravaRex;
/// <summary>
/// A learned internal object that describes the edge between light and dark regions within a mask.
/// </summary>
public partial class EdgeGoldenTemplate : NativeComparableObject
{
    /// <summary>
    /// The mask of the golden image
    /// </summary>
    private readonly Region m_goldenImageMask;

    /// <summary>
    /// The edges of the golden image
    /// </summary>
    private readonly Region m_goldenEdges;

    /// <summary>
    /// Compares two instances of <see cref="EdgeGoldenTemplate" /> for equality
    /// </summary>
    /// <param name="lhs">
    /// The value to the left of the equals sign
    /// </param>
    /// <param name="rhs">
    /// The value to the right of the equals sign
    /// </param>
    public static bool Equals(EdgeGoldenTemplate? lhs, EdgeGoldenTemplate? rhs)
    {
        // A null left side equals only a null right side, so two nulls compare equal without
        // touching native memory.
        if (lhs is null)
            return rhs is null;

        return lhs.Equals(rhs);
    }

    /// <summary>
    /// Compares an instance of <see cref="EdgeGoldenTemplate" /> to another for equality
    /// </summary>
    /// <param name="other">
    /// The value to compare the current instance to
    /// </param>
    public bool Equals(EdgeGoldenTemplate? other)
    {
        // Comparing after disposal throws rather than reading a released native pointer.
        AssertDisposed();

        if (other is null)
            return false;

        bool res;
        unsafe
        {
            // Equality is decided by the native library on the two native objects, not by
            // reference identity.
            res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : NativeMethods.TestEdgeGoldenTemplateEqual(GetNativeRef(), other.GetNativeRef());
        }

        // Keeping both wrappers alive until after the native call stops a finalizer from freeing
        // either pointer while the comparison still reads it.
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
        // An exact type match is required, so a derived type never equals this one even with equal
        // native data.
        if (GetType() != tObj)
            return false;

        return Equals((EdgeGoldenTemplate)obj);
    }

    /// <summary>
    /// Implements the disposable pattern
    /// </summary>
    /// <param name="disposing">
    /// True if called from the Dispose() method; false if called from a destructor
    /// </param>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // On the finalizer path the two region fields are not touched, because they may already
        // have been finalized; only the native pointer is released.
        if (!disposing)
        {
            base.Dispose(false);
            return;
        }

        try
        {
            // The base release runs first, and the nested finally blocks make sure both regions
            // are still disposed if an earlier step throws.
            base.Dispose(true);
        }
        finally
        {
            try
            {
                ((IDisposable)m_goldenEdges).Dispose();
            }
            finally
            {
                ((IDisposable)m_goldenImageMask).Dispose();
            }
        }
    }
}
