using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 72-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 72)]
    public struct Heatmap
    {
        private long storage;
    }
}
