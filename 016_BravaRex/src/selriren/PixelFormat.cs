/*
 * 8-byte sequential struct whose single private int occupies half its size.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 8)]
    public struct PixelFormat
    {
        private int storage;
    }
}
