/*
 * 72-byte sequential struct; its private long covers only the first 8.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 72)]
    public struct QRCode
    {
        private long storage;
    }
}
