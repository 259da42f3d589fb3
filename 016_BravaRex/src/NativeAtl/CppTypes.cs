/*
 * Declares fixed-size value layouts for native records: each struct holds one long, but its Size
 * attribute reserves the whole native size, so pointers to it can be cast and passed to the
 * Module1 helpers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeAtl
{
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct NativeRecord
    {
        private long data;

        public static unsafe void ReleaseNative(NativeRecord* record)
        {
            Module1.DestroyString((String*)record);
        }
    }
}

namespace selriren
{
    /// <summary>
    /// These 16 bytes match the size NativeMatrixHandle passes to delete when it frees a matrix.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    public struct Matrix
    {
        private long data;

        public static unsafe void CopyFrom(Matrix* destination, Matrix* source)
        {
            Module1.CopyMatrixData((NativeAtl.NativeRecordA2*)destination,
                (NativeAtl.NativeRecordA2*)source);
        }

        public static unsafe void DestroyMatrix(Matrix* matrix)
        {
            Module1.DestroyMatrixData((NativeAtl.NativeRecordA2*)matrix);
        }
    }
}
