using System;

namespace BravaRex
{
    /// <summary>
    /// Base class for surface wrappers implementing equality by native comparison.
    /// </summary>
    public abstract class NativeSurfaceBase : NativeHandle5
    {
        /// <summary>
        /// Compare this instance to another object.
        /// </summary>
        /// <param name="other">Object to compare with.</param>
        /// <returns>@c true if the native instances are equal, @c false otherwise.</returns>
        public override unsafe bool Equals(object other)
        {
            // Comparing a disposed surface throws ObjectDisposedException instead of returning
            // false; a disposed argument also throws, through its own GetNativePtr.
            AssertDisposed();
            if (other == null)
                return false;

            NativeHandleBase6 otherHandle = other as NativeHandleBase6;
            if (otherHandle == null)
                return false;

            // Two wrappers that both hold null pointers compare equal without calling into the
            // native code.
            if (GetNativePtr() == null && otherHandle.GetNativePtr() == null)
                return true;

            // When both pointers are set, equality is decided natively, so two separate wrappers
            // can be equal.
            if (GetNativePtr() != null && otherHandle.GetNativePtr() != null)
                return NativeCore.Surface_equals(GetNativeRef(), otherHandle.GetNativeRef());

            // Reached only when exactly one pointer is null, and such a pair is never equal.
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            AssertDisposed();
            // Every surface of the same type gets the same hash, which keeps it consistent with
            // the native Equals at the cost of hash-bucket spread.
            return GetType().GetHashCode();
        }

        /// <summary>
        /// Constructor is available internally.
        /// </summary>
        /// <param name="native">Pointer to the native instance.</param>
        internal unsafe NativeSurfaceBase(selriren.Surface* native) : base(native)
        {
        }
    }
}
