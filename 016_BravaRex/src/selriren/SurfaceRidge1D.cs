/*
 * 20-byte sequential struct; the single private int spans its first 4 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 20)]
    public struct SurfaceRidge1D
    {
        private int storage;
    }
}
