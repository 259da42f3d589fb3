using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace TallaRo.Data.Dialogs.DeepLearning.Communication
{
    /// <summary>
    /// Text messages over the service socket: UTF-8, each one ended by a separator.
    /// </summary>
    internal static class SocketExtensions
    {
        public static void SendText(this Socket socket, string text, string separator)
        {
            socket.Send(Encoding.UTF8.GetBytes(text + separator));
        }

        /// <summary>
        /// Reads until the separator arrives and returns the text before it; the connection closing
        /// first returns what came. A wait longer than timeoutSeconds for data throws.
        /// </summary>
        public static string ReadString(this Socket socket, int timeoutSeconds, string separator)
        {
            var received = new List<byte>();
            var buffer = new byte[4096];
            int oldTimeout = socket.ReceiveTimeout;
            socket.ReceiveTimeout = timeoutSeconds * 1000;
            try
            {
                while (true)
                {
                    string text = Encoding.UTF8.GetString(received.ToArray());
                    int end = text.IndexOf(separator, StringComparison.Ordinal);
                    if (end >= 0)
                        return text.Substring(0, end);
                    int count = socket.Receive(buffer);
                    if (count == 0)
                        return text;
                    for (int i = 0; i < count; i++)
                        received.Add(buffer[i]);
                }
            }
            finally
            {
                socket.ReceiveTimeout = oldTimeout;
            }
        }
    }
}
