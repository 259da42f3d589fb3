using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// This class contains a result of scanning a QR code.
    /// The object owns:
    /// - text
    /// - position
    /// </summary>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("Text={Text}, Version={Version}")]
#endif
    public class QRCode : QRCodeBase
    {
        private readonly Path m_position;

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(QRCode lhs, QRCode rhs)
        {
            return (lhs == null ? rhs == null : lhs.Equals(rhs));
        }

        /// <summary>
        /// This function checks whether other code is equal to this code. Only two empty codes are equal to each other.
        /// Two initialized codes are equal if text, version of the code, its position (default results are equal to each
        /// other), and error correction level are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override unsafe bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null) {
                return false;
            }
            Type t;
            t = obj.GetType();
            if (GetType() != t) {
                return false;
            }
            return (this.Equals(((QRCode)(obj))));
        }
        /// <summary>
        /// This function checks whether other code is equal to this code. Only two empty codes are equal to each other.
        /// Two initialized codes are equal if text, version of the code, its position (default results are equal to each
        /// other), and error correction level are equal.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public unsafe bool Equals(QRCode other)
        {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            selriren.QRCode *lhs = GetNativeRef();
            selriren.QRCode *rhs = other.GetNativeRef();
            bool res = (lhs == null || rhs == null) ? lhs == rhs : Module1.aln(lhs, rhs);
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return (res);
        }
        /// <summary>
        /// Copies the object.
        /// </summary>
        [SpecialNameAttribute]
        public unsafe void op_Assign(QRCode rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner) {
                selriren.QRCode *res = rhs.GetNativeRef();
                Module1.all(GetNativeRef(), res);
            } else {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
        /// <summary>
        /// Copies the object.
        /// </summary>
        public QRCode(
                    [Optional, DefaultParameterValue(null)] BravaRex.QRCode other) : 
                this()
        {
            if (other != null) {
                op_Assign(other);
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public unsafe QRCode() : 
                base(null)
        {
        }

        public void Placeholder()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
                // Dispose managed objects by calling their Dispose() methods and deregistering events that
                // were registered by this object and are statically rooted (i.e. event is part of another
                // longer living managed object, so this object will not get finalized by GC).
                // Dispose unmanaged objects by calling their corresponding native Free/Destroy functions.
                try {
                    // position has its own Dispose which performs explicit cleanup of the object.
                } finally {
                    try {
                        base.Dispose(true);
                    } finally {
                        // Dispose the position
                        if (m_position != null) {
                            m_position.Dispose();
                        }
                    }
                }
            } else {
                base.Dispose(false);
            }
        }
    }
}
