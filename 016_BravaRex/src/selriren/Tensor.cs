/*
 * 64-byte sequential struct; its single private long fills 8 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 64)]
    public struct Tensor
    {
        private long storage;
    }
}
