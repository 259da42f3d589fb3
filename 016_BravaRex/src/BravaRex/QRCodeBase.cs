/*
 * Gives QR code wrappers value equality based on their native data. Any NativeResource3 is
 * accepted as the other side, not only QRCodeBase subclasses. Two null native pointers count as
 * equal, a null and a non-null pointer count as unequal, and two non-null pointers are compared by
 * Module1.aln.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace BravaRex
{
    // A common base class for QR code results compared by their native data.
    public abstract class QRCodeBase : NativeResourceWrapper
    {
        internal unsafe QRCodeBase(selriren.QRCode *native) : 
                base(native)
        {
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            NativeResource3 myOther;
            myOther = other as NativeResource3;
            if (myOther == null) {
                return false;
            }
            if ((GetNativePtr() == null) && (myOther.GetNativePtr() == null)) {
                return (true);
            }
            if ((GetNativePtr() != null) && (myOther.GetNativePtr() != null)) {
                selriren.QRCode *lhs = GetNativeRef();
                selriren.QRCode *rhs = myOther.GetNativeRef();
                bool res = Module1.aln(lhs, rhs);
                // Keeps both wrappers reachable until the native comparison returns, so neither
                // can be finalized while its pointer is in use.
                GC.KeepAlive(this);
                GC.KeepAlive(myOther);
                return (res);
            }
            GC.KeepAlive(this);
            return (false);
        }

        /// <summary>
        /// Every instance of one runtime type hashes alike, so objects that Equals calls equal
        /// always share a hash, whatever their native contents.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return (GetType().GetHashCode());
        }
    }
}
