using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 32-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 32)]
    public struct PathFittingField
    {
        private long storage;
    }
}
