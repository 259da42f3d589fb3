using System.Runtime.InteropServices;

namespace selriren
{
    /// <summary>
    /// Native implementation object an edge model points to; the wrappers only move the pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Size = 8)]
    public struct EdgeModelImpl
    {
        private long storage;
    }
}
