/*
 * Opaque 24-byte native block, handed by pointer to managed reader wrappers.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class BinaryReader
    [StructLayout(LayoutKind.Sequential, Size=24)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct BinaryReader {
        /// <summary>
        /// Names 8 bytes; Size pads the struct to 24.
        /// </summary>
        private long _storage;
    }
}
