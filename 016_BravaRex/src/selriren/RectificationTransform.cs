/*
 * 144-byte struct, the largest size here; its private long covers 8 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 144)]
    public struct RectificationTransform
    {
        private long storage;
    }
}
