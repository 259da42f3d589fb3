/*
 * Opaque 40-byte native block with overrun guarding; no managed member reads its contents.
 */
using System;
using System.Runtime.InteropServices;
using Garmetra;

namespace atl
{
    // Wrapper for atl class String
    [StructLayout(LayoutKind.Sequential, Size=40)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct String {
        /// <summary>
        /// Size pads this 8-byte field to 40 bytes.
        /// </summary>
        private long _storage;
    }
}
