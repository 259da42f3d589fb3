using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Source;

namespace ZENLEVIO.Common.Deploy
{
    public class UdpState
    {
        public IPEndPoint EndPoint { get; set; }
        public UdpClient Client { get; set; }

        public UdpState(UdpClient client, IPEndPoint endPoint)
        {
            Client = client;
            EndPoint = endPoint;
        }
    }

    public class ClientRespondEventArgs : EventArgs
    {
        public IPAddress Address { get; set; }

        public byte[] Data { get; set; }

        public ClientRespondEventArgs(IPAddress address, byte[] data)
        {
            Address = address;
            Data = data;
        }
    }

    /// <summary>
    /// Listens on UDP 6342 for executor responses. Requests go out on 6343.
    /// </summary>
    public class BroadCastReceiver : IDisposable
    {
        private const int ReceivePort = 6342;

        public event ClientRespondReceivedHandler ClientRespondReceived;

        private readonly UdpState _receiveState;

        public BroadCastReceiver()
        {
            var receivePointPoint = new IPEndPoint(IPAddress.Any, ReceivePort);
            var udpClient = new UdpClient();
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, 1);
            udpClient.Client.Bind(receivePointPoint);

            _receiveState = new UdpState(udpClient, receivePointPoint);
            // Receiving starts immediately, so handlers attached after construction can miss early
            // packets.
            _receiveState.Client.BeginReceive(ReceiveCallback, _receiveState);
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                var syncState = (UdpState) ar.AsyncState;
                var client = syncState.Client;
                var sourcePoint = syncState.EndPoint;

                var buffer = client.EndReceive(ar, ref sourcePoint);
                if (CheckMessageHeader(buffer))
                {
                    OnClientRespondReceived(sourcePoint.Address, buffer);
                }

                // The next receive is started only after handling. An exception, including from a
                // handler or from Close, ends the receive loop.
                client.BeginReceive(ReceiveCallback, syncState);
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        private void OnClientRespondReceived(IPAddress address, byte[] data)
        {
            ClientRespondReceived?.Invoke(new ClientRespondEventArgs(address, data));
        }

        /// <summary>
        /// Accepts only packets whose first bytes equal the serialized magic number and
        /// ExecutorBroadcastResponse type.
        /// </summary>
        private static bool CheckMessageHeader(byte[] data)
        {
            var headerData = Source.Serializer.Serialize(new List<object>
            {
               RemoteControlConsts.BroadcastMagicNumber,
               (int)MessageType.ExecutorBroadcastResponse
            });
            if (data.Length < headerData.Length)
            {
                return false;
            }

            for (var i = 0; i < headerData.Length; i++)
            {
                if (headerData[i] != data[i])
                {
                    return false;
                }
            }
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _receiveState.Client.Close();
            }
        }
    }
}
