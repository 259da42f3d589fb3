using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native records of the C runtime that the module's imports take by pointer; layout only.

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __std_exception_data
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _s__ThrowInfo
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
	private long data;
}

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	[NativeCppClass]
	internal struct nothrow_t
	{
		private byte data;
	}
}
