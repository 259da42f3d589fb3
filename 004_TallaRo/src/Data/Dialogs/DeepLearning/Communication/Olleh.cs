/*
 * Handles the text and binary framing used to talk to a peer over a socket, and reads its XML
 * greeting into WelcomeMessage. Text messages are UTF-8 strings that end with a separator (a blank
 * line by default). SendText writes that framing and ReadString reads up to the separator, leaving
 * any later bytes in the socket. Images travel as a 4-byte length in machine byte order followed
 * by the encoded bytes: SendImage writes BMP data this way and ReceiveChunk reads it back into an
 * image. ReadInt and FindBytesInBytes are the building blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Communication
{
    /// <summary>
    /// Maps the greeting element named "Olleh" to version, GPU and mode fields, with the GPU list
    /// taken from a GPUS element whose items are Gpu elements.
    /// </summary>
    [XmlRoot("Olleh")]
    public class WelcomeMessage
    {
        public int? Minor { get; set; }
        public int? Major { get; set; }
        public int? BranchMajor { get; set; }
        public int? BranchMinor { get; set; }
        public string Revision { get; set; }
        [XmlElement("UsedGPUIndex")]
        public string UsedGpuIndex { get; set; }
        [XmlElement("GPUDriver")]
        public string GpuDriver { get; set; }
        public string Mode { get; set; }
        public string Beta { get; set; }
        [XmlArray("GPUS")]
        [XmlArrayItem("Gpu")]
        public List<Gpu> Gpus { get; set; }

        /// <summary>
        /// Built once and shared by all Deserialize calls, since constructing an XmlSerializer is
        /// costly.
        /// </summary>
        static readonly XmlSerializer serializer
            = new XmlSerializer(typeof(WelcomeMessage));

        /// <summary>
        /// Never returns null: on any parse failure it returns an empty message whose fields are
        /// all null, so callers detect failure only by those nulls.
        /// </summary>
        public static WelcomeMessage Deserialize(XmlNode node)
        {
            using (var stringReader = new System.IO.StringReader(node.OuterXml))
            {
                try
                {
                    return (WelcomeMessage)serializer.Deserialize(stringReader);
                }
                catch
                {
                    return new WelcomeMessage();
                }
            }
        }
    }

    public static class SocketHelpers
    {
        /// <summary>
        /// A single Receive may return fewer than the 4 bytes needed, so it loops until the buffer
        /// is full.
        /// </summary>
        public static int ReadInt(System.Net.Sockets.Socket socket)
        {
            byte[] buffer = new byte[sizeof(int)];
            for (int bytesRead = 0; bytesRead < buffer.Length;)
            {
                int received = socket.Receive(buffer, bytesRead, buffer.Length - bytesRead, System.Net.Sockets.SocketFlags.None);
                // Receive returns 0 only when the peer has closed the connection, so waiting
                // longer would never complete the value.
                if (received == 0)
                {
                    throw new System.IO.EndOfStreamException("Connection closed before the value was read.");
                }
                bytesRead += received;
            }

            // Decoded in this machine's byte order, which matches how SendImage writes its length
            // prefix with BitConverter.GetBytes.
            return BitConverter.ToInt32(buffer, 0);
        }


        public static string ReadString(System.Net.Sockets.Socket socket, int timeLimitSeconds, string separator = "\r\n\r\n")
        {
            var separatorBuffer = System.Text.Encoding.UTF8.GetBytes(separator);
            var messageBuffer = new byte[65536];
            int totalBytesRead = 0;
            bool ended = false;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (!ended)
            {
                if (socket.Available > 0)
                {
                    // Keeps at least 65536 free bytes ahead of the peek. The first pass has
                    // exactly 65536 free, so there is no resize; once 1 byte has been read only
                    // 65535 remain, and the buffer doubles to 131072.
                    if (messageBuffer.Length - totalBytesRead < 65536)
                    {
                        Array.Resize(ref messageBuffer, messageBuffer.Length * 2);
                    }
                    // Peeking leaves the data in the socket, so the code can find the separator
                    // first and then consume only the bytes up to it.
                    int bytesPeeked = socket.Receive(messageBuffer, totalBytesRead, 65536, System.Net.Sockets.SocketFlags.Peek);
                    // The search starts at offset 0 rather than at the new data, so a separator
                    // split across two reads is still found.
                    int text_end_position = FindBytesInBytes(messageBuffer, totalBytesRead + bytesPeeked, separatorBuffer);
                    int bytesToRead = bytesPeeked;
                    if (text_end_position != -1)
                    {
                        // Example: with nothing read yet and the peeked text "hello!\r\n\r\nXY",
                        // the separator is at 6, so 6 - 0 + 4 = 10 bytes are read and "XY" stays
                        // queued for the next message.
                        bytesToRead = (text_end_position - totalBytesRead) + separatorBuffer.Length;
                        ended = true;
                    }
                    int bytesRead = socket.Receive(messageBuffer, totalBytesRead, bytesToRead, System.Net.Sockets.SocketFlags.None);
                    totalBytesRead += bytesRead;
                }
                else
                {
                    // Waits up to one second (the value is in microseconds). A readable socket
                    // with nothing available means the peer closed, which is reported as a
                    // timeout; a plain wait with no data just loops on to the overall time limit.
                    bool empty_response = socket.Poll(1000000, System.Net.Sockets.SelectMode.SelectRead);
                    if (empty_response && socket.Available == 0)
                    {
                        throw new TimeoutException("Timeout. Socket waits too long.");
                    }
                }

                if (sw.Elapsed.TotalSeconds > timeLimitSeconds)
                {
                    throw new TimeoutException("Timeout. Exceeded time of waiting for text.");
                }
            }

            return System.Text.Encoding.UTF8.GetString(messageBuffer, 0, totalBytesRead);
        }

        public static void SendText(System.Net.Sockets.Socket client, string cmd, string separator = "\r\n\r\n")
        {
            // The separator is appended here so that ReadString on the other side can find the end
            // of the message.
            var cmdMessage = System.Text.Encoding.UTF8.GetBytes(cmd + separator);
            client.Send(cmdMessage);
        }

        private static int FindBytesInBytes(byte[] haystack, int count, byte[] needle)
        {
            // Plain forward scan that returns the first match. When count is smaller than the
            // needle, max is negative, the loop never runs, and the result is -1.
            for (int max = count - needle.Length, i = 0; i <= max; i++)
            {
                int j = 0;
                for (; j < needle.Length; j++)
                {
                    if (haystack[i + j] != needle[j])
                    {
                        break;
                    }
                }

                if (j == needle.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        public static BravaRex.Image ReceiveChunk(System.Net.Sockets.Socket socket)
        {
            // The length prefix uses the same 4-byte framing that SendImage writes.
            int chunkSize = SocketHelpers.ReadInt(socket);
            if (chunkSize < 0)
            {
                throw new System.IO.InvalidDataException("Invalid chunk size.");
            }
            byte[] chunkBytes;
            using (var chunkStream = new System.IO.MemoryStream())
            {
                // Caps the scratch buffer at 64 KiB. Example: a chunkSize of 100000 takes a
                // 65536-byte receive and then a 34464-byte one; a size of 0 skips the loop and
                // loads an empty array.
                byte[] receiveBuffer = new byte[Math.Min(chunkSize, 65536)];
                Stopwatch sw = Stopwatch.StartNew();
                while (chunkStream.Length < chunkSize)
                {
                    int toReceive = (int)Math.Min(receiveBuffer.Length, chunkSize - chunkStream.Length);
                    int received = socket.Receive(receiveBuffer, 0, toReceive, System.Net.Sockets.SocketFlags.None);
                    chunkStream.Write(receiveBuffer, 0, received);
                    // The time limit counts from the first receive, so it bounds the whole chunk,
                    // not each individual read.
                    if (sw.Elapsed.TotalMinutes > 1)
                    {
                        throw new TimeoutException("Timeout. To long waiting for chunk.");
                    }
                }
                chunkBytes = chunkStream.ToArray();
            }
            var image = new BravaRex.Image();
            BravaRexKit.AVL.LoadImageFromArray(chunkBytes, false, image);
            return image;
        }

        internal static void SendImage(System.Net.Sockets.Socket socket, BravaRex.Image preprocessedImage)
        {
            List<byte> imageBytes = new List<byte>();
            // Encoded as BMP, then sent with a byte-count prefix so the receiver knows exactly how
            // much to read.
            BravaRexKit.AVL.SaveImageToArray(preprocessedImage, BravaRex.ImageFileFormat.BMP, imageBytes);
            byte[] sizeChunk = BitConverter.GetBytes(imageBytes.Count);
            socket.Send(sizeChunk);
            socket.Send(imageBytes.ToArray());
        }
    }
}
