using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Opaque native block; the wrappers only pass it by pointer, so its length is not known here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 8)]
    public struct Line3D
    {
        private long storage;
    }
}
