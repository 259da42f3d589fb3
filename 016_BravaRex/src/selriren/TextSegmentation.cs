/*
 * 208-byte struct, laid out sequentially; its one private long spans just 8 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 208)]
    public struct TextSegmentation
    {
        private long storage;
    }
}
