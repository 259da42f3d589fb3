using System;
using System.Runtime.InteropServices;

namespace Garmetra
{
	/// <summary>
	/// Default binary stream reader.
	/// Allows both direct memory and binary blob sources.
	/// </summary>
	public unsafe class Reader: IBinaryReader
	{
		private int position = 0;
		private byte* stream = null;
		
		public bool EndOfStream => position >= streamSize;

		public int Position => position;

		public IntPtr Data => new IntPtr(stream - position);

		/// <summary>
		/// Initializes reader that reads array at specified pointer.
		/// Caller must make sure the array is not destroyed before reading is done.
		/// </summary>
		private int streamSize = int.MaxValue;
		public Reader(byte *stream, int streamSize = int.MaxValue)
		{
			if (stream == null) throw new ArgumentNullException(nameof(stream));
			if (streamSize < 0) throw new ArgumentException("Negative value of serialized stream data length.");
			this.stream = stream;
			this.streamSize = streamSize;
			this.position = 0;
		}
		
		void EnsureNotEnd (int requiredSize)
		{
			if (requiredSize > (streamSize - position))
			{
				throw new StreamOverrunException();
			}
		}

		void Align(int wordSize)
		{
			int diff = (int)((wordSize - ((new IntPtr(stream).ToInt64()) % wordSize)) % wordSize);
			EnsureNotEnd(diff);
			this.stream += diff;
			position += diff;
		}

		public int ReadI32()
		{
			EnsureNotEnd(4);
			int value = *((int *)stream);
			stream += 4;
			position += 4;
			return value;
		}
		
		public long ReadI64()
		{
			EnsureNotEnd(8);
			long value = *((long*)stream);
			stream += 8;
			position += 8;
			return value;
		}
		
		public float ReadF32()
		{
			EnsureNotEnd(4);
			float value = *((float*)stream);
			stream += 4;
			position += 4;
			return value;
		}
		
		public double ReadF64()
		{
			EnsureNotEnd(8);
			double value = *((double*)stream);
			stream += 8;
			position += 8;
			return value;
		}
	
		public string ReadString()
		{
			// Read size	
			int size = ReadI32();
			if (size < 0) throw new StreamDataException();
			// Read string
			int dataSize = checked(size * 2 + 2);
			EnsureNotEnd(dataSize);
			string result = Marshal.PtrToStringUni(new IntPtr(stream), size);
			stream += dataSize;
			position += dataSize;
			// Align string to 4 bytes
			Align(4);
			return result;
		}
		
		public byte[] ReadBlob(int size)
		{
			if (size < 0) throw new ArgumentException("Negative blob size in binary reader ReadBlob().");
			EnsureNotEnd(size);
			byte[] result = new byte[size];
			Marshal.Copy(new IntPtr(stream), result, 0, size);
			stream += size;
			position += size;
			Align(4);
			return result;
		}
		
		public bool ReadBool()
		{
			return ReadI32() != 0;
		}

		public void SkipBlob(int size)
		{
			if (size < 0) throw new ArgumentException("Negative blob size in binary reader ReadBlob().");
			EnsureNotEnd(size);
			stream += size;
			position += size;
			Align(4);
		}
		
		public void SkipI32(int count = 1)
		{
			int size = 4 * count;
			EnsureNotEnd(size);
			stream += size;
			position += size;
			Align(4);
		}
		
		public void SkipI64(int count = 1)
		{
			int size = 8 * count;
			EnsureNotEnd(size);
			stream += size;
			position += size;
			Align(4);
		}
		
		public void SkipBool(int count = 1)
		{
			SkipI32(count);
		}
		
		public void SkipString(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				// Read size	
				int size = ReadI32();
				if (size < 0) throw new StreamDataException();
				int dataSize = checked(size * 2 + 2);
				EnsureNotEnd(dataSize);
				stream += dataSize;
				position += dataSize;
				Align(4);
			}
		}

		public void SkipF32(int count = 1)
		{
			int size = 4 * count;
			EnsureNotEnd(size);
			stream += size;
			position += size;
			Align(4);
		}
		
		public void SkipF64(int count = 1)
		{
			int size = 8 * count;
			EnsureNotEnd(size);
			stream += size;
			position += size;
			Align(4);
		}
		
		public Type SkipTo(Type type, string propertyName)
		{
			switch (type.Kind)
			{
				case TypeKind.CONDITIONAL:
				{
					if (ReadBool())
					{
						return SkipTo(type.asConditionalType().ItemType, propertyName);
					}
				}
				break;
				case TypeKind.OPTIONAL:
				{
					if (ReadBool())
					{
						return SkipTo(type.asOptionalType().ItemType, propertyName);
					}
				}
				break;
				case TypeKind.STRUCT:
				{
					StructType st = type.asStructType();
					for (int i = 0; i < st.FieldCount; i++)
					{
						if (propertyName.Equals(st.GetFieldName(i)))
						{
							return st.GetFieldType(i);
						}
						else if (propertyName.StartsWith(st.GetFieldName(i) + "."))
						{
							return SkipTo(st.GetFieldType(i), propertyName.Substring(propertyName.IndexOf('.') + 1));
						}
						else
						{
							Skip(st.GetFieldType(i));
						}
					}
				}
				break;
				case TypeKind.TYPEREF:
				case TypeKind.TYPEDEF:
				{
					return SkipTo(type.GetRootType(), propertyName);
				}
			}
			return new NullType();
		}
		
		public void Skip(Type type, int count)
		{
			switch (type.Kind)
			{
				case TypeKind.BOOL: SkipBool(count); break;
				case TypeKind.DOUBLE: SkipF64(count); break;
				case TypeKind.ENUM:
				case TypeKind.INT: SkipI32(count); break;
				case TypeKind.FLOAT: SkipF32(count); break;
				case TypeKind.LONG: SkipI64(count); break;
				case TypeKind.STRING: SkipString(count); break;
				case TypeKind.STRUCT:
				{
					if (type.asStructType().HasConstBinarySize)
					{
						SkipBlob(type.asStructType().GetDataSize() * count);
						break;
					}
				}
				goto default;
				case TypeKind.TYPEREF:
				case TypeKind.TYPEDEF:
				{
					if (type.Name != "Path")
					{
						Skip(type.GetRootType(), count);
						break;
					}
				}
				goto default;
				default:
					for (int i = 0; i < count; i++)
					{
						Skip(type);
					}
					break;
			}
		}
		
		public void Skip(Type type)
		{
			switch (type.Kind)
			{
				case TypeKind.BLOB:
				{
					int size = ReadI32();
					long ptr = ReadI64();
					if (ptr == 0)
					{
						SkipBlob(size);
					}
				}
				break;
				case TypeKind.BOOL:
				{
					SkipBool();
				}
				break;
				case TypeKind.CONDITIONAL:
				{
					if (ReadBool())
					{
						Skip(type.asConditionalType().ItemType);
					}
				}
				break;
				case TypeKind.DOUBLE:
				{
					SkipF64();
				}
				break;
				case TypeKind.ENUM:
				case TypeKind.INT:
				{
					SkipI32();
				}
				break;
				case TypeKind.FLOAT:
				{
					SkipF32();
				}
				break;
				case TypeKind.LIST:
				{
					int count = ReadI32();
					Type itemType = type.asListType().ItemsType;
					switch (itemType.GetRootType().Kind)
					{
						case TypeKind.BOOL:
						case TypeKind.ENUM:
						case TypeKind.INT:
							SkipI32(count); break;
						case TypeKind.LONG: SkipI64(count); break;
						case TypeKind.FLOAT: SkipF32(count); break;	
						case TypeKind.DOUBLE: SkipF64(count); break;
						default:
							for (int i = 0; i < count; ++i)
							{
								Skip(itemType);
							}
							break;
					}
				}
				break;
				case TypeKind.LONG:
				{
					SkipI64();
				}
				break;
				case TypeKind.OPTIONAL:
				{
					if (ReadBool())
					{
						Skip(type.asOptionalType().ItemType);
					}
				}
				break;
				case TypeKind.STRING:
				{
					SkipString();
				}
				break;
				case TypeKind.STRUCT:
				{
					StructType st = type.asStructType();
					for (int i = 0; i < st.FieldCount; i++)
					{
						Skip(st.GetFieldType(i));
					}
				}
				break;
				case TypeKind.TYPEREF:
				case TypeKind.TYPEDEF:
				{
					Skip(type.GetRootType());
				}
				break;
				case TypeKind.UNION:
				{
					UnionType ut = type.asUnionType();	
					int tag = ReadI32();
					Skip(ut.GetType(tag));
				}
				break;
			}
		}
	}
	
}
