/*
 * 104-byte struct with sequential layout; its one private long spans just 8 of them.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace selriren
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 104)]
    public struct PointCloudCoordinateTransform
    {
        private long storage;
    }
}
