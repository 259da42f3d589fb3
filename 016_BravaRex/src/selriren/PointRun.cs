/*
 * 6-byte struct; the single private short fills its first 2 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 6)]
    public struct PointRun
    {
        private short storage;
    }
}
