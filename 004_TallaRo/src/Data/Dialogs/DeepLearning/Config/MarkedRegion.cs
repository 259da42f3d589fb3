/*
 * A region with its class name. For XML only ClassName and Value are written, because Value
 * encodes the region as text on get and rebuilds it on set; Dispose releases the region.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class MarkedRegion : IDisposable
    {
        [XmlIgnore]
        public Region Region;

        public string ClassName;

        [XmlIgnore]
        public TrainingClass Class;

        public string Value
        {
            get {

                // The getter turns the region into bytes, deflate-compresses them and returns
                // base64 text prefixed with "@".
                byte[] data = BravaRex.Garmetra.Convert.ToBytes(Region, true);
                using (var output = new MemoryStream())
                {
                    using (var zip = new DeflateStream(
                        output, CompressionMode.Compress))
                    {
                        zip.Write(data, 0, data.Length);
                        // Closing the deflate stream flushes its last compressed bytes into output
                        // before ToArray reads them.
                        zip.Close();
                    }

                    return "@" + System.Convert.ToBase64String(output.ToArray());
                }
            }

            set {

                // The "@" prefix marks compressed text; text without it is decoded as plain base64
                // region bytes with no decompression.
                if (value.StartsWith("@"))
                {
                    using (var ms = new MemoryStream(System.Convert.FromBase64String(value.Substring(1))))
                    using (var zip = new DeflateStream(ms, CompressionMode.Decompress))
                    using (var output = new MemoryStream())
                    {
                        zip.CopyTo(output);

                        Region = BravaRex.Garmetra.Convert.ToRegion(output.GetBuffer(), true);
                    }
                }
                else
                {
                    Region = BravaRex.Garmetra.Convert.ToRegion(System.Convert.FromBase64String(value), true);
                }
            }
        }

        public void Dispose()
        {
            // The null-conditional call makes disposing an object that has no region do nothing.
            Region?.Dispose();
        }
    }
}
