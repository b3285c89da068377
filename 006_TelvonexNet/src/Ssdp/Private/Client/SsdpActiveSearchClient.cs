/*
 * Runs a one-shot SSDP active search over one client per configured network interface and raises
 * DeviceFound once for each distinct responding device. SearchAsync attaches the response handler
 * to every client and starts them receiving. It then sends four rounds of search packets through
 * all clients with a delay between rounds, waits for the maximum search wait time, and finally
 * disposes every client. Responses from all clients go through one handler, which filters by an
 * optional extra header, parses the packet and keeps only devices not already in the shared found
 * list that a lock guards. An instance can search only once; a second SearchAsync call throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Client
{
    /// <summary>
    /// Implementation of <see cref="ISsdpActiveSearchClient" />.
    /// </summary>
    internal class SsdpActiveSearchClient : ISsdpActiveSearchClient
    {
        /// <summary>
        /// Number of search rounds. With SsdpSearchValues (150 ms delay, 20 s wait), one search
        /// lasts about 3 × 150 ms + 20 s ≈ 20.45 s plus the time spent sending, since the delay
        /// only falls between rounds.
        /// </summary>
        private const int SearchPacketsToSend = 4;
        private readonly SsdpSearchSettings searchSettings;
        private readonly TimeSpan delayBetweenSearchPackets;
        private readonly TimeSpan maxSearchWaitTime;

        /// <summary>
        /// Token which is marked as taken when search is started and then never disposes.
        /// </summary>
        private readonly CA.Core.Threading.Token isSearchInvoked = new CA.Core.Threading.Token();

        /// <summary>
        /// One client per interface, created in the constructor. SearchAsync disposes them all when
        /// it ends, so the list serves for only one search.
        /// </summary>
        private readonly IList<ISsdpClient> clients;

        /// <summary>
        /// Devices already reported, compared field by field to suppress repeats. The list is only
        /// touched under syncRoot.
        /// </summary>
        private readonly IList<SsdpDevice> foundDevices = new List<SsdpDevice>();

        private readonly object syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SsdpActiveSearchClient"/> class.
        /// </summary>
        public SsdpActiveSearchClient(SsdpParameters ssdpParameters, ISsdpClientFactory ssdpClientFactory, ISsdpSearchValues ssdpSearchValues)
        {
            Parameter.RequiresNotNull(ssdpParameters);
            Parameter.RequiresNotNull(ssdpParameters.Settings);
            Parameter.RequiresNotNull(ssdpParameters.NetworkInterfaces);

            // The wait time feeds the final Task.Delay, which rejects negative spans other than
            // the infinite one.
            Parameter.Requires(ssdpSearchValues.GetMaxDefaultSearchWaitTime() >= TimeSpan.Zero);

            searchSettings = ssdpParameters.Settings;
            // ToList materializes the factory result once, so every later loop works on the same
            // client instances.
            clients = ssdpClientFactory.CreateActiveClients(ssdpParameters.NetworkInterfaces).ToList();
            // An empty handler keeps DeviceFound non-null, so ResponsePacketReceived can invoke it
            // without a null check.
            DeviceFound += (_, e) =>
            {
            };
            delayBetweenSearchPackets = ssdpSearchValues.GetDefaultDelayBetweenSearchPackets();
            maxSearchWaitTime = ssdpSearchValues.GetMaxDefaultSearchWaitTime();
        }

        /// <summary>
        /// Occurs when device response is found.
        /// </summary>
        public event EventHandler<SsdpDeviceNotifyEventArgs> DeviceFound;

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task SearchAsync(CancellationToken ct)
        {
            Log.Info("Start search");

            // TryTake succeeds only for the first call on this instance, and any later call fails
            // here before touching the clients.
            if (!isSearchInvoked.TryTake())
            {
                throw new InvalidOperationException("Cannot perform search twice on the same instance");
            }

            try
            {
                // Registration and start run on the thread pool with the caller's token. A
                // cancellation surfaces as OperationCanceledException, which is not caught here
                // but still passes through the finally block.
                await Task.Run(() =>
                {
                    RegisterClients();
                    foreach (var activeClient in clients)
                    {
                        activeClient.StartReceivingPackets();
                    }
                }, ct);

                await SendPacketsWithAllClientsAsync(ct);
            }
            catch (ObjectDisposedException ex)
            {
                // Socket or disposal failures end the search quietly with a warning, while the
                // finally block still disposes all clients.
                Log.Warn("Disposed during start receiving packets: {0}", ex.Message);
            }
            catch (SocketException ex)
            {
                Log.Warn("Socket exception during start receiving packets: {0}", ex.Message);
            }
            finally
            {
                // Clients are disposed on every exit path, including cancellation, so their
                // sockets do not outlive the search.
                foreach (var activeClient in clients)
                {
                    activeClient.Dispose();
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Unsubscribing before disposing stops further responses from reaching this instance.
            foreach (var client in clients)
            {
                client.PacketReceived -= ResponsePacketReceived;
                client.Dispose();
            }

            clients.Clear();
            // Cleared under the same lock that AddDeviceIfNotPresent uses, so a late response
            // cannot iterate the list while it is being emptied.
            lock (syncRoot)
            {
                foundDevices.Clear();
            }
        }

        private async Task SendPacketsWithAllClientsAsync(CancellationToken ct)
        {
            for (var i = 0; i < SearchPacketsToSend; i++)
            {
                await Task.Run(() =>
                {
                    // A fresh packet is built for each round. The max search wait time goes into
                    // it, as well as being used for the final wait.
                    var packet = SsdpPacket.CreateSearchPacket(searchSettings, maxSearchWaitTime);

                    foreach (var client in clients)
                    {
                        Log.Info("Sending search packet on IP address: " + client.LocalIPEndpoint);
                        // Errors are caught per client, so one failing interface does not stop the
                        // packet from going out on the others.
                        try
                        {
                            client.SendPacket(packet);
                        }
                        catch (SocketException ex)
                        {
                            Log.Error("Failed to start search {0}", ex);
                        }
                        catch (ObjectDisposedException ex)
                        {
                            Log.Error("Failed to start search {0}", ex);
                        }
                    }
                }, ct);

                // There is no delay after the last round: with 4 rounds, only i = 0, 1 and 2 wait.
                if (i < SearchPacketsToSend - 1)
                {
                    await Task.Delay(delayBetweenSearchPackets, ct);
                }
            }

            // Keeps the search open for responses to arrive, since the clients keep receiving
            // until the finally block in SearchAsync disposes them.
            await Task.Delay(maxSearchWaitTime, ct);
        }

        private void ResponsePacketReceived(object sender, SsdpPacketReceivedEventArgs e)
        {
            // When an extra header is configured, responses lacking it are ignored. With no extra
            // header, every response passes.
            if (searchSettings.ExtraHeader != null && !e.ReceivedPacket.ContainsHeader(searchSettings.ExtraHeader))
            {
                return;
            }

            var newDevice = SsdpDeviceParser.ParseDevice(e.ReceivedPacket, e.ConnectionInfo.SubnetMask);
            // Null means the parser rejected the packet. False means an equal device was already
            // reported, so each device is raised at most once per search.
            if (newDevice == null || !AddDeviceIfNotPresent(newDevice))
            {
                return;
            }

            DeviceFound(this, new SsdpDeviceNotifyEventArgs(newDevice));
        }

        /// <summary>
        /// Adds the device unless a listed one matches on every compared field: USN, cache max age,
        /// notification type, search target, server, and the primary connection's remote and local
        /// addresses, subnet mask, description location and external flag. Receive time and date
        /// are not compared, so the same device answering all four search rounds yields one entry.
        /// A change in any compared field, such as a new max age, counts as a new device.
        /// </summary>
        private bool AddDeviceIfNotPresent(SsdpDevice newDevice)
        {
            lock (syncRoot)
            {
                foreach (var device in foundDevices)
                {
                    var connection = device.ConnectionHandler.PrimaryConnection;
                    var newDeviceConnection = newDevice.ConnectionHandler.PrimaryConnection;
                    if (device.UniqueServiceName != newDevice.UniqueServiceName ||
                        device.CacheMaxAge != newDevice.CacheMaxAge ||
                        device.NotificationType != newDevice.NotificationType ||
                        device.SearchTarget != newDevice.SearchTarget ||
                        device.Server != newDevice.Server ||
                        !connection.RemoteIPAddress.Address.Equals(newDeviceConnection.RemoteIPAddress.Address) ||
                        !connection.LocalReceivingIPAddress.Address.Equals(newDeviceConnection.LocalReceivingIPAddress.Address) ||
                        !connection.SubnetMask.Equals(newDeviceConnection.SubnetMask) ||
                        !connection.XmlDescriptionLocation.Equals(newDeviceConnection.XmlDescriptionLocation) ||
                        connection.IsExternalLocation != newDeviceConnection.IsExternalLocation)
                    {
                        continue;
                    }

                    return false;
                }

                foundDevices.Add(newDevice);
            }

            return true;
        }

        private void RegisterClients()
        {
            foreach (var client in clients)
            {
                // TTL is set before receiving starts and before any search packet is sent, so
                // every outgoing search uses the configured hop limit.
                client.SetIPMulticastTimeToLive(this.searchSettings.SearchPacketsTimeToLive);
                // Subscribing before StartReceivingPackets means no early response arrives while
                // this handler is still unattached.
                client.PacketReceived += this.ResponsePacketReceived;
            }
        }
    }
}
