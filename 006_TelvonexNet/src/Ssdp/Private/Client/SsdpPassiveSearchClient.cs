/*
 * Listens passively for SSDP multicast traffic on every configured local address and raises
 * DeviceFound for each packet that passes the filters and parses. StartSearch creates one passive
 * client per address, bound to the multicast port, then subscribes it, starts receiving and joins
 * the multicast group. Only after that does it register for network change notifications. On each
 * change, every address's operational status is compared with the last known one: a return to Up
 * replaces the client, and any other new status leaves the multicast group. StopSearch unregisters
 * the change callback before disposing all clients, and the shared client list is guarded by
 * syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Client
{
    internal class SsdpPassiveSearchClient : ISsdpPassiveSearchClient
    {
        private readonly SsdpSearchSettings searchSettings;
        /// <summary>
        /// Addresses the search listens on. One that fails to get a client in StartSearch is not
        /// kept, so network changes never retry it.
        /// </summary>
        private readonly IEnumerable<UnicastIPAddressInformation> listenAddresses;
        private readonly INetworkChangeNotifications networkChangeNotifications;
        private readonly IIPAddressHelper ipAddressHelper;
        private readonly ISsdpClientFactory ssdpClientFactory;
        /// <summary>
        /// One entry per address that got a client. StartSearch, NetworkChanged and Dispose each
        /// read or change it only under syncRoot.
        /// </summary>
        private readonly IList<SsdpClientAndStatus> ssdpClientAndStatuses;
        private readonly object syncRoot = new object();

        public SsdpPassiveSearchClient(SsdpParameters ssdpParameters, INetworkChangeNotifications networkChangeNotifications, IIPAddressHelper ipAddressHelper, ISsdpClientFactory ssdpClientFactory)
        {
            Parameter.RequiresNotNull(ssdpParameters);
            Parameter.RequiresNotNull(ssdpParameters.Settings);
            Parameter.RequiresNotNull(ssdpParameters.NetworkInterfaces);

            this.networkChangeNotifications = networkChangeNotifications;
            this.ipAddressHelper = ipAddressHelper;
            this.ssdpClientFactory = ssdpClientFactory;
            searchSettings = ssdpParameters.Settings;
            listenAddresses = ssdpParameters.NetworkInterfaces;
            ssdpClientAndStatuses = new List<SsdpClientAndStatus>();
            // An empty handler keeps DeviceFound non-null for NotifyPacketReceived.
            DeviceFound += (_, e) =>
            {
            };
        }

        public event EventHandler<SsdpDeviceNotifyEventArgs> DeviceFound;

        public void StartSearch()
        {
            Log.Info("Start search");

            foreach (var localEndpoint in listenAddresses)
            {
                var ssdpClient = ssdpClientFactory.TryCreatePassiveClient(localEndpoint, searchSettings.MulticastIPEndpoint.Port);
                if (ssdpClient != null)
                {
                    var clientAndStatus = new SsdpClientAndStatus(ssdpClient, localEndpoint);
                    // Added under the lock because NetworkChanged and Dispose walk this list.
                    lock (syncRoot)
                    {
                        ssdpClientAndStatuses.Add(clientAndStatus);
                    }

                    // A bind failure here is only logged. The entry stays in the list and can be
                    // replaced by NetworkChanged when its address reports Up again after another
                    // status.
                    RegisterClient(ssdpClient);
                }
            }

            // Registered after the loop, so the callback starts only once the list holds every
            // client created here.
            networkChangeNotifications.Register(NetworkChanged);
        }

        public void StopSearch()
        {
            Log.Info("Stop search");
            // Unregistering first keeps NetworkChanged from recreating clients while or after they
            // are disposed.
            networkChangeNotifications.Unregister(NetworkChanged);
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            lock (syncRoot)
            {
                foreach (var ssdpClientAndStatus in ssdpClientAndStatuses)
                {
                    // The handler is removed before disposing, so the client stops delivering
                    // packets to this instance.
                    ssdpClientAndStatus.SsdpClient.PacketReceived -= NotifyPacketReceived;
                    ssdpClientAndStatus.SsdpClient.Dispose();
                }

                ssdpClientAndStatuses.Clear();
            }
        }

        private void NetworkChanged(bool isAddressChanged)
        {
            lock (syncRoot)
            {
                foreach (var clientAndStatus in ssdpClientAndStatuses)
                {
                    // Example: an address last seen Up that now reports Down leaves the multicast
                    // group and is stored as Down. When it later reports Up, its client is
                    // recreated. Unchanged statuses are skipped.
                    var lastStatus = ipAddressHelper.GetStatusForLocalEndpoint(clientAndStatus.LocalEndpoint);
                    if (clientAndStatus.LastKnownOperationalStatus == lastStatus)
                    {
                        continue;
                    }

                    // The status is stored before acting, so a failed recreate or drop is not
                    // retried until the status changes again.
                    clientAndStatus.LastKnownOperationalStatus = lastStatus;
                    if (lastStatus == OperationalStatus.Up)
                    {
                        RecreateClientAndStartListen(clientAndStatus);
                    }
                    else
                    {
                        DropMulticastGroup(clientAndStatus);
                    }
                }
            }
        }

        private void DropMulticastGroup(SsdpClientAndStatus client)
        {
            try
            {
                client.SsdpClient.DropMulticastGroup(this.searchSettings.MulticastIPEndpoint.Address);
            }
            catch (SocketException ex)
            {
                Log.Warn("Failed to unbind passive search {0}", ex);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Warn("Trying to bind to client already disposed {0}", ex);
            }
        }

        private void RecreateClientAndStartListen(SsdpClientAndStatus client)
        {
            // The new client is created before the old one is disposed, so if creation fails the
            // entry keeps its existing client.
            var newClient = ssdpClientFactory.TryCreatePassiveClient(client.LocalEndpoint, searchSettings.MulticastIPEndpoint.Port);
            if (newClient == null)
            {
                return;
            }

            client.SsdpClient.Dispose();
            client.SsdpClient = newClient;

            RegisterClient(client.SsdpClient);
        }

        private void NotifyPacketReceived(object sender, SsdpPacketReceivedEventArgs e)
        {
            // Reads as !match || (extra header set && header missing), because && binds tighter
            // than ||.
            if (!MatchesSearchTarget(e) || this.searchSettings.ExtraHeader != null && !e.ReceivedPacket.ContainsHeader(this.searchSettings.ExtraHeader))
            {
                return;
            }

            var newDevice = SsdpDeviceParser.ParseDevice(e.ReceivedPacket, e.ConnectionInfo.SubnetMask);
            if (newDevice == null)
            {
                return;
            }

            // Nothing is deduplicated here: every accepted and parsed announcement or byebye
            // raises DeviceFound.
            DeviceFound(this, new SsdpDeviceNotifyEventArgs(newDevice));
        }

        private bool MatchesSearchTarget(SsdpPacketReceivedEventArgs e)
        {
            // A null SearchTarget accepts every packet. Otherwise the NT header must equal it
            // exactly, by ordinal, case-sensitive string comparison.
            return this.searchSettings.SearchTarget == null || e.ReceivedPacket.TryGetHeaderValue("NT") == this.searchSettings.SearchTarget;
        }

        private void RegisterClient(ISsdpClient client)
        {
            try
            {
                // The handler is attached before receiving starts and before joining the group. If
                // JoinMulticastGroup throws, the handler and receiving stay active and only a
                // warning is logged.
                client.PacketReceived += NotifyPacketReceived;
                client.StartReceivingPackets();
                client.JoinMulticastGroup(searchSettings.SearchPacketsTimeToLive, searchSettings.MulticastIPEndpoint.Address);
            }
            catch (SocketException ex)
            {
                Log.Warn("Failed to bind passive search {0}", ex);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Warn("Trying to bind to client already disposed {0}", ex);
            }
        }
    }
}
