/*
 * 56-byte struct with sequential layout; its only field, a private long, spans 8 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 56)]
    public struct WeaverModelId
    {
        private long storage;
    }
}
