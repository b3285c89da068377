/*
 * Keeps discovery protocol receivers alive while at least one requester wants discovery, and
 * forwards each device they report through FoundDevice. Requesters are counted by id: the first
 * RequestStart subscribes to the network interface monitor, starts it and builds protocols for the
 * current interfaces, and the last RequestStop undoes this. On every interface change all
 * protocols are torn down and rebuilt. Link-local results are held back for a delay that is
 * cancelled when the service stops, and the protocol list and requester set change only under
 * syncLock.
 */
namespace Telvonex.DeviceDiscovery.Private
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.DeviceDiscovery.Private.Protocol;
    using Telvonex.Net;
    using Telvonex.Net.NicMonitor;
    using System.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;

    [SingleInstance]
    internal sealed class DeviceDiscoveryProtocolService : IDeviceDiscoveryProtocolService
    {
        public DeviceDiscoveryProtocolService(INetworkInterfaceMonitor networkInterfaceMonitor,
                                              IDiscoveryProtocolProvider protocolProvider,
                                              IIPAddressHelper ipAddressHelper)
        {
            this.networkInterfaceMonitor  = networkInterfaceMonitor;
            this.protocolProvider         = protocolProvider;
            this.ipAddressHelper          = ipAddressHelper;
        }

        public event EventHandler<DiscoveredDeviceEventArgs> FoundDevice;

        public void RequestStart(string requestId)
        {
            lock (this.syncLock)
            {
                // Ids are compared by value, so starting twice with the same id counts once and a
                // single stop with that id removes it.
                if (this.requesters.Contains(requestId))
                {
                    Log.Debug("Requester for starting discovery protocol service already exists, doing nothing");
                    return;
                }

                this.requesters.Add(requestId);

                if (this.requesters.Count == 1)
                {
                    // Each run gets a fresh token source because the last stop cancelled and
                    // disposed the previous one. Pending link-local delays belong to the run that
                    // started them.
                    delayedCts   = new CancellationTokenSource();
                    delayedCt    = delayedCts.Token;

                    Log.Debug("Start listening on discovery messages");
                    this.networkInterfaceMonitor.NetworkInterfacesChanged += this.NetworkInterfaceMonitor_NetworkInterfacesChanged;
                    this.networkInterfaceMonitor.StartMonitor();
                    this.CreateDiscoveryProtocols();
                }
            }
        }

        public void RequestStop(string requestId)
        {
            lock (this.syncLock)
            {
                if (!this.requesters.Contains(requestId))
                {
                    Log.Debug("Requester for stopping discovery protocol service does not exist, doing nothing");
                    return;
                }
                
                this.requesters.Remove(requestId);
                
                // Only the drop to zero requesters tears down. The token is cancelled first so
                // that link-local devices still waiting in their delay are dropped rather than
                // reported.
                if (this.requesters.Count <= 0)
                {
                    delayedCts.Cancel();
                    delayedCts.Dispose();

                    Log.Debug("Stop listening on discovery messages");
                    this.networkInterfaceMonitor.NetworkInterfacesChanged -= this.NetworkInterfaceMonitor_NetworkInterfacesChanged;
                    this.networkInterfaceMonitor.StopMonitor();
                    this.DisposeDiscoveryProtocols();
                }
            }
        }

        /// <summary>
        /// Copies the list under the lock and asks every protocol in parallel outside it, so an
        /// interface change cannot alter the list being enumerated and no lock is held across
        /// awaits. A failure in any protocol surfaces through WhenAll.
        /// </summary>
        public async Task SendAnnouncementRequestAsync(CancellationToken ct)
        {
            Log.Debug("Sending announcement request to discovery protocols");

            List<IDiscoveryProtocol> protocols;
            lock (this.syncLock)
            {
                protocols = this.discoveryProtocols.ToList();
            }
            await Task.WhenAll(protocols.Select(p => Task.Run(() => p.RequestAnnouncementAsync(ct))));
        }

        /// <summary>
        /// Unsubscribes before disposing so a disposed protocol no longer feeds FoundDevice.
        /// Callers must hold syncLock.
        /// </summary>
        private void DisposeDiscoveryProtocols()
        {
            foreach (var protocol in this.discoveryProtocols)
            {
                protocol.DeviceDiscovered -= this.DeviceDiscovered;
                protocol.Dispose();
            }
            this.discoveryProtocols.Clear();
        }

        /// <summary>
        /// Callers must hold syncLock. If no multicast IPv4 interface exists, no protocols run
        /// until the next interface change.
        /// </summary>
        private void CreateDiscoveryProtocols()
        {
            IList<NetworkInterfaceWithAddresses> validInterfaces = this.ipAddressHelper.LocalMulticastInterfacesWithIpV4Addresses().ToList();
            var protocols = this.protocolProvider.Provide(validInterfaces);
            foreach (var protocol in protocols)
            {
                protocol.DeviceDiscovered += this.DeviceDiscovered;
                this.discoveryProtocols.Add(protocol);
            }
        }

        /// <summary>
        /// A link-local address is reported only after LinkLocalAddressDelay (5 s) unless the run's
        /// token is cancelled first, while other addresses are forwarded at once. Each forwarded
        /// event gets a new args object wrapping the same device.
        /// </summary>
        private void DeviceDiscovered(object sender, DiscoveredDeviceEventArgs e)
        {
            if (this.ipAddressHelper.IsLinkLocal(e.Device.IPAddress))
            {
                // Add a delay for discovered link local devices, in case a better (routable) IP address arrives
                Task.Run(async () => 
                {
                    try
                    {
                        await Task.Delay(LinkLocalAddressDelay, this.delayedCt);
                        this.FoundDevice?.Invoke(this, new DiscoveredDeviceEventArgs(e.Device));
                    }
                    catch(OperationCanceledException)
                    {
                        Log.Trace("Delayed event sending of an discovered link local device {0} was cancelled", e.Device.IPAddress);
                    }
                    
                }, delayedCt).CrashOnFaulted();
            }
            else
            {
                this.FoundDevice?.Invoke(this, new DiscoveredDeviceEventArgs(e.Device));
            }
        }

        /// <summary>
        /// Rebuilds under the lock so it cannot interleave with a start, a stop or the list copy in
        /// SendAnnouncementRequestAsync.
        /// </summary>
        private void NetworkInterfaceMonitor_NetworkInterfacesChanged(object sender, NetworkChangedEventArgs e)
        {
            lock (this.syncLock)
            {
                this.DisposeDiscoveryProtocols();
                this.CreateDiscoveryProtocols();
            }
        }

        private static readonly TimeSpan LinkLocalAddressDelay = TimeSpan.FromSeconds(5);
        private readonly INetworkInterfaceMonitor       networkInterfaceMonitor;
        private readonly IDiscoveryProtocolProvider     protocolProvider;
        private readonly IIPAddressHelper               ipAddressHelper;
        private readonly List<IDiscoveryProtocol>       discoveryProtocols = new List<IDiscoveryProtocol>();
        /// <summary>
        /// Its count decides when discovery starts and stops.
        /// </summary>
        private readonly IList<string>                  requesters = new List<string>();
        private readonly object                         syncLock   = new object();
        private CancellationTokenSource                 delayedCts;
        private CancellationToken                       delayedCt;
    }
}
