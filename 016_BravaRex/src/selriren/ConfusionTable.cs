using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque 328-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 328)]
    public struct ConfusionTable
    {
        private long storage;
    }
}
