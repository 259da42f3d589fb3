/*
 * Opaque 24-byte native block, the same footprint as atl.BinaryReader.
 */
using System.Runtime.InteropServices;
using Garmetra;

namespace std
{
    // Wrapper for std class exception
    [StructLayout(LayoutKind.Sequential, Size=24)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct exception {
        /// <summary>
        /// Size pads this 8-byte field to 24 bytes.
        /// </summary>
        private long _storage;
    }
}
