using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BravaRex.Garmetra
{
    // The Garmetra stream members of the native binary reader and writer: each value is read
    // from or written to the native buffer.

    public partial class BinaryWriter
    {
        public unsafe BinaryWriter(BinaryMode mode)
            : base(Module1.CreateDataWriter((int)mode))
        {
        }

        /// <summary>
        /// Address of the bytes written so far; valid until the next write or disposal.
        /// </summary>
        public unsafe IntPtr Buffer
        {
            get { return new IntPtr(Module1.GetDataWriterBuffer(GetNativePtr())); }
        }

        /// <summary>
        /// Copies the bytes written so far into a new array.
        /// </summary>
        public unsafe byte[] ExportData()
        {
            int size = Module1.GetDataWriterSize(GetNativePtr());
            byte[] data = new byte[size];
            Marshal.Copy(Buffer, data, 0, size);
            return data;
        }

        public unsafe void Reserve(int size)
        {
            Module1.BinaryWriterReserve(GetNativePtr(), size);
        }

        public unsafe void WriteI32(int value)
        {
            Module1.BinaryWriterWriteI32(GetNativePtr(), value);
        }

        public unsafe void WriteI64(long value)
        {
            Module1.BinaryWriterWriteI64(GetNativePtr(), value);
        }

        public unsafe void WriteF32(float value)
        {
            Module1.BinaryWriterWriteF32(GetNativePtr(), value);
        }

        public unsafe void WriteF64(double value)
        {
            Module1.BinaryWriterWriteF64(GetNativePtr(), value);
        }

        public unsafe void WriteBlob(byte[] buffer)
        {
            fixed (byte* bytes = buffer)
            {
                Module1.BinaryWriterWriteBlob(GetNativePtr(), bytes, buffer.Length);
            }
        }

        public unsafe void WriteBlob(IntPtr ptr, int size)
        {
            Module1.BinaryWriterWriteBlob(GetNativePtr(), (byte*)ptr.ToPointer(), size);
        }

        public unsafe void WriteString(string value)
        {
            Module1.BinaryWriterWriteString(GetNativePtr(), value);
        }

        public unsafe void WriteBool(bool value)
        {
            Module1.BinaryWriterWriteBool(GetNativePtr(), value);
        }
    }

    public partial class BinaryReader
    {
        /// <summary>
        /// Reads the serialized data at the address; External copies it, Internal reads it in
        /// place, so the memory must then stay valid while the read objects live.
        /// </summary>
        public unsafe BinaryReader(IntPtr data, BinaryMode mode)
            : this(data, mode, int.MaxValue)
        {
        }

        public unsafe BinaryReader(IntPtr data, BinaryMode mode, int size)
            : base(Module1.CreateDataReader(data.ToPointer(), (int)mode, size))
        {
        }

        public unsafe int ReadI32()
        {
            return Module1.BinaryReaderReadI32(GetNativePtr());
        }

        public unsafe long ReadI64()
        {
            return Module1.BinaryReaderReadI64(GetNativePtr());
        }

        public unsafe float ReadF32()
        {
            return Module1.BinaryReaderReadF32(GetNativePtr());
        }

        public unsafe double ReadF64()
        {
            return Module1.BinaryReaderReadF64(GetNativePtr());
        }

        public unsafe byte[] ReadBlob(int size)
        {
            byte[] buffer = new byte[size];
            fixed (byte* bytes = buffer)
            {
                Module1.BinaryReaderReadBlob(GetNativePtr(), bytes, size);
            }
            return buffer;
        }

        public unsafe string ReadString()
        {
            return Module1.BinaryReaderReadString(GetNativePtr());
        }

        public unsafe bool ReadBool()
        {
            return Module1.BinaryReaderReadBool(GetNativePtr());
        }
    }
}
