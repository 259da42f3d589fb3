/*
 * Wraps a native character sample. The constructor fills it from a string and a Region's native
 * pointer. Equality checks for null pointers before deferring to Module1.zn, and assignment goes
 * either through Module1.zg or through SetPtr. GC.KeepAlive after each native call keeps the
 * wrappers from being finalized mid-call.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Образец распознаваемого символа
    /// </summary>
    [DebuggerDisplay("Character={Character}, Valid={Valid}")]
    public partial class CharacterSample : CharacterSampleValue
    {
        private readonly BravaRex.Region m_sample;

        /// <summary>
        /// A sample of the given character drawn by the given region; the native sample takes a
        /// copy of the region.
        /// </summary>
        public unsafe CharacterSample(string character, BravaRex.Region sample)
            : this()
        {
            // A null sample throws NullReferenceException and a disposed one throws
            // ObjectDisposedException, both before the native call.
            Module1.ResetCharacterSample(GetNativeRef(), character, sample.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(sample);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(CharacterSample lhs, CharacterSample rhs)
        {
            if (lhs == null) 
                return rhs == null;
            return lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Equals(CharacterSample other)
        {
            AssertDisposed();
            if (other == null) 
                return false;
            selriren.CharacterSample* lptr = GetNativeRef();
            selriren.CharacterSample* rptr = other.GetNativeRef();
            // A null pointer on either side reduces this to pointer identity, so two empty samples
            // are equal and an empty one never matches a live one.
            bool equal = (lptr == null || rptr == null) ? lptr == rptr : Module1.zn(lptr, rptr);
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return equal;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null) 
                return false;
            if (GetType() != obj.GetType()) 
                return false;
            return Equals((CharacterSample)obj);
        }

        [SpecialName]
        public unsafe void op_Assign(CharacterSample rhs)
        {
            AssertDisposed();
            // An owning rhs goes through Module1.zg with both pointers, while a non-owning rhs has
            // its raw pointer passed to SetPtr with false.
            if (rhs.IsDataOwner)
            {
                selriren.CharacterSample* rhsptr = rhs.GetNativeRef();
                Module1.zg(GetNativeRef(), rhsptr);
            }
            else
                SetPtr(rhs.GetNativePtr(), false);
        }

        public void ReservedHook()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The finally runs the m_sample disposal even when the base release throws;
                    // the finalizer path runs only the base.
                    base.Dispose(true);
                }
                finally
                {
                    m_sample?.Dispose();
                }
            }
            else
                base.Dispose(false);
        }
    }
}

internal partial class Module1
{
    /// <summary>
    /// Implemented outside managed code, so its pointer arguments must stay valid for the whole
    /// call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetCharacterSample(selriren.CharacterSample* p0, string p1, selriren.Region* p2);
}
