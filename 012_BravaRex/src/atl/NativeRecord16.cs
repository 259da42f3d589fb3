using System.Runtime.InteropServices;

namespace atl
{
    // Layout of the 16-byte native record the writer's destructor (Module1.bhg) takes.
    [StructLayout(LayoutKind.Sequential, Size=16)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct NativeRecord16 {
        private long _storage;
    }
}
