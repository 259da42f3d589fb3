/*
 * 12-byte struct with sequential layout; one private float fills the first 4 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 12)]
    public struct ProfileSection
    {
        private float storage;
    }
}
