using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.InteropServices;

/// <summary>
/// Imports of the native library's core (surfaces, file enumeration).
/// </summary>
internal static unsafe partial class NativeCore
{
	/// <summary>
	/// Native state of a file enumeration; layout only.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct EnumerateFilesStateBase
	{
		private long data;
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_releaseRef(selriren.Surface* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool Surface_equals(selriren.Surface* p0, selriren.Surface* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_reset_float(selriren.Surface* p0, int p1, int p2, float[] p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_reset_int32(selriren.Surface* p0, int p1, int p2, int[] p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_reset_int16(selriren.Surface* p0, int p1, int p2, short[] p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_reset_uint16(selriren.Surface* p0, int p1, int p2, ushort[] p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_reset_int8(selriren.Surface* p0, int p1, int p2, sbyte[] p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_reset_uint8(selriren.Surface* p0, int p1, int p2, byte[] p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void Surface_opEqual(selriren.Surface* p0, selriren.Surface* p1);
}
