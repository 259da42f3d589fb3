using System;
using System.Net;

namespace ZENLEVIO.Common.Deploy
{
    /// <summary>
    /// One discovered executor, filled in from a broadcast response.
    /// </summary>
    public class Client
    {
        public string DeviceName { get; set; }

        public IPAddress IpAddress { get; set; }

        public Version Version { get; set; }

        public ApplicationStatus ApplicationStatus { get; set; }

        public bool Connected { get; set; }

        public string ConnectedClient { get; set; }
    }

    /// <summary>
    /// Carries a parsed executor response.
    /// </summary>
    public class ClientReceivedEventArgs : EventArgs
    {
        public Client Client { get; set; }

        public ClientReceivedEventArgs(Client client)
        {
            Client = client;
        }
    }
}
