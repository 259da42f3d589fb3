/*
 * 36-byte struct; its single private int covers the first 4 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 36)]
    public struct Stripe1D
    {
        private int storage;
    }
}
