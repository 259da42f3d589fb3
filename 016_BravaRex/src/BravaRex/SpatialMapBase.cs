/*
 * Gives spatial map wrappers equality based on native contents. The other side may be any
 * NativeSpatialMapHandle. Two empty (null) maps are equal and an empty map never equals a
 * non-empty one. Only when both pointers are non-null does Module1.TestSpatialMapEqual decide.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace BravaRex
{
    // A common base class for spatial maps compared by their native data.
    public abstract class SpatialMapBase : NativeSpatialMapWrapper
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            NativeSpatialMapHandle myOther;
            myOther = other as NativeSpatialMapHandle;
            if (myOther == null) {
                return false;
            }
            // This check runs before any native call, so TestSpatialMapEqual below only ever
            // receives two non-null pointers.
            if ((GetNativePtr() == null) && (myOther.GetNativePtr() == null)) {
                return (true);
            }
            if ((GetNativePtr() != null) && (myOther.GetNativePtr() != null)) {
                selriren.SpatialMap *lhs = GetNativeRef();
                selriren.SpatialMap *rhs = myOther.GetNativeRef();
                bool res = Module1.TestSpatialMapEqual(lhs, rhs);
                // Both objects must stay alive until the native comparison finishes, or
                // finalization could release a map mid-call.
                GC.KeepAlive(this);
                GC.KeepAlive(myOther);
                return (res);
            }
            GC.KeepAlive(this);
            return (false);
        }
        /// <summary>
        /// The hash depends only on the runtime type, never on map data. Because of this, maps that
        /// compare equal always hash alike, even after SetPtr or Reset change their contents.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return (GetType().GetHashCode());
        }
        internal unsafe SpatialMapBase(selriren.SpatialMap *native) : base(native)
        {
        }
    }
}
