using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 24-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 24)]
    public struct CircleFittingMap
    {
        private long storage;
    }
}
