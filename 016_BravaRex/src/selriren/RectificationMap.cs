/*
 * 40-byte value type with sequential layout and one private 8-byte long field.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 40)]
    public struct RectificationMap
    {
        private long storage;
    }
}
