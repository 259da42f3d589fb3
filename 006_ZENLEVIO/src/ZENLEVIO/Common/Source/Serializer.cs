using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENLEVIO.Common.Source
{
    /// <summary>
    /// Writes values in the binary layout that Deserializer reads back. Types with no matching
    /// branch are silently skipped.
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// Output is an int32 count followed by each object's bytes. This matches
        /// Deserializer.ReadStringArray and ReadFileInfoList.
        /// </summary>
        public static byte[] SerializeList(List<object> objects)
        {
            var sizeChecker = 0;
            var serializedObjects = new List<byte[]>();  

            // Objects count
            var countBuf = BitConverter.GetBytes(objects.Count);
            serializedObjects.Add(countBuf);
            sizeChecker += countBuf.Length;

            // Objects serialization
            foreach (var serializedObject in objects.Select(SerializeObject))
            {
                serializedObjects.AddRange(serializedObject);
                sizeChecker += serializedObject.Sum(e => e.Length);
            }

            var data = new byte[sizeChecker];

            var index = 0;
            foreach (var bytes in serializedObjects)
            {
                bytes.CopyTo(data, index);
                index += bytes.Length;
            }
            return data;
        }

        public static List<byte[]> SerializeObject(object element)
        {
            var objectSegments = new List<byte[]>();
            // Branch order matters for the byte case only. A byte must become a single byte here,
            // not fall through to another representation.
            if (element is byte @byte)
            {
                objectSegments.Add(new[] { @byte }); // NOTE: casting byte to byte[] does something different!
            }
            else if (element is int i)
            {
                objectSegments.Add(BitConverter.GetBytes(i));
            }
            else if (element is long l)
            {
                objectSegments.Add(BitConverter.GetBytes(l));
            }
            else if (element is bool @bool)
            {
                objectSegments.Add(new[] { @bool ? (byte)1 : (byte)0 });
            }
            else if (element is byte[] bytes)
            {
                // Length-prefixed in the same form that ReadRawData expects.
                objectSegments.Add(BitConverter.GetBytes(bytes.Length));
                objectSegments.Add(bytes);
            }
            else if (element is string s)
            {
                // UTF-16 code units at two bytes each, with the byte count as the prefix. For
                // example, "abc" becomes a 4-byte length of 6 followed by 6 bytes.
                var stringLength = s.Length * 2;
                var length = BitConverter.GetBytes(stringLength);
                var seg = new byte[length.Length + stringLength];
                Buffer.BlockCopy(s.ToCharArray(), 0, seg, length.Length, stringLength);
                length.CopyTo(seg, 0);
                objectSegments.Add(seg);
            }
            else if (element is string[] text)
            {
                objectSegments.Add(SerializeList(text.OfType<object>().ToList()));
            }
            else if (element is List<string> stringList)
            {
                objectSegments.Add(SerializeList(stringList.OfType<object>().ToList()));
            }
            else if(element is List<MyFileInfo> myFileList)
            {
                objectSegments.Add(SerializeList(myFileList.OfType<object>().ToList()));
            }
            else if(element is Version version)
            {
                // Four int32 values at offsets 0, 4, 8 and 12. Each unset component of Version is
                // -1 and round-trips as -1.
                var versionBytes = new byte[16];
                BitConverter.GetBytes(version.Major).CopyTo(versionBytes, 0);
                BitConverter.GetBytes(version.Minor).CopyTo(versionBytes, 4);
                BitConverter.GetBytes(version.Build).CopyTo(versionBytes, 8);
                BitConverter.GetBytes(version.Revision).CopyTo(versionBytes, 12);
                objectSegments.Add(versionBytes);
            }
            else if (element is DirectoryFileList directoryFileList)
            {
                // Uses Serialize rather than SerializeList, so no count is written. The reader
                // relies on the fixed field order instead.
                objectSegments.Add(Serialize(new List<object>
                {
                    directoryFileList.Directory,
                    directoryFileList.ErrorMessage,
                    directoryFileList.Files
                }));
            }
            else if (element is MyFileInfo fileInfo)
            {
                objectSegments.Add(Serialize(new List<object>
                {
                    fileInfo.FileName,
                    (int)fileInfo.FileType,
                    fileInfo.Size,
                    fileInfo.LastAccessTime.ToBinary()
                }));
            }

            return objectSegments;
        }

        /// <summary>
        /// Concatenates each value's segments with no overall count. Null segments are skipped, and
        /// unsupported types contribute nothing.
        /// </summary>
        public static byte[] Serialize(IEnumerable<object> objectsToSave)
        {
            var objectsSerialized = new List<byte[]>();
            var size = 0;
            foreach (var item in objectsToSave)
            {
                var output = SerializeObject(item);
                if (output == null)
                {
                    continue;
                }
                foreach (var bytes in output)
                {
                    if (bytes == null)
                    {
                        continue;
                    }
                    objectsSerialized.Add(bytes);
                    size += bytes.Length;
                }
            }

            var data = new byte[size];
            var index = 0;
            foreach (var bytes in objectsSerialized)
            {
                bytes.CopyTo(data, index);
                index += bytes.Length;
            }
            return data;
        }
    }
}
