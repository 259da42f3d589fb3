using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    /// <summary>
    /// Opaque 96-byte native block; Size sets the length, the field only alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 96)]
    internal struct Surface
    {
        private long storage;
    }
}
