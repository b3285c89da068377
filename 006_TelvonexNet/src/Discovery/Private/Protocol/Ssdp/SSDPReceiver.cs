/*
 * Listens for SSDP presence messages on one local unicast address and turns those from Telvonex
 * devices into DeviceDiscovered and DeviceLeftNetwork events. Start creates a device presence
 * service through the injected provider and subscribes to its hello and bye events. Stop
 * unsubscribes from and disposes that service, and the isStarted flag enforces that the two calls
 * alternate. RequestAnnouncementAsync runs a passive search and then an active search whose
 * results go through the same hello handler. Every message is parsed into an XmlDeviceDescription
 * and kept only if it has a serial number and a Telvonex service type.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Net.Ssdp;

namespace Telvonex.Net.Discovery.Private.Protocol.Ssdp
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The devicePresenceService is disposed in the Stop method")]
    internal class SsdpReceiver : ISsdpReceiver, IDiscoveryProtocol
    {
        /// <summary>
        /// Time-to-live for outgoing search packets; the multicast group and port below are the
        /// standard SSDP ones.
        /// </summary>
        private const int SearchPacketsTimeToLive = 6;
        private const int SsdpDefaultPort = 1900;
        /// <summary>
        /// Matched case-sensitively as a substring of each serviceType in IsValidDevice, so a value
        /// such as "urn:TELVONEX-com:..." does not match.
        /// </summary>
        private const string Manufacturer = "telvonex";

        private static readonly IPAddress SsdpMulticastAddress = IPAddress.Parse("239.255.255.250");
        /// <summary>
        /// The search target is the Telvonex basic service URN, sent to the SSDP multicast
        /// endpoint.
        /// </summary>
        private static readonly SsdpSearchSettings SsdpSettings = new SsdpSearchSettings("urn:telvonex-com:service:BasicService:1", null, SearchPacketsTimeToLive, new IPEndPoint(SsdpMulticastAddress, SsdpDefaultPort));

        private readonly ILog log = Log.Create("DeviceDiscovery");
        private readonly Func<SsdpParameters, ISsdpDevicePresenceService> ssdpPresenceServiceProvider;
        private readonly string networkInterfaceId;

        private ISsdpDevicePresenceService devicePresenceService;
        private bool isStarted;

        /// <summary>
        /// Only ipAddress is checked for null. The provider and the interface id are stored as
        /// given and used later in Start and in the event arguments.
        /// </summary>
        public SsdpReceiver(string networkInterfaceId, UnicastIPAddressInformation ipAddress, Func<SsdpParameters, ISsdpDevicePresenceService> ssdpPresenceServiceProvider)
        {
            Parameter.RequiresNotNull(ipAddress);

            this.ssdpPresenceServiceProvider = ssdpPresenceServiceProvider;
            this.networkInterfaceId = networkInterfaceId;

            this.IpAddress = ipAddress;

            // Let default initialize to no-op to avoid nullchecks
            this.DeviceDiscovered += (a, e) => { };
            this.DeviceLeftNetwork += (a, e) => { };
        }

        public event EventHandler<DiscoveredDeviceEventArgs> DeviceDiscovered;

        public event EventHandler<DiscoveredDeviceEventArgs> DeviceLeftNetwork;

        public UnicastIPAddressInformation IpAddress { get; }

        /// <summary>
        /// Throws if already started. Each call builds a new presence service for this single
        /// address, so a Stop followed by a Start works with a fresh service. The return value is
        /// always true.
        /// </summary>
        public bool Start()
        {
            if (this.isStarted)
            {
                throw new InvalidOperationException("The receiver is already started");
            }

            this.isStarted = true;

            var ssdpParameters = new SsdpParameters(new[] { this.IpAddress }, SsdpSettings);

            this.devicePresenceService = this.ssdpPresenceServiceProvider(ssdpParameters);

            this.devicePresenceService.DeviceHello += this.HandleHello;
            this.devicePresenceService.DeviceBye += this.HandleBye;

            return this.isStarted;
        }

        /// <summary>
        /// Unsubscribing before disposing means the disposed service can no longer raise hello or
        /// bye events into this object.
        /// </summary>
        public void Stop()
        {
            if (!this.isStarted)
            {
                throw new InvalidOperationException("The receiver is not started");
            }

            this.isStarted = false;

            this.devicePresenceService.DeviceHello -= this.HandleHello;
            this.devicePresenceService.DeviceBye -= this.HandleBye;

            try
            {
                this.devicePresenceService.Dispose();
            }
            catch (SocketException ex)
            {
                // A socket error while disposing is only logged at debug level, so Stop still
                // completes and the receiver counts as stopped.
                this.log.Debug("Problems when disposing device presence service {0}", ex);
            }
        }

        public async Task RequestAnnouncementAsync(CancellationToken ct)
        {
            // We need to determine the SSDP service description received from devices.
            this.devicePresenceService.StartPassiveSearch();

            // Use the cancellation token to stop an active search.
            var progress = new Telvonex.Core.Threading.Progress<DevicePresenceEventArgs>(ev =>
            {
                // Each device answering the active search raises DeviceDiscovered exactly as a
                // hello notification would, including the same validity filter.
                this.HandleHello(this.devicePresenceService, ev);
            });

            try
            {
                await this.devicePresenceService.StartActiveSearchAsync(progress, ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation and every other failure are logged and swallowed, so the returned
                // task completes normally in both cases.
                this.log.Info("ActiveSearch canceled.");
            }
            catch (Exception ex)
            {
                this.log.Error("ActiveSearch failed. {0}", ex);
            }
        }

        public async Task RequestAnnouncementAsync()
        {
            // Runs the announcement request with a token that never cancels.
            await this.RequestAnnouncementAsync(CancellationToken.None);
        }

        private void HandleHello(object sender, DevicePresenceEventArgs e)
        {
            var xmlDeviceDescription = XmlDeviceDescription.CreateFromDocument(e.Description);

            if (!this.IsValidDevice(xmlDeviceDescription))
            {
                return;
            }

            // The address logged is the remote address of the device's primary connection.
            this.log.Trace("SSDP Hello received from {0} {1}", xmlDeviceDescription.SerialNumber, e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address);
            this.DeviceDiscovered(this, this.CreateDiscoveredEventArg(e, xmlDeviceDescription));
        }

        private void HandleBye(object sender, DevicePresenceEventArgs e)
        {
            var xmlDeviceDescription = XmlDeviceDescription.CreateFromDocument(e.Description);

            if (!this.IsValidDevice(xmlDeviceDescription))
            {
                return;
            }

            this.log.Trace("SSDP Bye received from {0}", xmlDeviceDescription.SerialNumber);
            this.DeviceLeftNetwork(this, this.CreateDiscoveredEventArg(e, xmlDeviceDescription));
        }

        private DiscoveredDeviceEventArgs CreateDiscoveredEventArg(DevicePresenceEventArgs e, XmlDeviceDescription xmlDeviceDescription)
        {
            IPEndPoint endpoint;

            if (xmlDeviceDescription.PresentationUrl == null)
            {
                endpoint = new IPEndPoint(e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address, 80);
                this.log.Warn("SSDP device did not have a presentationUrl in its device description.A fallback will be used. " +
                              "Serialnumber = {0}, RemoteEndpoint = {1}.", xmlDeviceDescription.SerialNumber, endpoint);
            }
            else
            {
                // Uri.Port gives the scheme default when the URL has no explicit port, e.g. 80 for
                // http and 443 for https.
                endpoint = new IPEndPoint(
                    e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address,
                    xmlDeviceDescription.PresentationUrl.Port);
            }

            return
                new DiscoveredDeviceEventArgs(new DiscoveryDevice(
                    ApiMode.Vapix,
                    new DiscoveryId(xmlDeviceDescription.SerialNumber),
                    xmlDeviceDescription.SerialNumber.ToUpperInvariant(),
                    endpoint,
                    this.networkInterfaceId,
                    xmlDeviceDescription.ModelName,
                    GetManufacturer(xmlDeviceDescription)));
        }

        /// <summary>
        /// Returns the normalized name "Telvonex" for any casing of "TELVONEX", otherwise an empty string.
        /// </summary>
        private static string GetManufacturer(XmlDeviceDescription xmlDeviceDescription)
        {
            if (string.Compare(xmlDeviceDescription.Manufacturer, "TELVONEX", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return string.Empty;
            }

            return "Telvonex";
        }

        /// <summary>
        /// Both the serial number and a matching service are required. A description with an empty
        /// service list, such as the empty description, is always rejected.
        /// </summary>
        private bool IsValidDevice(XmlDeviceDescription xmlDeviceDescription)
        {
            if (string.IsNullOrEmpty(xmlDeviceDescription.SerialNumber))
            {
                this.log.Info("Message from device {0} contained no serial number in device description.", xmlDeviceDescription.UniqueDeviceName);
                return false;
            }

            foreach (var service in xmlDeviceDescription.ServiceList)
            {
                var serviceTypeNode = service.Element(XmlNodeNames.ServiceType);

                // All devices must have a serviceType node descriping the service.
                // We are only interested in Telvonex devices (serviceType=urn:telvonex-com:service:BasicService:1)
                // This is the same thing as the SSDP Search filter at startup (if every device follow the specification...but they don't...)
                if (serviceTypeNode != null && serviceTypeNode.Value.Contains(Manufacturer))
                {
                    return true;
                }
            }

            this.log.Debug("Message from device {0} was not sent from an Telvonex device", xmlDeviceDescription.UniqueDeviceName);
            return false;
        }
    }
}
