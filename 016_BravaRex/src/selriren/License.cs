using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 224-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 224)]
    public struct License
    {
        private long storage;
    }
}
