/*
 * Holds 48 bytes of native state that managed code cannot read, the same size as Error, IoError
 * and RuntimeError.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class OutOfMemoryError
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct OutOfMemoryError {
        /// <summary>
        /// Size, not this field, sets the footprint.
        /// </summary>
        private long _storage;
    }
}
