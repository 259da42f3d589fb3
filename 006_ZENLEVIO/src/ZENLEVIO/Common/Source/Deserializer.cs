using System;
using System.Collections.Generic;

namespace ZENLEVIO.Common.Source
{
    /// <summary>
    /// Reads values in the same order and widths Serializer writes them, advancing a cursor over
    /// the buffer. Integers use the machine byte order of BitConverter on both sides.
    /// </summary>
    public class Deserializer
    {
        private int _pos;
        private readonly byte[] _data;

        /// <summary>
        /// Lets callers detect optional trailing fields, as BroadcastController does for
        /// ConnectedClient.
        /// </summary>
        public bool HasDataToRead => _pos < _data.Length;

        public Deserializer(byte[] data, int position = 0)
        {
            _pos = position;
            _data = data;
        }

        public byte ReadByte()
        {
            // Only ReadByte and ReadBool check bounds here. ReadInt32 and ReadInt64 leave overruns
            // to BitConverter, which also throws an ArgumentException subtype.
            if (_pos < 0 || _pos >= _data.Length)
            {
                throw new ArgumentException();
            }

            var result = _data[_pos];
            _pos += 1;
            return result;
        }

        public int ReadInt32()
        {
            var result = BitConverter.ToInt32(_data, _pos);
            _pos += 4;
            return result;
        }

        public long ReadInt64()
        {
            var result = BitConverter.ToInt64(_data, _pos);
            _pos += 8;
            return result;
        }

        public bool ReadBool()
        {
            if (_pos < 0 || _pos >= _data.Length)
            {
                throw new ArgumentException();
            }

            var result = _data[_pos] != 0;
            _pos += 1;
            return result;
        }

        /// <summary>
        /// Layout is an int32 count followed by that many length-prefixed strings. Zero gives an
        /// empty list.
        /// </summary>
        public List<string> ReadStringArray()
        {
            var result = new List<string>();
            var count = ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var data = ReadString();
                result.Add(data);
            }

            return result;
        }

        /// <summary>
        /// The length prefix counts bytes, not characters. Each char is two bytes, so "ab" is
        /// stored as a prefix of 4 followed by 4 bytes.
        /// </summary>
        public string ReadString()
        {
            var byteLength = ReadInt32();
            if (byteLength == 0)
            {
                return "";
            }

            if (_pos + byteLength > _data.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            var bytes = new byte[byteLength];
            for (var i = 0; i < byteLength; i++)
            {
                bytes[i] = _data[_pos + i];
            }

            _pos += byteLength;
            // An odd byte length drops the last byte, because the char array only has length/2
            // slots.
            var text = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, text, 0, bytes.Length);
            return new string(text);
        }

        /// <summary>
        /// The field order must match the MyFileInfo branch of Serializer.SerializeObject: name,
        /// type, size, binary time.
        /// </summary>
        public MyFileInfo ReadFileInfo()
        {
            var fileName = ReadString();
            var type = (FileType)ReadInt32();
            var size = ReadInt64();
            var lastAccessTime = DateTime.FromBinary(ReadInt64());
            return new MyFileInfo
            {
                FileName = fileName,
                FileType = type,
                Size = size,
                LastAccessTime = lastAccessTime
            };
        }

        public List<MyFileInfo> ReadFileInfoList()
        {
            var counter = ReadInt32();
            var result = new List<MyFileInfo>();
            for (var i = 0; i < counter; i++)
            {
                var file = ReadFileInfo();
                result.Add(file);
            }

            return result;
        }

        /// <summary>
        /// Reads the fields in the order Serializer writes them for DirectoryFileList: directory,
        /// error message, then the file list.
        /// </summary>
        public DirectoryFileList ReaDirectoryFileList()
        {
            return new DirectoryFileList
            {
                Directory = ReadString(),
                ErrorMessage = ReadString(),
                Files = ReadFileInfoList()
            };
        }

        public Version ReadVersion()
        {
            var major = ReadInt32();
            var minor = ReadInt32();
            var build = ReadInt32();
            var revision = ReadInt32();

            return new Version(major, minor, build, revision);
        }

        public ArraySegment<byte> ReadRawData()
        {
            var size = ReadInt32();
            // Returns a view over the shared buffer without copying, so the caller must not keep
            // it after the buffer is reused. A size running past the end makes the ArraySegment
            // constructor throw.
            var result = new ArraySegment<byte>(_data, _pos, size);
            _pos += size;

            return result;
        }
    }
}
