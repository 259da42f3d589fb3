/*
 * 28-byte sequential struct; its declared content is a single private int of 4 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 28)]
    public struct RidgeScanParams
    {
        private int storage;
    }
}
