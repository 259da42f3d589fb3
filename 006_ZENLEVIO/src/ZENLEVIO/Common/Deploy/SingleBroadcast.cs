using System;
using System.Net;
using System.Net.Sockets;

namespace ZENLEVIO.Common.Deploy
{
    /// <summary>
    /// Sends discovery packets from one socket to one broadcast endpoint on port 6343.
    /// </summary>
    public class SingleBroadcast : IDisposable
    {
        public SingleBroadcast(IPAddress ipAddress, IPAddress ipMask)
        {
            var ip = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
            var subnet = BitConverter.ToUInt32(ipMask.GetAddressBytes(), 0);
            var endPoint = new IPEndPoint(new IPAddress(ip | ~subnet), SendPort);
            ConfigureSocket(endPoint);
            // Binding to the interface address makes packets leave through that interface.
            _sendState.Client.Client.Bind(new IPEndPoint(ipAddress, SendPort));
        }

        public SingleBroadcast()
        {
            var endPoint = new IPEndPoint(IPAddress.Broadcast, SendPort);
            ConfigureSocket(endPoint);
        }

        public void ConfigureSocket(IPEndPoint endPoint)
        {
            var udpClient = new UdpClient();
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, 1);
            _sendState = new UdpState(udpClient, endPoint);
        }

        public void SendCommand(byte[] data)
        {
            try
            {
                _sendState.Client.Send(data, data.Length, _sendState.EndPoint);
                // A limited broadcast is sent too. Receivers may get duplicates, which
                // ClientsManager filters out by IP address.
                _sendState.Client.Send(data, data.Length, new IPEndPoint(IPAddress.Broadcast, SendPort));
            }
            catch (SocketException)
            {
                // ignore
            }
            catch(ObjectDisposedException)
            {
                // ignore
            }
        }

        private const int SendPort = 6343;

        private UdpState _sendState;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sendState.Client.Close();
            }
        }
    }
}
