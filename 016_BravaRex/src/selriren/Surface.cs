using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    /// <summary>
    /// Opaque 96-byte native block; Size sets the length. The wrapper reads the width in place,
    /// the first field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 96)]
    internal struct Surface
    {
        internal int width;
    }
}
