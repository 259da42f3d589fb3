/*
 * Wraps a disposable value so XmlSerializer can store it as the text of one element. The value is
 * turned into bytes by a subclass and written as base64, and payloads of 500 bytes or more are
 * deflate-compressed first and marked with a leading "@". Reading reverses this: it detects the
 * marker, decompresses if needed, and swaps in a newly built value, disposing the old one. The
 * serializer owns its value and disposes it in Dispose.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs
{
    public abstract class AvlTextSerializer<T> : IXmlSerializable, IDisposable where T : IDisposable, new()
    {
        protected abstract T FromBytes(byte[] bytes);
        protected abstract byte[] ToBytes();

        /// <summary>
        /// Kept out of XML member serialization because WriteXml and ReadXml write and read this
        /// value themselves.
        /// </summary>
        [XmlIgnore]
        public T Value { get; set; } = new T();

        /// <summary>
        /// The property initializer has already created a T, so that instance is disposed before a
        /// fresh one is assigned.
        /// </summary>
        public AvlTextSerializer()
        {
            Value?.Dispose();
            Value = new T();
        }

        /// <summary>
        /// The caller's object is adopted rather than copied, so disposing the serializer disposes
        /// it too.
        /// </summary>
        public AvlTextSerializer(T data)
        {
            Value?.Dispose();
            Value = data;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        private string WriteToString()
        {
            var bytes = ToBytes();
            // Example: 499 bytes give plain base64, while 500 bytes give "@" plus base64 of the
            // deflated bytes. "@" is not a base64 character, so the two forms cannot be confused.
            if (bytes.Length < 500)
                return Convert.ToBase64String(bytes);

            using (var output = new MemoryStream())
            {
                using (var deflate = new DeflateStream(output, CompressionMode.Compress))
                {
                    deflate.Write(bytes, 0, bytes.Length);
                    // Closing flushes the compressor's final block into output before ToArray; a
                    // closed MemoryStream still returns its contents.
                    deflate.Close();
                }
                return "@" + Convert.ToBase64String(output.ToArray());
            }
        }

        private void ReadFromString(string text)
        {
            byte[] bytes;
            if (!text.StartsWith("@"))
            {
                bytes = Convert.FromBase64String(text);
            }
            else
            {
                using (var input = new MemoryStream(Convert.FromBase64String(text.Substring(1))))
                using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    deflate.CopyTo(output);
                    bytes = output.ToArray();
                }
            }

            // Empty content keeps the current value instead of asking the subclass to build one
            // from no bytes.
            if (bytes.Length == 0)
                return;

            if (Value != null)
                Value.Dispose();
            Value = FromBytes(bytes);
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadString takes the element's text; the following Read moves past the end tag so
            // the outer reader continues with the next node.
            var text = reader.ReadString();
            ReadFromString(text);
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(WriteToString());
        }

        public void Dispose()
        {
            Value?.Dispose();
        }
    }
}
