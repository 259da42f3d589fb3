/*
 * 16-byte sequential value type; one private float fills 4 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 16)]
    public struct Ring2D
    {
        private float storage;
    }
}
