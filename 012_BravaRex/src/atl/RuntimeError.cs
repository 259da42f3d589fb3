/*
 * Reserves 48 bytes for a native object and is flagged UnsafeValueType, so its storage gets
 * overrun guards.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class RuntimeError
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct RuntimeError {
        /// <summary>
        /// The remaining 40 bytes come from Size padding.
        /// </summary>
        private long _storage;
    }
}
