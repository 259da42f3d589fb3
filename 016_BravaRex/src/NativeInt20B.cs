/*
 * Opaque 20-byte value type that reserves storage for a native C++ class instance.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Size fixes the struct at 20 bytes even though its one field holds only 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeInt20B
{
	
	private Int32 storage;
}
