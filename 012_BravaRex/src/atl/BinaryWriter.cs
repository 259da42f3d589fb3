/*
 * Reserves 32 bytes for a native object without exposing its layout.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class BinaryWriter
    [StructLayout(LayoutKind.Sequential, Size=32)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct BinaryWriter {
        /// <summary>
        /// Names 8 bytes; Size pads the struct to 32.
        /// </summary>
        private long _storage;
    }
}
