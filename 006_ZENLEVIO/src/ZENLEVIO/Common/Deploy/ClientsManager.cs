using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Timers;

namespace ZENLEVIO.Common.Deploy
{
    public class ClientEventArgs : EventArgs
    {
        public List<Client> Clients { get; private set; }

        public ClientEventArgs(List<Client> clients)
        {
            Clients = clients;
        }
    }

    /// <summary>
    /// Runs one discovery round as an initial send plus three timer resends 50 ms apart, then stops
    /// and reports each distinct executor once.
    /// </summary>
    public class ClientsManager
    {
        private readonly object _clientsLock = new object();
        private readonly List<Client> _clients = new List<Client>();
        private readonly Timer _timer = new Timer();

        private readonly BroadcastController _broadcastController;
        private readonly List<IPAddress> _localAddresses;

        private bool _localExecutorAvailable;
        private bool _refreshing;
        private int _refreshCount;

        public ClientsManager()
        {
            _refreshCount = 0;
            _refreshing = false;
            _localExecutorAvailable = false;

            // The timer raises Elapsed on thread-pool threads, so ClientReceived and the timer can
            // run concurrently.
            _timer.Stop();
            _timer.Elapsed += OnRefreshTimerEvent;

            _broadcastController = new BroadcastController();

            _localAddresses = new List<IPAddress>();
            InitializeLocalIpAddressesList();
        }

        public void StopRefresh()
        {
            if (!_refreshing)
            {
                return;
            }
            _timer.Stop();
            _broadcastController.ClientReceived -= ClientReceived;
            _broadcastController.Stop();
            _refreshing = false;
        }

        public void Refresh()
        {
            if (_refreshing)
            {
                return;
            }
            _refreshing = true;
            // This clear is not under _clientsLock. Safety relies on no receiver being active
            // while not refreshing.
            _clients.Clear();
            _localExecutorAvailable = false;
            OnClientListChanged();

            _broadcastController.ClientReceived += ClientReceived;
            _broadcastController.InitializeNetworkBroadcast();
            
            _broadcastController.DiscoverExecutors();
            // This counts the send just made. Ticks 2 and 3 resend, and tick 4 stops.
            _refreshCount = 1; 
            _timer.Interval = 50;
            _timer.Start();
        }

        private void OnRefreshTimerEvent(object source, ElapsedEventArgs e)
        {
            _refreshCount++;
            if (_refreshCount <= 3)
            {
                _broadcastController.DiscoverExecutors();
            }
            else
            {
                // Stopping disposes the sockets, so late responses after about 150 ms are lost.
                StopRefresh();
            }
        }

        private void ClientReceived(ClientReceivedEventArgs e)
        {
            var ipAddress = e.Client.IpAddress;
            lock (_clientsLock)
            {
                // execlude repeated respond (received from network and loopback interface)
                if (_clients.Exists(client => client.IpAddress.Equals(ipAddress)))
                {
                    return;
                }
                // allow only single client on loopback interface
                if (_localAddresses.Contains(ipAddress))
                {
                    if (_localExecutorAvailable)
                    {
                        return;
                    }

                    _localExecutorAvailable = true;
                }
                // added new client
                _clients.Add(e.Client);
                OnClientListChanged();
            }
        }

        public event ClientListChangedEventArgs ClientListChanged;

        private void OnClientListChanged()
        {
            if (ClientListChanged != null)
            {
                // Handlers run while the lock is held when called from ClientReceived.
                var copyClients = new List<Client>(_clients); // return new instance of list to protect list on thread lock
                ClientListChanged(this, new ClientEventArgs(copyClients));
            }
        }

        /// <summary>
        /// Collected once at construction. Addresses added later are not recognised as local.
        /// </summary>
        private void InitializeLocalIpAddressesList()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (var ipAddress in ni.GetIPProperties().UnicastAddresses)
                {
                    _localAddresses.Add(ipAddress.Address);
                }
            }
        }
    }
}
