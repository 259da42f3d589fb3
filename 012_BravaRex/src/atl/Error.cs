/*
 * Reserves 48 bytes for a native object; UnsafeValueType makes the runtime guard its storage
 * against overruns.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class Error
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct Error {
        /// <summary>
        /// Names only 8 of the 48 bytes.
        /// </summary>
        private long _storage;
    }
}
