using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 8-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 8)]
    public struct OrganicModel
    {
        private long storage;
    }
}
