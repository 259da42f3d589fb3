using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Native holder of one managed object handle (the module's load-error message); layout only.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeHandle
{
	private long data;
}
