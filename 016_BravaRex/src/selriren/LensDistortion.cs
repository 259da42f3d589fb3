using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 48-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 48)]
    public struct LensDistortion
    {
        private long storage;
    }
}
