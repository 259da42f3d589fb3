/*
 * Exposes the native writer pointer held by NativeWriterBase as an IntPtr, throwing
 * ObjectDisposedException once the writer is disposed.
 */
using System;

namespace BravaRex.Garmetra
{
    public partial class BinaryWriter : NativeWriterBase, global::Garmetra.IBinaryWriter
    {
        public IntPtr NativeWriter
        {
            get
            {
                unsafe
                {
                    return new IntPtr(this.GetNativePtr());
                }
            }
        }
    }
}
