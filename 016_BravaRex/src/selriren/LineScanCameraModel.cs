using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 104-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 104)]
    public struct LineScanCameraModel
    {
        private long storage;
    }
}
