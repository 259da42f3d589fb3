using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using ZENLEVIO.Common.Source;

namespace ZENLEVIO.Common.Deploy
{
    /// <summary>
    /// Sends discovery requests on every usable IPv4 interface and turns valid responses into
    /// Client events.
    /// </summary>
    public class BroadcastController
    {
        private readonly List<SingleBroadcast> _connections = new List<SingleBroadcast>();
        private readonly byte[] _headerData;

        private BroadCastReceiver _broadcastReceiver;

        public BroadcastController()
        {
            // The request header is the magic number followed by the message type, built once and
            // reused on every send.
            var headerList = new List<object>
            {
                RemoteControlConsts.BroadcastMagicNumber,
                (int)MessageType.ClientBroadcastRequest
            };
            _headerData = Serializer.Serialize(headerList);
        }

        public void InitializeNetworkBroadcast()
        {
            // Disposes earlier sockets first so repeated initialization never double-binds the
            // ports.
            Stop();
            try
            {
                _broadcastReceiver = new BroadCastReceiver();
                _broadcastReceiver.ClientRespondReceived += BroadcastControllerOnClientRespondReceived;
                // The fallback sender targets the limited broadcast address without binding to an
                // interface.
                _connections.Add(new SingleBroadcast());
            }
            catch (SocketException)
            {
                // no internet connection - ignore
            }
            foreach (var iface in NetworkInterface.GetAllNetworkInterfaces().Where(i =>
            i.OperationalStatus == OperationalStatus.Up &&
            i.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
            i.NetworkInterfaceType != NetworkInterfaceType.Ppp))
            {
                foreach (var ip in iface.GetIPProperties().UnicastAddresses.Where(v => v.Address.AddressFamily == AddressFamily.InterNetwork))
                {
                    try
                    {
                        _connections.Add(new SingleBroadcast(ip.Address, ip.IPv4Mask));
                    }
                    catch (SocketException)
                    {
                        // ignore and continue
                    }
                }
            }
        }

        public void DiscoverExecutors()
        {
            foreach (var connection in _connections)
            {
                connection.SendCommand(_headerData);
            }
        }

        public void Stop()
        {
            if (_broadcastReceiver != null)
            {
                _broadcastReceiver.ClientRespondReceived -= BroadcastControllerOnClientRespondReceived;
                _broadcastReceiver.Dispose();
                _broadcastReceiver = null;
            }

            foreach (var connection in _connections)
            {
                connection.Dispose();
            }

            _connections.Clear();
        }

        public event ClientReceivedHandler ClientReceived;

        private void OnClientReceived(ClientReceivedEventArgs e)
        {
            ClientReceived?.Invoke(e);
        }

        private void BroadcastControllerOnClientRespondReceived(ClientRespondEventArgs clientRespondEventArgs)
        {
            var stream = new Deserializer(clientRespondEventArgs.Data, 0);
            try
            {
                var magic = stream.ReadInt32();
                var msgType = stream.ReadInt32();

                // The receiver already checks this header. It is checked again here because the
                // fields must be consumed to reach the body.
                if (magic != RemoteControlConsts.BroadcastMagicNumber || msgType != (int)MessageType.ExecutorBroadcastResponse)
                {
                    return;
                }

                // The order of the property initializers is the wire order: version, connected
                // flag, status byte, device name.
                var client = new Client
                {
                    IpAddress = clientRespondEventArgs.Address,
                    Version = stream.ReadVersion(),
                    Connected = stream.ReadBool(),
                    ApplicationStatus = (ApplicationStatus)stream.ReadByte(),
                    DeviceName = stream.ReadString()
                };
                // ConnectedClient is optional at the end of the message.
                if (stream.HasDataToRead)
                {
                    client.ConnectedClient = stream.ReadString();
                }

                OnClientReceived(new ClientReceivedEventArgs(client));
            }
            catch (ArgumentException)
            {
                // NOTE: content of message is corrupt - we cannot do anything
            }
        }
    }
}
