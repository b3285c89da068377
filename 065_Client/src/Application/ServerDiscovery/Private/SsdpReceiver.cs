/*
 * Listens for SSDP presence messages on one local IP address and turns valid server hello and bye
 * messages into ServerDiscovered and ServerLeftNetwork events. Start obtains a device presence
 * service from the injected factory, subscribes to its hello and bye events and starts watching
 * for network interface changes. Stop undoes these steps and disposes the service. Each incoming
 * description is parsed, validated and converted into a DiscoveredServer that records whether the
 * sender's address belongs to one of this machine's multicast-capable IPv4 interfaces; that
 * interface list is guarded by syncRoot.
 */
namespace Client.Application.ServerDiscovery.Private
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Net.NetworkInformation;
  using System.Net.Sockets;
  using System.Threading;
  using System.Threading.Tasks;

  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.Core.Threading;
  using Telvonex.Net;
  using Telvonex.Net.NicMonitor;
  using Telvonex.Net.Ssdp;
  using CA.Core.ApplicationSettings;

  internal class SsdpReceiver : ISsdpReceiver
  {
    private const int SearchPacketsTimeToLive = 6;
    private const int SsdpDefaultPort = 1900;
    /// <summary>
    /// The standard SSDP multicast group; together with port 1900 it forms the search endpoint.
    /// </summary>
    private static readonly IPAddress SsdpMulticastAddress = IPAddress.Parse("239.255.255.250");
    /// <summary>
    /// Only descriptions whose XML description version equals 1.0 pass ValidateXmlVersion, so any
    /// other version makes both hello and bye invalid.
    /// </summary>
    private static readonly Version LegacyVersion = new Version(1, 0);
    private readonly ILog log = Log.Create("ServerDiscovery");
    private readonly Func<SsdpParameters, ISsdpDevicePresenceService> ssdpPresenceServiceProvider;
    private readonly UnicastIPAddressInformation ipAddress;
    private readonly IServerDefaultValues serverDefaultValues;
    private readonly IPAddressHelper ipAddressHelper;
    private readonly INetworkInterfaceMonitor networkInterfaceMonitor;

    private readonly object syncRoot = new object();

    private ISsdpDevicePresenceService devicePresenceService;

    private bool isStarted;

    /// <summary>
    /// The list is replaced as a whole rather than edited, so a reader holding the lock sees either
    /// the old list or the new one.
    /// </summary>
    private IList<NetworkInterfaceWithAddresses> localNetworkInterfaces;

    public SsdpReceiver(
      UnicastIPAddressInformation ipAddress,
      Func<SsdpParameters, ISsdpDevicePresenceService> ssdpPresenceServiceProvider,
      IServerDefaultValues serverDefaultValues,
      IPAddressHelper ipAddressHelper,
      INetworkInterfaceMonitor networkInterfaceMonitor)
    {
      Parameter.RequiresNotNull(ipAddress);

      this.ssdpPresenceServiceProvider = ssdpPresenceServiceProvider;
      this.ipAddress = ipAddress;
      this.serverDefaultValues = serverDefaultValues;
      this.ipAddressHelper = ipAddressHelper;
      this.networkInterfaceMonitor = networkInterfaceMonitor;
      this.localNetworkInterfaces = new List<NetworkInterfaceWithAddresses>();

      // Init to avoid checks for null subscribers.
      this.ServerDiscovered += (a, b) => { };
      this.ServerLeftNetwork += (a, b) => { };
    }

    public event EventHandler<DiscoveredServerEventArgs> ServerDiscovered;

    public event EventHandler<DiscoveredServerEventArgs> ServerLeftNetwork;

    public bool Start()
    {
      // Start and Stop must alternate; calling either one twice in a row throws
      // InvalidOperationException.
      if (this.isStarted)
      {
        throw new InvalidOperationException("The receiver is already started");
      }

      this.isStarted = true;

      lock (this.syncRoot)
      {
        // The interfaces are read before the hello handlers are attached, so
        // CreateDiscoveredEventArg can classify senders from the first message on.
        this.localNetworkInterfaces = this.ipAddressHelper.LocalMulticastInterfacesWithIpV4Addresses().ToList();
      }

      var ssdpSearchSettings = new SsdpSearchSettings(
        this.serverDefaultValues.SsdpServerSearchTarget, // UPnp device must be of this type
        null, // Accept search requests to all devices
        SearchPacketsTimeToLive,
        new IPEndPoint(SsdpMulticastAddress, SsdpDefaultPort));
      // Only the single address given to the constructor is handed to the presence service.
      var ssdpParameters = new SsdpParameters(new[] { this.ipAddress }, ssdpSearchSettings);
      // Stop casts this instance to IDisposable and disposes it, so the receiver owns it from here
      // on.
      this.devicePresenceService = this.ssdpPresenceServiceProvider(ssdpParameters);

      this.devicePresenceService.DeviceHello += this.HandleHello;
      this.devicePresenceService.DeviceBye += this.HandleBye;

      // Keeps localNetworkInterfaces current whenever the machine's interfaces change.
      this.networkInterfaceMonitor.NetworkInterfacesChanged += this.HandleNetworkInterfacesChanged;
      this.networkInterfaceMonitor.StartMonitor();

      return this.isStarted;
    }

    public void Stop()
    {
      if (!this.isStarted)
      {
        throw new InvalidOperationException("The receiver is not started");
      }

      this.isStarted = false;

      // Handlers are detached first, so the receiver stops reacting to hello and bye before the
      // service is disposed.
      this.devicePresenceService.DeviceHello -= this.HandleHello;
      this.devicePresenceService.DeviceBye -= this.HandleBye;

      this.networkInterfaceMonitor.StopMonitor();
      this.networkInterfaceMonitor.NetworkInterfacesChanged -= this.HandleNetworkInterfacesChanged;

      // A SocketException during disposal is only logged and Stop still completes; other
      // exceptions propagate to the caller.
      try
      {
        ((IDisposable)this.devicePresenceService).Dispose();
      }
      catch (SocketException ex)
      {
        //// Silently catch this exception but log a message
        this.log.Debug("Problems when disposing device presence service {0}", ex);
      }
    }

    public async Task RequestAnnouncementAsync(CancellationToken ct)
    {
      // Requires a prior Start, because devicePresenceService is only assigned there.
      this.devicePresenceService.StartPassiveSearch();

      // Each result reported through the progress handler goes through HandleHello, so it is
      // validated and raised as ServerDiscovered just like an unsolicited hello.
      var progressHandler = new Telvonex.Core.Threading.Progress<DevicePresenceEventArgs>(
        (ev) =>
        {
          this.HandleHello(this.devicePresenceService, ev);
        });
      // Cancellation is logged at Info and other non-fatal failures at Error; neither reaches the
      // caller, so the returned task completes normally.
      try
      {
        await this.devicePresenceService.StartActiveSearchAsync(progressHandler, ct);
      }
      catch (OperationCanceledException)
      {
        this.log.Info("ActiveSearch canceled.");
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        this.log.Error("ActiveSearch failed. {0}", ex);
      }
    }

    private void HandleHello(object sender, DevicePresenceEventArgs e)
    {
      // If ValidateHello fails, no event is raised and the unique device name is logged in place
      // of the server id.
      var descriptionData = XmlServerDescription.CreateFromDocument(e.Description);

      if (this.ValidateHello(descriptionData))
      {
        this.log.Trace(
          "SSDP Hello received from server {0} at {1}",
          descriptionData.ServerId,
          e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address);

        this.ServerDiscovered(this, this.CreateDiscoveredEventArg(e, descriptionData));
      }
      else
      {
        this.log.Info(
          "Hello from server {0} at {1} was invalid.",
          descriptionData.UniqueDeviceName,
          e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address);
      }
    }

    private void HandleBye(object sender, DevicePresenceEventArgs e)
    {
      var descriptionData = XmlServerDescription.CreateFromDocument(e.Description);

      // A bye needs only a version 1.0 description and a non-empty server id; none of the other
      // hello fields are checked.
      if (this.ValidateBye(descriptionData))
      {
        this.log.Trace(
          "SSDP Bye received from server {0} at {1}",
          descriptionData.ServerId,
          e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address);

        this.ServerLeftNetwork(this, this.CreateDiscoveredEventArg(e, descriptionData));
      }
      else
      {
        this.log.Info(
          "Bye from server {0} at {1} was invalid.",
          descriptionData.UniqueDeviceName,
          e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address);
      }
    }

    private DiscoveredServerEventArgs CreateDiscoveredEventArg(DevicePresenceEventArgs e, XmlServerDescription xmlDeviceDescription)
    {
      var serverAddress = e.Device.ConnectionHandler.PrimaryConnection.RemoteIPAddress.Address;
      var isFromLocalNetwork = false;
      lock (this.syncRoot)
      {
        foreach (var localNetworkInterface in this.localNetworkInterfaces)
        {
          if (localNetworkInterface.Addresses.Any(localIp => Equals(localIp.Address, serverAddress)))
          {
            isFromLocalNetwork = true;
            break;
          }
        }
      }

      int? serverPort = xmlDeviceDescription.HttpPort;
      // A port equal to the default remoting base port is stored as null, so only non-default
      // ports are passed on. With a default of 8000, an announced 8000 becomes null while 8001
      // stays.
      if (this.serverDefaultValues.DefaultRemotingBasePort == serverPort)
      {
        serverPort = null;
      }

      var discoveredServer = new DiscoveredServer(
        xmlDeviceDescription.ServerName,
        xmlDeviceDescription.ProtocolVersion,
        xmlDeviceDescription.ProductVersion,
        (ServerId)xmlDeviceDescription.ServerId,
        xmlDeviceDescription.SystemName,
        xmlDeviceDescription.ServerRoles,
        serverAddress.ToString(),
        serverPort,
        e.Device.NotificationType,
        isFromLocalNetwork,
        DateTime.UtcNow);

      return new DiscoveredServerEventArgs(discoveredServer);
    }

    private void HandleNetworkInterfacesChanged(object sender, EventArgs e)
    {
      lock (this.syncRoot)
      {
        this.localNetworkInterfaces = this.ipAddressHelper.LocalMulticastInterfacesWithIpV4Addresses().ToList();
      }
    }

    private bool ValidateHello(XmlServerDescription helloServer)
    {
      // All six checks must hold. The empty description's int.MinValue port, null versions and
      // Guid.Empty each fail here.
      return this.ValidateXmlVersion(helloServer.XmlDescriptionVersion)
             && helloServer.ServerId != Guid.Empty
             && helloServer.HttpPort >= 0
             && !string.IsNullOrEmpty(helloServer.ProductVersion)
             && helloServer.ProtocolVersion != null
             && !string.IsNullOrEmpty(helloServer.ServerName);
    }

    private bool ValidateBye(XmlServerDescription byeServer)
    {
      return this.ValidateXmlVersion(byeServer.XmlDescriptionVersion) && byeServer.ServerId != Guid.Empty;
    }

    private bool ValidateXmlVersion(Version xmlVersion)
    {
      return xmlVersion == SsdpReceiver.LegacyVersion;
    }
  }
}
