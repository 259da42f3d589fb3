using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 136-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 136)]
    public struct FileEnumItem
    {
        private long storage;
    }
}
