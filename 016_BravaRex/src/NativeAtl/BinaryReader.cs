using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace NativeAtl
{
    /// <summary>
    /// Native binary reader over a copy of serialized bytes. The managed side only opens it over
    /// a stream or an array and hands out the native pointer; the reading is native.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal unsafe partial struct BinaryReader : IDisposable
    {
        private BinaryReader* native;

        /// <summary>
        /// Reads the stream from its current position to its end.
        /// </summary>
        public BinaryReader(Stream stream)
            : this(ReadToEnd(stream))
        {
        }

        public BinaryReader(byte[] data)
        {
            fixed (byte* bytes = data)
            {
                native = Module1.CreateBinaryReader(bytes, (ulong)data.Length);
            }
        }

        /// <summary>
        /// Valid only until the reader is disposed.
        /// </summary>
        public void* Native
        {
            get { return native; }
        }

        public void Dispose()
        {
            if (native != null)
            {
                Module1.DestroyBinaryReader(native);
                native = null;
            }
        }

        private static byte[] ReadToEnd(Stream stream)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
