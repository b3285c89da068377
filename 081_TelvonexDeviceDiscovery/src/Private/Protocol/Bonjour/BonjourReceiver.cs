/*
 * Listens for mDNS/DNS-SD answers on one network interface and turns them into discovered-device
 * events. The constructor wires a Makaretu MulticastService, restricted to that interface, into a
 * ServiceDiscovery and starts it. RequestAnnouncementAsync sends a query for each supported
 * service name. Answers come back through HandleServiceInstanceDiscovered, which picks one parser
 * per message, stamps each device with the interface Id and raises DeviceDiscovered. Dispose
 * detaches and tears down both services, after which queries are skipped.
 */
namespace Telvonex.DeviceDiscovery.Private.Protocol.Bonjour
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Makaretu.Dns;

    internal sealed class BonjourReceiver : IDiscoveryProtocol
    {
        /// <summary>
        /// Service types queried on each announcement request; the handler's prefix checks cover
        /// the same six names.
        /// </summary>
        private static readonly string[] SupportedServiceNames =
        {
            BonjourServiceNames.VapixHttpsService,
            BonjourServiceNames.VapixHttpService,
            BonjourServiceNames.TelvonexVideoService,
            BonjourServiceNames.TelvonexNvrService,
            BonjourServiceNames.Http2nOs,
            BonjourServiceNames.Https2nOs,
        };

        private readonly NetworkInterface networkInterface;

        private readonly MulticastService multicastService;

        private ServiceDiscovery serviceDiscovery;

        public BonjourReceiver(NetworkInterface networkInterface)
        {
            this.networkInterface = networkInterface;
            // The filter joins the offered interfaces with a one-item list on Id, so it keeps only
            // interfaces whose Id equals the given interface's Id; if none match, the service has
            // no interface to use.
            multicastService = new MulticastService(filter: networkInterfacesToFilter =>
                networkInterfacesToFilter.Join(
                    new List<NetworkInterface> { networkInterface },
                    interfaceToFilter => interfaceToFilter.Id,
                    interfaceInList => interfaceInList.Id,
                    (interfaceToFilter, interfaceInList) => interfaceToFilter));

            Log.Info("Starting Bonjour receiver");

            serviceDiscovery = new ServiceDiscovery(multicastService);
            // The handler is attached before Start so that answers arriving right after start are
            // not missed.
            serviceDiscovery.ServiceInstanceDiscovered += HandleServiceInstanceDiscovered;
            multicastService.Start();

            Log.Info("Started Bonjour receiver");
        }

        public event EventHandler<DiscoveredDeviceEventArgs> DeviceDiscovered;

        public void Dispose()
        {
            Log.Info("Stopping Bonjour receiver");
            // Detaching first stops device events from being raised while the services shut down.
            serviceDiscovery.ServiceInstanceDiscovered -= HandleServiceInstanceDiscovered;
            multicastService.Stop();
            multicastService.Dispose();
            serviceDiscovery.Dispose();
            // Nulling the field makes later RequestAnnouncementAsync calls skip querying through
            // the null-conditional call instead of using a disposed object.
            serviceDiscovery = null;
            Log.Info("Stopped Bonjour receiver");
        }

        public Task RequestAnnouncementAsync(CancellationToken ct)
        {
            // Cancellation is checked only once, before sending; the queries are not awaited, so
            // the returned task is already complete.
            ct.ThrowIfCancellationRequested();
            try
            {
                foreach (var serviceName in SupportedServiceNames)
                {
                    serviceDiscovery?.QueryServiceInstances(new DomainName(serviceName));
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }

            return Task.CompletedTask;
        }

        private void HandleServiceInstanceDiscovered(object sender, ServiceInstanceDiscoveryEventArgs e)
        {
            // A missing message or answer list gives an empty name list, so no branch matches and
            // nothing is raised.
            var receivedNames = e.Message?.Answers?.Select(t => t.CanonicalName).ToList() ?? new List<string>();
            IList<DiscoveredDevice> receivedDevices = null;

            // Only one parser runs per message: the first branch whose prefix matches any answer
            // name wins, in the order 2N-OS HTTPS, 2N-OS HTTP, VAPIX HTTPS, VAPIX HTTP, video,
            // NVR; a message holding several service types is parsed only by the earliest.
            if (receivedNames.Any(name => name.StartsWith(BonjourServiceNames.Https2nOs, StringComparison.InvariantCulture)))
            {
                Log.Trace($"Parse 2N-OS-Https from {e.RemoteEndPoint}");

                receivedDevices = BonjourServiceParser.ParseHttps2nOs(e.Message);
            }
            else if (receivedNames.Any(name => name.StartsWith(BonjourServiceNames.Http2nOs, StringComparison.InvariantCulture)))
            {
                Log.Trace($"Parse 2N-OS-Http from {e.RemoteEndPoint}");

                receivedDevices = BonjourServiceParser.ParseHttp2nOs(e.Message);
            }
            else if (receivedNames.Any(name => name.StartsWith(BonjourServiceNames.VapixHttpsService, StringComparison.InvariantCulture)))
            {
                Log.Trace($"Parse Vapix-Https from {e.RemoteEndPoint}");

                receivedDevices = BonjourServiceParser.ParseVapixHttps(e.Message);
            }
            else if (receivedNames.Any(name => name.StartsWith(BonjourServiceNames.VapixHttpService, StringComparison.InvariantCulture)))
            {
                Log.Trace($"Parse Vapix-Http from {e.RemoteEndPoint}");

                receivedDevices = BonjourServiceParser.ParseVapixHttp(e.Message);
            }
            else if (receivedNames.Any(name => name.StartsWith(BonjourServiceNames.TelvonexVideoService, StringComparison.InvariantCulture)))
            {
                Log.Trace($"Parse Telvonex-Video from {e.RemoteEndPoint}");

                receivedDevices = BonjourServiceParser.ParseTelvonexVideo(e.Message);
            }
            else if (receivedNames.Any(name => name.StartsWith(BonjourServiceNames.TelvonexNvrService, StringComparison.InvariantCulture)))
            {
                Log.Trace($"Parse Telvonex-Nvr from {e.RemoteEndPoint}");

                receivedDevices = BonjourServiceParser.ParseTelvonexNvr(e.Message);
            }

            // Null means no branch matched.
            if (receivedDevices != null)
            {
                foreach (var device in receivedDevices)
                {
                    Log.Trace($"Discovered {device.MacAddress} with address {device.IPAddress} via {e.RemoteEndPoint}");
                    // The interface Id lets listeners tell which interface each device was seen
                    // on.
                    device.InterfaceId = networkInterface.Id;

                    DeviceDiscovered?.Invoke(this, new DiscoveredDeviceEventArgs(device));
                }
            }
        }
    }
}
