/*
 * Opaque 36-byte value type that reserves storage for a native C++ class instance, with only its
 * size visible to managed code.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

/// <summary>
/// The explicit Size sets 36 bytes, and UnsafeValueType marks the struct as holding an unsafe
/// buffer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[global::System.Runtime.CompilerServices.NativeCppClass]
[global::System.Runtime.CompilerServices.UnsafeValueType]
internal struct NativeLong36
{
	
	private Int64 storage;
}
