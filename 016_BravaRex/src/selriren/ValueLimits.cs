/*
 * 32-byte sequential value type; the private long declared inside covers the first 8.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 32)]
    public struct ValueLimits
    {
        private long storage;
    }
}
