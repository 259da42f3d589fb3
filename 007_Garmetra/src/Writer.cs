using System;
using System.Runtime.InteropServices;

namespace Garmetra
{
	
	/// <summary>
	/// Default binary stream writer.
	/// </summary>
	public class Writer: IBinaryWriter
	{
		/// <summary>
		/// Temporary byte buffer when writing into blob.
		/// </summary>
		private Buffer buffer;
		
		void Align(int wordSize)
		{
			// Pads with zero bytes to the next multiple of wordSize, e.g. size 10 and word 4 give
			// 2 bytes, size 12 gives 0.
			int addSize = (wordSize - buffer.Size % wordSize) % wordSize;
			buffer.Extend(0, addSize);
		}
		
		public Writer()
		{
			buffer = new Buffer(16);
		}
		
		public Writer(int size)
		{
			buffer = new Buffer(size);
		}

		public void Reserve(int size)
		{
			buffer.Reserve(size);
		}

		public byte[] ExportData()
		{
			return buffer.ExportData();
		}

		public byte[] GetInternalBuffer()
		{
			return buffer.GetInternalBuffer();
		}

		public void Reset()
		{
			buffer.Reset();
		}

		// Writes a native value in one go using existing marshalling.
		public unsafe void WriteI16(ushort value)
		{
			// Copies the value's bytes as laid out in memory, so output uses host byte order.
			buffer.Extend(new IntPtr(&value), 2);
		}
		
		public unsafe void WriteI32(int value)
		{
			buffer.Extend(new IntPtr(&value), 4);
		}
		
		public unsafe void WriteI64(long value)
		{
			buffer.Extend(new IntPtr(&value), 8);
		}
		
		public unsafe void WriteF32(float value)
		{
			buffer.Extend(new IntPtr(&value), 4);
		}

		public unsafe void WriteF64(double value)
		{
			buffer.Extend(new IntPtr(&value), 8);
		}
		
		/// <summary>
		/// Layout: i32 char count, UTF-16 code units, a 2-byte zero terminator, then padding to 4.
		/// E.g. "ab" from an aligned start: 4 + 4 + 2 = 10, padded to 12.
		/// </summary>
		public unsafe void WriteString(string value)
		{
			int count = value.Length * 2;
			buffer.Reserve(buffer.Size + 4 /*string length size*/ + count + 4 /*2 bytes extra for trailing '\0' and 2 bytes extra for align 4*/);
			
			WriteI32(value.Length);
			
			fixed (char *ch = value)
			{
				buffer.Extend(new IntPtr(ch), value.Length * 2);
			}
			buffer.Extend(0, 2);
			
			Align(4);
		}

		public unsafe void WriteBlob(byte[] value)
		{
			fixed (byte *bytes = value)
			{
				buffer.Reserve(buffer.Size + value.Length + 4);
				buffer.Extend(new IntPtr(bytes), value.Length);
				// Padding keeps the next field 4-byte aligned; the extra 4 reserved bytes cover
				// it.
				Align(4);
			}
		}
		
		public void WriteBlob(IntPtr ptr, int size)
		{
			buffer.Reserve(buffer.Size + size + 4);
			buffer.Extend(ptr, size);
			Align(4);
		}
		
		public void WriteBool(bool value)
		{
			WriteI32(value ? 1 : 0);
		}
		
		// receiver of data named byte array stored at consecutive addresses.
		// wraps a byte buffer of at most 2GB.
		class Buffer
		{
			private byte[] buffer;
			
			private int size;
			
			internal Buffer(int size)
			{
				Reserve(size);
			}

			/// Returns buffer size.
			internal int Size => size;
			/// Extends buffer by one byte.
			internal void Extend(byte value)
			{
				Reserve(size + 1);
				buffer[size] = value;
				++size;
			}
			
			/// Extends buffer by some bytes.
			internal void Extend(byte value, int n)
			{
				Reserve(size + n);
				for (int i = 0; i < n; ++i)
				{
					buffer[size + i] = value;
				}
				size += n;
			}

			/// Extends buffer by some bytes.
			internal void Extend(IntPtr srcPtr, int srcSize)
			{
				// Zero or negative sizes are ignored, so an empty blob writes only padding.
				if (srcSize <= 0) return;
				int newSize = size + srcSize;
				Reserve(newSize);
				Marshal.Copy(srcPtr, buffer, size, srcSize);
				size = newSize;
			}
			
			// Returns the maximum size the buffer is allowed to allocate
			internal int MaxSize()
			{
				return 2000000000;
			}
			
			internal void Reserve(int sizeToReserve)
			{
				// Checked before any growth, so an oversized request throws instead of allocating.
				if (sizeToReserve > MaxSize()) // 2GB
				{
					throw new Error("Ran out of program memory during serialization\nHint: if using a lot of large objects, like models or regions\nprefer to load them using the LoadObject filter");
				}
				if (buffer == null)
				{
					buffer = new byte[sizeToReserve];
				}
				else
				{
					if (sizeToReserve > buffer.Length)
					{
						// Growth doubles but is capped at MaxSize, e.g. a length of 1.5e9 grows to
						// 2e9. The cap still covers the request because it passed the check above.
						int newAllocSize = Math.Max(buffer.Length * 2, sizeToReserve);
						
						if (buffer.Length > MaxSize() - buffer.Length)
						{
							newAllocSize = MaxSize();
						}
						
						var buffer2 = new byte[newAllocSize];
						// Only the first size bytes hold data, so only those are copied.
						Array.Copy(buffer, buffer2, size);
						buffer = buffer2;
					}
				}
			}
			
			internal byte[] ExportData()
			{
				byte[] exported = new byte[this.size];
				Array.Copy(this.buffer, exported, this.size);
				return exported;
			}
			
			internal byte[] GetInternalBuffer()
			{
				// Returns the backing array itself. It can be longer than Size, and it is replaced
				// on growth.
				return this.buffer;
			}
			
			internal void Reset()
			{
				// Keeps the allocation; the old bytes remain until they are overwritten.
				this.size = 0;
			}
		}
		
	}
	
}
