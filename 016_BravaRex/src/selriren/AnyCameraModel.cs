using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 112-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 112)]
    public struct AnyCameraModel
    {
        private long storage;
    }
}
