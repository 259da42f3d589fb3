/*
 * Opaque 48-byte native block laid out sequentially, with overrun checks from UnsafeValueType.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class IoError
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct IoError {
        /// <summary>
        /// Only these first 8 bytes have a name.
        /// </summary>
        private long _storage;
    }
}
