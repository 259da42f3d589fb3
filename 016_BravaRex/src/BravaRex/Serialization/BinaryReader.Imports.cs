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

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, long* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, long* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, int* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, int* p1);

        /// <summary>
        /// Frees a reader that next made.
        /// </summary>
        internal void delete()
        {
            fixed (BinaryReader* self = &this)
            {
                Module1.DestroyBinaryReader(self);
            }
        }
    }
}
