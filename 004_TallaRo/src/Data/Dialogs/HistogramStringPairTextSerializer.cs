/*
 * Stores a list of named histograms as one Base64 text node so the list can be embedded in XML
 * through IXmlSerializable. WriteToString and ReadFromString share one binary layout: a 64-bit
 * pair count, then for each pair its name, a 32-bit byte length and the histogram bytes. ReadXml
 * and WriteXml only move that text in and out of the XML element. Dispose releases the histograms
 * held in Pairs and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garmetra;
using Histogram = BravaRex.Histogram;

namespace TallaRo.Data.Dialogs
{
    public class HistogramStringPairTextSerializer : IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        [Serializable]
        public class StringBytePair
        {
            public string Name;
            public byte[] Bytes;
            public StringBytePair(string name, byte[] bytes)
            {
                Name = name;
                Bytes = bytes;
            }

        }

        [Serializable]
        public class BinaryData
        {
            public StringBytePair[] Pairs;
        }

        /// <summary>
        /// Excluded from default member serialization; WriteXml emits this list as the encoded text
        /// instead.
        /// </summary>
        [XmlIgnore]
        public List<Tuple<string, Histogram>> Pairs { get; set; } = new List<Tuple<string, Histogram>>();

        public string WriteToString()
        {
            var writer = new Writer();

            writer.WriteI64(Pairs.Count);

            foreach (var pair in Pairs)
            {
                writer.WriteString(pair.Item1);
       
                // The length written before the blob is what lets ReadFromString know how many
                // bytes to pass to ToHistogram.
                var pBytes = BravaRex.Garmetra.Convert.ToBytes(pair.Item2, true);
                writer.WriteI32(pBytes.Length);
                writer.WriteBlob(pBytes);
            }

            return System.Convert.ToBase64String(writer.ExportData());
        }

        public unsafe void ReadFromString(string text)
        {
            // The decoded array is pinned for the whole read because Reader walks it through a raw
            // pointer.
            fixed (byte* bytes = System.Convert.FromBase64String(text))
            {
                var reader = new Reader(bytes, int.MaxValue);
                // Cleared only after Base64 decoding has succeeded, so malformed text throws and
                // leaves the earlier pairs in place.
                Pairs.Clear();
                // Fields come back in exactly the order WriteToString wrote them: count first,
                // then name, length and blob for each pair.
                var length = reader.ReadI64();
                for (int i = 0; i < length; i++)
                {
                    var name = reader.ReadString();
                    var bytesLength = reader.ReadI32();
                    var blob = reader.ReadBlob(bytesLength);
                    var pair = Tuple.Create(name, BravaRex.Garmetra.Convert.ToHistogram(blob, true));
                    Pairs.Add(pair);
                }
            }
         
        }

        public void ReadXml(XmlReader reader)
        {
            var text = reader.ReadString();
            // An empty node, as stored while the pairs were not written, leaves the list empty.
            if (text.Length != 0)
                ReadFromString(text);
            // Moves past the element's end so the enclosing deserializer continues with the
            // following node.
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(WriteToString());
        }

        /// <summary>
        /// Disposes each held histogram, then empties the list so a later write emits a count of
        /// zero.
        /// </summary>
        public void Dispose()
        {
            foreach (var p in Pairs.Select(x => x.Item2))
                p.Dispose();

            Pairs.Clear();
        }
    }
}
