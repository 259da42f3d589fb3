using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 56-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 56)]
    public struct Image
    {
        private long storage;
    }
}
