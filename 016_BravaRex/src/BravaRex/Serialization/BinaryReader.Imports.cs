using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace NativeAtl
{
    /// <summary>
    /// The native reads of the serializer, one import a type.
    /// </summary>
    internal unsafe partial struct BinaryReader
    {
        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern NativeAtl.BinaryReader* next(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern NativeAtl.BinaryReader* next(byte[] p0);
    }
}
