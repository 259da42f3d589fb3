/*
 * Sequential 80-byte value type; its only field, a private long, fills the first 8 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 80)]
    public struct PinholeCameraModel
    {
        private long storage;
    }
}
