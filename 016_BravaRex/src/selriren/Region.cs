/*
 * 24-byte sequential struct; the single private long fills its first 8 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 24)]
    public struct Region
    {
        private long storage;
    }
}
